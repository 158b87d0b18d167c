/*
 * User control that lists the help items for the generator page's active section in a table.
 * Page_Load points XmlMessage at the help file, and CacheManager loads the parsed document from
 * the application cache or from disk. XmlMessage then returns the items whose context matches
 * hfActiveDiv, and the control adds one row per item. The container becomes visible when a row is
 * added.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ContextSensitiveHelp.Pages.Xml;

namespace ContextSensitiveHelp.Pages.UserControls
{
    public class HelpControl : System.Web.UI.UserControl
    {
        protected HtmlGenericControl csh_Container;
        protected HtmlTable HelpTextTable;
        protected System.Web.UI.HtmlControls.HtmlTableCell csh_Content;
       
        protected HtmlGenericControl csh_Title;

        protected HtmlGenericControl csh_Description;

        public Boolean IsVisible
        {
            get
            {
                // Reads and writes the container's Visible flag directly.
                return this.csh_Container.Visible;
            }
            set
            {
                this.csh_Container.Visible = value;
            }
        }

        /// <summary>Lists the help items of the generator page's active section.</summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Set before LoadMessages, which loads from this path and caches against it;
            // XmlMessage keeps the path in a static field shared by all requests.
            XmlMessage.XmlFile = Server.MapPath("~/ContextSensitiveHelp/Pages/Xml/HelpMessages.xml");
            new ContextSensitiveHelp.Pages.Common.CacheManager(Cache).LoadMessages();
            // The cast means the control works only on a Generator page.
            foreach (System.Xml.XmlElement item in XmlMessage.GetContextHelp(((Generator)Page).hfActiveDiv.Value))
            {
                // Titles and messages are read from the pl attribute; an item with no matching
                // entry gives empty texts.
                MessageEntry entry = XmlMessage.GetMessageEntry(item.GetAttribute("id"), "pl");
                ContextHelpText(entry.Title, entry.Message);
            }
        }

        public void ContextHelpText(string sFieldName, string sHelpText)
        {
            HtmlTableRow tRow = new HtmlTableRow();
            HtmlTableCell tCell = new HtmlTableCell();
            tCell.InnerText = sFieldName;
            // The help text appears as the cell's tooltip.
            tCell.Attributes["title"] = sHelpText;
            // The name goes into a JavaScript string, escaped so that a quote in it is kept.
            tRow.Attributes["onclick"] = "javascript:setFocus('" + HttpUtility.JavaScriptStringEncode(sFieldName) + "');";
            tRow.Cells.Add(tCell);
            this.HelpTextTable.Rows.Add(tRow);
            this.csh_Container.Visible = true;
        }
    }
}
