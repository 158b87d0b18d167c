using System;
using System.Web.UI;
using CALSANIX;

/// <summary>The print view's HTML of the session's application, opened by the Podgląd button.</summary>
public class Podglad : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CALSANIXSession.Assert();
        XmlDocClass doc = XmlDocClass.LoadFromSession(false);
        doc.Clean(false, false);
        Response.Clear();
        Response.ContentType = "text/html";
        CALSANIXSession.CurrentEngine.xslPDF.Transform(doc, CALSANIXSession.CurrentEngine.Methods.GetDefaultArgumentList(), Response.Output);
    }
}
