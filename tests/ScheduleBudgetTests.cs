/*
 * Checks how the project dates lay out the schedule and the budgets, and how the page's buttons
 * and period boxes edit them. A project longer than a year gets a first year column of months,
 * labelled across years such as 2021/2022, then quarter columns. A year or less gets months only.
 * Budgets get one Rok per calendar year. Dates posts the information section, changes both dates
 * and returns b.SavedXml, so every assertion reads the saved document rather than the page.
 */
using System.Linq;
using System.Xml;
using NUnit.Framework;

/// <summary>Through the controls that the view draws: the period's fields, the tables' buttons and the period boxes.</summary>
public class ScheduleBudgetTests
{
    /// <summary>
    /// Header points at the second EtapHarmonogramu, whose Etap rows hold the column labels.
    /// Etap[2] holds the years, Etap[3] the quarter names and Etap[4] the month numbers; Rok[1] is
    /// the column new years are copied from, hence position()&gt;1.
    /// </summary>
    const string Header = "/Dokumenty/Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[2]/";

    /// <summary>
    /// Both dd.MM.yyyy and yyyy-MM-dd dates are accepted, as the tests below use each.
    /// </summary>
    static XmlDocument Dates(Browser b, string from, string to)
    {
        b.Post("divTableInformacjeOProjekcie");
        b.Change("Data rozpoczęcia", from);
        b.Change("Data zakończenia", to);
        return b.SavedXml();
    }

    static string[] Values(XmlDocument doc, string xpath)
    {
        return doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.Value).ToArray();
    }

    /// <summary>
    /// Counts the Okres cells of each real year column in the years row. For 01.03.2021 to
    /// 30.06.2023 that is 4, 4 and 2.
    /// </summary>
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
        // Task row guid 1 gets the source column plus three year columns, four Rok in all.
        Assert.AreEqual(4, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok").Count, "the task row has the source column and three years");
        // The detailed budget follows calendar years 2021, 2022 and 2023, not the schedule's
        // combined first column.
        CollectionAssert.AreEqual(new[] { "2021", "2022", "2023" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[1]/Rok/@val"));
        Assert.AreEqual(3, doc.SelectNodes("//SzczegolowyBudzetProjektu/Kategoria[5]/Rok").Count, "a cost position a year");

        b.Post("divTableHarmonogram");
        StringAssert.Contains("<td>Rok</td><td><span class=\"Rok\">2021/2022</span>", b.Page, "from the name straight to the first year");
        // 12 month boxes plus 4 and 2 quarter boxes make 18.
        Assert.AreEqual(12 + 4 + 2, Browser.Periods(b.Page).Count, "the task's periods as boxes, neither the hidden template row nor the column new years are copied from");
        StringAssert.DoesNotContain("value=\"unchecked\"", b.Page);

        doc = Dates(b, "01.03.2021", "30.09.2022");
        CollectionAssert.AreEqual(new[] { "2021/2022", "2022" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "I", "II", "III" }, Values(doc, Header + "Etap[3]/Rok[3]/Okres/@val"));
        Assert.AreEqual(3, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok[3]/Okres").Count);

        // Moving the end to 31.01.2024 adds a 2024 column with one quarter and fills 2023 to four.
        // The budget gains a 2024 year.
        doc = Dates(b, "01.03.2021", "31.01.2024");
        CollectionAssert.AreEqual(new[] { "2021/2022", "2022", "2023", "2024" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { 4, 4, 4, 1 }, QuarterCells(doc));
        CollectionAssert.AreEqual(new[] { "2021", "2022", "2023", "2024" }, Values(doc, "//BudzetProjektu/KategoriaWydatku/Kategoria[1]/Rok/@val"));
    }

    [Test]
    public void AYearOrLessIsLaidOutByMonthsAndTheScheduleStaysASection()
    {
        var b = new Browser();
        b.Get("");
        // February to July 2021 fits one year, so it gets months 2 to 7 and LiczbaMiesiecy 6. The
        // schedule is rebuilt directly after OpisProjektu.
        XmlDocument doc = Dates(b, "2021-02-01", "2021-07-31");
        CollectionAssert.AreEqual(new[] { "2021" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "2", "3", "4", "5", "6", "7" }, Values(doc, Header + "Etap[4]/Rok[2]/Okres/@val"));
        Assert.AreEqual(6, doc.SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok[2]/Okres").Count);
        Assert.AreEqual("6", doc.SelectSingleNode("//LiczbaMiesiecy/@val").Value);
        Assert.AreEqual("OpisProjektu", doc.SelectSingleNode("//HarmonogramRealizacjiProjektu/preceding-sibling::*[1]").Name, "rebuilt in its place");

        b.Post("divTableHarmonogram");
        StringAssert.Contains("<div id=\"divTableHarmonogram\" class=\"section\">", b.Page);

        // November 2021 to February 2022 is four months under one column labelled 2021/2022.
        doc = Dates(b, "01.11.2021", "28.02.2022");
        CollectionAssert.AreEqual(new[] { "2021/2022" }, Values(doc, Header + "Etap[2]/Rok[position()>1]/@val"));
        CollectionAssert.AreEqual(new[] { "11", "12", "1", "2" }, Values(doc, Header + "Etap[4]/Rok[2]/Okres/@val"));
    }

    [Test]
    public void ATaskItsPositionsAndPhasesAreAddedAndDeletedFromThePage()
    {
        var b = new Browser();
        b.Get("");
        Dates(b, "01.03.2021", "30.06.2023");
        b.Post("divTableSzczegolowyBudzet");
        b.Press("Dodaj zadanie");
        XmlDocument doc = b.SavedXml();
        // The new task is the last Kategoria with csvType 2. Its 32-character guid links the same
        // task across the detailed budget, the budget and the schedule, each numbered 2.
        string guid = doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[@csvType='2'][last()]/@guid").Value;
        Assert.AreEqual(32, guid.Length);
        Assert.AreEqual("2", doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[@guid='" + guid + "' and @csvType='2']/@num").Value);
        Assert.AreEqual("2", doc.SelectSingleNode("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='" + guid + "']/@num").Value);
        Assert.AreEqual("2", doc.SelectSingleNode("//EtapHarmonogramu[@guid='" + guid + "']/Etap[1]/@num").Value);
        // The new task's schedule row is laid out for the current period: the source column plus
        // three years. The budget row gets three years.
        Assert.AreEqual(4, doc.SelectNodes("//EtapHarmonogramu[@guid='" + guid + "']/Etap/Rok").Count, "laid out for the period");
        Assert.AreEqual(3, doc.SelectNodes("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='" + guid + "']/Rok").Count);

        b.Post("divTableSzczegolowyBudzet");
        // The index picks among buttons with the same label; 0 targets the first task, guid 1, as
        // the count shows.
        b.Press("Dodaj pozycję", 0);
        Assert.AreEqual(2, b.SavedXml().SelectNodes("//SzczegolowyBudzetProjektu/Kategoria[@guid='1' and @csvType='3']").Count, "a cost position");

        b.Post("divTableHarmonogram");
        b.Press("Dodaj etap", 0);
        StringAssert.Contains("Usuń etap", b.Page);
        Assert.AreEqual(2, b.SavedXml().SelectNodes("//EtapHarmonogramu[@guid='1']/Etap").Count, "a phase");
        b.Post("divTableHarmonogram");
        b.Press("Usuń etap");
        Assert.AreEqual(1, b.SavedXml().SelectNodes("//EtapHarmonogramu[@guid='1']/Etap").Count);

        // a year or less rebuilds the schedule from the template: task 2's row is its own again
        Assert.AreEqual(1, Dates(b, "01.03.2021", "31.12.2021").SelectNodes("//EtapHarmonogramu[@guid='" + guid + "']").Count);
        b.Post("divTableHarmonogram");
        // After the rebuild, index 1 reaches the second task's row, which is its own again and
        // accepts a phase.
        b.Press("Dodaj etap", 1);
        Assert.AreEqual(2, b.SavedXml().SelectNodes("//EtapHarmonogramu[@guid='" + guid + "']/Etap").Count);

        b.Post("divTableSzczegolowyBudzet");
        // Deleting task 2 removes every element carrying its guid. One budget category and one
        // schedule row with a guid remain.
        b.Press("Usuń zadanie", 1);
        doc = b.SavedXml();
        Assert.AreEqual(0, doc.SelectNodes("//*[@guid='" + guid + "']").Count);
        Assert.AreEqual(1, doc.SelectNodes("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid]").Count);
        Assert.AreEqual(1, doc.SelectNodes("//EtapHarmonogramu[@guid!='']").Count);
    }

    [Test]
    public void ASaveCommandLaysOutTheBudgetsForThePeriodToo()
    {
        const string period = "#Wniosek/DaneProjektu/OkresRealizacjiProjektu/";
        var b = new Browser();
        b.Get("");
        // The date changes ride on the save command itself. The budgets must be laid out in that
        // same request, not only after a date change event.
        b.Command("divTableInformacjeOProjekcie", "DateZapiszXml", changes: new[] { period + "DataOd=01.03.2021", period + "DataDo=30.06.2023" });
        XmlDocument doc = b.SavedXml();
        CollectionAssert.AreEqual(new[] { "2021", "2022", "2023" }, Values(doc, "//BudzetProjektu/KategoriaWydatku/Kategoria[1]/Rok/@val"));
        Assert.AreEqual(3, doc.SelectNodes("//SzczegolowyBudzetProjektu/Kategoria[5]/Rok").Count);
    }

    [Test]
    public void TickedPeriodsStayAndPricesAddUpIntoTheTaskTheBudgetAndTheCostPerParticipant()
    {
        var b = new Browser();
        b.Get("");
        Dates(b, "01.03.2021", "30.06.2023");
        b.Post("divTableHarmonogram");
        string[] boxes = Browser.Periods(b.Page).Keys.ToArray();
        b.Post("divTableBeneficjent", boxes[0] + "=checked", boxes[12] + "=checked");
        b.Post("divTableHarmonogram");
        CollectionAssert.AreEqual(new[] { boxes[0], boxes[12] }, Browser.Periods(b.Page).Where(p => p.Value).Select(p => p.Key));
        Assert.AreEqual(2, b.SavedXml().SelectNodes("//EtapHarmonogramu[@guid='1']/Etap/Rok[position()>1]/Okres[1][@val='checked']").Count, "month 3 of 2021 and quarter I of 2022");

        b.Post("divTableSzczegolowyBudzet");
        // Quantity 3 times "1 000,50" (space as thousands separator, comma as decimal point)
        // stores 1000.50. The first year then totals 3001.50, the other years 0.00, and Razem
        // 3001.50. Task Kategoria[4] sums the same figures.
        b.Press("Przelicz", 0, Browser.IdOf(b.Page, "Ilość") + "=3", Browser.IdOf(b.Page, "Cena jednostkowa") + "=1 000,50",
                Browser.IdOf(b.Page, "Zadanie") + "=Szkolenia");
        XmlDocument doc = b.SavedXml();
        Assert.AreEqual("1000.50", doc.SelectSingleNode("//SzczegolowyBudzetProjektu/Kategoria[5]/Rok[1]/CenaJednostkowa/@val").Value);
        CollectionAssert.AreEqual(new[] { "3001.50", "0.00", "0.00", "3001.50" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[5]/*/Lacznie/@val|//SzczegolowyBudzetProjektu/Kategoria[5]/Razem/@val"));
        CollectionAssert.AreEqual(new[] { "3001.50", "0.00", "0.00", "3001.50" }, Values(doc, "//SzczegolowyBudzetProjektu/Kategoria[4]/*/Suma/@val|//SzczegolowyBudzetProjektu/Kategoria[4]/Razem/@val"));

        b.Post("divTableBudzet");
        // 3001.50 shared by 4 participants is 750.375, stored rounded as 750.38. The task name
        // entered in the detailed budget reaches the budget category.
        b.Press("Przelicz", 0, Browser.IdOf(b.Page, "Liczba uczestników") + "=4");
        doc = b.SavedXml();
        Assert.AreEqual("Szkolenia", doc.SelectSingleNode("//BudzetProjektu/KategoriaWydatku/Kategoria[@guid='1']/Kategoria/@val").Value);
        Assert.AreEqual("3001.50", doc.SelectSingleNode("//BudzetProjektu/Ogolem/@val").Value);
        Assert.AreEqual("750.38", doc.SelectSingleNode("//BudzetProjektu/KosztNaUczestnika/@val").Value);
    }
}
