/*
 * Fills a valid application through ValidationTests.FilledApplication, clicks one save button,
 * follows the download link written into the page and inspects the file. The cases are zipped XML
 * cleaned of editing data, a signed XML that verifies and stops verifying once changed, CSV in
 * Windows-1250, and PDF text read through pdftotext. Further cases cover the Podglad print view
 * and the server's refusal of unknown files and engine files. Each test builds its own session, so
 * none depends on another's order.
 */
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using NUnit.Framework;

public class SaveTests
{
    [Test]
    public void ZapiszXmlDownloadsTheCleanedApplicationZipped()
    {
        var b = ValidationTests.FilledApplication();
        b.Click("btnZapiszXml");
        Assert.AreEqual("wniosek.zip_pokl", Browser.DownloadLink(b.Page));
        // Unzip returns the text of the archive's entry and reports that entry's name through the
        // out parameter.
        string entry, xml = Browser.Unzip(b.Download("wniosek.zip_pokl"), out entry);
        Assert.AreEqual("wniosek.xml", entry);
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        Assert.AreEqual("Szkolenia", doc.SelectSingleNode("/Dokumenty/Wniosek/StronaTytulowa/TytulProjektu/@val").Value);
        Assert.AreEqual("1", doc.SelectSingleNode("/Dokumenty/Wniosek/Czysty/@val").Value, "checked and clean");
        StringAssert.IsMatch("^[0-9A-F]{32}$", doc.SelectSingleNode("/Dokumenty/Wniosek/SumaKontrolna/@val").Value);
        // The union XPath matches dictionaries, error lists, any id attribute and any attribute on
        // the root; the saved file must contain none of them.
        Assert.AreEqual(0, doc.SelectNodes("//Slowniki|//ListaBledow|//@id|/Dokumenty/@*").Count, "no editing-only data");
    }

    [Test]
    public void ASignedXmlDownloadCarriesASignatureThatChecks()
    {
        var b = ValidationTests.FilledApplication();
        b.Click("btnZapiszSignedXml");
        Assert.AreEqual("PobierzSignedXML.aspx", Browser.DownloadLink(b.Page));
        string entry, xml = Browser.Unzip(b.Download("PobierzSignedXML.aspx"), out entry);
        Assert.AreEqual("wniosek.xml", entry);
        // PreserveWhitespace keeps the document's bytes as signed, since dropped whitespace can
        // change the digest and fail a valid signature.
        var doc = new XmlDocument { PreserveWhitespace = true };
        doc.LoadXml(xml);
        var signed = new SignedXml(doc);
        signed.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
        Assert.IsTrue(signed.CheckSignature());
        ((XmlElement)doc.SelectSingleNode("//TytulProjektu")).SetAttribute("val", "Zmieniony");
        signed = new SignedXml(doc);
        signed.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
        Assert.IsFalse(signed.CheckSignature());
    }

    [Test]
    public void CsvHoldsTheValuesInWindows1250()
    {
        var b = ValidationTests.FilledApplication();
        b.Click("btnCsv");
        Assert.AreEqual("wniosek.csv", Browser.DownloadLink(b.Page));
        string csv = Encoding.GetEncoding("Windows-1250").GetString(b.Download("wniosek.csv"));
        // Each line is a quoted triple separated by semicolons: path relative to Wniosek, field
        // label and value, ended by CRLF.
        StringAssert.Contains("\"StronaTytulowa/TytulProjektu\";\"Tytuł projektu\";\"Szkolenia\"\r\n", csv);
        StringAssert.Contains("\"Beneficjent/Nazwa\";\"Nazwa beneficjenta\";\"Fundacja\"\r\n", csv);
    }

    /// <summary>
    /// Writes the PDF bytes to a temp file and runs pdftotext with "-" as output so the text
    /// arrives on standard output. It waits for the process to exit before returning that text.
    /// </summary>
    static string PdfText(byte[] pdf)
    {
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, pdf);
        var p = Process.Start(new ProcessStartInfo("pdftotext", file + " -") { RedirectStandardOutput = true, UseShellExecute = false });
        string text = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return text;
    }

    [Test]
    public void PdfShowsTheValuesAndStaysInTheSessionsFiles()
    {
        // A name with Polish letters checks that they come through the PDF as text.
        var b = ValidationTests.FilledApplication("#Wniosek/Beneficjent/Nazwa=Fundacja Żółw");
        b.Click("btnWygeneruj");
        Assert.AreEqual("wniosek.pdf", Browser.DownloadLink(b.Page));
        StringAssert.Contains("<a href='DownloadManager.aspx' target='_blank'>wniosek.pdf</a>", Browser.Info(b.Page));
        string text = PdfText(b.Download("wniosek.pdf"));
        StringAssert.Contains("Szkolenia", text);
        StringAssert.Contains("Fundacja Żółw", text);
        // DownloadManager.aspx must return the same generated PDF from the session's files.
        StringAssert.Contains("Fundacja Żółw", PdfText(b.Download("DownloadManager.aspx")));

        b.Post("divTableBeneficjent", "#Wniosek/Beneficjent/Nazwa=Fundacja Druga");
        b.Click("btnWygeneruj");
        byte[] second = b.Download("DownloadManager.aspx");
        StringAssert.Contains("Fundacja Druga", PdfText(second), "the newer file of the same name");
        // After regenerating, the same name must serve the newer file. The Content-Disposition
        // header ends with a size equal to the downloaded byte count.
        StringAssert.EndsWith("size=" + second.Length, b.LastHeaders["Content-Disposition"]);
    }

    [Test]
    public void PodgladOpensThePrintViewOfTheApplication()
    {
        // Wojewodztwo 14 is the dictionary id the preview must turn into its name. One schedule
        // period is ticked so the preview has a mark to draw.
        var b = ValidationTests.FilledApplication("#Wniosek/Beneficjent/Wojewodztwo=14",
            "#Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[3]/Etap/Rok[2]/Okres[3]=checked");
        b.Click("btnPodglad");
        StringAssert.Contains("window.open('Podglad.aspx');", b.Page);
        string html = b.Send("Podglad.aspx", null, null);
        StringAssert.Contains("<h2>Strona tytułowa</h2>", html);
        StringAssert.Contains("<td>Szkolenia</td>", html);
        StringAssert.Contains("<td>mazowieckie</td>", html, "the dictionary's name");
        StringAssert.Contains("<td>Miesiąc</td>", html, "the schedule as a table");
        StringAssert.Contains(">X</td>", html);
        // A ticked period is drawn as X; the stored "checked" value must not leak into the HTML.
        StringAssert.DoesNotContain("checked", html);
        StringAssert.DoesNotContain("<td>Zadanie  </td>", html, "the hidden template row left out");
        StringAssert.DoesNotContain(">IV</td>", html, "nor the column new years are copied from, its quarters I-IV");
        StringAssert.IsMatch("<td>Zadanie / etap</td>\\s*</tr>", html, "nor a cell with nothing to draw");
    }

    [Test]
    public void UnknownFilesAreABadRequestAndEngineDataIsNeverServed()
    {
        var b = new Browser();
        b.Get("");
        // An unknown file gets a bad-request page naming the request. The engine's App_Data XML
        // must not come back as content, and .xsd and .xslt files are refused.
        StringAssert.Contains("Bad request REQ: GET /nieznany.xml", b.Send("nieznany.xml", null, null));
        StringAssert.DoesNotContain("<Wniosek>", b.Send("App_Data/3.2/Wniosek.xml", null, null));
        StringAssert.Contains("This type of file is not served.", b.Send("Wniosek.xsd", null, null));
        StringAssert.Contains("This type of file is not served.", b.Send("Wydruk.xslt", null, null));
    }
}
