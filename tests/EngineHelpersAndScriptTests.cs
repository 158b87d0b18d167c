/*
 * Calls engine helpers directly, without a server. It checks that the string compressor
 * round-trips Polish text and that Logger produces HTML in the order messages were added. It loads
 * help entries from a temporary XML file through CacheManager. It also exercises the
 * HTML-rendering functions of the compiled XSLT script class Script1 for list boxes, money text
 * boxes and check boxes.
 */
using System.IO;
using System.Web;
using System.Xml;
using CALSANIX.Engine;
using ContextSensitiveHelp.Pages.Common;
using ContextSensitiveHelp.Pages.Xml;
using NUnit.Framework;
using Script1 = System.Xml.Xsl.CompiledQuery.Script1;

public class EngineHelpersAndScriptTests
{
    [Test]
    public void StringCompressorRoundTripsPolishText()
    {
        const string text = "Zażółć gęślą jaźń <Wniosek val='1'/>";
        string packed = StringCompressor.Encode(text);
        // The encoded form must differ from the input, so a pass-through encoder would fail here.
        Assert.AreNotEqual(text, packed);
        Assert.AreEqual(text, StringCompressor.Decode(packed));
    }

    [Test]
    public void LoggerPrintsMessagesInOrderInTheirFormats()
    {
        var log = new Logger();
        log.AddMessage("a");
        log.AddErrorMessage("b");
        log.AddMessage(new WarningMessage(null));
        // Messages print in the order added: the plain message gets the "Informacja: " prefix and
        // a break, and the error is wrapped in h6 plus a break. The warning built from null
        // contributes only a break.
        Assert.AreEqual("<div>Informacja: a</br><h6>b</h6></br></br></div>", log.PrintMessages());
    }

    [Test]
    public void AHelpReferenceMayHoldAQuoteAndAnItemWithoutAMessageGivesAnEmptyEntry()
    {
        // The help XML goes to a temp file. XmlMessage.XmlFile must be set before LoadMessages so
        // the cache reads this file. The first id contains an apostrophe, so lookup by such an id
        // is exercised.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "<help><item id=\"n'1\" context='divTableTitle'><title pl='Tytuł'/><message pl='Nazwa'/></item>" +
                                "<item id='n2' context='divTableBudzet'><title pl='Kwota'/></item></help>");
        XmlMessage.XmlFile = file;
        new CacheManager(HttpRuntime.Cache).LoadMessages();
        Assert.AreEqual("Nazwa", XmlMessage.GetMessageEntry("n'1", "pl").Message);
        Assert.AreEqual("", XmlMessage.GetMessageEntry("n2", "pl").Title, "an item without a message gives an empty entry");
    }

    /// <summary>
    /// Builds a new two-entry dictionary, ids 12 and 14, on each call because every navigator
    /// selection in the tests starts from a fresh document.
    /// </summary>
    static XmlDocument Dictionary()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<Slowniki><W><P id='12' val='małopolskie'/><P id='14' val='mazowieckie'/></W></Slowniki>");
        return doc;
    }

    [Test]
    public void ListboxSelectsTheStoredValueOrKeepsAStaleOne()
    {
        var script = new Script1();
        // "14" matches a dictionary entry, so that option is marked selected. The number after "$"
        // in the first argument shows up in the wrapper div's id, here sptr1.
        string current = script.renderListbox("$1", "14", Dictionary().CreateNavigator().Select("Slowniki/W/*"));
        StringAssert.Contains("<option value='14' title='mazowieckie' selected='selected' >mazowieckie</option>", current);
        StringAssert.DoesNotContain("nieaktualne", current);
        StringAssert.Contains("<div id='sptr1'", current);

        // "it's" is in no dictionary entry, so it is kept as a selected stale option with a
        // notice. Its apostrophe appears HTML-encoded as &#39;.
        string stale = script.renderListbox("$2", "it's", Dictionary().CreateNavigator().Select("Slowniki/W/*"));
        StringAssert.Contains("<div id='sptr2'", stale);
        StringAssert.Contains("Wybrana wartość pochodzi z nieaktualnego słownika: it&#39;s", stale);
        StringAssert.Contains("selected='selected' >nieaktualne:it&#39;s</option>", stale);
    }

    [Test]
    public void MoneyTextboxIsSevenPixelsACharacterButNoNarrowerThanTheFirstWidth()
    {
        var script = new Script1();
        // Width is 7 px per character but at least the given width. "1234.56" has 7 characters,
        // giving 49 px, so 80 px is used. "1234567890.12" has 13 characters, giving 91 px, which
        // is wider than 80.
        StringAssert.Contains("style='width:80px' ", script.renderMoneyTextbox("$1", "1234.56", 80.0, false));
        string wide = script.renderMoneyTextbox("$1", "1234567890.12", 80.0, true);
        StringAssert.Contains("style='width:91px' readonly='readonly'", wide);
        StringAssert.Contains("class='moneyTextBoxRO'", wide);
    }

    [Test]
    public void CheckboxIsCheckedOnlyForT()
    {
        var script = new Script1();
        // Only uppercase "T" is checked. Lowercase "t", and null in renderCheckboxEvent2, render
        // value N unchecked, with the onclick handler still attached.
        StringAssert.Contains("value=\"T\" checked=\"checked\"", script.renderCheckbox("c", "T"));
        StringAssert.Contains("value=\"N\" onclick", script.renderCheckbox("c", "t"));
        StringAssert.Contains("name=\"grupa\" value=\"N\" onclick=\"f();\"", script.renderCheckboxEvent2("c", "grupa", null, "f();"));
    }
}
