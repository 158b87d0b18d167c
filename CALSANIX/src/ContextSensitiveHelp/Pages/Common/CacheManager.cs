using System.Web;
using System.Web.Caching;
using System.Xml;
using ContextSensitiveHelp.Pages.Xml;

namespace ContextSensitiveHelp.Pages.Common
{
    /// <summary>
    /// Summary description for _CacheManager.
    /// </summary>
    public class CacheManager
    {
        /// <summary>
        /// Stores the parsed help XML under the key "appMessages", tied to the file by a
        /// dependency.
        /// </summary>
        private Cache objApplicationCache;

        private bool blnRefreshed;

        public bool IsRefreshed
        {
            get
            {
                return blnRefreshed;
            }
            set
            {
                blnRefreshed = value;
            }
        }

        public CacheManager(Cache objCache)
        {
            objApplicationCache = objCache;
            IsRefreshed = false;
        }

        /// <summary>
        /// XmlMessage.XmlFile must be set first; a missing file makes Load throw.
        /// </summary>
        private XmlDocument RefreshMessages()
        {
            //Caching messages with associating
            //dependency of XML file containing
            //all application messages
            XmlDocument objDoc = new XmlDocument();
            objDoc.Load(XmlMessage.XmlFile);

            // The file dependency drops the entry when the XML changes, so the next load reads it
            // again.
            objApplicationCache.Insert("appMessages", objDoc, new
            CacheDependency(XmlMessage.XmlFile));
            IsRefreshed = true;
            return objDoc;
        }

        /// <summary>
        /// Fills XmlMessage.Xml from the cache, reloading from disk when the entry is gone.
        /// </summary>
        public void LoadMessages()
        {

            //Reloading the messages if its not exist in
            //Cache or it is expired
            XmlDocument objDoc = (XmlDocument)objApplicationCache["appMessages"];
            if (objDoc == null)
            {
                objDoc = RefreshMessages();
            }
            // The document from the check or the reload, so an entry evicted meanwhile does no harm.
            XmlMessage.Xml = objDoc;
        }
    }
}
