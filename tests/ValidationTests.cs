/*
 * NUnit tests drive the application through `Browser`: they post field values into a named div,
 * click `btnSprawdz`, and then read the page's hidden fields. `hfErrorList` carries the labels of
 * failing fields, `hfBlad` the first message, `hfBladObjekt` the id of the field that failed,
 * `hfActiveDiv` the panel to show, and `hfSumaKontrolna` the checksum. Two tests use `Web.OnACopy`
 * to rewrite a configuration file on a copy of the site and run their checks there.
 */
using System.IO;
using System.Linq;
using NUnit.Framework;

public class ValidationTests
{
    /// <summary>
    /// Each entry is a path and a value joined by '='; together they pass every check in a new
    /// application.
    /// </summary>
    static readonly string[] Filled =
    {
        "#Wniosek/StronaTytulowa/TytulProjektu=Szkolenia", "#Wniosek/Beneficjent/Nazwa=Fundacja",
        "#Wniosek/Beneficjent/NIP=526-025-09-95", "#Wniosek/DaneProjektu/OkresRealizacjiProjektu/DataOd=01.03.2021",
        "#Wniosek/DaneProjektu/OkresRealizacjiProjektu/DataDo=30.06.2023"
    };

    public static Browser FilledApplication(params string[] changes)
    {
        var b = new Browser();
        b.Get("");
        // Changes come after the filled values and each key keeps only its last entry, so a change
        // with the same key overrides the filled one, for example NIP=5260250994 replaces
        // 526-025-09-95, and a new key is appended; an entry with no '=' makes `Substring` throw.
        var values = Filled.Concat(changes).GroupBy(c => c.Substring(0, c.IndexOf('='))).Select(g => g.Last());
        b.Post("divTableTitle", values.ToArray());
        b.Click("btnSprawdz");
        return b;
    }

    [Test]
    public void SprawdzListsTheErrorsOfANewApplicationAndShowsTheFirst()
    {
        var b = new Browser();
        b.Get("");
        // The title field's id is read before checking so that `hfBladObjekt` can be compared with
        // it.
        string title = Browser.IdOf(b.Page, "Tytuł projektu");
        b.Click("btnSprawdz");
        string errors = Browser.Hidden(b.Page, "hfErrorList");
        // `StartsWith` is used because errors beyond these five may follow in the list.
        StringAssert.StartsWith("Tytuł projektu<br/>Nazwa beneficjenta<br/>NIP<br/>Data rozpoczęcia<br/>Data zakończenia<br/>", errors);
        Assert.AreEqual("Pole:Tytuł projektu<br/>Pole jest wymagane.", Browser.Hidden(b.Page, "hfBlad"));
        Assert.AreEqual(title, Browser.Hidden(b.Page, "hfBladObjekt"));
        Assert.AreEqual("divTableTitle", Browser.Hidden(b.Page, "hfActiveDiv"));
        // No checksum is produced while errors remain.
        Assert.AreEqual("", Browser.Hidden(b.Page, "hfSumaKontrolna"));
    }

    [Test]
    public void AFilledApplicationIsOkAndShowsItsChecksum()
    {
        var b = FilledApplication();
        Assert.AreEqual("OK", Browser.Hidden(b.Page, "hfErrorList"));
        Assert.AreEqual("OK", Browser.Hidden(b.Page, "hfBladObjekt"));
        // The checksum is 32 upper-case hex digits.
        StringAssert.IsMatch("^[0-9A-F]{32}$", Browser.Hidden(b.Page, "hfSumaKontrolna"));
        string sum = Browser.Hidden(b.Page, "hfSumaKontrolna");

        // Changing only the title must produce a different checksum.
        b.Post("divTableTitle", "#Wniosek/StronaTytulowa/TytulProjektu=Inny tytuł");
        b.Click("btnSprawdz");
        Assert.AreNotEqual(sum, Browser.Hidden(b.Page, "hfSumaKontrolna"), "the sum follows the values");

        // a rule that adds up the values of a cost row's year, stored with a dot, and compares them to its Łącznie
        Web.OnACopy(root => Web.ReplaceIn(Path.Combine(root, "App_Data/3.2/Walidacje.xml"), "</Walidacje>",
            "<wal parent='Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok' part1='*' part2='Lacznie' val='' id='rok' field='Lacznie' war='suma' " +
            "alertBledu='' alertPoprawnosci='' opisPola='Łącznie' inDiv='divTableSzczegolowyBudzet' /></Walidacje>"), c =>
        {
            // On the copy with the extra rule, the filled application, which has no cost rows,
            // must still pass.
            c.Post("divTableTitle", Filled);
            c.Click("btnSprawdz");
            Assert.AreEqual("OK", Browser.Hidden(c.Page, "hfErrorList"));
        });
    }

    [Test]
    public void TaxNumberDatesAndPartThreeLengthAreChecked()
    {
        // This differs from the valid number only in its last digit, so the checksum digit fails.
        var b = FilledApplication("#Wniosek/Beneficjent/NIP=5260250994");
        Assert.AreEqual("NIP<br/>", Browser.Hidden(b.Page, "hfErrorList"));
        StringAssert.Contains("Nieprawidłowy numer NIP.", Browser.Hidden(b.Page, "hfBlad"));
        Assert.AreEqual("divTableBeneficjent", Browser.Hidden(b.Page, "hfActiveDiv"));

        // nine digits, a letter (whose weighted sum would match), a weighted sum of 10 mod 11 (which matches no digit)
        foreach (string nip in new[] { "526025099", "52602509b6", "0200000000" })
            Assert.AreEqual("NIP<br/>", Browser.Hidden(FilledApplication("#Wniosek/Beneficjent/NIP=" + nip).Page, "hfErrorList"), nip);

        // With `PolskiNip=N`, the same wrong number passes.
        b = FilledApplication("#Wniosek/Beneficjent/NIP=5260250994", "#Wniosek/Beneficjent/PolskiNip=N");
        Assert.AreEqual("OK", Browser.Hidden(b.Page, "hfErrorList"), "a foreign tax number is not checked");

        // The filled dates use the dd.MM.yyyy form, so ISO dates are rejected.
        b = FilledApplication("#Wniosek/DaneProjektu/OkresRealizacjiProjektu/DataOd=2021-03-01",
                              "#Wniosek/DaneProjektu/OkresRealizacjiProjektu/DataDo=2023-06-30");
        Assert.AreEqual("Data rozpoczęcia<br/>Data zakończenia<br/>", Browser.Hidden(b.Page, "hfErrorList"));

        // The pair fails although a single 3000-character goal passes below, so the check is not
        // on the goal's length alone.
        b = FilledApplication("#Wniosek/OpisProjektu/CelProjektu=" + new string('a', 2000),
                              "#Wniosek/OpisProjektu/UzasadnienieProjektu=" + new string('b', 1001));
        Assert.AreEqual("Część III. Opis projektu<br/>", Browser.Hidden(b.Page, "hfErrorList"));
        b = FilledApplication("#Wniosek/OpisProjektu/CelProjektu=" + new string('a', 3000));
        Assert.AreEqual("OK", Browser.Hidden(b.Page, "hfErrorList"));
    }

    [Test]
    public void APartnershipWithNoPartnerAsksAndEachAnswerDoesWhatItSays()
    {
        const string panel = "Nie podano danych partnerów";
        // A partnership with no partner's name opens the question panel, and no errors are listed.
        var b = FilledApplication("#Wniosek/Beneficjent/CzyPartnerzy=T");
        StringAssert.Contains(panel, b.Page);
        Assert.AreEqual("", Browser.Hidden(b.Page, "hfErrorList"), "no check runs while the question is open");

        // Cancelling only closes the panel; the next check opens it again.
        b.Click("btnPartnerzyRezygnujAnuluj");
        StringAssert.DoesNotContain(panel, b.Page);
        b.Click("btnSprawdz");
        StringAssert.Contains(panel, b.Page, "cancelling leaves the question unanswered");

        // Giving up the partnership closes the panel, and the application then passes.
        b.Click("btnPartnerzyRezygnuj");
        StringAssert.DoesNotContain(panel, b.Page);
        b.Click("btnSprawdz");
        Assert.AreEqual("OK", Browser.Hidden(b.Page, "hfErrorList"));

        b = FilledApplication("#Wniosek/Beneficjent/CzyPartnerzy=T");
        // Keeping the partnership also closes the panel for the next check.
        b.Click("btnPartnerzyNieRezygnuj");
        b.Click("btnSprawdz");
        StringAssert.DoesNotContain(panel, b.Page);

        b = FilledApplication("#Wniosek/Beneficjent/CzyPartnerzy=T", "#Wniosek/Beneficjent/NazwaPartnera=Gmina");
        StringAssert.DoesNotContain(panel, b.Page, "a named partner needs no question");
    }

    [Test]
    public void WithSchemasOnAValueTheSchemaForbidsIsReported()
    {
        // Switching `UseSchemas` on in the copied `web.config` makes posted values also go through
        // the schema.
        Web.OnACopy(root => Web.ReplaceIn(Path.Combine(root, "web.config"), "key=\"UseSchemas\" value=\"false\"", "key=\"UseSchemas\" value=\"true\""), b =>
        {
            b.Post("divTableTitle", "#Wniosek/Beneficjent/NIP=526-025-09-95");
            // A valid number leaves the info area empty; "52a" fails the schema's pattern.
            Assert.AreEqual("", Browser.Info(b.Page));
            b.Post("divTableTitle", "#Wniosek/Beneficjent/NIP=52a");
            StringAssert.Contains("The 'val' attribute is invalid - The value '52a' is invalid according to its datatype 'String' - The Pattern constraint failed.", Browser.Info(b.Page));
        });
    }
}
