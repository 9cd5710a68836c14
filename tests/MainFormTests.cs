using System;
using Xunit;

public class MainFormTests
{
    [Fact]
    public void AFolderSavedInTheWindowIsReadWhereTheOthersReadItAndGoesWithItsItems()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        MainForm form = TestApp.Show(new MainForm());
        TestApp.Type(form, "folderIdBox", "f1");
        TestApp.Type(form, "folderNameBox", "Blue");
        TestApp.Type(form, "folderTextBox", "Top shelf");
        TestApp.Click(form, "folderSaveButton");
        TestApp.Type(form, "folderNameBox", "Green");
        TestApp.Click(form, "folderSaveButton");

        Record folder = vault.Folders.GetEntry("f1");
        Assert.Equal("Green", folder.Get(TestApp.Text(910209244)));
        Assert.Equal("Top shelf", folder.Get(TestApp.Text(910206566)));
        Assert.Single(vault.Folders.GetAllEntries());

        int shown = TestApp.MessageBoxes;
        TestApp.Get<System.Windows.Forms.ListView>(form, "folderList").SelectedItems.Clear();
        TestApp.Type(form, "folderNameBox", "Red");
        TestApp.Click(form, "folderSaveButton");
        Assert.Equal(shown + 1, TestApp.MessageBoxes);
        Assert.Equal("Green", vault.Folders.GetEntry("f1").Get(TestApp.Text(910209244)));

        vault.AddItem("t1", "f1", DateTime.Today);
        vault.CheckOutItem(vault.AddItem("t1", "f1", DateTime.Today).GetKey());
        form.SelectFirstView("f1");
        TestApp.Click(form, "folderDeleteButton");

        Assert.Null(vault.Folders.GetEntry("f1"));
        Assert.Empty(vault.Items.GetAllEntries());
        Assert.Empty(TestApp.Get<System.Windows.Forms.ListView>(form, "folderList").Items);
    }

    [Fact]
    public void ATagSavedInTheWindowIsReadWhereTheOthersReadItAndGoesWithItsItems()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        MainForm form = TestApp.Show(new MainForm());
        form.SelectSecondView(null);
        TestApp.Type(form, "tagIdBox", "t1");
        TestApp.Type(form, "tagFirstNameBox", "Anna");
        TestApp.Type(form, "tagLastNameBox", "Berg");
        TestApp.Type(form, "tagGenderBox", "f");
        TestApp.Type(form, "tagClassBox", "3");
        TestApp.Click(form, "tagSaveButton");

        Record tag = vault.Tags.GetEntry("t1");
        Assert.Equal("Anna", tag.Get(TestApp.Text(910209289)));
        Assert.Equal("Berg", tag.Get(TestApp.Text(910210946)));
        Assert.Equal("f", tag.Get(TestApp.Text(910206899)));
        Assert.Equal("3", tag.Get(TestApp.Text(910206877)));
        Assert.Contains(vault.GetOrphanedTags(), free => free.GetKey() == "t1");

        vault.AddItem("t1", "f1", DateTime.Today);
        vault.CheckOutItem(vault.AddItem("t1", "f1", DateTime.Today).GetKey());
        form.SelectSecondView("t1");
        TestApp.Click(form, "tagDeleteButton");

        Assert.Null(vault.Tags.GetEntry("t1"));
        Assert.Empty(vault.Items.GetAllEntries());
    }
}
