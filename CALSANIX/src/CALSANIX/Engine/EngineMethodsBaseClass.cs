using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Xsl;

namespace CALSANIX.Engine
{
    /// <summary>
    /// What the pages ask of an engine: checks, sums, computations and the task rows; the methods
    /// marked ClientVisibleMethod may be called from the page's script.
    /// </summary>
    public abstract class EngineMethodsBaseClass
    {
        public enum BeforeValidationReturnCodes
        {
            Success,
            ShowPartnerzyPytanie
        }

        const string FixingAttribute = "fix";
        static readonly string[] DateFormats = { "yyyy-MM-dd", "dd.MM.yyyy" };

        /// <summary>The project's period, when both dates parse and the end is not before the start.</summary>
        protected static bool Period(XmlDocClass doc, out DateTime from, out DateTime to)
        {
            var period = doc.Wniosek.SelectSingleNode("DaneProjektu/OkresRealizacjiProjektu");
            return DateTime.TryParseExact(((XmlElement)period.SelectSingleNode("DataOd")).GetAttribute("val"), DateFormats, null, DateTimeStyles.None, out from)
                & DateTime.TryParseExact(((XmlElement)period.SelectSingleNode("DataDo")).GetAttribute("val"), DateFormats, null, DateTimeStyles.None, out to)
                && to >= from;
        }

        /// <summary>An amount's value, written with a comma or a dot and spaces or not; 0 when it is no number.</summary>
        protected static decimal Amount(XmlNode node)
        {
            decimal value;
            string text = node == null ? "" : ((XmlElement)node).GetAttribute("val").Replace(" ", "").Replace(',', '.');
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0m;
        }

        protected static void SetAmount(XmlNode node, decimal value)
        {
            ((XmlElement)node).SetAttribute("val", value.ToString("0.00", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Asks about partners while the application declares a partnership, names no partner
        /// and the question (CzyPartnerzy/@v) has not been answered.
        /// </summary>
        public virtual BeforeValidationReturnCodes BeforeValidation()
        {
            XmlDocClass doc = CALSANIXSession.CurrentXmlDoc;
            var partners = (XmlElement)doc.Wniosek.SelectSingleNode("Beneficjent/CzyPartnerzy");
            bool partnerDataEmpty = doc.Wniosek.SelectSingleNode("Beneficjent/NazwaPartnera[normalize-space(@val)!='']") == null;
            if (partners.GetAttribute("val") == "T" && partners.GetAttribute("v") == "" && partnerDataEmpty)
                return BeforeValidationReturnCodes.ShowPartnerzyPytanie;
            return BeforeValidationReturnCodes.Success;
        }

        public virtual XsltArgumentList GetDefaultArgumentList()
        {
            var args = new XsltArgumentList();
            args.AddParam("CommonResourcePath", "", VirtualPathUtility.ToAbsolute("~/"));
            return args;
        }

        /// <summary>Stores the document's sum in Wniosek/SumaKontrolna and returns it.</summary>
        public virtual string UpdateCheckSum(XmlDocClass doc)
        {
            string sum = ComputeCheckSum(doc);
            ((XmlElement)doc.Wniosek.SelectSingleNode("SumaKontrolna")).SetAttribute("val", sum);
            return sum;
        }

        /// <summary>
        /// A hash over the path and value of every value element of the application, the sum's
        /// own element left out; ids and the error list do not count.
        /// </summary>
        public virtual string ComputeCheckSum(XmlDocClass doc)
        {
            var text = new StringBuilder();
            foreach (XmlElement e in doc.Wniosek.SelectNodes(".//*[@val and not(self::SumaKontrolna)]"))
            {
                for (XmlNode n = e; n != doc.Wniosek; n = n.ParentNode)
                    text.Append(n.Name).Append('/');
                text.Append('=').Append(e.GetAttribute("val")).Append('\n');
            }
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()))).Replace("-", "");
        }

        /// <summary>The session's application as CSV: one line a value, with its path and label.</summary>
        public virtual string RenderCSV()
        {
            XmlDocClass doc = CALSANIXSession.CurrentXmlDoc;
            var csv = new StringBuilder("Element;Pole;Wartość\r\n");
            foreach (XmlElement e in doc.Wniosek.SelectNodes(".//*[@val and not(@break='1')]"))
            {
                string path = e.LocalName;
                for (XmlNode n = e.ParentNode; n != doc.Wniosek; n = n.ParentNode)
                    path = n.LocalName + "/" + path;
                csv.Append(CsvField(path)).Append(';')
                   .Append(CsvField(e.HasAttribute("desc") ? e.GetAttribute("desc") : e.LocalName)).Append(';')
                   .Append(CsvField(e.GetAttribute("val"))).Append("\r\n");
            }
            return csv.ToString();
        }

        private static string CsvField(string value)
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        [ClientVisibleMethod]
        public virtual void RemoveFixing(XmlDocClass doc)
        {
            doc.DocumentElement.RemoveAttribute(FixingAttribute);
        }

        /// <summary>The KSI section's export: the page saves the KSI data alone (<name>_ksi.xml).</summary>
        [ClientVisibleMethod]
        public virtual void ZapiszKSI(XmlDocClass doc)
        {
            doc.addKSI = true;
            doc.onlyKSI = true;
            CALSANIXSession.GenerPage.onZapiszXML();
        }

        /// <summary>Marks a document just read from a file: what it needs mending is asked about.</summary>
        public virtual void EnableFixing(XmlDocClass doc)
        {
            doc.DocumentElement.SetAttribute(FixingAttribute, "1");
        }

        /// <summary>Amounts written otherwise than 0.00 (with a dot and two decimals).</summary>
        private static IEnumerable<XmlElement> MalformedAmounts(XmlDocClass doc)
        {
            return doc.Wniosek.SelectNodes(".//*[@type='kwota' or @type='kwotaRO']").Cast<XmlElement>()
                .Where(e => !Regex.IsMatch(e.GetAttribute("val"), @"^-?\d+\.\d\d$"));
        }

        public virtual bool isFixNeeded(XmlDocClass doc, ref string msg)
        {
            if (!doc.DocumentElement.HasAttribute(FixingAttribute))
                return false;
            var fixes = MalformedAmounts(doc).Select(e => "- kwota w polu '" + e.GetAttribute("desc") + "': " + e.GetAttribute("val") + "\n").ToList();
            msg += string.Concat(fixes);
            return fixes.Count > 0;
        }

        /// <summary>Rewrites every malformed amount in the form 0.00 (as 0.00 when it is no number at all); the question is not asked again.</summary>
        [ClientVisibleMethod]
        public virtual void Fix(XmlDocClass doc)
        {
            foreach (XmlElement amount in MalformedAmounts(doc).ToList())
                SetAmount(amount, Amount(amount));
            RemoveFixing(doc);
        }

        /// <summary>Readies a document read from a file for editing: its engine, what it lacks of the template, its dictionaries, its period.</summary>
        public virtual void LoadXml(XmlDocClass doc, string oldVersion)
        {
            doc.CurrGen = CALSANIXSession.CurrentEngine;
            Upgrade_UzupelnijKategorie(doc);
            doc.DodajSlowniki();
            DateTime from, to;
            if (Period(doc, out from, out to))
            {
                doc.LastDataOd = from;
                doc.LastDataDo = to;
            }
        }

        /// <summary>
        /// Completes an upgraded document from the engine's template: what it lacks is added in the
        /// template's place, and its elements get the template's attributes they lack.
        /// </summary>
        public virtual void Upgrade_UzupelnijKategorie(XmlDocClass doc)
        {
            var template = new XmlDocument();
            template.LoadXml(CALSANIXSession.CurrentEngine.EmptyXml);
            Complete(doc.Wniosek, (XmlElement)template.DocumentElement.SelectSingleNode("Wniosek"));
        }

        private static void Complete(XmlElement target, XmlElement template)
        {
            foreach (XmlAttribute attribute in template.Attributes)
                if (!target.HasAttribute(attribute.Name))
                    target.SetAttribute(attribute.Name, attribute.Value);
            XmlNode previous = null;
            var seen = new Dictionary<string, int>();
            foreach (XmlElement child in template.ChildNodes.OfType<XmlElement>())
            {
                int index;
                seen.TryGetValue(child.Name, out index);
                seen[child.Name] = index + 1;
                var match = (XmlElement)target.SelectNodes(child.Name)[index];
                if (match == null)
                {
                    match = (XmlElement)target.OwnerDocument.ImportNode(child, true);
                    target.InsertAfter(match, previous);
                }
                else
                    Complete(match, child);
                previous = match;
            }
        }

        public abstract void Row(XmlDocClass doc, string path, string count);

        public abstract void UsunZadanie(XmlDocClass doc, string guid);

        public abstract void AddPhaseToTask(XmlDocClass doc, string guid, string phase);

        public abstract void DodajZadanie(string path, int count, XmlDocClass doc);

        public abstract void DodajZadania(XmlDocClass doc);

        public abstract void GenerowanieBudzetowIHarmonogramu(XmlDocClass doc);

        public abstract void uzupelnijNaglowikiLat_Budzet(XmlDocClass doc);

        public abstract void przeliczanieSzczegolowyBudzet(XmlDocClass doc);

        public abstract void przeliczeniaBudzetu(XmlDocClass doc);

        /// <summary>Keeps the budget's tasks in step with the detailed budget's; -1 on failure.</summary>
        public abstract int SynchroWithDetailedBudget(XmlDocClass doc);

        public virtual void PrzeliczWniosek(XmlDocClass doc)
        {
            przeliczanieSzczegolowyBudzet(doc);
            przeliczeniaBudzetu(doc);
        }

        public abstract void Calculate_ProjectCharacteristics(XmlDocClass doc);

        public abstract bool IloscZnakowCzesc3Check();

        [ClientVisibleMethod]
        public virtual void ClearQuestion(XmlDocClass doc)
        {
            CALSANIXSession.Question = null;
        }

    }
}
