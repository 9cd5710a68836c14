/*
 * Keeps one shared Vault that loads the Tags, Folders, Items and Settings catalogs from XML,
 * answers lookups over them and writes them back after most edits. Items link the other two: an
 * item's name field holds a Tags key, its folder field holds a Folders key, and an empty return
 * field (the one SetReturnDate fills) marks the item as open. Any add, update or removal in the
 * three data catalogs rebuilds the cached lists of open items, of all items with their tag and
 * folder details plus the overdue ones, and of tags without an open item, and also raises the
 * matching change listeners. Settings holds window positions and sizes per form type plus a day
 * count for the default expiry, and only InvalidateAll writes it to disk. The class also turns
 * records into ListView rows and tests them against search text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

public sealed class Vault
{
    /// <summary>
    /// Set once by GetInstance; the refreshes and most accessors go through GetInstance rather than
    /// this, so they all act on this one object.
    /// </summary>
    private static Vault instance;

    public Catalog Folders;

    public Catalog Tags;

    public Catalog Items;

    public Catalog Settings;

    private Logger logger;

    /// <summary>
    /// Null until GetExpiry computes a value or SetExpiry stores one.
    /// </summary>
    private DateTime? expiry = null;

    public delegate void ItemsChangedHandler(Record record);

    private ItemsChangedHandler itemsChanged;

    private TagsChangedHandler tagsChanged;

    private FoldersChangedHandler foldersChanged;

    public delegate void FoldersChangedHandler(Record record);

    public delegate void TagsChangedHandler(Record record);

    /// <summary>
    /// Copies of the open items, rebuilt by RefreshItemsSnapshot and locked on itself.
    /// </summary>
    private readonly List<Record> itemsSnapshot = new List<Record>();

    private readonly List<Record> tagsSnapshot = new List<Record>();

    /// <summary>
    /// Filled together with tagsSnapshot and guarded by that list's lock, not its own.
    /// </summary>
    private readonly List<Record> overdueItems = new List<Record>();

    /// <summary>
    /// Holds the Tags records themselves, not copies.
    /// </summary>
    private readonly List<Record> orphanedTags = new List<Record>();

    private Vault()
    {
        logger = Logger.GetInstance();

        // Each catalog is loaded from and written to a file named by the same string as the
        // catalog.
        Tags = logger.CreateCatalog(Localizer.GetString(910206911));
        Tags.AddAttributeName(Localizer.GetString(910209289));
        Tags.AddAttributeName(Localizer.GetString(910210946));
        Tags.AddAttributeName(Localizer.GetString(910206899));
        Tags.AddAttributeName(Localizer.GetString(910206877));
        Tags.LoadFromXml(Localizer.GetString(910206911), true);
        // For Tags, OnTagsChanged is attached before RefreshSnapshots, while Items attaches
        // RefreshSnapshots first.
        Tags.AddEntryAdded(new Catalog.InsertHandler(OnTagsChanged));
        Tags.AddEntryUpdated(new Catalog.UpdateHandler(OnTagsChanged));
        Tags.AddEntryRemoved(new Catalog.DeleteHandler(OnTagsChanged));
        // The snapshots copy tag and folder fields and list the free tags, so they follow these
        // catalogs as well as Items.
        Tags.AddEntryAdded(new Catalog.InsertHandler(RefreshSnapshots));
        Tags.AddEntryUpdated(new Catalog.UpdateHandler(RefreshSnapshots));
        Tags.AddEntryRemoved(new Catalog.DeleteHandler(RefreshSnapshots));

        Tags.RemoveElementName(Localizer.GetString(910209289));
        Tags.RemoveElementName(Localizer.GetString(910210946));
        Tags.AddElementName(Localizer.GetString(910206899));
        Tags.AddElementName(Localizer.GetString(910206877));

        Folders = logger.CreateCatalog(Localizer.GetString(910206864));
        Folders.AddAttributeName(Localizer.GetString(910209244));
        Folders.AddAttributeName(Localizer.GetString(910206566));
        Folders.AddEntryAdded(new Catalog.InsertHandler(OnFoldersChanged));
        Folders.AddEntryUpdated(new Catalog.UpdateHandler(OnFoldersChanged));
        Folders.AddEntryRemoved(new Catalog.DeleteHandler(OnFoldersChanged));
        // OnFoldersChanged is attached before this load, unlike RefreshSnapshots; it only reads
        // foldersChanged, still null here, so it needs no finished instance, whereas
        // RefreshSnapshots calls GetInstance and would start a second Vault if run during
        // construction.
        Folders.LoadFromXml(Localizer.GetString(910206864), true);
        Folders.AddEntryAdded(new Catalog.InsertHandler(RefreshSnapshots));
        Folders.AddEntryUpdated(new Catalog.UpdateHandler(RefreshSnapshots));
        Folders.AddEntryRemoved(new Catalog.DeleteHandler(RefreshSnapshots));

        Folders.RemoveElementName(Localizer.GetString(910209244));
        Folders.AddElementName(Localizer.GetString(910206566));

        Items = logger.CreateCatalog(Localizer.GetString(910206582));
        Items.AddAttributeName(Localizer.GetString(910209058));
        Items.AddAttributeName(Localizer.GetString(910209266));
        Items.AddAttributeName(Localizer.GetString(910209075));
        Items.AddAttributeName(Localizer.GetString(910209054));
        Items.AddAttributeName(Localizer.GetString(910209866));

        Items.LoadFromXml(Localizer.GetString(910206582), true);

        Items.AddEntryAdded(new Catalog.InsertHandler(RefreshSnapshots));
        Items.AddEntryUpdated(new Catalog.UpdateHandler(RefreshSnapshots));
        Items.AddEntryRemoved(new Catalog.DeleteHandler(RefreshSnapshots));

        Items.AddEntryAdded(new Catalog.InsertHandler(OnItemsChanged));
        Items.AddEntryUpdated(new Catalog.UpdateHandler(OnItemsChanged));
        Items.AddEntryRemoved(new Catalog.DeleteHandler(OnItemsChanged));

        Items.RemoveElementName(Localizer.GetString(910209058));
        Items.RemoveElementName(Localizer.GetString(910209266));
        Items.RemoveElementName(Localizer.GetString(910209075));
        Items.RemoveElementName(Localizer.GetString(910209054));
        Items.RemoveElementName(Localizer.GetString(910209866));

        Settings = logger.CreateCatalog(Localizer.GetString(910206534));
        Settings.LoadFromXml(Localizer.GetString(910206534), false);
        // The entry keyed by the catalog's own name holds the day count read by GetSessionLength;
        // a default is added only when the file had none, so a stored value is never replaced.
        if (Settings.GetEntry(Localizer.GetString(910206534)) == null)
        {
            var record = new Record(Localizer.GetString(910206534));
            record.Set(Localizer.GetString(910206549), Localizer.GetString(910206498));
            Settings.AddEntry(record);
        }
    }
    public static Vault GetInstance()
    {
        if (instance == null)
        {
            instance = new Vault();
            // The refreshes run only after instance is assigned because each reaches its data
            // through GetInstance; called inside the constructor they would begin constructing
            // another Vault. The first call fills all three cached lists before any caller gets
            // the object.
            RefreshOrphanedTags(null);
            RefreshItemsSnapshot(null);
            RefreshTagsSnapshot(null);
        }
        return instance;
    }

    /// <summary>
    /// Positions and sizes are stored per form type; each getter returns null when nothing is
    /// stored for that form, and each setter ignores null, leaving the stored value in place.
    /// </summary>
    public Point? GetMainLocation()
    {
        return GetPosition<MainForm>();
    }
    public void SetMainLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<MainForm>(point.Value);
        }
    }

    public Size? GetMainSize()
    {
        return GetDimensions<MainForm>();
    }
    public void SetMainSize(Size? size)
    {
        if (size.HasValue)
        {
            SetDimensions<MainForm>(size.Value);
        }
    }

    /// <summary>
    /// The HandOut, Return, Renew and Overview pairs follow the same pattern, keyed on SaveDialog,
    /// RemoveDialog, OpenDialog and ExportDialog.
    /// </summary>
    public Point? GetHandOutLocation()
    {
        return GetPosition<SaveDialog>();
    }
    public void SetHandOutLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<SaveDialog>(point.Value);
        }
    }

    public Size? GetHandOutSize()
    {
        return GetDimensions<SaveDialog>();
    }
    public void SetHandOutSize(Size? size)
    {
        if (size.HasValue)
        {
            SetDimensions<SaveDialog>(size.Value);
        }
    }

    public Point? GetReturnLocation()
    {
        return GetPosition<RemoveDialog>();
    }
    public void SetReturnLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<RemoveDialog>(point.Value);
        }
    }
    public Size? GetReturnSize()
    {
        return GetDimensions<RemoveDialog>();
    }
    public void SetReturnSize(Size? size)
    {
        if (size.HasValue)
        {
            SetDimensions<RemoveDialog>(size.Value);
        }
    }

    public Point? GetRenewLocation()
    {
        return GetPosition<OpenDialog>();
    }
    public void SetRenewLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<OpenDialog>(point.Value);
        }
    }
    public Size? GetRenewSize()
    {
        return GetDimensions<OpenDialog>();
    }
    public void SetRenewSize(Size? size)
    {
        if (size.HasValue)
        {
            SetDimensions<OpenDialog>(size.Value);
        }
    }

    public Point? GetOverviewLocation()
    {
        return GetPosition<ExportDialog>();
    }
    public void SetOverviewLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<ExportDialog>(point.Value);
        }
    }
    public Size? GetOverviewSize()
    {
        return GetDimensions<ExportDialog>();
    }
    public void SetOverviewSize(Size? size)
    {
        if (size.HasValue)
        {
            SetDimensions<ExportDialog>(size.Value);
        }
    }

    /// <summary>
    /// The launcher form has a stored location but no size accessors here.
    /// </summary>
    public Point? GetLauncherLocation()
    {
        return GetPosition<MainForm3>();
    }
    public void SetLauncherLocation(Point? point)
    {
        if (point.HasValue)
        {
            SetPosition<MainForm3>(point.Value);
        }
    }

    //Position Holder
    private Point? GetPosition<T>()
    {
        // The record key is the full type name from typeof(T).ToString(), so renaming or moving a
        // form class loses its stored values. A missing coordinate falls back to a shared default
        // string; both are parsed with the invariant culture, matching SetPosition, and a value
        // that is not an integer makes int.Parse throw.
        Record record = GetInstance().Settings.GetEntry(typeof(T).ToString());
        if (record == null) return null;
        string text = record.Get(Localizer.GetString(910206523)) ?? Localizer.GetString(910206515);
        string text2 = record.Get(Localizer.GetString(910206475)) ?? Localizer.GetString(910206515);
        return new Point(int.Parse(text, CultureInfo.InvariantCulture), int.Parse(text2, CultureInfo.InvariantCulture));
    }
    private void SetPosition<T>(Point position)
    {
        string text = typeof(T).ToString();
        // Creates the record through Put on the first save, then sets both fields; the change
        // stays in Settings memory until InvalidateAll writes it out.
        Record record = GetInstance().Settings.GetEntry(text);
        if (record == null)
        {
            GetInstance().Settings.Put(text, (record = new Record(text)));
        }
        record.Set(Localizer.GetString(910206523), position.X.ToString(CultureInfo.InvariantCulture));
        record.Set(Localizer.GetString(910206475), position.Y.ToString(CultureInfo.InvariantCulture));
    }

    //Groesse Holder
    private Size? GetDimensions<T>()
    {
        // Same scheme as GetPosition, with width and height in their own fields but the same
        // fallback string and invariant parsing.
        Record record = GetInstance().Settings.GetEntry(typeof(T).ToString());
        if (record == null) return null;
        string text = record.Get(Localizer.GetString(910206467)) ?? Localizer.GetString(910206515);
        string text2 = record.Get(Localizer.GetString(910206487)) ?? Localizer.GetString(910206515);
        return new Size(int.Parse(text, CultureInfo.InvariantCulture), int.Parse(text2, CultureInfo.InvariantCulture));
    }
    private void SetDimensions<T>(Size size)
    {
        string text = typeof(T).ToString();
        Record record = GetInstance().Settings.GetEntry(text);
        if (record == null)
        {
            GetInstance().Settings.Put(text, (record = new Record(text)));
        }
        record.Set(Localizer.GetString(910206467), size.Width.ToString(CultureInfo.InvariantCulture));
        record.Set(Localizer.GetString(910206487), size.Height.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Anzahl Tage die ein Geburtstag vorraus geholt werden soll
    /// </summary>
    public TimeSpan GetSessionLength()
    {
        // Parses the stored day count in the current culture and makes a span of that many whole
        // days; a stored "14" gives 14 days. A value that is not an integer makes int.Parse throw.
        return new TimeSpan(int.Parse(GetInstance().Settings.GetEntry(Localizer.GetString(910206534)).Get(Localizer.GetString(910206549))), 0, 0, 0, 0);
    }

    /// <summary>
    /// Anzahl Tage die ein Geburtstag vorraus geholt werden soll
    /// </summary>
    public void SetSessionLength(TimeSpan length)
    {
        // Keeps only the whole-day part: a span of 2 days 18 hours is stored as "2". Nothing
        // reaches disk until InvalidateAll.
        GetInstance().Settings.GetEntry(Localizer.GetString(910206534)).Set(Localizer.GetString(910206549), length.Days.ToString());
    }

    /// <summary>
    /// Errechnet den zuständigen Stichtag abhängig von den Einstellungen: Geburtstage vorraus holen
    /// </summary>
    public DateTime ComputeExpiry()
    {
        // Uses the current local time, so the result keeps today's time of day; with 14 stored, a
        // call at 09:30 gives 09:30 fourteen days later.
        DateTime now = DateTime.Now;
        return now + GetSessionLength();
    }

    /// <summary>
    /// Setze Stichtag auf dem Protokoll
    /// </summary>
    public void SetExpiry(DateTime date)
    {
        // SetSessionLength does not clear this cache, so GetExpiry returns the value set here
        // until the next SetExpiry.
        GetInstance().expiry = date;
    }

    /// <summary>
    /// Holt den Stichtag, der neu errechnet wird wenn 'SetExpiry' davor nicht aufgerufen wurde 
    /// </summary>
    public DateTime GetExpiry()
    {
        // Neu errechnen wenn noch nicht vorhanden
        if (!GetInstance().expiry.HasValue)
        {
            // Computed once and then cached: later changes to the day count do not move the result
            // unless SetExpiry replaces it.
            GetInstance().expiry = GetInstance().ComputeExpiry();
        }
        return GetInstance().expiry.Value;
    }



    public Record FindFolder(string name)
    {
        // Finds the first open item whose name field equals name and returns the folder that item
        // points to; with no such item the result is null.
        Catalog.FieldFilter filter = new Catalog.FieldFilter(Localizer.GetString(910209058), name);
        Catalog.FieldFilter filter2 = new Catalog.FieldFilter(Localizer.GetString(910209866), string.Empty);
        Record record = Items.FindFirstTwo(filter, filter2);
        if (record != null)
        {
            return Folders.GetEntry(record.Get(Localizer.GetString(910209266)));
        }
        return null;
    }

    /// <summary>
    /// Sucht Spieler der gesuchten Manschaft
    /// </summary>
    public List<Record> GetTagsFor(string folder)
    {
        // Adds the tag named by each open item in the folder, in item order; two items with the
        // same name give the same tag twice, and whatever Tags.GetEntry returns is added as is.
        List<Record> list = new List<Record>();

        foreach (Record element in GetItemsInFolder(folder))
        {
            list.Add(Tags.GetEntry(element.Get(Localizer.GetString(910209058))));
        }
        return list;
    }

    /// <summary>
    /// Sucht Spieler der gesuchten Manschaft
    /// </summary>
    public List<Record> GetItemsInFolder(string folder)
    {
        // Only open items pass, since the return field must be empty; GetItemsByFolder below drops
        // that filter and includes returned items too.
        Catalog.FieldFilter filter = new Catalog.FieldFilter(Localizer.GetString(910209266), folder);
        Catalog.FieldFilter element = new Catalog.FieldFilter(Localizer.GetString(910209866), string.Empty);
        return Items.FindAllMatchingTwo(filter, element);
    }

    /// <summary>
    /// Sucht Spieler der gesuchten Manschaft
    /// </summary>
    public List<Record> GetItemsByFolder(string folder)
    {
        Catalog.FieldFilter filter = new Catalog.FieldFilter(Localizer.GetString(910209266), folder);
        return Items.FindAllMatching(filter);
    }

    public List<Record> GetItemsByName(string name)
    {
        // The name field holds a Tags key, so DeleteTag uses this to find every item of a tag.
        Catalog.FieldFilter filter = new Catalog.FieldFilter(Localizer.GetString(910209058), name);
        return Items.FindAllMatching(filter);
    }

    public int GetFirstYear()
    {
        try
        {
            // Parses the date field of whichever record GetAllEntries lists first, in the current
            // culture; an empty catalog, a missing field or an unparsable date all land in the
            // catch and give 0.
            return DateTime.Parse(Items.GetAllEntries()[0].Get(Localizer.GetString(910209075))).Year;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Fügt einen Eintrag mit dem heutigen Datum hinzu
    /// </summary>
    public Record AddItem(string name, string manschaft, DateTime stichtag)
    {
        // Passes the current moment as CreateItem's geburtstag argument; ToShortDateString there
        // keeps only its date part.
        return CreateItem(name, manschaft, DateTime.Now, stichtag);
    }

    /// <summary>
    /// Sucht nach einem Eintrag
    /// </summary>
    public Record FindOrAddItem(string name, string manschaft, DateTime geburtstag, DateTime stichtag)
    {
        // Compares trimmed name and folder plus both dates as current-culture short date strings,
        // so time of day is ignored: calls on the same day at different hours find the same item.
        // Returned items match as well. The first match in a linear scan wins; with none, a new
        // item is created and saved.
        string name2 = name.Trim();
        string manschaft2 = manschaft.Trim();
        string shortDateString = stichtag.ToShortDateString();
        string shortDateString2 = geburtstag.ToShortDateString();
        foreach (Record record in Items.GetAllEntries())
        {
            if (record.Get(Localizer.GetString(910209266)) == manschaft2 && record.Get(Localizer.GetString(910209058)) == name2 && record.Get(Localizer.GetString(910209075)) == shortDateString2 && record.Get(Localizer.GetString(910209054)) == shortDateString)
            {
                return record;
            }
        }

        return CreateItem(name, manschaft, geburtstag, stichtag);
    }

    /// <summary>
    /// Fügt einen Eintrag hinzu
    /// </summary>
    public Record CreateItem(string name, string manschaft, DateTime geburtstag, DateTime stichtag)
    {
        // Name and folder are trimmed and both dates stored as current-culture short date strings,
        // the same form FindOrAddItem compares against. The whole Items file is rewritten on every
        // call.
        Record record = new Record(instance.Items.NewKey());
        record.Set(Localizer.GetString(910209058), name.Trim());
        record.Set(Localizer.GetString(910209266), manschaft.Trim());
        record.Set(Localizer.GetString(910209075), geburtstag.ToShortDateString());
        record.Set(Localizer.GetString(910209054), stichtag.ToShortDateString());
        Items.AddEntry(record);
        Items.WriteXml(Localizer.GetString(910206582));
        return record;
    }

    public void SetReturnDate(Record record, DateTime lastTest)
    {
        // Changes the record only in memory; CheckOutItem also writes Items to disk. A non-empty
        // value takes the item out of every open-item filter in this class.
        record.Set(Localizer.GetString(910209866), lastTest.ToShortDateString());
    }

    public Record CheckOutItem(string id)
    {
        // Stamps today's date into the return field and saves Items, which removes the item from
        // the open lists and from the overdue check.
        Record record = instance.Items.GetEntry(id);
        SetReturnDate(record, DateTime.Now);
        Items.WriteXml(Localizer.GetString(910206582));
        return record;
    }

    public Record RenewItem(string id, DateTime stichtag)
    {
        Record record = instance.Items.GetEntry(id);
        // Replaces only the stichtag field and leaves the return field as is, so a returned item
        // stays returned.
        record.Set(Localizer.GetString(910209054), stichtag.ToShortDateString());
        Items.WriteXml(Localizer.GetString(910206582));
        return record;
    }

    /// <summary>
    /// Fügt einen neuen Manschaftseintrag hinzu
    /// </summary>
    public void SaveFolder(string id, string name, string text, bool overwrite)
    {
        // Key and values are trimmed before storing; with overwrite the record goes in through Put
        // under its key, otherwise through AddEntry, and the Folders file is then rewritten.
        Record record = new Record(id.Trim());
        record.Set(Localizer.GetString(910209244), name.Trim());
        record.Set(Localizer.GetString(910206566), text.Trim());
        if (overwrite)
        {
            Folders.Put(record.GetKey(), record);
        }
        else
        {
            Folders.AddEntry(record);
        }
        Folders.WriteXml(Localizer.GetString(910206864));
    }

    /// <summary>
    /// Fügt einen neuen Spieler hinzu oder überschreibt einen bestehenden
    /// </summary>
    public Record SaveTag(string id, string firstName, string lastName, string gender, string class_number, bool overwrite)
    {
        // Same pattern as SaveFolder for a tag with four trimmed fields; the record built here is
        // returned.
        Record record = new Record(id.Trim());
        record.Set(Localizer.GetString(910209289), firstName.Trim());
        record.Set(Localizer.GetString(910210946), lastName.Trim());
        record.Set(Localizer.GetString(910206899), gender.Trim());
        record.Set(Localizer.GetString(910206877), class_number.Trim());
        if (overwrite)
        {
            Tags.Put(record.GetKey(), record);
        }
        else
        {
            Tags.AddEntry(record);
        }
        Tags.WriteXml(Localizer.GetString(910206911));
        return record;
    }

    public void DeleteFolder(string keyV)
    {
        // Every item in the folder, open or returned, is removed before the folder itself, and
        // both files are written, so Items keeps no entry pointing at the deleted key.
        foreach (Record record in GetItemsByFolder(keyV))
        {
            Items.RemoveEntry(record.GetKey());
        }
        Folders.RemoveEntry(keyV);
        Items.WriteXml(Localizer.GetString(910206582));
        Folders.WriteXml(Localizer.GetString(910206864));
    }
    public void DeleteTag(string keyV)
    {
        // Same cascade for a tag: every item whose name field equals the tag key is removed first.
        foreach (Record record in GetItemsByName(keyV))
        {
            Items.RemoveEntry(record.GetKey());
        }
        Tags.RemoveEntry(keyV);
        Items.WriteXml(Localizer.GetString(910206582));
        Tags.WriteXml(Localizer.GetString(910206911));
    }

    /// <summary>
    /// True Wenn Stichtag überschritten
    /// </summary>
    public static bool IsExpired(string stichtag)
    {
        // Parses in the current culture and adds one day so the whole due day still counts as in
        // time: a date of day D expires only once the clock passes the midnight that ends D.
        DateTime dateTime = DateTime.Parse(stichtag).AddDays(1.0);
        return dateTime < DateTime.Now;
    }

    public List<Record> GetItemsSnapshot()
    {
        List<Record> result;
        // Copies under the lock so callers can enumerate while a refresh rebuilds the list; the
        // Record objects inside are shared.
        lock (itemsSnapshot)
        {
            result = new List<Record>(itemsSnapshot);
        }
        return result;
    }
    private static void RefreshItemsSnapshot(object state)
    {
        // Rebuilds from scratch with one new record per open item, holding its key, name, one
        // field of its tag and both dates; each open item's name must resolve to a tag for this
        // lookup.
        lock (GetInstance().itemsSnapshot)
        {
            GetInstance().itemsSnapshot.Clear();
            Logger.SetEnabled(false);
            foreach (Record element in GetInstance().Items.FindAllMatching(new Catalog.FieldFilter(Localizer.GetString(910209866), string.Empty)))
            {
                Record record = new Record(element.GetKey());
                record.Set(Localizer.GetString(910209058), element.Get(Localizer.GetString(910209058)));
                record.Set(Localizer.GetString(910209289), GetInstance().Tags.GetEntry(element.Get(Localizer.GetString(910209058))).Get(Localizer.GetString(910209289)));
                record.Set(Localizer.GetString(910209075), element.Get(Localizer.GetString(910209075)));
                record.Set(Localizer.GetString(910209054), element.Get(Localizer.GetString(910209054)));
                GetInstance().itemsSnapshot.Add(record);
            }
            Logger.SetEnabled(true);
        }
    }

    public List<Record> GetTagsSnapshot()
    {
        List<Record> result;
        lock (tagsSnapshot)
        {
            result = new List<Record>(tagsSnapshot);
        }
        return result;
    }

    public List<Record> GetOverdueItems()
    {
        List<Record> result;
        // RefreshTagsSnapshot fills this list under the tagsSnapshot lock.
        lock (tagsSnapshot)
        {
            result = new List<Record>(overdueItems);
        }
        return result;
    }

    private static void RefreshTagsSnapshot(object state)
    {
        // Covers every item, returned or not, copying its fields plus two fields of its tag and,
        // under a separate key, the name field of its folder; both the tag and the folder must
        // exist for the lookups.
        lock (GetInstance().tagsSnapshot)
        {
            GetInstance().tagsSnapshot.Clear();
            GetInstance().overdueItems.Clear();
            Logger.SetEnabled(false);
            foreach (Record element in GetInstance().Items.GetAllEntries())
            {
                Record record = new Record(element.GetKey());
                record.Set(Localizer.GetString(910209058), element.Get(Localizer.GetString(910209058)));
                record.Set(Localizer.GetString(910209289), GetInstance().Tags.GetEntry(element.Get(Localizer.GetString(910209058))).Get(Localizer.GetString(910209289)));
                record.Set(Localizer.GetString(910210946), GetInstance().Tags.GetEntry(element.Get(Localizer.GetString(910209058))).Get(Localizer.GetString(910210946)));
                record.Set(Localizer.GetString(910209075), element.Get(Localizer.GetString(910209075)));
                record.Set(Localizer.GetString(910209866), element.Get(Localizer.GetString(910209866)));
                record.Set(Localizer.GetString(910209054), element.Get(Localizer.GetString(910209054)));
                record.Set(Localizer.GetString(910209266), element.Get(Localizer.GetString(910209266)));
                record.Set(Localizer.GetString(910210635), GetInstance().Folders.GetEntry(element.Get(Localizer.GetString(910209266))).Get(Localizer.GetString(910209244)));
                GetInstance().tagsSnapshot.Add(record);

                // Overdue means still open and past the stichtag field as IsExpired measures it;
                // these are the same record objects held in tagsSnapshot.
                if (element.Get(Localizer.GetString(910209866)).Length == 0 && IsExpired(element.Get(Localizer.GetString(910209054))))
                {
                    GetInstance().overdueItems.Add(record);
                }
            }
            Logger.SetEnabled(true);
        }
    }

    public List<Record> GetOrphanedTags()
    {
        List<Record> result;
        lock (orphanedTags)
        {
            result = new List<Record>(orphanedTags);
        }
        return result;
    }

    private static void RefreshOrphanedTags(object state)
    {
        lock (GetInstance().orphanedTags)
        {
            // Gathers the name fields of open items into a set, then keeps each tag whose key is
            // missing from it: a tag with no items, or with all items returned, counts as
            // orphaned.
            GetInstance().orphanedTags.Clear();
            HashSet<string> names = new HashSet<string>();
            foreach (Record element in GetInstance().Items.FindAllMatching(new Catalog.FieldFilter(Localizer.GetString(910209866), string.Empty)))
            {
                names.Add(element.Get(Localizer.GetString(910209058)));
            }
            foreach (Record element2 in GetInstance().Tags.GetAllEntries())
            {
                if (!names.Contains(element2.GetKey()))
                {
                    GetInstance().orphanedTags.Add(element2);
                }
            }
        }
    }

    /// <summary>
    /// Any add, update or removal in Tags, Folders or Items rebuilds all three cached lists in full.
    /// </summary>
    private void RefreshSnapshots(string key, Record record)
    {
        // The changed key and record are ignored, so each single edit costs full scans of Items
        // and Tags.
        RefreshOrphanedTags(null);
        RefreshItemsSnapshot(null);
        RefreshTagsSnapshot(null);
    }

    /// <summary>
    /// Listeners registered here hear every add, update and removal in Items, after RefreshSnapshots
    /// has been registered.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemsChangedHandler(ItemsChangedHandler handler)
    {
        // Synchronized on an instance method locks the Vault itself, so adds and removes cannot
        // interleave; Delegate.Combine accepts the null field on the first add.
        itemsChanged = (ItemsChangedHandler)System.Delegate.Combine(itemsChanged, handler);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemsChangedHandler(ItemsChangedHandler handler)
    {
        // Delegate.Remove drops the last matching entry and leaves the field null once no listener
        // remains.
        itemsChanged = (ItemsChangedHandler)System.Delegate.Remove(itemsChanged, handler);
    }
    public void OnItemsChanged(string key, Record record)
    {
        // Listeners get only the record, not the key, and nothing is raised when none are
        // attached.
        if (this.itemsChanged != null)
        {
            this.itemsChanged(record);
        }
    }

    /// <summary>
    /// Listeners registered here are raised by OnTagsChanged, which the constructor attaches to
    /// every add, update and removal in Tags.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddTagsChangedHandler(TagsChangedHandler handler)
    {
        tagsChanged = (TagsChangedHandler)System.Delegate.Combine(tagsChanged, handler);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveTagsChangedHandler(TagsChangedHandler handler)
    {
        tagsChanged = (TagsChangedHandler)System.Delegate.Remove(tagsChanged, handler);
    }
    public void OnTagsChanged(string key, Record record)
    {
        if (this.tagsChanged != null)
        {
            this.tagsChanged(record);
        }
    }


    /// <summary>
    /// Listeners registered here are raised by OnFoldersChanged, which the constructor attaches to
    /// every add, update and removal in Folders.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddFoldersChangedHandler(FoldersChangedHandler handler)
    {
        foldersChanged = (FoldersChangedHandler)System.Delegate.Combine(foldersChanged, handler);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveFoldersChangedHandler(FoldersChangedHandler handler)
    {
        foldersChanged = (FoldersChangedHandler)System.Delegate.Remove(foldersChanged, handler);
    }

    public void OnFoldersChanged(string key, Record record)
    {
        if (this.foldersChanged != null)
        {
            this.foldersChanged(record);
        }
    }

    public ListViewItem CreateListViewItem(Record record, Catalog catalog, ListView listView)
    {
        // The item text is the record key, so column 0 always shows the key; each later column's
        // header text is the field name read, so columns Key, A, B give subitems from fields A and
        // B.
        ListViewItem listViewItem = new ListViewItem(record.GetKey());
        for (int i = 1; i < listView.Columns.Count; i++)
        {
            listViewItem.SubItems.Add(record.Get(listView.Columns[i].Text));
        }
        return listViewItem;
    }

    public bool MatchesSearch(ListViewItem listViewItem, string text)
    {
        // Every term must be found; once one term misses, later terms are no longer tested.
        bool isInDataBase = true;

        // Splitting keeps empty strings between adjacent separators, so "ab, cd" gives "ab", ""
        // and "cd"; an empty term is contained in any text and never causes a miss, so an empty
        // search matches every item.
        string[] array = text.Split(new char[]
        {
            ' ', ',',
            '-', ';',
            '.', '/',
            '|'
        });

        for (int i = 0; i < array.Length; i++)
        {
            string text2 = array[i];
            if (isInDataBase)
            {
                string text3 = text2.Trim().ToLower();
                bool flag2 = false;
                for (int j = 0; j < listViewItem.SubItems.Count && !flag2; j++)
                {
                    // Case-insensitive substring test over SubItems, whose index 0 is the item's
                    // own text, the key set by CreateListViewItem.
                    flag2 = listViewItem.SubItems[j].Text.ToLower().Contains(text3);
                }
                isInDataBase = flag2;
            }
        }

        return isInDataBase;
    }
    public bool MatchesSearchTerms(Record record, string text)
    {
        // Same all-terms rule as MatchesSearch, applied to the record's fields instead of a
        // ListView row.
        bool result = true;

        string[] array = text.Split(new char[]
        {
            ' ', ',',
            '-', ';',
            '.', '/',
            '|'
        });

        for (int i = 0; i < array.Length; i++)
        {
            string text2 = array[i];
            if (result)
            {
                string text3 = text2.Trim().ToLower();
                bool flag2 = false;

                // Searches the names returned by GetFields plus one extra field. The same all-terms rule
                // applies as in MatchesSearch.
                var list = record.GetFields();
                list.Add(Localizer.GetString(910212955));

                foreach (string name in list)
                {
                    // Stops at the first field containing the term.
                    flag2 = record.Get(name).ToLower().Contains(text3);
                    if (flag2)
                    {
                        break;
                    }
                }
                result = flag2;
            }
        }

        return result;
    }
    public void InvalidateAll()
    {
        // Writes all four catalogs; this is the only place Settings is saved, so window positions,
        // sizes and the day count reach disk only through this call.
        Tags.WriteXml(Localizer.GetString(910206911));
        Folders.WriteXml(Localizer.GetString(910206864));
        Items.WriteXml(Localizer.GetString(910206582));
        Settings.WriteXml(Localizer.GetString(910206534));
    }
}
