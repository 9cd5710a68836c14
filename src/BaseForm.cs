using System;
using System.Windows.Forms;

/// <summary>
/// The program's windows: each answers the hot keys and offers its focus entry points.
/// </summary>
public class BaseForm : Form
{
    public virtual void OnStartup()
    {
    }

    public virtual void FocusSearch()
    {
    }

    public virtual void FocusLeftFilter()
    {
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        OnStartup();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        EventHandler handler;
        if (HotKeys.SpecialKeys.TryGetValue(keyData, out handler))
        {
            handler(this, EventArgs.Empty);
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
