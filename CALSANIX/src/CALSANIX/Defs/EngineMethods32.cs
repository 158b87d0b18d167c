namespace CALSANIX.Defs
{
    using System;
    using System.Linq;
    using System.Xml;
    using CALSANIX.Engine;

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

        const string Schedule = "Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu";
        const string DetailedBudget = "Wniosek/SzczegolowyBudzetProjektu/Kategoria";
        const string Budget = "Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria";

        /// <summary>Remembers the period and lays out the schedule's years and both budgets', with their headings.</summary>
        public override void GenerowanieBudzetowIHarmonogramu(XmlDocClass doc)
        {
            wyliczanieLatHarmonogramu(doc);
            DateTime from, to;
            if (!Period(doc, out from, out to))
                return;
            doc.LastDataOd = from;
            doc.LastDataDo = to;
            // every row of both budgets gets one Rok a year of the period
            int years = to.Year - from.Year + 1;
            foreach (XmlElement row in doc.DocumentElement.SelectNodes(DetailedBudget + "|" + Budget))
            {
                XmlNodeList rok = row.SelectNodes("Rok");
                for (int i = rok.Count; i > years; i--)
                    row.RemoveChild(rok[i - 1]);
                for (int i = rok.Count; i < years; i++)
                {
                    var year = (XmlElement)rok[rok.Count - 1].CloneNode(true);
                    foreach (XmlElement value in year.SelectNodes("descendant-or-self::*[@val]"))
                        value.SetAttribute("val", value.Name == "Ilosc" ? "0" : "0.00");
                    row.InsertAfter(year, row.SelectNodes("Rok")[i - 1]);
                }
            }
            uzupelnijNaglowikiLat_Budzet(doc);
        }

        /// <summary>Writes the years of the period into both budgets' header rows.</summary>
        public override void uzupelnijNaglowikiLat_Budzet(XmlDocClass doc)
        {
            DateTime from, to;
            if (!Period(doc, out from, out to))
                return;
            foreach (XmlElement header in doc.DocumentElement.SelectNodes(DetailedBudget + "[@csvType='1']|" + Budget + "[1]"))
            {
                XmlNodeList rok = header.SelectNodes("Rok");
                for (int i = 0; i < rok.Count; i++)
                    ((XmlElement)rok[i]).SetAttribute("val", (from.Year + i).ToString());
            }
        }

        /// <summary>A copy of a (hidden) template row with the given guid, shown: break flags other than 3 become 0.</summary>
        static XmlElement NewRow(XmlNode template, string guid)
        {
            var row = (XmlElement)template.CloneNode(true);
            foreach (XmlElement e in row.SelectNodes("descendant-or-self::*"))
            {
                if (e.HasAttribute("guid"))
                    e.SetAttribute("guid", guid);
                if (e.HasAttribute("break") && e.GetAttribute("break") != "3")
                    e.SetAttribute("break", "0");
            }
            return row;
        }

        static void AppendRow(XmlDocClass doc, string path, XmlElement row)
        {
            XmlNodeList rows = doc.DocumentElement.SelectNodes(path);
            rows[0].ParentNode.InsertAfter(row, rows[rows.Count - 1]);
        }

        /// <summary>
        /// Adds count rows at path, copied from its first (template) row; a schedule row takes the
        /// guid of a detailed budget's task that has no schedule row yet.
        /// </summary>
        public override void DodajZadanie(string path, int count, XmlDocClass doc)
        {
            for (int i = 0; i < count; i++)
            {
                var task = path == Schedule ? (XmlElement)doc.DocumentElement.SelectSingleNode(
                    DetailedBudget + "[@csvType='2' and @guid!='' and not(@guid=/Dokumenty/" + Schedule + "/@guid)]") : null;
                AppendRow(doc, path, NewRow(doc.DocumentElement.SelectSingleNode(path), task != null ? task.GetAttribute("guid") : CALSANIXGuid.CreateGuid()));
            }
        }

        public override void Row(XmlDocClass doc, string path, string count)
        {
            DodajZadanie(path, int.Parse(count), doc);
        }

        /// <summary>A new task, with one cost position, in the detailed budget, the schedule and the budget.</summary>
        public override void DodajZadania(XmlDocClass doc)
        {
            string guid = CALSANIXGuid.CreateGuid();
            AppendRow(doc, DetailedBudget, NewRow(doc.DocumentElement.SelectSingleNode(DetailedBudget + "[@csvType='2']"), guid));
            AppendRow(doc, DetailedBudget, NewRow(doc.DocumentElement.SelectSingleNode(DetailedBudget + "[@csvType='3']"), guid));
            AppendRow(doc, Schedule, NewRow(doc.DocumentElement.SelectSingleNode(Schedule), guid));
            SynchroWithDetailedBudget(doc);
        }

        /// <summary>Takes the task out of the budget and the schedule (the page has taken it out of the detailed budget).</summary>
        public override void UsunZadanie(XmlDocClass doc, string guid)
        {
            foreach (XmlNode row in doc.DocumentElement.SelectNodes(Budget + "[@guid='" + guid + "']|" + Schedule + "[@guid='" + guid + "']"))
                row.ParentNode.RemoveChild(row);
        }

        /// <summary>Adds a phase row to the task's schedule, copied from the task's row with its periods unchecked.</summary>
        public override void AddPhaseToTask(XmlDocClass doc, string guid, string phase)
        {
            var task = doc.DocumentElement.SelectSingleNode(Schedule + "[@guid='" + guid + "']");
            var row = (XmlElement)task.SelectSingleNode("Etap").CloneNode(true);
            row.SetAttribute("desc", "Etap");
            row.SetAttribute("val", phase);
            row.RemoveAttribute("num");
            foreach (XmlElement cell in row.SelectNodes("Rok/Okres[@val='checked']"))
                cell.SetAttribute("val", "unchecked");
            foreach (XmlElement cell in row.SelectNodes("Rok/Beneficjent"))
                cell.SetAttribute("val", "");
            task.AppendChild(row);
        }

        /// <summary>
        /// Each cost position's yearly amount is its quantity times its unit price; a task's yearly
        /// sum adds up its positions; every row's Razem adds up its years.
        /// </summary>
        public override void przeliczanieSzczegolowyBudzet(XmlDocClass doc)
        {
            foreach (XmlElement task in doc.DocumentElement.SelectNodes(DetailedBudget + "[@csvType='2']"))
            {
                XmlNodeList sums = task.SelectNodes("Rok/Suma");
                var yearly = new decimal[sums.Count];
                foreach (XmlElement position in doc.DocumentElement.SelectNodes(DetailedBudget + "[@csvType='3' and @guid='" + task.GetAttribute("guid") + "']"))
                {
                    decimal total = 0m;
                    XmlNodeList years = position.SelectNodes("Rok");
                    for (int i = 0; i < years.Count; i++)
                    {
                        decimal amount = Amount(years[i].SelectSingleNode("Ilosc")) * Amount(years[i].SelectSingleNode("CenaJednostkowa"));
                        SetAmount(years[i].SelectSingleNode("Lacznie"), amount);
                        total += amount;
                        if (i < yearly.Length)
                            yearly[i] += amount;
                    }
                    SetAmount(position.SelectSingleNode("Razem"), total);
                }
                for (int i = 0; i < sums.Count; i++)
                    SetAmount(sums[i], yearly[i]);
                SetAmount(task.SelectSingleNode("Razem"), yearly.Sum());
            }
        }

        /// <summary>
        /// Carries each task's yearly sums into the budget, adds up Ogolem per task and for the
        /// project, and divides the project's Ogolem by the participants.
        /// </summary>
        public override void przeliczeniaBudzetu(XmlDocClass doc)
        {
            decimal total = 0m;
            foreach (XmlElement row in doc.DocumentElement.SelectNodes(Budget + "[@guid]"))
            {
                var task = doc.DocumentElement.SelectSingleNode(DetailedBudget + "[@csvType='2' and @guid='" + row.GetAttribute("guid") + "']");
                XmlNodeList years = row.SelectNodes("Rok");
                decimal rowTotal = 0m;
                for (int i = 0; i < years.Count; i++)
                {
                    decimal amount = task == null ? 0m : Amount(task.SelectSingleNode("Rok[" + (i + 1) + "]/Suma"));
                    SetAmount(years[i], amount);
                    rowTotal += amount;
                }
                SetAmount(row.SelectSingleNode("Ogolem"), rowTotal);
                total += rowTotal;
            }
            XmlNode budget = doc.Wniosek.SelectSingleNode("BudzetProjektu");
            SetAmount(budget.SelectSingleNode("Ogolem"), total);
            decimal participants = Amount(budget.SelectSingleNode("LiczbaUczestnikow"));
            SetAmount(budget.SelectSingleNode("KosztNaUczestnika"), participants > 0 ? Math.Round(total / participants, 2) : 0m);
        }

        /// <summary>
        /// Gives every task of the detailed budget its row in the budget (named as the task) and
        /// removes the budget's rows whose task is gone; -1 on failure.
        /// </summary>
        public override int SynchroWithDetailedBudget(XmlDocClass doc)
        {
            try
            {
                int changes = 0;
                foreach (XmlElement row in doc.DocumentElement.SelectNodes(Budget + "[@guid]"))
                {
                    if (doc.DocumentElement.SelectSingleNode(DetailedBudget + "[@csvType='2' and @guid='" + row.GetAttribute("guid") + "']") == null)
                    {
                        row.ParentNode.RemoveChild(row);
                        changes++;
                    }
                }
                foreach (XmlElement task in doc.DocumentElement.SelectNodes(DetailedBudget + "[@csvType='2' and @guid!='']"))
                {
                    string guid = task.GetAttribute("guid");
                    var row = (XmlElement)doc.DocumentElement.SelectSingleNode(Budget + "[@guid='" + guid + "']");
                    if (row == null)
                    {
                        row = doc.CreateElement("Kategoria");
                        row.SetAttribute("guid", guid);
                        row.SetAttribute("add", "1");
                        var name = doc.CreateElement("Kategoria");
                        name.SetAttribute("desc", "Zadanie");
                        row.AppendChild(name);
                        foreach (XmlNode header in doc.DocumentElement.SelectNodes(Budget + "[1]/Rok"))
                        {
                            var year = doc.CreateElement("Rok");
                            year.SetAttribute("desc", "Rok");
                            year.SetAttribute("type", "kwotaRO");
                            year.SetAttribute("val", "0.00");
                            row.AppendChild(year);
                        }
                        var total = doc.CreateElement("Ogolem");
                        total.SetAttribute("desc", "Ogółem");
                        total.SetAttribute("type", "kwotaRO");
                        total.SetAttribute("val", "0.00");
                        row.AppendChild(total);
                        AppendRow(doc, Budget, row);
                        changes++;
                    }
                    ((XmlElement)row.SelectSingleNode("Kategoria")).SetAttribute("val", ((XmlElement)task.SelectSingleNode("Kategoria")).GetAttribute("val"));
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
            DateTime from, to;
            int months = Period(doc, out from, out to) ? (to.Year - from.Year) * 12 + to.Month - from.Month + 1 : 0;
            ((XmlElement)doc.Wniosek.SelectSingleNode("DaneProjektu/OkresRealizacjiProjektu/LiczbaMiesiecy")).SetAttribute("val", months.ToString());
        }
    }
}
