/*
 * Builds a single application object on first use of Instance. It scans each subfolder of
 * App_Data, loads every folder that holds Engine.xml as an engine keyed by its version, and makes
 * the highest version the default. The static helpers turn web-root paths into physical ones, pick
 * an engine's upgrade stylesheet, name the session's file and pack bytes into a one-entry zip.
 * Paths resolve against the ASP.NET application root, or the process base directory when there is
 * none.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using CALSANIX.Engine;
using ICSharpCode.SharpZipLib.Zip;

namespace CALSANIX
{
    /// <summary>
    /// The application: every engine version found under App_Data, the newest being the default.
    /// </summary>
    public class CALSANIXApp
    {
        /// <summary>
        /// Lazy's default mode runs the constructor once even when first requests race; an
        /// exception thrown there is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<CALSANIXApp> instance = new Lazy<CALSANIXApp>(() => new CALSANIXApp());
        public static CALSANIXApp Instance { get { return instance.Value; } }

        public static readonly string InstanceGuid = CALSANIXGuid.CreateGuid();

        /// <summary>True under the desktop host, which serves the application on this machine.</summary>
        public static bool isOffline = Environment.GetEnvironmentVariable("CALSANIX_OFFLINE") == "1";

        public static class UseSchemas
        {
            public static bool Enabled
            {
                // Read on every access, and only the exact text "true" enables it, so "True" does
                // not.
                get { return ConfigurationManager.AppSettings["UseSchemas"] == "true"; }
            }
        }

        public GeneratorsCollection Generators = new GeneratorsCollection();
        public EngineDefinition DefaultGenerator;
        public string DefaultVersion;

        public string htmlDocDir
        {
            get { return ResolvePhysicalPath(CALSANIX.Properties.Settings.Default.HtmlDocDir); }
        }

        private CALSANIXApp()
        {
            foreach (var dir in Directory.GetDirectories(ResolvePhysicalPath("App_Data")))
            {
                if (File.Exists(Path.Combine(dir, EngineDefinition.DefinitionFile)))
                {
                    var engine = new EngineDefinition(dir);
                    Generators[engine.Version] = engine;
                }
            }
            // Versions are compared as System.Version, so "3.10" beats "3.2", unlike string order;
            // no engine found makes Last throw, and a one-part name such as "3" makes Version
            // throw.
            DefaultVersion = Generators.Keys.OrderBy(v => new Version(v)).Last();
            DefaultGenerator = Generators[DefaultVersion];
        }

        /// <summary>The upgrade view of the fromVersion engine when it upgrades to toVersion, else "".</summary>
        public string GetUpdateFileName(string fromVersion, string toVersion)
        {
            EngineDefinition from;
            // The folder is named by the version. With from "3.1" declaring potrzebnyUpgrade "3.2"
            // and to "3.2", this yields App_Data/3.1/Upgrade.xslt when that file exists.
            var file = ResolvePhysicalPath("App_Data/" + fromVersion + "/Upgrade.xslt");
            if (Generators.TryGetValue(fromVersion, out from) && from.PotrzebnyUpgrade == toVersion && File.Exists(file))
                return file;
            return string.Empty;
        }

        /// <summary>The opened file's name, else a default.</summary>
        public static string GetFileName()
        {
            return string.IsNullOrEmpty(CALSANIXSession.FileName) ? "wniosek" : CALSANIXSession.FileName;
        }

        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }

        public static byte[] SaveAsZip(byte[] content, string entryName)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(ms))
                {
                    zip.PutNextEntry(new ZipEntry(entryName) { DateTime = DateTime.Now, Size = content.Length });
                    zip.Write(content, 0, content.Length);
                    zip.CloseEntry();
                }
                // The inner using has already disposed the zip stream, which writes the archive's
                // central directory; MemoryStream.ToArray still works after the stream is closed.
                return ms.ToArray();
            }
        }

        /// <summary>A path relative to the web root (with or without ~/) made physical.</summary>
        public static string ResolvePhysicalPath(string path)
        {
            if (Path.IsPathRooted(path))
                return path;
            var root = HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory;
            // TrimStart drops any leading run of '~' and '/', so "~/App_Data" and "/App_Data" both
            // become "App_Data"; GetFullPath then resolves any "..".
            return Path.GetFullPath(Path.Combine(root, path.TrimStart('~', '/')));
        }

        public static string GetEngineVersionCode()
        {
            // "3.2" gives "32".
            return Instance.DefaultVersion.Replace(".", "");
        }

        public static string GetEngineVersion()
        {
            return Instance.DefaultVersion;
        }

        /// <summary>
        /// A plain StringWriter reports UTF-16; reporting the given encoding makes an XmlWriter
        /// over it declare that encoding instead.
        /// </summary>
        public class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding encoding;

            public StringWriterWithEncoding(StringBuilder sb, Encoding encoding) : base(sb)
            {
                this.encoding = encoding;
            }

            public override Encoding Encoding
            {
                get { return encoding; }
            }
        }
    }
}
