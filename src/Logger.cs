using System.Diagnostics;

/// <summary>
/// Makes the catalogs and traces their changes, one line per change while enabled.
/// </summary>
public sealed class Logger
{
    private static readonly Logger instance = new Logger();

    private static bool enabled = true;

    public static Logger GetInstance()
    {
        return instance;
    }

    public Catalog CreateCatalog(string name)
    {
        return new Catalog(name);
    }

    public static void SetEnabled(bool value)
    {
        enabled = value;
    }

    public static void LogChange(Record record, string change)
    {
        if (enabled)
            Trace.WriteLine(record.GetKey(), change);
    }
}
