/*
 * Runs the exception setup once when the application starts, and sets the culture at the start of
 * every request.
 */
using System;
using System.Web;
using CALSANIX.Engine;

namespace CALSANIX
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            try
            {
                new CALSANIXExceptions().InitExceptions();
            }
            catch (Exception ex)
            {
                // An exception whose message is InitOK counts as success and is swallowed; any
                // other exception stops the application from starting.
                if (ex.Message != "InitOK")
                    throw;
            }
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            CALSANIXCultureManager.InitCulture();
        }
    }
}
