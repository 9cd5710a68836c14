using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class RuleTests
{
    private static Record Make(string key, string value)
    {
        Record record = new Record(key);
        record.Set("n", value);
        return record;
    }

    [Fact]
    public void CatalogFiltersCompareAsTextAndKeepOnlyRecordsThatPassEveryFilter()
    {
        List<Record> records = new List<Record> { Make("a", "10"), null, Make("b", "9"), Make("c", "x") };
        Func<Catalog.FieldFilter.E_Comparison, string, string> keys = (comparison, value) =>
            string.Concat(Catalog.FilterByCriteria(new[] { new Catalog.FieldFilter("N", value, comparison) }, records).Select(record => record.GetKey()));

        Assert.Equal("b", keys(Catalog.FieldFilter.E_Comparison.Equals, "9"));
        Assert.Equal("ac", keys(Catalog.FieldFilter.E_Comparison.NotEquals, "9"));
        Assert.Equal("a", keys(Catalog.FieldFilter.E_Comparison.LessThan, "9"));
        Assert.Equal("c", keys(Catalog.FieldFilter.E_Comparison.GreaterThan, "9"));
        Assert.Equal(3, Catalog.FilterByCriteria(new Catalog.FieldFilter[0], records).Count);
        Catalog.FieldFilter[] both = { new Catalog.FieldFilter("n", "9", Catalog.FieldFilter.E_Comparison.NotEquals), new Catalog.FieldFilter("n", "x", Catalog.FieldFilter.E_Comparison.LessThan) };
        Assert.Equal("a", Assert.Single(Catalog.FilterByCriteria(both, records)).GetKey());
        Assert.Equal("a", Catalog.FirstMatching(new[] { new Catalog.FieldFilter("n", "9", Catalog.FieldFilter.E_Comparison.NotEquals) }, records).GetKey());
        Assert.Null(Catalog.FirstMatching(new[] { new Catalog.FieldFilter("n", "none") }, records));
    }

    [Fact]
    public void CatalogRefusesADuplicateKeyAndAKeyThatIsNotTheRecords()
    {
        Catalog catalog = new Catalog("rules");
        catalog.AddEntry(Make("a", "1"));

        Assert.Throws<Exception>(() => catalog.AddEntry(Make("a", "2")));
        Assert.Throws<Exception>(() => catalog.Put("b", Make("a", "2")));
        Assert.Equal("1", catalog.GetEntry("a").Get("n"));
        Assert.Throws<Exception>(() => catalog.Save());
    }

    [Fact]
    public void RenamingTheLastNameToAnEarlierOneLeavesOneCopyInItsPlace()
    {
        Catalog catalog = new Catalog("rules");
        catalog.SetAttributeNames(new List<string> { "a", "b", "c" });
        Record record = new Record("k");
        record.Set("c", "1");
        catalog.AddEntry(record);

        catalog.RenameAttribute("C", "a", true);

        Assert.Equal(new[] { "b", "a" }, catalog.GetAttributeNames());
        Assert.Equal("1", catalog.GetEntry("k").Get("a"));
    }

    [Fact]
    public void RecordComparerPutsEmptyValuesFirstOrLastForDatesInEitherDirection()
    {
        Record empty = Make("e", ""), nine = Make("9", "9"), ten = Make("10", "10");

        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Number, false).Compare(empty, nine) < 0);
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Date, true).Compare(empty, nine) > 0);
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Date, false).Compare(nine, empty) < 0);
        Assert.Equal(0, new RecordComparer("n").Compare(empty, Make("f", "")));
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Number, true).Compare(nine, ten) < 0);
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Number, false).Compare(nine, ten) > 0);
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Text, true).Compare(nine, ten) > 0);
        Assert.True(new RecordComparer("n", RecordComparer.SortMode.Number, true).Compare(Make("x", "x9"), ten) > 0);
        Assert.True(new RecordComparer().Compare(nine, ten) > 0);
    }

    [Fact]
    public void AnItemIsExpiredFromTheDayAfterItsDueDate()
    {
        Assert.False(Vault.IsExpired(DateTime.Today.ToShortDateString()));
        Assert.True(Vault.IsExpired(DateTime.Today.AddDays(-1).ToShortDateString()));
    }

    [Fact]
    public void EverySearchTermMustMatchSomeColumnOrField()
    {
        Vault vault = TestApp.FreshVault();
        ListViewItem row = new ListViewItem(new[] { "t1", "Anna", "Berg" });
        Record record = new Record("t1");
        record.Set("first", "Anna");
        record.Set("last", "Berg");

        Assert.True(vault.MatchesSearch(row, "ANNA, berg"));
        Assert.False(vault.MatchesSearch(row, "anna cole"));
        Assert.True(vault.MatchesSearchTerms(record, "t1 anna/berg"));
        Assert.False(vault.MatchesSearchTerms(record, "anna|cole"));
        Assert.True(vault.MatchesSearchTerms(record, ""));
    }
}
