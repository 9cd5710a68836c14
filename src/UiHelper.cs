using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal static class UiHelper
{
    private static MainForm3 _myOwner;
    private static System.Collections.Generic.List<MainForm> _childForms = new System.Collections.Generic.List<MainForm>();
    private static System.Collections.Generic.List<SaveDialog> _noteForms = new System.Collections.Generic.List<SaveDialog>();
    private static System.Collections.Generic.List<RemoveDialog> _listForms = new System.Collections.Generic.List<RemoveDialog>();
    private static System.Collections.Generic.List<OpenDialog> _toolForms = new System.Collections.Generic.List<OpenDialog>();
    private static System.Collections.Generic.List<ExportDialog> _settingsForms = new System.Collections.Generic.List<ExportDialog>();

    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        SplashForm splash = new();
        splash.Show();
        Application.DoEvents();

        HotKeys.SpecialKeys[Keys.F10] = new EventHandler(_specialKeyF10);
        HotKeys.SpecialKeys[Keys.F6] = new EventHandler(_specialKeyF6);
        HotKeys.SpecialKeys[Keys.F4] = new EventHandler(_specialKeyF4);
        HotKeys.SpecialKeys[Keys.F3] = new EventHandler(_specialKeyF3);
        HotKeys.SpecialKeys[Keys.F2] = new EventHandler(_specialKeyF2);

        Thread.Sleep(Licensing.IsActivated() ? 1500 : 8000);
        splash.Close();

        _myOwner = new();
        Application.Run(_myOwner);

        while (_childForms.Count > 0)
            child_closing(_childForms[_childForms.Count - 1], null);
        while (_settingsForms.Count > 0)
            settings_closing(_settingsForms[_settingsForms.Count - 1], null);
        while (_noteForms.Count > 0)
            note_closing(_noteForms[_noteForms.Count - 1], null);
        while (_listForms.Count > 0)
            list_closing(_listForms[_listForms.Count - 1], null);
        while (_toolForms.Count > 0)
            tool_closing(_toolForms[_toolForms.Count - 1], null);

        Vault.GetInstance().InvalidateAll();
    }

    private static void _specialKeyF10(System.Object sender, EventArgs e)
    {
        ExportDialog el = OpenSettings(true);
    }

    private static void _specialKeyF6(System.Object sender, EventArgs e)
    {
        OpenDialog el = OpenTool(true);
    }

    private static void _specialKeyF4(System.Object sender, EventArgs e)
    {
        RemoveDialog el = OpenList(true);
    }

    private static void _specialKeyF3(System.Object sender, EventArgs e)
    {
        SaveDialog el = OpenNote(true);
    }

    private static void _specialKeyF2(System.Object sender, EventArgs e)
    {
        MainForm el = OpenChildForm(true);
    }

    public static String ToSingleLine(String ins)
    {
        String ret = String.Empty;
        foreach (String cel in ins.Split(new[] { '\n' }))
            ret += (ret.Length > 0 ? Localizer.GetString(910207541) : String.Empty) + cel.Trim();
        return ret;
    }

    public static String ToSingleLineReplaced(String ins)
    {
        String ret = String.Empty;
        foreach (String cel in ins.Replace(Localizer.GetString(910207541), Localizer.GetString(910208423)).Split(new[] { '\n' }))
            ret += (ret.Length > 0 ? Localizer.GetString(910208423) : String.Empty) + cel.Trim();
        return ret;
    }

    public static MainForm OpenChildForm(bool topmost)
    {
        MainForm ret;
        if (!topmost || _childForms.Count == 0)
        {
            ret = new MainForm();
            if (_childForms.Count == 0)
            {
                ret.Location = Vault.GetInstance().GetMainLocation() ?? new Point(_myOwner.Location.X + _myOwner.Size.Width, _myOwner.Location.Y);
                ret.StartPosition = FormStartPosition.Manual;
                var si = Vault.GetInstance().GetMainSize();
                if (si != null)
                    ret.Size = si.Value;
            }
            ret.FormClosing += child_closing;
            _childForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _childForms[_childForms.Count - 1];
            ret.BringToFront();
        }
        ret.FocusSearch();
        return ret;
    }

    private static void child_closing(object sender, FormClosingEventArgs e)
    {
        MainForm ret = (MainForm)sender;
        if (_childForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetMainLocation(ret.Location);
            Vault.GetInstance().SetMainSize(ret.Size);
        }
        _childForms.Remove(ret);
    }

    public static SaveDialog OpenNote(bool topmost)
    {
        return OpenNoteWith(topmost, null, null);
    }

    public static SaveDialog OpenNoteWith(bool topmost, String caption, String baseStyle)
    {
        SaveDialog ret;
        if (!topmost || _noteForms.Count == 0)
        {
            ret = new SaveDialog(caption, baseStyle);
            if (_noteForms.Count == 0)
            {
                ret.Location = Vault.GetInstance().GetHandOutLocation() ?? new Point(_myOwner.Location.X + _myOwner.Size.Width, _myOwner.Location.Y);
                ret.StartPosition = FormStartPosition.Manual;
                var si = Vault.GetInstance().GetHandOutSize();
                if (si != null)
                    ret.Size = si.Value;
            }
            ret.FormClosing += new FormClosingEventHandler(note_closing);
            _noteForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _noteForms[_noteForms.Count - 1];
            ret.SetFilters(caption, baseStyle);
            ret.BringToFront();
        }
        ret.FocusLeftFilter();
        return ret;
    }

    private static void note_closing(object sender, FormClosingEventArgs e)
    {
        SaveDialog ret = (SaveDialog)sender;
        if (_noteForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetHandOutLocation(ret.Location);
            Vault.GetInstance().SetHandOutSize(ret.Size);
        }
        _noteForms.Remove(ret);
    }

    public static RemoveDialog OpenList(bool topmost)
    {
        return OpenListWith(topmost, null);
    }

    public static RemoveDialog OpenListWith(bool topmost, String baseStyle)
    {
        RemoveDialog ret;
        if (!topmost || _listForms.Count == 0)
        {
            ret = new RemoveDialog(baseStyle);
            if (_listForms.Count == 0)
            {
                var si = Vault.GetInstance().GetReturnSize();
                if (si != null)
                    ret.Size = si.Value;
                ret.Location = Vault.GetInstance().GetReturnLocation() ?? new Point(_myOwner.Location.X + _myOwner.Size.Width, _myOwner.Location.Y + _myOwner.Size.Height - ret.Size.Height);
                ret.StartPosition = FormStartPosition.Manual;
            }
            ret.FormClosing += new FormClosingEventHandler(list_closing);
            _listForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _listForms[_listForms.Count - 1];
            ret.SetComboValue(baseStyle);
            ret.BringToFront();
        }
        ret.FocusSearch();
        return ret;
    }

    private static void list_closing(object sender, FormClosingEventArgs e)
    {
        RemoveDialog ret = (RemoveDialog)sender;
        if (_listForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetReturnLocation(ret.Location);
            Vault.GetInstance().SetReturnSize(ret.Size);
        }
        _listForms.Remove(ret);
    }

    public static OpenDialog OpenTool(bool topmost)
    {
        return OpenToolWith(topmost, null);
    }

    public static OpenDialog OpenToolWith(bool topmost, String caption)
    {
        OpenDialog ret;
        if (!topmost || _toolForms.Count == 0)
        {
            ret = new OpenDialog(caption);
            if (_toolForms.Count == 0)
            {
                var si = Vault.GetInstance().GetRenewSize();
                if (si != null)
                    ret.Size = si.Value;
                ret.Location = Vault.GetInstance().GetRenewLocation() ?? new Point(_myOwner.Location.X + _myOwner.Size.Width, _myOwner.Location.Y + (_myOwner.Size.Height - ret.Size.Height) / 2);
                ret.StartPosition = FormStartPosition.Manual;
            }
            ret.FormClosing += new FormClosingEventHandler(tool_closing);
            _toolForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _toolForms[_toolForms.Count - 1];
            ret.SetSearchText(caption);
            ret.BringToFront();
        }
        ret.SetInitialFocus();
        return ret;
    }

    private static void tool_closing(object sender, FormClosingEventArgs e)
    {
        OpenDialog ret = (OpenDialog)sender;
        if (_toolForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetRenewLocation(ret.Location);
            Vault.GetInstance().SetRenewSize(ret.Size);
        }
        _toolForms.Remove(ret);
    }

    public static ExportDialog OpenSettings(bool topmost)
    {
        ExportDialog ret;
        if (!topmost || _settingsForms.Count == 0)
        {
            ret = new ExportDialog();
            if (_settingsForms.Count == 0)
            {
                ret.Location = Vault.GetInstance().GetOverviewLocation() ?? new Point(_myOwner.Location.X + _myOwner.Size.Width, _myOwner.Location.Y);
                ret.StartPosition = FormStartPosition.Manual;
                var si = Vault.GetInstance().GetOverviewSize();
                if (si != null)
                    ret.Size = si.Value;
            }
            ret.FormClosing += new FormClosingEventHandler(settings_closing);
            _settingsForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _settingsForms[_settingsForms.Count - 1];
            ret.BringToFront();
        }
        ret.FocusSearch();
        return ret;
    }

    private static void settings_closing(object sender, FormClosingEventArgs e)
    {
        ExportDialog ret = (ExportDialog)sender;
        if (_settingsForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetOverviewLocation(ret.Location);
            Vault.GetInstance().SetOverviewSize(ret.Size);
        }
        _settingsForms.Remove(ret);
    }

    internal static void AppendLine(ref System.Text.StringBuilder sb, String ins)
    {
        AppendPart(ref sb, ins, null);
    }

    internal static void AppendPart(ref System.Text.StringBuilder sb, String ins, String word)
    {
        if (ins == null || ins.Trim().Length <= 0)
            return;
        if (sb.Length > 0)
            sb.Append(Localizer.GetString(910207532));
        if (word != null)
            sb.Append(word);
        sb.Append(ins);
    }

    internal static int IndexOfMinimum(int[] ins)
    {
        int ret = -1;
        for (int i = 0, loopTo = ins.Length - 1; i <= loopTo; i++)
        {
            if (ret < 0 || ins[ret] > ins[i])
                ret = i;
        }
        return ret;
    }
}
