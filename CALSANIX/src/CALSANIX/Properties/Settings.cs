using System.Configuration;

namespace CALSANIX.Properties
{
    /// <summary>Settings of the application; web.config's appSettings override the defaults.</summary>
    public sealed class Settings
    {
        public static readonly Settings Default = new Settings();

        private static string Get(string name, string defaultValue)
        {
            return ConfigurationManager.AppSettings[name] ?? defaultValue;
        }

        /// <summary>The folder holding htmldoc.exe and its data, relative to the web root.</summary>
        public string HtmlDocDir
        {
            get { return Get("HtmlDocDir", "../../stubs/htmldoc"); }
        }

        public string FirstLoadMessage
        {
            get { return Get("FirstLoadMessage", "Witamy! Wypełnij wniosek, przechodząc kolejno przez sekcje z menu."); }
        }
    }
}
