using System;
using System.Windows.Forms;
using Xunit;

public class ReturnAndRenewTests
{
    [Fact]
    public void AnItemReturnedInTheReturnWindowIsClosedAndItsTagFree()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        Record item = vault.AddItem("t1", "f1", DateTime.Today.AddDays(7));
        Assert.DoesNotContain(vault.GetOrphanedTags(), free => free.GetKey() == "t1");

        RemoveDialog dialog = TestApp.Show(new RemoveDialog("t1"));
        TestApp.Click(dialog, "returnButton");

        Assert.Equal(DateTime.Today.ToShortDateString(), item.Get(TestApp.Text(910209866)));
        Assert.Contains(vault.GetOrphanedTags(), free => free.GetKey() == "t1");
        Assert.Empty(TestApp.Get<ListView>(dialog, "itemList").Items);
    }

    [Fact]
    public void AnOverdueItemRenewedInTheRenewWindowIsDueThenAndNoLongerOverdue()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        Record item = vault.CreateItem("t1", "f1", DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-10));
        Assert.Single(vault.GetOverdueItems());

        OpenDialog dialog = TestApp.Show(new OpenDialog("t1"));
        TestApp.Get<DateTimePicker>(dialog, "duePicker").Value = DateTime.Today.AddDays(5);
        TestApp.Click(dialog, "renewButton");

        Assert.Equal(DateTime.Today.AddDays(5).ToShortDateString(), item.Get(TestApp.Text(910209054)));
        Assert.Empty(vault.GetOverdueItems());
    }
}
