/*
 * Formats a collection such as request headers as "key:value" lines, each ending in CRLF.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace CALSANIX.Engine
{
    public static class WebUtils
    {
        public static string NameValueCollectionToString(NameValueCollection headers) {
            var sb = new StringBuilder();
            foreach (string key in headers.AllKeys)
            {
                sb.Append(key);
                sb.Append(':');
                // For a key with several values, the indexer returns them joined by commas.
                sb.Append(headers[key]);
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }
}
