/*
 * Writes the script file under the web root straight into the response, labelled as JavaScript.
 */
using System.Web;

namespace CALSANIX.Handlers
{
    /// <summary>Serves the page's client script (Scripts/superscript.js).</summary>
    public class SuperScriptHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/javascript";
            context.Response.WriteFile(context.Server.MapPath("~/Scripts/superscript.js"));
        }

        public bool IsReusable
        {
            // Holds no per-request state, so one instance can serve every request.
            get { return true; }
        }
    }
}
