using System;
using System.Web.UI;

/// <summary>Logout: ends the session and returns to the start page.</summary>
public class Wyloguj : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session.Abandon();
        Response.Redirect("~/");
    }
}
