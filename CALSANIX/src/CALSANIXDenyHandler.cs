/*
 * Maps each request to the compiled page under ~/Pages that has the same file name as the
 * requested physical path. It also stores the lower-cased requested file name in
 * context.Items["fileName"] for that page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;

public class CALSANIXDenyHandler : IHttpHandlerFactory
{

    public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
    {
        var fileToServe = Path.GetFileName(pathTranslated);
        context.Items["fileName"] = Path.GetFileName(url).ToLower();
        return PageParser.GetCompiledPageInstance(url, context.Server.MapPath("~/Pages/" + fileToServe), context);
    }

    public void ReleaseHandler(IHttpHandler handler)
    {
    }
}
