/*
 * Reads one engine version from its folder. The root attributes of Engine.xml give the version,
 * the methods class and the compiled edit view, both loaded by type name, along with the option
 * flags. Each other data file is loaded only when present. KSIConverter, created when Engine.xml
 * asks for it, copies values from one part of a document into its KSIInfo part.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;

namespace CALSANIX.Engine
{
    /// <summary>
    /// One engine version: its folder under App_Data, named by the version, holds Engine.xml (version, methods class,
    /// compiled edit view, default section, options) and the data files named below; a file that
    /// is not there leaves its member null.
    /// </summary>
    public class EngineDefinition
    {
        public const string DefinitionFile = "Engine.xml";

        public class Section
        {
            public string SectionID;
        }

        public string Version;
        public EngineMethodsBaseClass Methods;
        public XslCompiledTransform xslEdit;
        public XslCompiledTransform xslPDF;
        public XslCompiledTransform xslUpgrade;
        public string EmptyXml;
        public XmlDocument Slowniki;
        public XmlDocument Walidacje;
        public XmlDocument PomocKontekstowa;
        public XmlSchema Schema;
        public Section DefaultSection = new Section();
        public bool ShowNDWLink;
        public string PotrzebnyUpgrade;
        public KSIConverter ksiConverter;
        public byte[] KSIHelpData;
        public string KSIIDSystemuLokalnego;

        public EngineDefinition(string dir)
        {
            var definition = new XmlDocument();
            definition.Load(Path.Combine(dir, DefinitionFile));
            XmlElement e = definition.DocumentElement;
            Version = e.GetAttribute("version");
            // GetType with throwOnError fails on a name it cannot resolve, the cast fails for a
            // class not derived from EngineMethodsBaseClass, and CreateInstance needs a
            // parameterless constructor; any of these stops CALSANIXApp from starting.
            Methods = (EngineMethodsBaseClass)Activator.CreateInstance(Type.GetType(e.GetAttribute("methods"), true));
            if (e.HasAttribute("edit"))
            {
                xslEdit = new XslCompiledTransform();
                // Loads a stylesheet already compiled into a class, not a file.
                xslEdit.Load(Type.GetType(e.GetAttribute("edit"), true));
            }
            // GetAttribute returns "" for a missing attribute, so an engine without
            // potrzebnyUpgrade gets "" and GetUpdateFileName finds no target version for it.
            DefaultSection.SectionID = e.GetAttribute("defaultSection");
            // Only the exact text "true" turns the flag on.
            ShowNDWLink = e.GetAttribute("showNDWLink") == "true";
            PotrzebnyUpgrade = e.GetAttribute("potrzebnyUpgrade");
            KSIIDSystemuLokalnego = e.GetAttribute("ksiIDSystemuLokalnego");
            if (e.GetAttribute("ksiConverter") == "true")
                ksiConverter = new KSIConverter();

            var emptyXml = Path.Combine(dir, "Wniosek.xml");
            if (File.Exists(emptyXml))
                EmptyXml = File.ReadAllText(emptyXml);
            Slowniki = LoadXml(Path.Combine(dir, "Slowniki.xml"));
            Walidacje = LoadXml(Path.Combine(dir, "Walidacje.xml"));
            PomocKontekstowa = LoadXml(Path.Combine(dir, "Pomoc.xml"));
            // The schema file is read as an XmlDocument first, so a missing file stays null and
            // the schema is skipped.
            var schema = LoadXml(Path.Combine(dir, "Wniosek.xsd"));
            if (schema != null)
                Schema = SchemaUtils.LoadSchema(schema);
            xslPDF = LoadXslt(Path.Combine(dir, "Wydruk.xslt"));
            xslUpgrade = LoadXslt(Path.Combine(dir, "Upgrade.xslt"));
            var ksiHelp = Path.Combine(dir, "KSIPomoc.pdf");
            if (File.Exists(ksiHelp))
                KSIHelpData = File.ReadAllBytes(ksiHelp);
        }

        private static XmlDocument LoadXml(string path)
        {
            if (!File.Exists(path))
                return null;
            var doc = new XmlDocument();
            // A malformed file throws here and fails the whole engine, not just this member.
            doc.Load(path);
            return doc;
        }

        private static XslCompiledTransform LoadXslt(string path)
        {
            if (!File.Exists(path))
                return null;
            // XsltSettings(true, false) also keeps embedded script disabled.
            var xslt = new XslCompiledTransform();
            // document() reads the engine's own files, such as the print view's dictionaries
            xslt.Load(path, new XsltSettings(true, false), new XmlUrlResolver());
            return xslt;
        }
    }

    /// <summary>Fills the application's KSI data from the rest of it: each value of KSIInfo is copied from the element its src names.</summary>
    public class KSIConverter
    {
        public void convert(XmlDocClass doc)
        {
            // Each src is an XPath relative to Wniosek.
            foreach (XmlElement field in doc.Wniosek.SelectNodes("KSIInfo//*[@src]"))
            {
                // A src that selects nothing, or an attribute or text node (the as cast gives
                // null), clears the field to "" instead of keeping its old value.
                var source = doc.Wniosek.SelectSingleNode(field.GetAttribute("src")) as XmlElement;
                field.SetAttribute("val", source == null ? "" : source.GetAttribute("val"));
            }
        }
    }
}
