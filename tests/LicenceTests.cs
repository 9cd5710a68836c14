using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class LicenceTests
{
    [Fact]
    public void RegistrationSavesAnUnknownKeyAndStaysUnactivated()
    {
        TestApp.FreshVault();
        string key = "MADE-UP-" + Guid.NewGuid();
        RegistrationForm form = TestApp.Show(new RegistrationForm());
        Button ok = TestApp.Get<Button>(form, "btn_Ok");
        TestApp.Type(form, "txt_uName", "Made Up Ltd");
        TestApp.Type(form, "txt_Key", " ab ");
        Assert.False(ok.Enabled);

        TestApp.Type(form, "txt_Key", key);
        TestApp.Click(form, "btn_Ok");

        string file = (string)typeof(Licensing).GetField("_fileName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        using (EncryptedFileReader reader = new EncryptedFileReader(AccessMode.CurrentUser, file))
        {
            Assert.Equal(key, StringCipher.Decrypt(reader.ReadLine(), Licensing.GetHardwareId()));
        }
        Assert.False(Licensing.IsActivated());
        Assert.Null(Licensing.GetRegistrationCode());
    }

    [Fact]
    public void TheTimersFirstTickOpensTheAboutBoxAndLaterTicksCycleTheYears()
    {
        TestApp.FreshVault();
        MainForm3 launcher = TestApp.StartLauncher();
        Label licence = TestApp.Get<Label>(launcher, "licenseLabel");

        TestApp.Call(launcher, "OnLicenseTimerTick", null, EventArgs.Empty);
        TestApp.Pump();
        MainForm2 about = Assert.Single(Application.OpenForms.OfType<MainForm2>());
        string text = TestApp.Get<LinkLabel>(about, "lnk_Info").Text;
        Assert.Contains(typeof(MainForm2).Assembly.GetName().Version.ToString(3), text);
        Assert.Contains(DateTime.Now.Year.ToString(), text);
        string[] credits = TestApp.Get<string[]>(about, "_licenses");
        Assert.Contains(credits.Where((credit, index) => index % 2 == 0), credit => text.Contains(credit));
        Assert.True(TestApp.Get<Button>(about, "btn_More").Visible);

        TestApp.Call(launcher, "OnLicenseTimerTick", null, EventArgs.Empty);
        Assert.Equal(TestApp.Text(910210323) + "2008" + TestApp.Text(910210532), licence.Text);
        for (int year = 2009; year <= DateTime.Now.Year; year++)
            TestApp.Call(launcher, "OnLicenseTimerTick", null, EventArgs.Empty);
        TestApp.Call(launcher, "OnLicenseTimerTick", null, EventArgs.Empty);
        Assert.Equal(TestApp.Text(910210304), licence.Text);
    }
}
