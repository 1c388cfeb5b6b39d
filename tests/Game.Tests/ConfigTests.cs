/*
 * Checks the CSV-backed configuration. Each test starts MainScene through Play.Start, then reads
 * tables from CSVReader.instance or ConfigManager.Instance and asserts on the rows it looks up.
 */
using System.Linq;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void StringsAreReadByLanguage()
    {
        Play.Start("MainScene");
        var strings = CSVReader.instance.ReadConfigString("ConfigStrings");

        Assert.Contains("?", strings[218]["eng"]);
        // Row 218's eng and vn cells must differ, so reading by language returns separate cells
        // rather than one shared value.
        Assert.NotEqual(strings[218]["eng"], strings[218]["vn"]);
    }

    [Fact]
    public void TablesKeyRowsByTheirFirstColumn()
    {
        Play.Start("MainScene");
        var items = CSVReader.instance.ReadCsvFile("ConfigItems");

        Assert.StartsWith("1,", items[1]);
        // The two-column reader takes the table's blank last line without failing.
        Assert.Equal("Shield Star Bonus", CSVReader.instance.TestConfig("ConfigStrings")["0"]);
        // A missing table gives null and also sets isNull, which the next line checks.
        Assert.Null(CSVReader.instance.ReadCsvFile("NoSuchTable"));
        Assert.True(CSVReader.instance.isNull);
    }

    [Fact]
    public void InAppPacksAreFoundByIdAndByPurchaseId()
    {
        Play.Start("MainScene");
        var packs = ConfigManager.Instance.ConfigIAP;
        ConfigIAPModel first = packs.Values.First();

        // Assert.Same needs both lookups to return the very object stored in ConfigIAP, not an
        // equal copy.
        Assert.Same(first, ConfigIAPModel.GetItemByPurchaseId(first.purchase_id));
        Assert.Same(first, ConfigIAPModel.GetItemById(first.id));
        Assert.Null(ConfigIAPModel.GetItemById(-1));
        // Every pack in the table must have a positive price.
        Assert.All(packs.Values, p => Assert.True(p.price > 0));
    }
}
