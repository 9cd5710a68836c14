using System.Collections.Generic;

/// <summary>
/// One keyed record of text fields, as the catalogs hold them.
/// </summary>
public sealed class Record
{
    public delegate void ChangedHandler(Record record);

    private readonly string key;
    private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
    private ChangedHandler updated;

    public Record(string key)
    {
        this.key = key;
    }

    public void AddUpdated(ChangedHandler handler)
    {
        updated += handler;
    }

    public void RemoveUpdated(ChangedHandler handler)
    {
        updated -= handler;
    }

    public string GetKey()
    {
        return key;
    }

    /// <summary>
    /// Names are lower-cased as the catalogs store them. A field the record lacks reads as empty,
    /// and the key field name reads the key.
    /// </summary>
    public string Get(string field)
    {
        string name = field.ToLower();
        if (name == Localizer.GetString(910212955))
            return key;
        string value;
        return fields.TryGetValue(name, out value) ? value : string.Empty;
    }

    /// <summary>
    /// Raises the updated event, so a catalog holding this record reports the change.
    /// </summary>
    public void Set(string field, string value)
    {
        fields[field.ToLower()] = value;
        if (updated != null)
            updated(this);
    }

    /// <summary>
    /// Returns a copy, so callers may change the record or the list while they loop over it.
    /// </summary>
    public List<string> GetFields()
    {
        return new List<string>(fields.Keys);
    }

    public void RemoveField(string field)
    {
        fields.Remove(field.ToLower());
    }

    public void RenameField(string from, string to)
    {
        string value;
        if (fields.TryGetValue(from.ToLower(), out value))
        {
            fields.Remove(from.ToLower());
            fields[to.ToLower()] = value;
        }
    }
}
