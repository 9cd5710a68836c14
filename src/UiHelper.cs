/*
 * Serves as the application entry point and window manager. Main shows a splash screen, binds
 * function keys to window openers, runs the launcher form, and on exit closes the remaining
 * windows and invalidates the Vault. Each of the five window kinds has a list and an Open/closing
 * pair. Open either creates a new window or, when topmost is set and a window exists, reuses the
 * last one. Only the first window of a kind takes its position and size from the Vault, and
 * closing the last one writes them back. The string helpers join lines and parts with separators
 * taken from Localizer.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal static class UiHelper
{
    /// <summary>
    /// Every Open method places a first window relative to this form, so it must be set by Main
    /// before any window opens.
    /// </summary>
    private static MainForm3 _launcher;
    /// <summary>
    /// Open windows of each kind in opening order; the last entry is the one reused when topmost is
    /// true.
    /// </summary>
    private static System.Collections.Generic.List<MainForm> _childForms = new System.Collections.Generic.List<MainForm>();
    private static System.Collections.Generic.List<SaveDialog> _handOutForms = new System.Collections.Generic.List<SaveDialog>();
    private static System.Collections.Generic.List<RemoveDialog> _returnForms = new System.Collections.Generic.List<RemoveDialog>();
    private static System.Collections.Generic.List<OpenDialog> _renewForms = new System.Collections.Generic.List<OpenDialog>();
    private static System.Collections.Generic.List<ExportDialog> _overviewForms = new System.Collections.Generic.List<ExportDialog>();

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

        // The splash stays 1.5 seconds when activated and 8 seconds otherwise; this first use of
        // Licensing runs its static constructor, which reads the license file.
        Thread.Sleep(Licensing.IsActivated() ? 1500 : 8000);
        splash.Close();

        _launcher = new();
        Application.Run(_launcher);

        // After Application.Run returns, the closing handlers are called directly with null
        // arguments. Each call removes the last entry, so every loop ends. Because a handler saves
        // only when Count is 1, only the final window of each kind stores its geometry.
        while (_childForms.Count > 0)
            child_closing(_childForms[_childForms.Count - 1], null);
        while (_overviewForms.Count > 0)
            overview_closing(_overviewForms[_overviewForms.Count - 1], null);
        while (_handOutForms.Count > 0)
            handOut_closing(_handOutForms[_handOutForms.Count - 1], null);
        while (_returnForms.Count > 0)
            return_closing(_returnForms[_returnForms.Count - 1], null);
        while (_renewForms.Count > 0)
            renew_closing(_renewForms[_renewForms.Count - 1], null);

        // Runs only after every window kind has stored its geometry.
        Vault.GetInstance().InvalidateAll();
    }

    /// <summary>
    /// The hotkeys pass true, so a repeated press brings the existing window forward instead of
    /// opening another.
    /// </summary>
    private static void _specialKeyF10(System.Object sender, EventArgs e)
    {
        OpenOverview(true);
    }

    private static void _specialKeyF6(System.Object sender, EventArgs e)
    {
        OpenRenew(true);
    }

    private static void _specialKeyF4(System.Object sender, EventArgs e)
    {
        OpenReturn(true);
    }

    private static void _specialKeyF3(System.Object sender, EventArgs e)
    {
        OpenHandOut(true);
    }

    private static void _specialKeyF2(System.Object sender, EventArgs e)
    {
        OpenChildForm(true);
    }

    /// <summary>
    /// Splits on '\n' and trims each piece, which also removes '\r', then joins the pieces with a
    /// separator. Leading blank lines vanish because ret is still empty, but later blank lines
    /// produce doubled separators. Example: "a\r\n b" becomes "a" + separator + "b".
    /// </summary>
    public static String ToSingleLine(String ins)
    {
        String ret = String.Empty;
        foreach (String cel in ins.Split(new[] { '\n' }))
            ret += (ret.Length > 0 ? Localizer.GetString(910207541) : String.Empty) + cel.Trim();
        return ret;
    }

    /// <summary>
    /// First turns any existing separator used by ToSingleLine into the replacement string, then
    /// joins lines with that replacement, so the output holds only one kind of separator.
    /// </summary>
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
        // Creates a new window when reuse is not requested or none exists; otherwise the else
        // branch reuses the last one.
        if (!topmost || _childForms.Count == 0)
        {
            ret = new MainForm();
            // Only the first window of a kind restores the saved geometry; later ones keep their
            // default placement.
            if (_childForms.Count == 0)
            {
                // Without a saved location, the window sits at the launcher's right edge, aligned
                // with its top.
                ret.Location = Vault.GetInstance().GetMainLocation() ?? new Point(_launcher.Location.X + _launcher.Size.Width, _launcher.Location.Y);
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
        // Focus is set in both branches, so a reused window is also ready for input.
        ret.FocusSearch();
        return ret;
    }

    private static void child_closing(object sender, FormClosingEventArgs e)
    {
        MainForm ret = (MainForm)sender;
        // Saves only for the last open window of this kind, and not when it is minimized, since a
        // minimized window's location and size don't describe its normal placement.
        if (_childForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetMainLocation(ret.Location);
            Vault.GetInstance().SetMainSize(ret.Size);
        }
        _childForms.Remove(ret);
    }

    public static SaveDialog OpenHandOut(bool topmost)
    {
        return OpenHandOutWith(topmost, null, null);
    }

    public static SaveDialog OpenHandOutWith(bool topmost, String folderFilter, String tagFilter)
    {
        SaveDialog ret;
        if (!topmost || _handOutForms.Count == 0)
        {
            ret = new SaveDialog(folderFilter, tagFilter);
            if (_handOutForms.Count == 0)
            {
                ret.Location = Vault.GetInstance().GetHandOutLocation() ?? new Point(_launcher.Location.X + _launcher.Size.Width, _launcher.Location.Y);
                ret.StartPosition = FormStartPosition.Manual;
                var si = Vault.GetInstance().GetHandOutSize();
                if (si != null)
                    ret.Size = si.Value;
            }
            ret.FormClosing += new FormClosingEventHandler(handOut_closing);
            _handOutForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _handOutForms[_handOutForms.Count - 1];
            // A reused window gets the caller's filters, so calls through OpenHandOutWith take
            // effect either way.
            ret.SetFilters(folderFilter, tagFilter);
            ret.BringToFront();
        }
        ret.FocusLeftFilter();
        return ret;
    }

    private static void handOut_closing(object sender, FormClosingEventArgs e)
    {
        SaveDialog ret = (SaveDialog)sender;
        if (_handOutForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetHandOutLocation(ret.Location);
            Vault.GetInstance().SetHandOutSize(ret.Size);
        }
        _handOutForms.Remove(ret);
    }

    public static RemoveDialog OpenReturn(bool topmost)
    {
        return OpenReturnWith(topmost, null);
    }

    public static RemoveDialog OpenReturnWith(bool topmost, String tagName)
    {
        RemoveDialog ret;
        if (!topmost || _returnForms.Count == 0)
        {
            ret = new RemoveDialog(tagName);
            if (_returnForms.Count == 0)
            {
                // Size is applied before Location because the fallback uses ret.Size.Height.
                // Example: a launcher at Y 100 with height 600 and a dialog of height 200 gives Y
                // 100 + 600 - 200 = 500, which aligns the bottoms.
                var si = Vault.GetInstance().GetReturnSize();
                if (si != null)
                    ret.Size = si.Value;
                ret.Location = Vault.GetInstance().GetReturnLocation() ?? new Point(_launcher.Location.X + _launcher.Size.Width, _launcher.Location.Y + _launcher.Size.Height - ret.Size.Height);
                ret.StartPosition = FormStartPosition.Manual;
            }
            ret.FormClosing += new FormClosingEventHandler(return_closing);
            _returnForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _returnForms[_returnForms.Count - 1];
            ret.SetComboValue(tagName);
            ret.BringToFront();
        }
        ret.FocusSearch();
        return ret;
    }

    private static void return_closing(object sender, FormClosingEventArgs e)
    {
        RemoveDialog ret = (RemoveDialog)sender;
        if (_returnForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetReturnLocation(ret.Location);
            Vault.GetInstance().SetReturnSize(ret.Size);
        }
        _returnForms.Remove(ret);
    }

    public static OpenDialog OpenRenew(bool topmost)
    {
        return OpenRenewWith(topmost, null);
    }

    public static OpenDialog OpenRenewWith(bool topmost, String searchText)
    {
        OpenDialog ret;
        if (!topmost || _renewForms.Count == 0)
        {
            ret = new OpenDialog(searchText);
            if (_renewForms.Count == 0)
            {
                var si = Vault.GetInstance().GetRenewSize();
                if (si != null)
                    ret.Size = si.Value;
                // The fallback centres the window vertically beside the launcher. Example: a
                // launcher at Y 100 with height 600 and a dialog of height 200 gives 100 + (600 -
                // 200) / 2 = 300.
                ret.Location = Vault.GetInstance().GetRenewLocation() ?? new Point(_launcher.Location.X + _launcher.Size.Width, _launcher.Location.Y + (_launcher.Size.Height - ret.Size.Height) / 2);
                ret.StartPosition = FormStartPosition.Manual;
            }
            ret.FormClosing += new FormClosingEventHandler(renew_closing);
            _renewForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _renewForms[_renewForms.Count - 1];
            ret.SetSearchText(searchText);
            ret.BringToFront();
        }
        ret.SetInitialFocus();
        return ret;
    }

    private static void renew_closing(object sender, FormClosingEventArgs e)
    {
        OpenDialog ret = (OpenDialog)sender;
        if (_renewForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetRenewLocation(ret.Location);
            Vault.GetInstance().SetRenewSize(ret.Size);
        }
        _renewForms.Remove(ret);
    }

    public static ExportDialog OpenOverview(bool topmost)
    {
        ExportDialog ret;
        if (!topmost || _overviewForms.Count == 0)
        {
            ret = new ExportDialog();
            if (_overviewForms.Count == 0)
            {
                ret.Location = Vault.GetInstance().GetOverviewLocation() ?? new Point(_launcher.Location.X + _launcher.Size.Width, _launcher.Location.Y);
                ret.StartPosition = FormStartPosition.Manual;
                var si = Vault.GetInstance().GetOverviewSize();
                if (si != null)
                    ret.Size = si.Value;
            }
            ret.FormClosing += new FormClosingEventHandler(overview_closing);
            _overviewForms.Add(ret);
            ret.Show();
        }
        else
        {
            ret = _overviewForms[_overviewForms.Count - 1];
            ret.BringToFront();
        }
        ret.FocusSearch();
        return ret;
    }

    private static void overview_closing(object sender, FormClosingEventArgs e)
    {
        ExportDialog ret = (ExportDialog)sender;
        if (_overviewForms.Count == 1 && ret.WindowState != FormWindowState.Minimized)
        {
            Vault.GetInstance().SetOverviewLocation(ret.Location);
            Vault.GetInstance().SetOverviewSize(ret.Size);
        }
        _overviewForms.Remove(ret);
    }

    internal static void AppendLine(ref System.Text.StringBuilder sb, String ins)
    {
        AppendPart(ref sb, ins, null);
    }

    /// <summary>
    /// Skips null or whitespace-only input. The separator goes only between parts, and word is
    /// placed before the text. Example: on an empty builder, "x" with word "A: " gives "A: x", and
    /// a second part is preceded by the separator.
    /// </summary>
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

    /// <summary>
    /// Returns -1 for an empty array. The strict comparison keeps the first index of the smallest
    /// value, so {3, 1, 1} gives 1.
    /// </summary>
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
