namespace CALSANIX.Defs
{
    using System;
    using System.Globalization;
    using System.Xml;

    /// <summary>The engine-specific methods of version 3.2.</summary>
    public partial class EngineMethods32
    {
        /// <summary>How many characters part III (OpisProjektu) may hold in all.</summary>
        public const int IloscZnakowCzesc3 = 3000;

        public override bool IloscZnakowCzesc3Check()
        {
            int count = 0;
            foreach (XmlElement value in CALSANIXSession.CurrentXmlDoc.Wniosek.SelectNodes("OpisProjektu//*[@val]"))
                count += value.GetAttribute("val").Length;
            return count <= IloscZnakowCzesc3;
        }

        /// <summary>Removes from the budget every task whose guid the detailed budget no longer has.</summary>
        public override int SynchroWithDetailedBudget(XmlDocClass doc)
        {
            try
            {
                int changes = 0;
                foreach (XmlElement task in doc.Wniosek.SelectNodes("BudzetProjektu/KategoriaWydatku/Kategoria[Kategoria/@desc='Zadanie' and @guid]"))
                {
                    if (doc.Wniosek.SelectSingleNode("SzczegolowyBudzetProjektu/Kategoria[@guid='" + task.GetAttribute("guid") + "']") == null)
                    {
                        task.ParentNode.RemoveChild(task);
                        changes++;
                    }
                }
                return changes;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>The project's length in months, counting the first and the last month.</summary>
        public override void Calculate_ProjectCharacteristics(XmlDocClass doc)
        {
            var period = (XmlElement)doc.Wniosek.SelectSingleNode("DaneProjektu/OkresRealizacjiProjektu");
            DateTime from, to;
            string[] formats = { "yyyy-MM-dd", "dd.MM.yyyy" };
            int months = 0;
            if (DateTime.TryParseExact(((XmlElement)period.SelectSingleNode("DataOd")).GetAttribute("val"), formats, null, DateTimeStyles.None, out from)
                && DateTime.TryParseExact(((XmlElement)period.SelectSingleNode("DataDo")).GetAttribute("val"), formats, null, DateTimeStyles.None, out to)
                && to >= from)
                months = (to.Year - from.Year) * 12 + to.Month - from.Month + 1;
            ((XmlElement)period.SelectSingleNode("LiczbaMiesiecy")).SetAttribute("val", months.ToString());
        }
    }
}
