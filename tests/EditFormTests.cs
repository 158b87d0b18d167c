/*
 * Drives the edit form through the Browser helper over real HTTP. A value typed in one section
 * must survive a move to another section. A post carrying an outdated sequence id must change
 * nothing. An amount that cannot be parsed must be stored as 0.00. A session cookie replayed from
 * a different local address must start a new session instead of restoring the saved application.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using CALSANIX.Properties;
using NUnit.Framework;

public class EditFormTests
{
    [Test]
    public void ValuesEditedInOneSectionStayWhenTheUserMovesOn()
    {
        var b = new Browser();
        b.Get("");
        // The first-load message appears only on the first page. Its absence after the post shows
        // the session moved on.
        StringAssert.Contains(Settings.Default.FirstLoadMessage, b.Page);
        StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", b.Page);
        string title = Browser.IdOf(b.Page, "Tytuł projektu");
        // The first page is kept so it can be resubmitted later with its by then outdated sequence
        // id.
        string firstPage = b.Page;

        // Moving to another section carries the title edit in the same post, so the move itself
        // must save it.
        b.Post("divTableBeneficjent", title + "=Mój projekt");
        StringAssert.Contains("<div id=\"divTableBeneficjent\" class=\"section\">", b.Page);
        StringAssert.Contains("Województwo", b.Page);
        // A freshly shown Województwo list has nothing chosen yet, so no stale-dictionary notice
        // may appear.
        StringAssert.DoesNotContain("nieaktualnego", b.Page, "no choice yet is a valid one");
        StringAssert.DoesNotContain(Settings.Default.FirstLoadMessage, b.Page);

        b.Post("divTableTitle");
        StringAssert.Contains(">Mój projekt</textarea>", b.Page);

        // the first page's sequence id is stale now: its post changes nothing
        b.Submit(firstPage, "txtAdd", "divTableBeneficjent", "", null, title + "=Inny");
        StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", b.Page);
        StringAssert.Contains(">Mój projekt</textarea>", b.Page);
    }

    [Test]
    public void AMalformedAmountIsStoredAsZero()
    {
        var b = new Browser();
        b.Get("");
        b.Post("divTableSzczegolowyBudzet");
        string price = Browser.IdOf(b.Page, "Cena jednostkowa");
        b.Post("divTableSzczegolowyBudzet", price + "=12a");
        // Regex.Escape guards against characters in the generated id that a regex would treat
        // specially. "12a" fails to parse and ends up as value 0.00.
        StringAssert.IsMatch("id=\"" + Regex.Escape(price) + "\"[^>]* value=\"0.00\"", b.Page);
    }

    [Test]
    public void ASessionCookieWorksOnlyFromTheAddressItWasMadeFor()
    {
        var b = new Browser();
        b.Get("");
        // The second GET reuses the session cookie from the first, which is what triggers the
        // restore notice.
        b.Get("");
        StringAssert.Contains("Przywrócono wniosek", b.Page, "the session's application is restored");

        // the same cookie from another address of this machine starts a new session
        var root = new System.Uri(Web.Server.RootUrl);
        using (var client = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
        {
            client.Connect(IPAddress.Loopback, root.Port);
            // HTTP/1.0 makes the server close the connection after one response, which lets
            // ReadToEnd finish. The Browser's cookie header for the root URL is sent unchanged.
            byte[] request = Encoding.ASCII.GetBytes("GET / HTTP/1.0\r\nHost: " + root.Authority + "\r\nCookie: " + b.Cookies.GetCookieHeader(root) + "\r\n\r\n");
            client.GetStream().Write(request, 0, request.Length);
            string page = new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
            StringAssert.Contains(Settings.Default.FirstLoadMessage, page);
            StringAssert.DoesNotContain("Przywrócono wniosek", page);
        }
    }
}
