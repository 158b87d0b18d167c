/*
 * Answers any request routed to it with a fixed HTML notice instead of the file; it keeps no
 * state, so one instance can be reused.
 */
using System.Web;

namespace CALSANIX.Handlers
{
    public class DenyHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext Context)
        {
            Context.Response.Write("<H3> This type of file is not served. </H3>");
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
