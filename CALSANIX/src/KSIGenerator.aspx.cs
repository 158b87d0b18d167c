/*
 * Turns on the session's KSI display when the current engine has a KSI converter, then runs
 * generator.aspx within the same request through Server.Transfer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CALSANIX;

public class KSIGenerator : System.Web.UI.Page
{
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {        
        if (CALSANIXSession.CurrentEngine.ksiConverter != null)
            CALSANIXSession.ShowKSI = true;
        // replace action
        Server.Transfer("~/generator.aspx");
    }
}
