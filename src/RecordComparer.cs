/*
 * Orders Record objects by the text of one named field, so they can be sorted as plain strings,
 * whole numbers or dates. The constructor overloads chain, each setting the field, then the sort
 * mode, then the direction. Compare handles empty values first, then parses both values for the
 * chosen mode and flips the sign when descending.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

internal sealed partial class RecordComparer : System.Collections.Generic.IComparer<Record>
{
    private RecordComparer.SortMode sortMode;

    private string fieldName = Localizer.GetString(910212955);

    /// <summary>
    /// Only applies when both values are non-empty.
    /// </summary>
    private bool ascending = true;

    public RecordComparer()
    {
    }

    public RecordComparer(string fieldName)
    {
        this.fieldName = fieldName;
    }

    public RecordComparer(string fieldName, RecordComparer.SortMode sortMode) : this(fieldName)
    {
        this.sortMode = sortMode;
    }

    public RecordComparer(string fieldName, RecordComparer.SortMode sortMode, bool ascending) : this(fieldName, sortMode)
    {
        this.ascending = ascending;
    }

    public int Compare(Record left, Record right)
    {
        string text = left.Get(this.fieldName);
        string text2 = right.Get(this.fieldName);
        // Empty values are never parsed. They sort before non-empty values, except in Date mode,
        // where they sort after. This placement ignores the ascending flag.
        if (text.Length == 0)
        {
            if (text2.Length != 0)
            {
                if (this.sortMode != RecordComparer.SortMode.Date)
                {
                    return -1;
                }
                return 1;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (text2.Length == 0)
            {
                if (this.sortMode != RecordComparer.SortMode.Date)
                {
                    return 1;
                }
                return -1;
            }
            else
            {
                int num;
                // If either value fails to parse, such as "abc" in Number mode, both values are
                // compared as strings instead of throwing.
                try
                {
                    switch (this.sortMode)
                    {
                        case RecordComparer.SortMode.Number:
                            // Parsing as numbers puts "10" after "9", whereas a string comparison
                            // would put "10" first.
                            num = int.Parse(text).CompareTo(int.Parse(text2));
                            break;
                        case RecordComparer.SortMode.Date:
                            num = DateTime.Parse(text).CompareTo(DateTime.Parse(text2));
                            break;
                        default:
                            num = string.Compare(text, text2);
                            break;
                    }
                }
                catch
                {
                    num = string.Compare(text, text2);
                }
                // Descending negates the result, so 1 becomes -1.
                if (!this.ascending)
                {
                    return -num;
                }
                return num;
            }
        }
    }
}
