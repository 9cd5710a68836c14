using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class OverviewTests
{
    private static readonly DateTime Today = DateTime.Today;

    /// <summary>
    /// An old returned item (first, so that its year starts the year options), an overdue open
    /// item, a late return and a current open item.
    /// </summary>
    private static ExportDialog OpenOverview()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveFolder("f2", "Green", "Cellar", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        vault.SaveTag("t2", "Ben", "Cole", "m", "4", false);
        vault.SaveTag("t3", "Cara", "Dahl", "f", "5", false);
        vault.SetReturnDate(vault.CreateItem("t1", "f2", new DateTime(2020, 3, 1), new DateTime(2020, 3, 10)), new DateTime(2020, 3, 5));
        vault.CreateItem("t1", "f1", Today.AddDays(-40), Today.AddDays(-30));
        vault.SetReturnDate(vault.CreateItem("t2", "f2", Today.AddDays(-20), Today.AddDays(-15)), Today.AddDays(-5));
        vault.CreateItem("t3", "f1", Today.AddDays(-3), Today.AddDays(10));
        return TestApp.Show(new ExportDialog());
    }

    private static ListViewItem[] Rows(ExportDialog dialog)
    {
        ListView list = TestApp.Get<ListView>(dialog, "objektListe");
        return Enumerable.Range(0, list.VirtualListSize).Select(index => list.Items[index]).ToArray();
    }

    private static void Check(ExportDialog dialog, string radio)
    {
        TestApp.Get<RadioButton>(dialog, radio).Checked = true;
        TestApp.Pump();
    }

    [Fact]
    public void TheFourViewsListTheirRowsAndColourOverdueAndLateOnes()
    {
        ExportDialog dialog = OpenOverview();

        ListViewItem overdue = Assert.Single(Rows(dialog));
        Assert.Equal(new[] { "t1", "Anna", "Berg", Today.AddDays(-40).ToShortDateString() }, overdue.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(cell => cell.Text));

        Check(dialog, "rbNachDatum");
        ListViewItem[] rows = Rows(dialog);
        Assert.Equal(4, rows.Length);
        Assert.Equal(Color.Red, rows.Single(row => row.SubItems[3].Text == Today.AddDays(-40).ToShortDateString()).BackColor);
        Assert.Equal(Color.Yellow, rows.Single(row => row.SubItems[0].Text == "t2").BackColor);
        Assert.Equal(2, rows.Count(row => row.BackColor != Color.Red && row.BackColor != Color.Yellow));

        Check(dialog, "rbObjektNachname");
        Assert.Equal(new[] { "t1 Anna Berg 2", "t2 Ben Cole 1", "t3 Cara Dahl 1" }, Rows(dialog).Select(Line).OrderBy(line => line));

        Check(dialog, "rbHinterlegtgruppenAlle");
        Assert.Equal(new[] { "f1 Blue 2", "f2 Green 2" }, Rows(dialog).Select(Line).OrderBy(line => line));
    }

    [Fact]
    public void APeriodAYearAndEverySearchTermNarrowTheRows()
    {
        ExportDialog dialog = OpenOverview();
        Check(dialog, "rbNachDatum");
        ComboBox range = TestApp.Get<ComboBox>(dialog, "cbDaten");

        range.SelectedIndex = 1;
        TestApp.Pump();
        Assert.Equal(new[] { "t2", "t3" }, Rows(dialog).Select(row => row.Text).OrderBy(text => text));

        range.SelectedIndex = range.Items.Cast<object>().ToList().FindIndex(option => option.ToString() == "2020");
        TestApp.Pump();
        Assert.Equal(Today.Year - 2020 + 7, range.Items.Count);
        Assert.Equal(new DateTime(2020, 3, 5).ToShortDateString(), Assert.Single(Rows(dialog)).SubItems[4].Text);

        range.SelectedIndex = 0;
        TestApp.Type(dialog, "suchen", "anna, blue");
        TestApp.Pump(400);
        Assert.Equal(Today.AddDays(-40).ToShortDateString(), Assert.Single(Rows(dialog)).SubItems[3].Text);

        TestApp.Type(dialog, "suchen", "anna zzz");
        TestApp.Pump(400);
        Assert.Empty(Rows(dialog));
    }

    [Fact]
    public void ARecordWithoutAHandOutDateIsLeftOutAndTheRestStillShow()
    {
        ExportDialog dialog = OpenOverview();
        Vault.GetInstance().Items.GetAllEntries()[0].Set(TestApp.Text(910209075), "");
        Check(dialog, "rbNachDatum");

        Assert.Equal(3, Rows(dialog).Length);
        Assert.StartsWith("3", TestApp.Get<Label>(dialog, "anzahlLabel").Text);
    }

    private static string Line(ListViewItem row)
    {
        return string.Join(" ", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text));
    }
}
