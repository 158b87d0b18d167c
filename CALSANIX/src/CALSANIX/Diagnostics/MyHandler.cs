/*
 * Debug handler that answers with the request headers as HTML, one header per line, followed by
 * whether the client is still connected. Before that, it saves the whole request, headers
 * included, to a temporary file and reads it back. The finally block deletes that file even if
 * reading fails.
 */
using System.Web;
using System.IO;

namespace CALSANIX.Diagnostics
{
    public class MyHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext Context)
        {
            string tempName = Path.GetTempFileName();
            byte[] reqbytes;
            try
            {
                Context.Request.SaveAs( tempName, true);
                reqbytes = File.ReadAllBytes(tempName);
            }
            finally
            {
                File.Delete(tempName);
            }
            
            Context.Response.Write("<H3> HEADERS </H3>");
            Context.Response.Write("<HR align=left width= 260></BR>");
            // NameValueCollectionToString ends each header with CRLF, which is turned into break
            // tags here.
            Context.Response.Write(CALSANIX.Engine.WebUtils.NameValueCollectionToString(Context.Request.Headers).Replace("\r\n", "</BR>"));
            Context.Response.Write("</BR>Client connection status : " + Context.Response.IsClientConnected);
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
