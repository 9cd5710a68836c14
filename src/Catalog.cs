/*
 * Keeps an in-memory set of records keyed by a unique string, guarded by a lock on the entries
 * dictionary, and notifies subscribers through name-tagged callbacks when records are added,
 * replaced, removed or changed, or when a load finishes. Put is the only code that stores into the
 * dictionary: AddEntry and the XML loader both go through it, and it hooks the catalog's update
 * callback onto each stored record so that a record's own changes reach subscribers. Queries copy
 * the values under the lock and then filter that copy with field filters that must all hold. A
 * lowercase list of attribute names and a list of names stored as child elements shape how
 * LoadFromXml reads the file and how WriteXml writes it.
 */
using System;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Security.Principal;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.IO;

public sealed class Catalog
{
    /// <summary>
    /// One field test for the query methods: the record's value for FieldName is compared with
    /// FieldValue, and the sign of the result is checked against Comparison.
    /// </summary>
    public sealed class FieldFilter
    {
        public enum E_Comparison
        {
            Equals,
            NotEquals,
            LessThan,
            GreaterThan
        }

        public string FieldName;
        public string FieldValue;
        public E_Comparison Comparison;

        /// <summary>
        /// Comparison keeps its default of Equals, because Equals is the enum's zero member.
        /// </summary>
        public FieldFilter(string fieldname, string fieldvalue)
        {
            this.FieldName = fieldname;
            this.FieldValue = fieldvalue;
        }
        public FieldFilter(string fieldname, string fieldvalue, E_Comparison comparison) : this(fieldname, fieldvalue)
        {
            this.Comparison = comparison;
        }
    }

    /// <summary>
    /// Every callback receives the catalog's name, so one handler can serve several catalogs.
    /// </summary>
    public delegate void LoadedHandler(string dbname);
    public delegate void InsertHandler(string dbname, Record entry);
    public delegate void DeleteHandler(string dbname, Record entry);
    public delegate void UpdateHandler(string dbname, Record entry);

    private readonly string name;
    /// <summary>
    /// Multicast delegate fields combined by the Add and Remove methods below; each is null while
    /// it has no subscribers.
    /// </summary>
    private LoadedHandler loaded;
    private DeleteHandler entryRemoved;
    private InsertHandler entryAdded;
    private UpdateHandler entryUpdated;
    private string filepath;
    /// <summary>
    /// Maps each key to its record, and Put keeps every key equal to its record's GetKey(). The
    /// dictionary also serves as the lock object for all locked access.
    /// </summary>
    private readonly Dictionary<string, Record> entries = new Dictionary<string, Record>();
    /// <summary>
    /// Lowercase attribute names whose order matters, since InsertAttributeName places names by
    /// index.
    /// </summary>
    private List<string> fieldnames = new List<string>();
    /// <summary>
    /// Lowercase names of fields that WriteXml writes as child elements rather than as attributes.
    /// </summary>
    protected List<string> elementNames = new List<string>();

    public Catalog(string dbname)
    {
        // A null or empty name is rejected here, so the callbacks always receive a non-empty name.
        if (dbname == null || dbname.Length == 0)
        {
            throw new Exception(Localizer.GetString(910207845));
        }
        this.name = dbname;
    }

    /// <summary>
    /// Synchronized locks the catalog instance, not the entries dictionary, so changes to
    /// subscriptions and dictionary access use separate locks.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddLoaded(LoadedHandler handler)
    {
        loaded += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveLoaded(LoadedHandler handler)
    {
        loaded -= handler;
    }

    private void OnLoaded()
    {
        if (loaded != null)
            loaded(name);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntryRemoved(DeleteHandler handler)
    {
        entryRemoved += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntryRemoved(DeleteHandler handler)
    {
        entryRemoved -= handler;
    }

    /// <summary>
    /// Called by RemoveEntry while it still holds the entries lock, so handlers run inside that
    /// lock.
    /// </summary>
    private void OnEntryRemoved(Record e)
    {
        if (entryRemoved != null)
            entryRemoved(name, e);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntryAdded(InsertHandler handler)
    {
        entryAdded += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntryAdded(InsertHandler handler)
    {
        entryAdded -= handler;
    }

    private void OnEntryAdded(Record e)
    {
        if (entryAdded != null)
            entryAdded(name, e);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEntryUpdated(UpdateHandler handler)
    {
        entryUpdated += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEntryUpdated(UpdateHandler handler)
    {
        entryUpdated -= handler;
    }

    /// <summary>
    /// Put passes this method to each stored record as its change callback, so edits to a stored
    /// record raise it. Put also calls it directly when a key's record is replaced.
    /// </summary>
    private void OnEntryUpdated(Record e)
    {
        if (entryUpdated != null)
            entryUpdated(name, e);
    }

    /// <summary>
    /// Empties the dictionary without detaching the update callbacks from the records and without
    /// raising removal callbacks.
    /// </summary>
    public void ClearEntries()
    {
        Monitor.Enter(entries);
        try
        {
            entries.Clear();
        }
        finally
        {
            Monitor.Exit(entries);
        }
    }

    /// <summary>
    /// Draws GUIDs until one is not present. GetEntry locks only for the check, so the key is not
    /// reserved until a record is stored under it.
    /// </summary>
    public string NewKey()
    {
        string uniqueid;

        while (true)
        {
            uniqueid = Guid.NewGuid().ToString();

            if (GetEntry(uniqueid) == null)
                break;
        }
        return uniqueid;
    }

    /// <summary>
    /// Returns null when the key is absent.
    /// </summary>
    public Record GetEntry(string guid) //threadsafe
    {
        Record e;
        Monitor.Enter(entries);
        try
        {
            e = entries.ContainsKey(guid) ? entries[guid] : null;
        }
        finally
        {
            Monitor.Exit(entries);
        }
        return e;
    }

    /// <summary>
    /// The guid must equal e.GetKey(), or this throws. A new delegate with the same target and
    /// method compares equal to the one attached earlier, so the replaced record's callback is
    /// removed. Without that, the old record would keep raising updates for a key it no longer
    /// holds. The exists flag selects the updated callback and log text or the added callback and
    /// log text.
    /// </summary>
    public void Put(string guid, Record e)
    {
        Monitor.Enter(entries);
        try
        {
            if (guid != e.GetKey())
                throw new Exception(Localizer.GetString(910207809));

            bool exists = entries.ContainsKey(guid);

            if (exists)
            {
                entries[guid].RemoveUpdated(new Record.ChangedHandler(OnEntryUpdated));
            }

            entries[guid] = e;
            e.AddUpdated(new Record.ChangedHandler(OnEntryUpdated));

            if (exists)
            {
                OnEntryUpdated(e);
                Logger.LogChange(e, Localizer.GetString(910207805));
            }
            else
            {
                OnEntryAdded(e);
                Logger.LogChange(e, Localizer.GetString(910207795));
            }

        }
        finally
        {
            Monitor.Exit(entries);
        }
    }

    /// <summary>
    /// Put takes the same lock again. Monitor allows this on the same thread, so the duplicate
    /// check and the insert happen as one step. A duplicate key throws here instead of being
    /// replaced.
    /// </summary>
    public void AddEntry(Record e)
    {
        Monitor.Enter(entries);
        try
        {
            if (entries.ContainsKey(e.GetKey()))
                throw new Exception(Localizer.GetString(910207751));

            Put(e.GetKey(), e);
        }
        finally
        {
            Monitor.Exit(entries);
        }
    }

    // threadsafe
    public Record RemoveEntry(string guid)
    {
        // Detaches the update callback before removal so the removed record stops reporting
        // changes. Returns null, with no callback or log entry, when the key is absent.
        Record e;
        Monitor.Enter(entries);
        try
        {
            e = null;
            if (entries.ContainsKey(guid))
            {
                e = entries[guid];

                e.RemoveUpdated(new Record.ChangedHandler(OnEntryUpdated));

                entries.Remove(guid);

                OnEntryRemoved(e);
                Logger.LogChange(e, Localizer.GetString(910207985));
            }
        }
        finally
        {
            Monitor.Exit(entries);
        }
        return e;
    }

    /// <summary>
    /// Reads Count without taking the lock.
    /// </summary>
    public int CountEntries()
    {
        return entries.Count;
    }

    /// <summary>
    /// A snapshot copy: later adds or removes do not change the returned list, and Dictionary
    /// promises no order for its values.
    /// </summary>
    public List<Record> GetAllEntries()
    {
        List<Record> list;
        Monitor.Enter(entries);
        try
        {
            list = new List<Record>(entries.Values);
        }
        finally
        {
            Monitor.Exit(entries);
        }
        return list;
    }

    /// <summary>
    /// This and the other Find methods wrap one or two filters in an array and hand it to
    /// FilterByCriteria or FirstMatching.
    /// </summary>
    public List<Record> FindAllMatching(FieldFilter fragment)
    {
        FieldFilter[] array = new FieldFilter[1];
        array[0] = fragment;
        return FilterByCriteria(array, GetAllEntries());
    }

    public List<Record> FindMatchingIn(FieldFilter fragment, List<Record> inentries)
    {
        FieldFilter[] array = new FieldFilter[1];
        array[0] = fragment;
        return FilterByCriteria(array, inentries);
    }

    public List<Record> FindAllMatchingTwo(FieldFilter fragment, FieldFilter fragment2)
    {
        FieldFilter[] array = new FieldFilter[2];
        array[0] = fragment;
        array[1] = fragment2;
        return FilterByCriteria(array, GetAllEntries());
    }

    public List<Record> FindMatchingTwoIn(FieldFilter fragment, FieldFilter fragment2, List<Record> inentries)
    {
        FieldFilter[] array = new FieldFilter[2];
        array[0] = fragment;
        array[1] = fragment2;
        return FilterByCriteria(array, inentries);
    }

    public List<Record> FindAllByCriteria(FieldFilter[] fragments)
    {
        return FilterByCriteria(fragments, GetAllEntries());
    }

    /// <summary>
    /// A record is kept only when every filter holds. Checking stops at the first failing filter,
    /// and an empty filter array keeps every non-null record. Example: if a record's value compares
    /// below FieldValue (result -1), then LessThan and NotEquals select it, while Equals and
    /// GreaterThan reject it.
    /// </summary>
    public static List<Record> FilterByCriteria(FieldFilter[] fragments, List<Record> inentries)
    {
        List<Record> entrylist = new List<Record>();

        foreach (Record e in inentries)
        {
            if (e == null) continue;

            bool selected = true;

            foreach (FieldFilter fragment in fragments)
            {
                // Only the sign of CompareTo on whatever Get returns matters. Positive means the
                // record's value sorts after FieldValue.
                int result = e.Get(fragment.FieldName).CompareTo(fragment.FieldValue);
                switch (fragment.Comparison)
                {
                    case FieldFilter.E_Comparison.Equals:
                        selected = (0 == result);
                        break;
                    case FieldFilter.E_Comparison.NotEquals:
                        selected = (0 != result);
                        break;
                    case FieldFilter.E_Comparison.LessThan:
                        selected = (0 > result);
                        break;
                    case FieldFilter.E_Comparison.GreaterThan:
                        selected = (0 < result);
                        break;
                }
                if (!selected) break;
            }
            if (selected) entrylist.Add(e);
        }
        return entrylist;
    }

    public Record FindFirst(FieldFilter fragment)
    {
        FieldFilter[] array = new FieldFilter[1];
        array[0] = fragment;
        return FirstMatching(array, GetAllEntries());
    }

    public Record FindFirstIn(FieldFilter fragment, List<Record> inentries)
    {
        FieldFilter[] array = new FieldFilter[1];
        array[0] = fragment;
        return FirstMatching(array, inentries);
    }

    public Record FindFirstTwo(FieldFilter fragment, FieldFilter fragment2)
    {
        FieldFilter[] array = new FieldFilter[2];
        array[0] = fragment;
        array[1] = fragment2;
        return FirstMatching(array, GetAllEntries());
    }

    public Record FindFirstTwoIn(FieldFilter fragment, FieldFilter fragment2, List<Record> inentries)
    {
        FieldFilter[] array = new FieldFilter[2];
        array[0] = fragment;
        array[1] = fragment2;
        return FirstMatching(array, inentries);
    }

    public Record FindFirstByCriteria(FieldFilter[] fragments)
    {
        return FirstMatching(fragments, GetAllEntries());
    }

    /// <summary>
    /// Applies the same test as FilterByCriteria but returns the first record that passes, or null
    /// if none does. "First" follows the order of the list passed in, which for the catalog's own
    /// snapshot is not defined.
    /// </summary>
    public static Record FirstMatching(FieldFilter[] fragments, List<Record> inentries)
    {
        foreach (Record e in inentries)
        {
            if (e == null) continue;

            bool selected = true;

            foreach (FieldFilter fragment in fragments)
            {
                int result = e.Get(fragment.FieldName).CompareTo(fragment.FieldValue);
                switch (fragment.Comparison)
                {
                    case FieldFilter.E_Comparison.Equals:
                        selected = (0 == result);
                        break;
                    case FieldFilter.E_Comparison.NotEquals:
                        selected = (0 != result);
                        break;
                    case FieldFilter.E_Comparison.LessThan:
                        selected = (0 > result);
                        break;
                    case FieldFilter.E_Comparison.GreaterThan:
                        selected = (0 < result);
                        break;
                }
                if (!selected) break;
            }

            if (selected)
                return e;
        }
        return null;
    }

    /// <summary>
    /// Replaces the list's contents in place, lowercasing each name.
    /// </summary>
    public void SetAttributeNames(List<string> ns)
    {
        fieldnames.Clear();
        foreach (string fieldname in ns)
            fieldnames.Add(fieldname.ToLower());
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller change the catalog's names.
    /// </summary>
    public List<string> GetAttributeNames()
    {
        return fieldnames;
    }

    /// <summary>
    /// Any earlier copy is removed first, so index refers to the list after removal; -1 appends.
    /// Example: [a,b,c] with ("C",0) becomes [a,b], then [c,a,b], and the method returns 0. An
    /// index beyond the count makes List.Insert throw.
    /// </summary>
    public int InsertAttributeName(string v, int index)
    {
        RemoveAttributeName(v.ToLower());
        if (index > -1)
        {
            fieldnames.Insert(index, v.ToLower());
        }
        else
        {
            fieldnames.Add(v.ToLower());
        }
        return fieldnames.IndexOf(v.ToLower());
    }
    public void RemoveAttributeName(string v)
    {
        fieldnames.Remove(v.ToLower());
    }
    public void AddAttributeName(string v)
    {
        InsertAttributeName(v, -1);
    }
    /// <summary>
    /// Writes every listed field back with its own current value on each record. When v is true, it
    /// also removes any record field that is not in the list.
    /// </summary>
    public void SyncAttributes(bool v)
    {
        foreach (Record e in GetAllEntries())
        {
            foreach (string f in fieldnames)
            {
                e.Set(f, e.Get(f));
            }
            if (v)
            {
                foreach (string f in e.GetFields())
                {
                    if (!fieldnames.Contains(f))
                        e.RemoveField(f);
                }
            }
        }
    }
    /// <summary>
    /// Example: [a,b,c,d] renaming d to b gives index 3, then [a,b,c], and existing is 1. Inserting
    /// at 2 removes b to give [a,c], then yields [a,c,b]. Nothing happens when from is not listed.
    /// </summary>
    public void RenameAttribute(string from, string to, bool affectentries)
    {
        int index = fieldnames.IndexOf(from.ToLower());
        if (index > -1)
        {
            fieldnames.RemoveAt(index);
            // The insert removes an earlier copy of the new name, which moves that position up by one.
            int existing = fieldnames.IndexOf(to.ToLower());
            InsertAttributeName(to.ToLower(), existing > -1 && existing < index ? index - 1 : index);
            if (affectentries)
            {
                foreach (Record e in GetAllEntries())
                {
                    e.RenameField(from.ToLower(), to.ToLower());
                }
            }
        }
    }
    public bool HasAttributeName(string v)
    {
        return fieldnames.IndexOf(v.ToLower()) > -1;
    }

    internal void LoadFromXml(string file, bool fixedfields)
    {
        // Logging is turned off so that each AddEntry during the load does not log a change.
        Logger.SetEnabled(false);
        file = XmlPath(file);
        XmlReader r = null;
        // Cleared directly, without the lock, removal callbacks, or detaching update callbacks.
        entries.Clear();
        Record current = null;
        string element = null;
        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;

            r = XmlReader.Create(file, settings);
            // Save later writes back to this path. It is set only after the reader has been
            // created.
            filepath = file;

            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Inside a record, a child element's name is remembered so the following
                        // text node can fill it. Unless the fields are fixed, new names join the
                        // attribute list.
                        if (current != null)
                        {
                            element = r.Name;
                            if (!HasAttributeName(element) && !fixedfields)
                                AddAttributeName(element);
                        }
                        else if (r.Name.ToLower() == Localizer.GetString(910207943))
                        {
                            // The key attribute creates the record. Any attribute before it is
                            // skipped because current is still null, and attributes after it
                            // become fields.
                            while (r.MoveToNextAttribute())
                            {
                                if (r.Name.ToLower() == Localizer.GetString(910207962))
                                {
                                    current = new Record(r.Value);
                                }
                                else if (current != null)
                                {
                                    element = r.Name;
                                    current.Set(element, r.Value);
                                    element = null;
                                }
                            }
                            // The reader must return from its attributes to the element before
                            // IsEmptyElement can be read. A self-closing record has no end
                            // element, so it is stored here.
                            r.MoveToElement();
                            if (r.IsEmptyElement)
                            {
                                AddEntry(current);
                                current = null;
                            }
                        }
                        break;
                    // The closing tag of a record with child elements stores the finished record.
                    case XmlNodeType.EndElement:
                        if (current != null && r.Name.ToLower() == Localizer.GetString(910207943))
                        {
                            AddEntry(current);
                            current = null;
                        }
                        break;
                    // Clearing element stops a second text node from overwriting the field.
                    // Recording the name as an element name makes WriteXml write the field back as
                    // a child element.
                    case XmlNodeType.Text:
                        if (element != null && current != null)
                        {
                            current.Set(element, r.Value);
                            AddElementName(element);
                            element = null;
                        }
                        break;
                }
            }
        }
        catch (FileNotFoundException)
        {
        }
        finally
        {
            if (r != null)
            {
                r.Close();
            }
        }
        // A missing file leaves the catalog empty, as at the first start. Any other exception ends
        // the read and reaches the caller.
        SyncAttributes(fixedfields);
        // Subscribers are told of the load only after the attributes have been synced.
        OnLoaded();
        Logger.SetEnabled(true);
    }

    /// <summary>
    /// Appends the suffix when the lowercased name lacks it, so the check ignores case.
    /// </summary>
    private string XmlPath(string file)
    {
        if (!file.ToLower().EndsWith(Localizer.GetString(910207955)))
            file = file + Localizer.GetString(910207955);
        return file;
    }

    /// <summary>
    /// Requires a path recorded by an earlier LoadFromXml.
    /// </summary>
    public void Save()
    {
        if (filepath == null)
            throw new Exception(Localizer.GetString(910207910));

        WriteXml(filepath);
    }

    public void WriteXml(string file)
    {
        XmlWriter w = null;
        try
        {
            // This local shadows the field, so writing to another file does not change where Save
            // writes.
            string filepath = file;
            filepath = XmlPath(filepath);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            w = XmlWriter.Create(filepath, settings);

            w.WriteStartElement(Localizer.GetString(910207592));

            foreach (Record e in GetAllEntries())
            {
                w.WriteStartElement(Localizer.GetString(910207943));
                w.WriteAttributeString(Localizer.GetString(910207962), e.GetKey());

                // All attributes are written before any child element, because XmlWriter cannot
                // add attributes to an element once its content has begun.
                foreach (string f in e.GetFields())
                {
                    if (!IsElementName(f))
                    {
                        w.WriteAttributeString(f, e.Get(f));
                    }
                }

                foreach (string f in e.GetFields())
                {
                    if (IsElementName(f))
                    {
                        w.WriteElementString(f, e.Get(f));
                    }
                }

                w.WriteEndElement();

            }
            w.WriteEndElement();

        }
        finally
        {
            // Flushes and closes the writer even when writing throws.
            if (w != null)
            {
                w.Flush();
                w.Close();
            }
        }
    }

    /// <summary>
    /// The key attribute's name is never added, so the key is always written as an attribute.
    /// </summary>
    public void AddElementName(string v)
    {
        if (!elementNames.Contains(v.ToLower()) && v.ToLower() != Localizer.GetString(910207962))
            elementNames.Add(v.ToLower());
    }

    public void RemoveElementName(string v)
    {
        if (elementNames.Contains(v.ToLower()))
            elementNames.Remove(v.ToLower());
    }

    /// <summary>
    /// The comparison ignores case, because stored names are lowercase and v is lowercased.
    /// </summary>
    public bool IsElementName(string v)
    {
        return elementNames.Contains(v.ToLower());
    }
}
