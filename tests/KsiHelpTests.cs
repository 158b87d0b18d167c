/*
 * Covers the KSI view and its export, context help, and session switches. The export must contain
 * only KSI data, and the KSI help must be a PDF. Help comes both from a hand-built ASP.NET client
 * callback and from the section's help control. The NDW links must toggle and stay in effect, and
 * logout must start a new empty session. Callback builds its form from the current page's
 * __VIEWSTATE and hfSequenceID, so it needs a page already loaded into the Browser.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using NUnit.Framework;

public class KsiHelpTests
{
    [Test]
    public void TheKsiViewShowsTheConvertedDataAndExportsItAlone()
    {
        var b = ValidationTests.FilledApplication();
        // KSIGenerator.aspx is requested with no body and stored as the current page, so the
        // following posts go through the KSI view.
        b.Page = b.Send("KSIGenerator.aspx", null, null);
        StringAssert.Contains("Eksport KSI", b.Page);
        b.Post("divTableKSIFormat");
        // The NIP entered through FilledApplication is shown in the KSI format section as a
        // labelled input.
        StringAssert.IsMatch("<label for=\"[^\"]*\"[^>]*>NIP </label><input [^>]*value=\"526-025-09-95\"", b.Page);

        b.Post("divTableKSIFormat", Browser.Invoked(b.Page, "Eksport KSI"));
        Assert.AreEqual("wniosek_ksi.xml", Browser.DownloadLink(b.Page));
        var ksi = new XmlDocument();
        ksi.LoadXml(Encoding.UTF8.GetString(b.Download("wniosek_ksi.xml")));
        Assert.AreEqual("POKL-GWA", ksi.DocumentElement.GetAttribute("idSystemuLokalnego"));
        Assert.AreEqual("Szkolenia", ksi.SelectSingleNode("/Dokumenty/KSIInfo/TytulProjektu/@val").Value);
        Assert.AreEqual("01.03.2021", ksi.SelectSingleNode("/Dokumenty/KSIInfo/DataRozpoczecia/@val").Value);
        // The union XPath finds any Wniosek element and any desc or src attribute; none may remain
        // in the KSI export.
        Assert.IsNull(ksi.SelectSingleNode("//Wniosek|//@desc|//@src"), "the KSI data alone");

        byte[] help = b.Download("Pages/KSIPomoc.aspx");
        Assert.AreEqual("%PDF", Encoding.ASCII.GetString(help, 0, 4));
        // The help is recognised as a PDF by its "%PDF" header and its "%%EOF" trailer. TrimEnd
        // drops trailing whitespace after the trailer.
        StringAssert.EndsWith("%%EOF", Encoding.ASCII.GetString(help).TrimEnd());
    }

    [Test]
    public void WithoutTheKsiViewNoKsiExportIsOffered()
    {
        var b = new Browser();
        b.Get("");
        StringAssert.DoesNotContain("Eksport KSI", b.Page);
    }

    /// <summary>
    /// Posts an ASP.NET client callback to generator.aspx with __CALLBACKID=__Page and an empty
    /// event target. The argument, view state and sequence id are form-encoded, and the raw
    /// response text is returned without touching b.Page.
    /// </summary>
    static string Callback(Browser b, string argument)
    {
        var form = "__CALLBACKID=__Page&__CALLBACKPARAM=" + Browser.Encode(argument) + "&__EVENTTARGET=&__EVENTARGUMENT=" +
                   "&__VIEWSTATE=" + Browser.Encode(Browser.Hidden(b.Page, "__VIEWSTATE")) + "&hfSequenceID=" + Browser.Encode(Browser.Hidden(b.Page, "hfSequenceID"));
        return b.Send("generator.aspx", "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(form));
    }

    [Test]
    public void ContextHelpAnswersAFieldsHelpAndTheHelpControlListsTheSectionsItems()
    {
        var b = new Browser();
        b.Get("");
        string page = b.Post("divTableBeneficjent");
        StringAssert.Contains("onclick=\"CallBackHelp('HelpNIP', '');\"", page);
        StringAssert.Contains("<td title=\"Dziesięć cyfr numeru identyfikacji podatkowej.\">NIP</td>", page);
        StringAssert.DoesNotContain(">Tytuł projektu</td>", page, "only the section's items");

        // A known help id answers with text ending in "pomoc#" and the field's help message. An
        // unknown id ends with "not found".
        StringAssert.EndsWith("pomoc#Numer identyfikacji podatkowej: dziesięć cyfr, z myślnikami lub bez.", Callback(b, "HelpNIP"));
        StringAssert.EndsWith("not found", Callback(b, "HelpNieMaTakiegoPola"));
        // Reinstates the page from before the callbacks. A successful post from it shows the
        // callbacks did not advance the sequence id.
        b.Page = page;
        b.Post("divTableTitle");
        StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", b.Page, "a help callback leaves the page's sequence as it was");
    }

    [Test]
    public void TheNdwLinksSwitchAndLogoutEndsTheSession()
    {
        var b = new Browser();
        b.Get("");
        StringAssert.Contains("id=\"NDW_LinkButton\"", b.Page);
        StringAssert.DoesNotContain("id=\"NDWBack_LinkButton\"", b.Page);
        // The link button's id is submitted as the event target, as the page's postback would do.
        b.Submit(b.Page, "NDW_LinkButton", "divTableTitle", "", null);
        b.Post("divTableTitle");
        StringAssert.Contains("id=\"NDWBack_LinkButton\"", b.Page, "the session stays in NDW");
        StringAssert.DoesNotContain("id=\"NDW_LinkButton\"", b.Page);
        b.Submit(b.Page, "NDWBack_LinkButton", "divTableTitle", "", null);
        StringAssert.Contains("id=\"NDW_LinkButton\"", b.Page);

        // A title is stored before logout, so its absence afterwards shows the new session starts
        // from an empty application.
        b.Post("divTableTitle", "#Wniosek/StronaTytulowa/TytulProjektu=Szkolenia");
        b.Submit(b.Page, "logout", "divTableTitle", "", null);
        StringAssert.Contains(CALSANIX.Properties.Settings.Default.FirstLoadMessage, b.Page, "back at the start page with a new session");
        b.Post("divTableTitle");
        StringAssert.DoesNotContain(">Szkolenia</textarea>", b.Page);
    }
}
