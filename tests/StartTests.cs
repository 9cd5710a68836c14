using System.Windows.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void LauncherShowsTheCountsAndFollowsASavedTag()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Shelf", false);
        MainForm3 launcher = TestApp.StartLauncher();
        Label statistics = TestApp.Get<Label>(launcher, "statisticsLabel");
        string tags = TestApp.Text(910210393), items = TestApp.Text(910210345), folders = TestApp.Text(910210354);
        Assert.Equal("0" + tags + "0" + items + "1" + folders, statistics.Text);

        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);

        Assert.Equal("1" + tags + "0" + items + "1" + folders, statistics.Text);
    }
}
