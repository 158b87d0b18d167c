/*
 * Wraps the application's XML in an XmlDocument tied to the engine definition whose template,
 * dictionaries and checksum method it uses. Pages load it from the session string and may watch
 * for inserted and removed elements. They then edit it, number its value elements with
 * XmlRefreshIds and store it back with SaveSessionXml. Flags and dates needed only while editing
 * live as attributes of the root element. Clean and getPureKSI strip editing data: the
 * dictionaries, the ids, the error list, or every attribute except val.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using CALSANIX.Engine;

namespace CALSANIX
{
    /// <summary>
    /// The application document (root Dokumenty). Editing-only state (the ids of value elements,
    /// the dictionaries, the flags below) is left out of what is saved.
    /// </summary>
    public class XmlDocClass : XmlDocument
    {
        /// <summary>
        /// Stays null when the document is built as a view or its version has no registered engine;
        /// UpdateCheckSum and DodajSlowniki read it.
        /// </summary>
        public EngineDefinition CurrGen;
        /// <summary>
        /// Value elements in document order; an element's index here is the number in its "$n" id.
        /// </summary>
        private List<XmlElement> nodeList = new List<XmlElement>();
        /// <summary>
        /// Starts true, so the first XmlRefreshIds always builds the list.
        /// </summary>
        private bool nodeListStale = true;

        public XmlDocClass(EngineDefinition engine)
        {
            CurrGen = engine;
            // Replaces any content with the engine's empty template.
            LoadXml(engine.EmptyXml);
        }

        public XmlDocClass(string xml) : this(xml, false)
        {
        }

        /// <param name="view">true for rendered markup, which belongs to no engine.</param>
        public XmlDocClass(string xml, bool view)
        {
            LoadXml(xml);
            // The version is the val of Wniosek/NumerWersji; if no engine is registered under it,
            // CurrGen stays null.
            if (!view && CALSANIXApp.Instance.Generators.ContainsKey(WersjaWnioskuVal))
                CurrGen = CALSANIXApp.Instance.Generators[WersjaWnioskuVal];
        }

        /// <param name="watch">true when the document will be edited, so changes of structure renumber its ids.</param>
        public static XmlDocClass LoadFromSession(bool watch)
        {
            var doc = new XmlDocClass(CALSANIXSession.XmlString);
            // The session's engine replaces whatever the constructor found by version.
            doc.CurrGen = CALSANIXSession.CurrentEngine;
            if (watch)
            {
                // Inserted or removed elements can add, drop or shift value elements, so the ids
                // must be renumbered on the next XmlRefreshIds.
                doc.NodeInserted += doc.StructureChanged;
                doc.NodeRemoved += doc.StructureChanged;
                doc.StructureWatcherRegistered = true;
            }
            return doc;
        }

        public bool StructureWatcherRegistered { get; private set; }

        public void UnregisterWatcher()
        {
            // Removing a handler that was never added does nothing, so this is harmless on a
            // document that was not watched.
            NodeInserted -= StructureChanged;
            NodeRemoved -= StructureChanged;
            StructureWatcherRegistered = false;
        }

        private void StructureChanged(object sender, XmlNodeChangedEventArgs e)
        {
            // Only elements count; inserted text or attribute nodes, such as the ids that
            // XmlRefreshIds writes, do not mark the list stale.
            if (e.Node.NodeType == XmlNodeType.Element)
                nodeListStale = true;
        }

        public XmlElement Wniosek
        {
            get { return (XmlElement)DocumentElement.SelectSingleNode("Wniosek"); }
        }

        public string WersjaWnioskuVal
        {
            get
            {
                var version = DocumentElement.SelectSingleNode("Wniosek/NumerWersji") as XmlElement;
                // An application with no version element gives an empty string rather than null.
                return version == null ? string.Empty : version.GetAttribute("val");
            }
        }

        public bool addKSI
        {
            get { return GetFlag("addKSI"); }
            set { SetFlag("addKSI", value); }
        }

        public bool onlyKSI
        {
            get { return GetFlag("onlyKSI"); }
            set { SetFlag("onlyKSI", value); }
        }

        public DateTime? LastDataOd
        {
            get { return GetDate("lastDataOd"); }
            set { SetDate("lastDataOd", value); }
        }

        public DateTime? LastDataDo
        {
            get { return GetDate("lastDataDo"); }
            set { SetDate("lastDataDo", value); }
        }

        // Editing state rides on the root's attributes: kept in the session, never in a saved file,
        // whose root is written anew.
        private bool GetFlag(string name)
        {
            // An absent attribute reads as an empty string, so an unset flag is false.
            return DocumentElement.GetAttribute(name) == "1";
        }

        private void SetFlag(string name, bool value)
        {
            DocumentElement.SetAttribute(name, value ? "1" : "0");
        }

        private DateTime? GetDate(string name)
        {
            DateTime date;
            // Only the exact invariant yyyy-MM-dd form parses; an absent or differently formatted
            // value gives null.
            if (DateTime.TryParseExact(DocumentElement.GetAttribute(name), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }

        private void SetDate(string name, DateTime? value)
        {
            if (value.HasValue)
                DocumentElement.SetAttribute(name, value.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            else
                DocumentElement.RemoveAttribute(name);
        }

        /// <summary>The KSI data alone, under a Dokumenty root: its elements with their values only.</summary>
        public XmlDocument getPureKSI()
        {
            var ksi = new XmlDocument();
            ksi.AppendChild(ksi.CreateElement("Dokumenty"));
            // ImportNode makes a deep copy, so stripping attributes below never touches this
            // document.
            var info = (XmlElement)ksi.DocumentElement.AppendChild(ksi.ImportNode(Wniosek.SelectSingleNode("KSIInfo"), true));
            // descendant-or-self includes KSIInfo itself; ToList takes a snapshot so attributes
            // can be removed while the loop runs.
            foreach (XmlElement e in info.SelectNodes("descendant-or-self::*"))
                foreach (XmlAttribute attribute in e.Attributes.Cast<XmlAttribute>().Where(a => a.Name != "val").ToList())
                    e.RemoveAttributeNode(attribute);
            return ksi;
        }

        public void Clean(bool removeIds)
        {
            // This overload always removes the error list too.
            Clean(removeIds, true);
        }

        /// <summary>Takes out the dictionaries, and the ids and the error list when asked.</summary>
        public void Clean(bool removeIds, bool removeErrors)
        {
            // The dictionaries are removed on every call, whatever the flags say.
            UsunSlowniki();
            if (removeIds)
                foreach (XmlAttribute id in Wniosek.SelectNodes(".//@id"))
                    id.OwnerElement.RemoveAttribute("id");
            var errors = DocumentElement.SelectSingleNode("ListaBledow");
            // Removes the whole ListaBledow element; ClearList empties it but keeps it.
            if (removeErrors && errors != null)
                DocumentElement.RemoveChild(errors);
        }

        public new XmlDocClass Clone()
        {
            // Hides XmlDocument.Clone. It reparses OuterXml and keeps this document's engine. The
            // copy has no watcher, and its node list starts stale.
            return new XmlDocClass(OuterXml) { CurrGen = CurrGen };
        }

        /// <summary>Lists the application's value elements (those with a val) in document order.</summary>
        public void RefreshNodeList()
        {
            nodeList.Clear();
            // Picks every element under Wniosek that has a val attribute, in document order.
            foreach (XmlElement e in Wniosek.SelectNodes(".//*[@val]"))
                nodeList.Add(e);
            nodeListStale = false;
        }

        /// <summary>Gives each value element the id "$n" that the form posts its value under.</summary>
        public void XmlRefreshIds(bool force)
        {
            // Example: three value elements get $0, $1 and $2; after the watcher sees the first
            // one removed, the other two become $0 and $1. Without a watcher, a change goes
            // unnoticed unless force is true.
            if (force || nodeListStale)
                RefreshNodeList();
            for (int i = 0; i < nodeList.Count; i++)
                nodeList[i].SetAttribute("id", "$" + i);
        }

        /// <summary>Empties the error list.</summary>
        public void ClearList()
        {
            var errors = DocumentElement.SelectSingleNode("ListaBledow");
            if (errors != null)
                errors.RemoveAll();
        }

        public string UpdateCheckSum()
        {
            // Delegates to the engine's methods; this throws when CurrGen is null.
            return CurrGen.Methods.UpdateCheckSum(this);
        }

        public void SaveSessionXml()
        {
            // The session holds the document only as a string, so edits are lost unless this is
            // called.
            CALSANIXSession.XmlString = OuterXml;
        }

        public bool SlownikiDodane
        {
            get { return DocumentElement.SelectSingleNode("Slowniki") != null; }
        }

        public void DodajSlowniki()
        {
            // Imports the engine's dictionaries only once. The call does nothing when they are
            // already present or the engine has none.
            if (!SlownikiDodane && CurrGen.Slowniki != null)
                DocumentElement.AppendChild(ImportNode(CurrGen.Slowniki.DocumentElement, true));
        }

        public void UsunSlowniki()
        {
            var dictionaries = DocumentElement.SelectSingleNode("Slowniki");
            if (dictionaries != null)
                DocumentElement.RemoveChild(dictionaries);
        }
    }
}
