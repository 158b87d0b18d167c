using System;
using System.Security.Cryptography;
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

        public virtual string RenderCSV()
        {
            throw new NotImplementedException("issue 7: save, sign, export, print");
        }

        [ClientVisibleMethod]
        public virtual void RemoveFixing(XmlDocClass doc)
        {
            doc.DocumentElement.RemoveAttribute(FixingAttribute);
        }

        public virtual void EnableFixing(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 8: open a saved application");
        }

        public virtual bool isFixNeeded(XmlDocClass doc, ref string msg)
        {
            if (!doc.DocumentElement.HasAttribute(FixingAttribute))
                return false;
            throw new NotImplementedException("issue 8: open a saved application");
        }

        public virtual void LoadXml(XmlDocClass doc, string oldVersion)
        {
            throw new NotImplementedException("issue 8: open a saved application");
        }

        public virtual void Upgrade_UzupelnijKategorie(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 8: upgrade an older application");
        }

        public virtual void Row(XmlDocClass doc, string path, string count)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void UsunZadanie(XmlDocClass doc, string guid)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void AddPhaseToTask(XmlDocClass doc, string guid, string phase)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void DodajZadanie(string path, int count, XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void DodajZadania(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void GenerowanieBudzetowIHarmonogramu(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void uzupelnijNaglowikiLat_Budzet(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void przeliczanieSzczegolowyBudzet(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void przeliczeniaBudzetu(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        /// <summary>Keeps the budget's tasks in step with the detailed budget's; -1 on failure.</summary>
        public virtual int SynchroWithDetailedBudget(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public virtual void PrzeliczWniosek(XmlDocClass doc)
        {
            przeliczanieSzczegolowyBudzet(doc);
            przeliczeniaBudzetu(doc);
        }

        public virtual void Calculate_ProjectCharacteristics(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 5: schedule, budgets and task rows");
        }

        public abstract bool IloscZnakowCzesc3Check();

        [ClientVisibleMethod]
        public virtual void ClearQuestion(XmlDocClass doc)
        {
            CALSANIXSession.Question = null;
        }

        [ClientVisibleMethod]
        public virtual void Fix(XmlDocClass doc)
        {
            throw new NotImplementedException("issue 8: open a saved application");
        }
    }
}
