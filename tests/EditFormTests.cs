using System.Net;
using CALSANIX.Properties;
using NUnit.Framework;

public class EditFormTests
{
    [Test]
    public void ValuesEditedInOneSectionStayWhenTheUserMovesOn()
    {
        var b = new Browser();
        b.Get("");
        StringAssert.Contains(Settings.Default.FirstLoadMessage, b.Page);
        StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", b.Page);
        string title = Browser.IdOf(b.Page, "Tytuł projektu");
        string firstPage = b.Page;

        b.Post("divTableBeneficjent", title + "=Mój projekt");
        StringAssert.Contains("<div id=\"divTableBeneficjent\" class=\"section\">", b.Page);
        StringAssert.Contains("Województwo", b.Page);
        StringAssert.DoesNotContain(Settings.Default.FirstLoadMessage, b.Page);

        b.Post("divTableTitle");
        StringAssert.Contains(">Mój projekt</textarea>", b.Page);

        // the first page's sequence id is stale now: its post changes nothing
        b.Submit(firstPage, "txtAdd", "divTableBeneficjent", "", null, title + "=Inny");
        StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", b.Page);
        StringAssert.Contains(">Mój projekt</textarea>", b.Page);
    }

    [Test]
    public void AmountsAreStoredWithADotAndNoSpacesAndMalformedOnesAsZero()
    {
        var b = new Browser();
        b.Get("");
        b.Post("divTableBudzet", "#Wniosek/BudzetProjektu/KosztNaUczestnika=1 234,50");
        StringAssert.Contains("value=\"1234.50\"", b.Page);
        b.Post("divTableBudzet", "#Wniosek/BudzetProjektu/KosztNaUczestnika=12a");
        StringAssert.Contains("value=\"0.00\"", b.Page);
    }

    [Test]
    public void ASessionCookieWhoseSecurityCodeDoesNotMatchStartsANewSession()
    {
        var b = new Browser();
        b.Get("");
        b.Get("");
        StringAssert.Contains("Przywrócono wniosek", b.Page, "the session's application is restored");

        Cookie cookie = b.Cookies.GetCookies(new System.Uri(Web.Server.RootUrl))["ASP.NET_SessionId"];
        cookie.Value = cookie.Value.Substring(0, cookie.Value.IndexOf('_') + 1) + new string('0', 32);
        b.Get("");
        StringAssert.Contains(Settings.Default.FirstLoadMessage, b.Page);
        StringAssert.DoesNotContain("Przywrócono wniosek", b.Page);
    }
}
