using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class HandOutTests
{
    [Fact]
    public void SaveHandsTheSelectedFreeTagToTheSelectedFolder()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        SaveDialog dialog = TestApp.Show(new SaveDialog(null, null));

        TestApp.Click(dialog, "saveButton");

        Record item = Assert.Single(vault.Items.GetAllEntries());
        Assert.Equal("t1", item.Get(TestApp.Text(910209058)));
        Assert.Equal("f1", item.Get(TestApp.Text(910209266)));
        Assert.Equal(DateTime.Today.ToShortDateString(), item.Get(TestApp.Text(910209075)));
        Assert.Equal(TestApp.Get<DateTimePicker>(dialog, "expiryPicker").Value.ToShortDateString(), item.Get(TestApp.Text(910209054)));
        Assert.Contains("t1", TestApp.Get<TextBox>(dialog, "logBox").Text);
        Assert.Equal(0, TestApp.Get<ListView>(dialog, "rightList").VirtualListSize);
    }

    [Fact]
    public void AnotherDueDateGoesThroughTheCountdownDialogsChoices()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        foreach (string tag in new[] { "t1", "t2", "t3", "t4" })
            vault.SaveTag(tag, "Anna", "Berg", "f", "3", false);
        SaveDialog dialog = TestApp.Show(new SaveDialog(null, null));
        DateTime chosen = DateTime.Today.AddDays(10);

        HandOut(dialog, chosen, "cancelButton", null);
        Assert.Empty(vault.Items.GetAllEntries());

        HandOut(dialog, chosen, "okButton", "thisItemOnlyRadio");
        Assert.Equal(chosen.ToShortDateString(), Due(vault, "t1"));
        Assert.Equal(DateTime.Today, TestApp.Get<DateTimePicker>(dialog, "expiryPicker").Value.Date);
        Assert.Equal(DateTime.Today, vault.GetExpiry().Date);

        HandOut(dialog, chosen, "okButton", "defaultDateRadio");
        Assert.Equal(chosen.ToShortDateString(), Due(vault, "t2"));
        Assert.Equal(chosen, vault.GetExpiry());
        Assert.Equal(0, vault.GetSessionLength().Days);

        HandOut(dialog, chosen.AddDays(2), "okButton", "defaultPeriodRadio");
        Assert.Equal(chosen.AddDays(2).ToShortDateString(), Due(vault, "t3"));
        Assert.Equal(12, vault.GetSessionLength().Days);
        Assert.Equal(chosen.AddDays(2), vault.GetExpiry().Date);
    }

    /// <summary>
    /// Sets the due date and presses save; when the choice dialog opens, picks the radio (if any)
    /// and presses the button, as a user would.
    /// </summary>
    private static void HandOut(SaveDialog dialog, DateTime due, string button, string radio)
    {
        TestApp.Get<DateTimePicker>(dialog, "expiryPicker").Value = due;
        bool answered = false;
        Timer answer = new Timer { Interval = 50 };
        answer.Tick += delegate {
            CountdownDialog choice = Application.OpenForms.OfType<CountdownDialog>().FirstOrDefault(form => form.Visible);
            if (choice == null || answered)
                return;
            answered = true;
            if (radio != null)
                TestApp.Get<RadioButton>(choice, radio).Checked = true;
            TestApp.Get<Button>(choice, button).PerformClick();
        };
        answer.Start();
        TestApp.Click(dialog, "saveButton");
        answer.Dispose();
        Assert.True(answered);
    }

    private static string Due(Vault vault, string tag)
    {
        return Assert.Single(vault.GetItemsByName(tag)).Get(TestApp.Text(910209054));
    }
}
