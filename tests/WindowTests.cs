using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
    [Fact]
    public void EachHotKeyOpensItsWindow()
    {
        TestApp.FreshVault();
        MainForm3 launcher = TestApp.StartLauncher();
        Press(launcher, Keys.F2);
        Assert.Single(Application.OpenForms.OfType<MainForm>());
        Press(Application.OpenForms.OfType<MainForm>().Single(), Keys.F3);
        Assert.Single(Application.OpenForms.OfType<SaveDialog>());
        Press(launcher, Keys.F4);
        Assert.Single(Application.OpenForms.OfType<RemoveDialog>());
        Press(launcher, Keys.F6);
        Assert.Single(Application.OpenForms.OfType<OpenDialog>());
        Press(launcher, Keys.F10);
        Assert.Single(Application.OpenForms.OfType<ExportDialog>());
    }

    [Fact]
    public void AWindowOpensWhereAndAsLargeAsItWasClosedInTheRunBefore()
    {
        Vault vault = TestApp.FreshVault();
        TestApp.StartLauncher();
        MainForm form = UiHelper.OpenChildForm(false);
        form.Location = new Point(300, 200);
        form.Size = new Size(500, 400);
        TestApp.Pump();
        form.Close();
        vault.InvalidateAll();

        TestApp.Restart();
        MainForm again = UiHelper.OpenChildForm(false);

        Assert.Equal(new Point(300, 200), again.Location);
        Assert.Equal(new Size(500, 400), again.Size);
    }

    private static void Press(Form form, Keys key)
    {
        Message message = new Message();
        TestApp.Call(form, "ProcessCmdKey", message, key);
        TestApp.Pump();
    }
}
