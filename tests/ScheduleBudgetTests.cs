using System.Linq;
using System.Xml;
using NUnit.Framework;

public class ScheduleBudgetTests
{
    const string Period = "#Wniosek/DaneProjektu/OkresRealizacjiProjektu/";
    const string Header = "/Dokumenty/Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[2]/";

    static XmlDocument Dates(Browser b, string from, string to)
    {
        b.Command("divTableHarmonogram", "Date", changes: new[] { Period + "DataOd=" + from, Period + "DataDo=" + to });
        return b.SavedXml();
    }

    static string[] Values(XmlDocument doc, string xpath)
    {
        return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.Value).ToArray();
    }

    static int[] QuarterCells(XmlDocument doc)
    {
        return doc.SelectNodes(Header + "Etap[2]/Rok[position()>1]").Cast<XmlNode>().Select(r => r.SelectNodes("Okres").Count).ToArray();
    }

    [Test]
    public void AProjectLongerThanAYearGetsAMonthlyFirstColumnThenQuartersAndShrinksOrGrowsWithItsEnd()
    {
        var b = new Browser();
        b.Get("");
        XmlDocument doc = Dates(b, "01.03.2021", "30.06.2023");
        CollectionAssert.AreEqual(new[] { "2021/2022", "2022", "2023" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { 4, 4, 2 }, QuarterCells(doc));
        CollectionAssert.AreEqual(new[] { "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "1", "2" }, Values(doc, Header + "Etap[4]/Rok[2]/Okres/@val"));
        CollectionAssert.AreEqual(new[] { "I", "II" }, Values(doc, Header + "Etap[3]/Rok[4]/Okres/@val"));
        Assert.AreEqual(4, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok").Count, "the task row has the source column and three years");

        doc = Dates(b, "01.03.2021", "30.09.2022");
        CollectionAssert.AreEqual(new[] { "2021/2022", "2022" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "I", "II", "III" }, Values(doc, Header + "Etap[3]/Rok[3]/Okres/@val"));
        Assert.AreEqual(3, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok[3]/Okres").Count);

        doc = Dates(b, "01.03.2021", "31.01.2024");
        CollectionAssert.AreEqual(new[] { "2021/2022", "2022", "2023", "2024" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { 4, 4, 4, 1 }, QuarterCells(doc));
        CollectionAssert.AreEqual(new[] { "2021", "2022", "2023", "2024" }, Values(doc, "//BudzetProjektu/KategoriaWydatku/Kategoria[1]/Rok/@val"));
    }

    [Test]
    public void AYearOrLessIsLaidOutByMonths()
    {
        var b = new Browser();
        b.Get("");
        XmlDocument doc = Dates(b, "2021-02-01", "2021-07-31");
        CollectionAssert.AreEqual(new[] { "2021" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "2", "3", "4", "5", "6", "7" }, Values(doc, Header + "Etap[4]/Rok[2]/Okres/@val"));
        Assert.AreEqual(6, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok[2]/Okres").Count);
        Assert.AreEqual("6", doc.SelectSingleNode("//LiczbaMiesiecy/@val").Value);

        doc = Dates(b, "01.11.2021", "28.02.2022");
        CollectionAssert.AreEqual(new[] { "2021/2022" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "11", "12", "1", "2" }, Values(doc, Header + "Etap[4]/Rok[2]/Okres/@val"));
    }

    [Test]
    public void ATaskIsAddedNumberedToAllThreeTablesAndDeletedFromAll()
    {
        var b = new Browser();
        b.Get("");
        Dates(b, "01.03.2021", "30.06.2023");
        b.Command("divTableSzczegolowyBudzet", "AllRows");
        XmlDocument doc = b.SavedXml();
        string guid = doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[@csvType='2'][last()]/@guid").Value;
        Assert.AreEqual(32, guid.Length);
        Assert.AreEqual("2", doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[@guid='" + guid + "' and @csvType='2']/@num").Value);
        Assert.AreEqual("2", doc.SelectSingleNode("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='" + guid + "']/@num").Value);
        Assert.AreEqual("2", doc.SelectSingleNode("//EtapHarmonogramu[@guid='" + guid + "']/Etap[1]/@num").Value);
        Assert.AreEqual(4, doc.SelectNodes("//EtapHarmonogramu[@guid='" + guid + "']/Etap/Rok").Count, "laid out for the period");
        Assert.AreEqual(3, doc.SelectNodes("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='" + guid + "']/Rok").Count);

        b.Command("divTableHarmonogram", "GuidHarmonogram", col: guid);
        b.Command("divTableSzczegolowyBudzet", "Guid", "Wniosek/SzczegolowyBudzetProjektu/Kategoria", guid, "2");
        doc = b.SavedXml();
        Assert.AreEqual(2, doc.SelectNodes("//EtapHarmonogramu[@guid='" + guid + "']/Etap").Count, "a phase");
        Assert.AreEqual(2, doc.SelectNodes("//SzczegolowyBudzetProjektu/Kategoria[@guid='" + guid + "' and @csvType='3']").Count, "a cost position");

        b.Command("divTableSzczegolowyBudzet", "UsunGuid", "Wniosek/SzczegolowyBudzetProjektu/Kategoria", rows: guid);
        doc = b.SavedXml();
        Assert.AreEqual(0, doc.SelectNodes("//*[@guid='" + guid + "']").Count);
        Assert.AreEqual(1, doc.SelectNodes("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid]").Count);
    }

    [Test]
    public void QuantitiesTimesPricesAddUpIntoTheTaskTheBudgetAndTheCostPerParticipant()
    {
        const string position = "#Wniosek/SzczegolowyBudzetProjektu/Kategoria[5]/";
        var b = new Browser();
        b.Get("");
        Dates(b, "01.03.2021", "30.06.2023");
        b.Command("divTableSzczegolowyBudzet", "WyliczanieBudzetu", changes: new[]
        {
            position + "Rok[1]/Ilosc=3", position + "Rok[1]/CenaJednostkowa=1 000,50",
            position + "Rok[2]/Ilosc=2", position + "Rok[2]/CenaJednostkowa=12a",
            position + "Rok[3]/Ilosc=1", position + "Rok[3]/CenaJednostkowa=99.99",
            "#Wniosek/SzczegolowyBudzetProjektu/Kategoria[4]/Kategoria=Szkolenia", "#Wniosek/BudzetProjektu/LiczbaUczestnikow=4"
        });
        XmlDocument doc = b.SavedXml();
        CollectionAssert.AreEqual(new[] { "1000.50", "0.00", "99.99" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[5]/Rok/CenaJednostkowa/@val"));
        CollectionAssert.AreEqual(new[] { "3001.50", "0.00", "99.99" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[5]/Rok/Lacznie/@val"));
        Assert.AreEqual("3101.49", doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[5]/Razem/@val").Value);
        CollectionAssert.AreEqual(new[] { "3001.50", "0.00", "99.99" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[4]/Rok/Suma/@val"));
        XmlNode task = doc.SelectSingleNode("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='1']");
        Assert.AreEqual("Szkolenia", task.SelectSingleNode("Kategoria/@val").Value);
        CollectionAssert.AreEqual(new[] { "3001.50", "0.00", "99.99", "3101.49" }, Values(doc, "//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='1']/*[self::Rok or self::Ogolem]/@val"));
        Assert.AreEqual("3101.49", doc.SelectSingleNode("//BudzetProjektu/Ogolem/@val").Value);
        Assert.AreEqual("775.37", doc.SelectSingleNode("//BudzetProjektu/KosztNaUczestnika/@val").Value);
    }
}
