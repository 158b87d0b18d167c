/*
 * Handler factory that picks the page for each request. A URL containing "superscript" in any case
 * goes to SuperScriptHandler. Otherwise the lower-cased translated file name is matched by
 * extension to the download pages, then looked up in ~/Pages, then at its own physical path. A
 * request matching none of these raises an exception. The download pages also use the static
 * extension fields to name their files.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;

public class CALSANIXUrlHandler : IHttpHandlerFactory
{
    public static readonly string ZippedXmlExt = ".zip_pokl";
    public static readonly string PdfExt =".pdf";
    public static readonly string XmlExt =".xml";
    public static readonly string CsvExt = ".csv";
    public static readonly string KSIExt = "_ksi.xml";
   



    public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
    {
        var req = "REQ: " + requestType + " " + url + " " + pathTranslated;

        // Checked first and against the whole URL, so it takes precedence over every extension
        // test below.
        if (url.ToLower().Contains("superscript"))
        {
            CALSANIX.CALSANIXDebug.LogFile.Append("HANDLER SUPERSCIPT: got it: " + req);
            return new CALSANIX.Handlers.SuperScriptHandler();
        }

        // Pages read the lower-cased requested file name from context.Items["fileName"].
        context.Items["fileName"] = Path.GetFileName(url).ToLower();

        var fileToServe = Path.GetFileName(pathTranslated).Trim().ToLower();

        // Order matters: "report_ksi.xml" fails the PDF and zip tests, matches KSIExt and is
        // served by PobierzXML, while a name ending only in .xml matches none of the download
        // tests.
        if (fileToServe.EndsWith(PdfExt))
            return PageParser.GetCompiledPageInstance(VirtualPathUtility.ToAbsolute("~/Pages/PobierzPDF.aspx"), 
                context.Server.MapPath("~/Pages/PobierzPDF.aspx"), context);

        if (fileToServe.EndsWith(ZippedXmlExt)) // pobieranie Zip
            return PageParser.GetCompiledPageInstance(VirtualPathUtility.ToAbsolute("~/Pages/PobierzXML.aspx"), 
                context.Server.MapPath("~/Pages/PobierzXML.aspx"), context);

        // same mapuje na pobieranie
        if (fileToServe.EndsWith(KSIExt))
            return PageParser.GetCompiledPageInstance(VirtualPathUtility.ToAbsolute("~/Pages/PobierzXML.aspx"), 
                context.Server.MapPath("~/Pages/PobierzXML.aspx"), context);

        // same mapuje na pobieranie
        if (fileToServe.EndsWith(CsvExt))
            return PageParser.GetCompiledPageInstance(VirtualPathUtility.ToAbsolute("~/Pages/PobierzCSV.aspx"), 
                context.Server.MapPath("~/Pages/PobierzCSV.aspx"), context);
       
        IHttpHandler ret;
        // Jeżeli ktoś mapuje zwykłe strony przez handlera to wskazujemy że obsługujemy taki plik
        var pageFN = context.Server.MapPath("~/Pages/" + fileToServe);

        // A page with the same name in ~/Pages is preferred over the file at the requested path.
        if (File.Exists(pageFN))
            ret = PageParser.GetCompiledPageInstance(url, context.Server.MapPath("~/Pages/" + fileToServe), context);
        else
        {
            // inne strony obsugi admina - z tutaj folderu Pages
            if (File.Exists(pathTranslated))
            {
                CALSANIX.CALSANIXDebug.LogFile.Append("HANDLER: try ADMIN starting: " + req);
                
                ret = PageParser.GetCompiledPageInstance(url, pathTranslated, context);
                
                CALSANIX.CALSANIXDebug.LogFile.Append("HANDLER: got it: " + req);
            }
            else
            {
                CALSANIX.CALSANIXDebug.LogFile.Append("HANDLER: file not exist: " + req);
                // The message carries the request type, URL and translated path, which were also
                // written to the log just before.
                throw new Exception("Bad request " + req);
            }
        }

        return ret;
    }

    public void ReleaseHandler(IHttpHandler handler)
    {
    }
}
