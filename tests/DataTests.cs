using System;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

public class DataTests
{
    [Fact]
    public void AFreshCatalogReadsBackWhatTheVaultWrote()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        string key = vault.AddItem("t1", "f1", new DateTime(2030, 5, 6)).GetKey();

        Record folder = Read(910206864, "f1");
        Assert.Equal("Blue", folder.Get(TestApp.Text(910209244)));
        Assert.Equal("Top shelf", folder.Get(TestApp.Text(910206566)));
        Record tag = Read(910206911, "t1");
        Assert.Equal("Anna", tag.Get(TestApp.Text(910209289)));
        Assert.Equal("Berg", tag.Get(TestApp.Text(910210946)));
        Assert.Equal("f", tag.Get(TestApp.Text(910206899)));
        Assert.Equal("3", tag.Get(TestApp.Text(910206877)));
        Record item = Read(910206582, key);
        Assert.Equal("t1", item.Get(TestApp.Text(910209058)));
        Assert.Equal("f1", item.Get(TestApp.Text(910209266)));
        Assert.Equal(DateTime.Today.ToShortDateString(), item.Get(TestApp.Text(910209075)));
        Assert.Equal(new DateTime(2030, 5, 6).ToShortDateString(), item.Get(TestApp.Text(910209054)));
    }

    [Fact]
    public void AFileThatCannotBeWrittenOrReadWholeIsReportedAndKeptAsItIs()
    {
        Vault vault = TestApp.FreshVault();
        vault.SaveFolder("f1", "Blue", "Top shelf", false);
        vault.SaveTag("t1", "Anna", "Berg", "f", "3", false);
        vault.AddItem("t1", "f1", new DateTime(2030, 5, 6));
        string items = TestApp.Text(910206582) + TestApp.Text(910207955);
        string whole = File.ReadAllText(items);

        File.Delete(items);
        Directory.CreateDirectory(items);
        Assert.ThrowsAny<SystemException>(() => vault.AddItem("t1", "f1", new DateTime(2030, 6, 7)));
        Directory.Delete(items);

        string cut = whole.Substring(0, whole.LastIndexOf("/>"));
        File.WriteAllText(items, cut);
        Assert.Throws<XmlException>(() => TestApp.Restart());
        Assert.Equal(cut, File.ReadAllText(items));
    }

    [Fact]
    public void SavingAndSyncingWhileAnotherThreadAddsAndRemovesRecordsFinish()
    {
        TestApp.FreshVault();
        Catalog catalog = new Catalog("busy");
        for (int i = 0; i < 100; i++)
            catalog.AddEntry(new Record("k" + i));
        bool done = false;
        Thread other = new Thread(() => { while (!Volatile.Read(ref done)) { catalog.AddEntry(new Record("x")); catalog.RemoveEntry("x"); } });
        other.Start();
        try
        {
            for (int i = 0; i < 100; i++)
            {
                catalog.WriteXml("busy");
                catalog.SyncAttributes(true);
            }
        }
        finally
        {
            Volatile.Write(ref done, true);
            other.Join();
        }
    }

    private static Record Read(int catalog, string key)
    {
        Catalog fresh = new Catalog("fresh");
        fresh.LoadFromXml(TestApp.Text(catalog), false);
        return fresh.GetEntry(key);
    }
}
