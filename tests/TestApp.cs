using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's parts as UiHelper.Main joins them, on empty catalogs in a working
/// directory of the test's own.
/// </summary>
internal static class TestApp
{
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Closes every window, and starts a new vault on empty catalogs, as a first start would.
    /// </summary>
    internal static Vault FreshVault()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            form.Close();
        Pump();
        string directory = Path.Combine(Path.GetTempPath(), "tagloans-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(directory);
        Directory.SetCurrentDirectory(directory);
        return Restart();
    }

    /// <summary>
    /// Drops the vault, so the next GetInstance reads the catalogs anew, as the next run does.
    /// </summary>
    internal static Vault Restart()
    {
        typeof(Vault).GetField("instance", Hidden).SetValue(null, null);
        return Vault.GetInstance();
    }

    /// <summary>
    /// The launcher with the hot keys, as UiHelper.Main makes them, shown.
    /// </summary>
    internal static MainForm3 StartLauncher()
    {
        foreach (Keys key in new[] { Keys.F10, Keys.F6, Keys.F4, Keys.F3, Keys.F2 })
        {
            MethodInfo handler = typeof(UiHelper).GetMethod("_specialKey" + key, Hidden);
            HotKeys.SpecialKeys[key] = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), handler);
        }
        MainForm3 launcher = new MainForm3();
        typeof(UiHelper).GetField("_launcher", Hidden).SetValue(null, launcher);
        Show(launcher);
        return launcher;
    }

    internal static T Show<T>(T form) where T : Form
    {
        form.Show();
        Pump();
        return form;
    }

    /// <summary>
    /// Lets the windows handle what is queued: loads, paints and timers.
    /// </summary>
    internal static void Pump(int milliseconds = 50)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        do
        {
            Application.DoEvents();
            Thread.Sleep(5);
        } while (DateTime.Now < end);
    }

    internal static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, Hidden).GetValue(owner);
    }

    internal static object Call(object owner, string method, params object[] arguments)
    {
        return owner.GetType().GetMethod(method, Hidden).Invoke(owner, arguments);
    }

    /// <summary>
    /// How many message boxes the clicks have shown. Each is closed after a second, as a user
    /// would close it, so that a test goes on.
    /// </summary>
    internal static int MessageBoxes;

    internal static void Click(object owner, string button)
    {
        using (System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 1000 })
        {
            user.Tick += delegate {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.GetType().Name.Contains("MessageBox")).ToList())
                {
                    MessageBoxes++;
                    box.Close();
                }
            };
            user.Start();
            Get<Button>(owner, button).PerformClick();
        }
        Pump();
    }

    internal static void Type(object owner, string control, string text)
    {
        Get<Control>(owner, control).Text = text;
        Pump();
    }

    internal static string Text(int index)
    {
        return Localizer.GetString(index);
    }
}
