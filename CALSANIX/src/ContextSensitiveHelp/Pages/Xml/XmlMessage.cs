/*
 * Looks up help entries in an XML document of item elements under a help root. XmlFile and Xml
 * hold the file path and the parsed document in static fields, so Xml must be set before any
 * lookup, as CacheManager.LoadMessages does. Ids and contexts pass through ToXPathLiteral, so a
 * quote inside a value cannot end the literal early. Texts are read from an attribute, named by
 * the language code, on the title and message elements.
 */
using System.Xml;

namespace ContextSensitiveHelp.Pages.Xml
{
    /// <summary>
    /// Summary description for _XmlMessage.
    /// </summary>
    public class XmlMessage
    {
        private static string strXmlFilePath;
        private static XmlDocument objDocument;

        public static MessageEntry GetMessageEntry(string strReference, string lang)
        {
            /*************************************************************
            This function returns the title & message entry from
            an XmlAttribute that has passed
            *************************************************************/
            XmlAttribute attributeTitle = XmlMessage.GetAttribute("item[@id=" + ToXPathLiteral(strReference) + "]/title", lang);
            // A missing title or message gives an entry with the reference and empty texts, never
            // null.
            if (attributeTitle == null)
                return new MessageEntry(strReference, "", "");

            XmlAttribute attributeMessage = XmlMessage.GetAttribute("item[@id=" + ToXPathLiteral(strReference) + "]/message", lang);
            if (attributeMessage == null)
                return new MessageEntry(strReference, "", "");

            // The constructor takes reference, message, then title.
            MessageEntry objMessageEntry = new MessageEntry(strReference, attributeMessage.InnerText, attributeTitle.InnerText);
            return objMessageEntry;
        }

        /// <summary>
        /// The path is absolute from /help, so only item elements directly under that root are
        /// returned.
        /// </summary>
        public static XmlNodeList GetContextHelp(string strContext)
        {

            /*************************************************************
			Retrieving the all Item tags subordinated to specified context
			*************************************************************/

            XmlNodeList nl = GetNodes("/help/item[@context=" + ToXPathLiteral(strContext) + "]");
            return nl;
        }

        /// <summary>
        /// Picks a quoting that XPath 1.0 can express: 'abc' for plain text, "O'Hara" when only
        /// single quotes occur, and concat('a',"'",'b"c') for a'b"c, which has both.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
                return "''";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        public static XmlNodeList GetNodes(string strXPath)
        {
            /*************************************************************
			Here simply XmlDocument object select all element
			based on the passed path expression.
			*************************************************************/
            XmlElement objElement = objDocument.DocumentElement;
            // Throws NullReferenceException if Xml was never set.
            return objElement.SelectNodes(strXPath);
        }

        public static XmlAttribute GetAttribute(string strXPath, string lang)
        {

            /*************************************************************
			Here simply XmlDocument object select an element
			based on the passed path expression. After that
			It returns the XmlAttribute object
			*************************************************************/
            XmlElement objElement = objDocument.DocumentElement;
            // Relative paths such as item[@id='x']/title are resolved from the root element, and
            // only the first match is used.
            XmlNode objNode = objElement.SelectSingleNode(strXPath);
            // Returns null when no node matches; the attribute indexer also gives null when the
            // node has no attribute of that name.
            if (objNode == null)
                return null;
            else
                return objNode.Attributes[lang];
        }
        #region Class Properties

        public static string XmlFile
        {
            get
            {
                return strXmlFilePath;
            }
            set
            {
                strXmlFilePath = value;
            }
        }

        public static XmlDocument Xml
        {
            get
            {
                return objDocument;
            }
            set
            {
                objDocument = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// A plain value holding one entry's id, message text and title.
    /// </summary>
    public struct MessageEntry
    {
        public string Reference;
        public string Message;
        public string Title;

        public MessageEntry(string strReference, string strMessage, string strTitle)
        {
            Reference = strReference;
            Message = strMessage;
            Title = strTitle;
        }
    }
}
