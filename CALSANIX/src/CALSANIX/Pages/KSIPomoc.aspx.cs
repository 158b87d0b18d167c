/*
 * Checks the session with CALSANIXSession.Assert, then sends the current engine's KSIHelpData as a
 * downloadable KSIPomoc.pdf.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CALSANIX.Pages
{
    public class KSIPomoc : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            CALSANIXSession.Assert();
            Response.Clear();

            Response.AddHeader("Content-Disposition", "attachment; filename=KSIPomoc.pdf");
            Response.AddHeader("Content-Type", "application/pdf");
            // The length comes from the same byte array written below, so the header and the body
            // agree.
            Response.AddHeader("Content-length", CALSANIXSession.CurrentEngine.KSIHelpData.Length.ToString());
            // Flushing here sends the headers ahead of the body.
            Response.Flush();        
            Response.BinaryWrite(CALSANIXSession.CurrentEngine.KSIHelpData);
        }
    }
}
