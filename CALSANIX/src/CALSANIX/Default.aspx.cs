/*
 * Hands every request to generator.aspx through Server.Transfer, which runs that page within the
 * same request without changing the browser's URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CALSANIX
{
    public class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // replace action
            Server.Transfer("~/generator.aspx");
        }
    }
}
