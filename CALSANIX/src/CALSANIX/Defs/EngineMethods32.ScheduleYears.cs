/*
 * Recomputes the year-and-quarter columns of a project schedule held in an XML application
 * document whenever its start and end dates change. It parses DataOd and DataDo and compares them
 * with the dates stored on the document as LastDataOd and LastDataDo. From that it picks one of
 * three paths: trim years from the end, append years at the end, or rebuild every Rok column from
 * the first two. Each path walks the EtapHarmonogramu stages and their Etap rows, cloning or
 * removing Rok, Okres and Beneficjent elements and setting colspan, val and break attributes. A
 * period of up to twelve months first replaces the whole schedule with the empty template.
 */
namespace CALSANIX.Defs
{
    using CALSANIX;
    using CALSANIX.CALSANIXDebug;
    using CALSANIX.Engine;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    public partial class EngineMethods32 : EngineMethodsBaseClass
    {
        /// <summary>
        /// Works in place on xmlDoc and returns nothing. It leaves the document untouched when
        /// either date fails to parse or the start is after the end. EtapHarmonogramu at index 1 is
        /// handled apart throughout. The loops that add one Rok per year skip its first Etap, and
        /// its Etap rows at positions 1 to 3 receive the year values, header colspans and labels.
        /// The required paths under Wniosek are selected without null checks, so a document lacking
        /// them throws NullReferenceException rather than returning.
        /// </summary>
        protected void wyliczanieLatHarmonogramu(XmlDocClass xmlDoc)
        {
            // The path is relative to the document element. SelectSingleNode returns null when
            // nothing matches, so a missing OkresRealizacjiProjektu, DataOd or DataDo makes the
            // following cast-and-call chain throw instead of taking the early return.
            XmlElement okresRealizacji = (XmlElement) xmlDoc.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu/OkresRealizacjiProjektu");
            DateTime from;
            // Accepts val values shaped like 2024-03-01 or 01.03.2024; the null provider selects
            // the current culture's format data. Any other shape, such as 2024/03/01 or a value
            // with a time part, makes TryParseExact fail, and the method returns before the
            // schedule is touched.
            if (!DateTime.TryParseExact(((XmlElement) okresRealizacji.SelectSingleNode("DataOd")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, DateTimeStyles.None, out from))
            {
                return;
            }
            DateTime to;
            if (!DateTime.TryParseExact(((XmlElement) okresRealizacji.SelectSingleNode("DataDo")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, DateTimeStyles.None, out to))
            {
                return;
            }
            // LastDataOd and LastDataDo are nullable and this method only reads them. When one is
            // absent, the matching current date is used. With both absent, previousFrom == from
            // and previousTo == to, so neither the trim nor the append branch can match and the
            // rebuild in the final else runs.
            DateTime previousFrom = xmlDoc.LastDataOd ?? from;
            DateTime previousTo = xmlDoc.LastDataDo ?? to;
            // The order check happens only after both dates parsed. A reversed pair such as
            // 2024-05-01 to 2024-02-01 returns with the document unchanged, so none of the month
            // arithmetic below ever sees an end before the start.
            if (from > to)
            {
                return;
            }
            // monthCount holds the inclusive month count only when the period fits in twelve
            // calendar months; for longer periods it stays 0. It is the main switch between the
            // short-period rebuild and the two long-period rebuilds. previousMonthCount is the
            // same measure for the stored dates.
            int monthCount = 0;
            int previousMonthCount = 0;
            // startMonth later drives the month labels of the first year and the front cut of the
            // following calendar year. endMonth drives the cut of the last year on the rebuild
            // paths.
            int startMonth = from.Month;
            int endMonth = to.Month;
            int yearCount;
            // For a period crossing exactly one year boundary, the inclusive count is the months
            // left in the start year plus the months used in the end year. Example: November 2023
            // to March 2024 gives (13 - 11) + 3 = 5. March 2023 to May 2024 gives 10 + 5 = 15,
            // which is over twelve, so monthCount stays 0 and a long-period path is used.
            if ((to.Year - from.Year) == 1)
            {
                int toMonth = to.Month;
                int fromMonth = from.Month;
                // 13 - fromMonth counts the start month through December inclusive; a November
                // start gives 2 and a January start gives 12.
                int monthsInFirstYear = 13 - fromMonth;
                int totalMonths = monthsInFirstYear + toMonth;
                if (totalMonths < 13)
                {
                    monthCount = totalMonths;
                }
            }
            else if ((to.Year - from.Year) == 0)
            {
                // In the same calendar year, from <= to guarantees to.Month >= from.Month, so the
                // result is 1 to 12; for example, March to July gives 7 - 3 + 1 = 5. Periods
                // crossing two or more year boundaries match neither test and keep monthCount 0.
                monthCount = (to.Month - from.Month) + 1;
            }
            // yearCount is the number of calendar years the period touches, counting both ends;
            // 2023-11 to 2025-02 gives 2025 - 2023 + 1 = 3. The rebuild loops run once per year:
            // the first pass rewrites the kept Rok[1] and each later pass appends one Rok.
            yearCount = to.Year - from.Year;
            yearCount += 1;
            // The stored period uses the same measure, except that every long stored period
            // becomes -1 rather than 0. The second reassignment below can then require a long
            // stored period with an exact == -1 test.
            if ((previousTo.Year - previousFrom.Year) == 1)
            {
                int previousToMonth = previousTo.Month;
                int previousFromMonth = previousFrom.Month;
                // Example: stored 2022-10 to 2023-06 gives (13 - 10) + 6 = 9, a short stored
                // period. Stored 2022-03 to 2023-06 gives 10 + 6 = 16 and is marked -1.
                int previousMonthsInFirstYear = 13 - previousFromMonth;
                int previousTotalMonths = previousMonthsInFirstYear + previousToMonth;
                if (previousTotalMonths < 13)
                {
                    previousMonthCount = previousTotalMonths;
                }
                else
                {
                    previousMonthCount = -1;
                }
            }
            else if ((previousTo.Year - previousFrom.Year) == 0)
            {
                previousMonthCount = (previousTo.Month - previousFrom.Month) + 1;
            }
            else
            {
                // This branch is also reached when the stored end year is two or more after the
                // start year, or before it; both cases count as long.
                previousMonthCount = -1;
            }
            // When the stored period was short, the previous dates are overwritten with the
            // current ones, so to == previousTo and neither the trim nor the append branch can
            // match. The change then goes through the full rebuild in the final else.
            // previousMonthCount keeps its value and still triggers the second template rebuild
            // further down.
            if ((previousMonthCount > 0) && (previousMonthCount < 13))
            {
                previousFrom = from;
                previousTo = to;
            }
            // A short current period after a long stored one gets the same overwrite, so a switch
            // from long to short also goes through the full rebuild. The check above covers
            // short-to-long and short-to-short. For stored dates in order, that leaves the trim
            // and append branches only for stored and current periods that are both long.
            if (((monthCount > 0) && (monthCount < 13)) && (previousMonthCount == -1))
            {
                previousFrom = from;
                previousTo = to;
            }
            // A short period rebuilds the schedule from the empty template. The old
            // HarmonogramRealizacjiProjektu is replaced by an empty copy of it (its attributes), and
            // its InnerXml is copied from the template. This discards all entered schedule values.
            if ((monthCount > 0) && (monthCount < 13))
            {
                // A new XmlDocClass is built from CurrentEngine.EmptyXml for each rebuild. Only
                // the InnerXml of its HarmonogramRealizacjiProjektu is taken from it.
                XmlDocClass emptyDoc = new XmlDocClass(CALSANIXSession.CurrentEngine.EmptyXml);
                // Wniosek and its HarmonogramRealizacjiProjektu child must exist in xmlDoc;
                // otherwise SelectSingleNode returns null and CloneNode throws.
                XmlNode oldSchedule = xmlDoc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu");
                XmlElement newSchedule = (XmlElement) oldSchedule.CloneNode(false);
                // The new element is put in place before it is filled, so from this point the old
                // subtree and every value entered in it are detached from xmlDoc.
                xmlDoc.DocumentElement.SelectSingleNode("Wniosek").ReplaceChild(newSchedule, oldSchedule);
                // Only the children are copied, so the new element keeps the name and attributes
                // of the old one. The nodes are parsed into this document, so no import is needed.
                newSchedule.InnerXml = ((XmlElement) emptyDoc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu")).InnerXml;
                // Failures in the counting queries or in DodajZadanie are caught and ignored. The
                // template rebuild above is kept, and any rows added before the failure stay.
                try
                {
                    // This counts the first Etap of each EtapHarmonogramu from the third onward in
                    // the freshly rebuilt schedule. The leading // makes the query search from the
                    // document root rather than from the node it is called on.
                    XmlNodeList existingTasks = xmlDoc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
                    // This selects budget Kategoria children of SzczegolowyBudzetProjektu that
                    // contain a Kategoria whose desc is 'Zadanie' and stand at position three or
                    // later among their Kategoria siblings. In this first predicate, position()
                    // counts all Kategoria siblings, not just the matching ones.
                    XmlNodeList budgetTasks = xmlDoc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
                    int existingCount = existingTasks.Count;
                    int budgetCount = budgetTasks.Count;
                    // With at least two budget entries and a different schedule count,
                    // DodajZadanie is called budgetCount - 1 times on the stage path with 1.
                    // Example: four budget entries and one schedule row give three calls. The
                    // number of calls does not depend on existingCount beyond the inequality test.
                    if ((budgetCount > 1) && (budgetCount != existingCount))
                    {
                        for (int i = 0; i < (budgetCount - 1); i++)
                        {
                            CALSANIXSession.CurrentEngine.Methods.DodajZadanie("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu", 1, xmlDoc);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // This is the same rebuild, run when the stored period was short. previousMonthCount
            // is unchanged by the reassignments above. When both periods are short, this block
            // runs after the previous one and replaces the schedule again from the template. That
            // discards anything added under the schedule element since the first rebuild, and then
            // the counts and DodajZadanie calls are repeated.
            if ((previousMonthCount > 0) && (previousMonthCount < 13))
            {
                // As in the block above, an attribute-only clone of the schedule element replaces
                // the old one and then receives the template's children.
                XmlDocClass emptyDoc = new XmlDocClass(CALSANIXSession.CurrentEngine.EmptyXml);
                XmlNode oldSchedule = xmlDoc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu");
                XmlElement newSchedule = (XmlElement) oldSchedule.CloneNode(false);
                xmlDoc.DocumentElement.SelectSingleNode("Wniosek").ReplaceChild(newSchedule, oldSchedule);
                newSchedule.InnerXml = ((XmlElement) emptyDoc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu")).InnerXml;
                try
                {
                    XmlNodeList existingTasks = xmlDoc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
                    XmlNodeList budgetTasks = xmlDoc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
                    int existingCount = existingTasks.Count;
                    int budgetCount = budgetTasks.Count;
                    if ((budgetCount > 1) && (budgetCount != existingCount))
                    {
                        for (int i = 0; i < (budgetCount - 1); i++)
                        {
                            CALSANIXSession.CurrentEngine.Methods.DodajZadanie("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu", 1, xmlDoc);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // stages is taken once, after any template rebuild. The branches below do not replace
            // the stage elements themselves, so the final loop on stages[0] still works on a node
            // that is in the document. The branch is chosen as follows: the same start with an
            // earlier end trims, the same start with a later end appends, and anything else
            // rebuilds the years.
            XmlNodeList stages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
            // Trim path, where only the end moved earlier. Example: a stored end of 2026-08-31 and
            // a new end of 2024-05-31 give yearsToRemove 2 and lastMonth 5. Two trailing Rok go
            // from every row, and the new last Rok is cut to two quarters. This path returns at
            // its end, so the first-stage break pass at the bottom of the method does not run.
            if ((from == previousFrom) && (to < previousTo))
            {
                int yearsToRemove = previousTo.Year - to.Year;
                int lastMonth = to.Month;
                // stageIndex counts EtapHarmonogramu elements in document order. Index 1 is
                // handled differently both in the Etap filter and in the header update after the
                // inner loop.
                int stageIndex = 0;
                foreach (XmlNode stage in stages)
                {
                    // In stage 1 the first Etap is excluded with position()!=1, so that row keeps
                    // all its years. Every Etap of the other stages is trimmed.
                    foreach (XmlNode etap in stage.SelectNodes(((stageIndex == 1) ? "Etap[position()!=1]" : "Etap")))
                    {
                        XmlNodeList years = etap.SelectNodes("Rok");
                        int rokCount = years.Count;
                        if (rokCount > 0)
                        {
                            // Removes the last yearsToRemove Rok by walking indexes down from the
                            // end; with rokCount 5 and yearsToRemove 2, it removes years[4] and
                            // then years[3]. When only the month moved inside the same year,
                            // yearsToRemove is 0, nothing is removed, and only the quarter cut
                            // below applies.
                            for (int index = rokCount; index > (rokCount - yearsToRemove); index--)
                            {
                                etap.RemoveChild(years[index - 1]);
                            }
                        }
                        XmlNodeList remainingYears = etap.SelectNodes("Rok");
                        // lastYear is the Rok that now ends the row, and its Okres and Beneficjent
                        // counts are brought to the quarter of lastMonth. At least one Rok must
                        // remain, or this index is out of range.
                        XmlElement lastYear = (XmlElement) remainingYears[remainingYears.Count - 1];
                        XmlNodeList periods = lastYear.SelectNodes("Okres");
                        // Every quarter switch in this method uses this rule: months 1-3 keep 1
                        // cell, 4-6 keep 2, 7-9 keep 3 and 10-12 keep 4. Missing cells are deep
                        // clones of periods[0] appended at the end, so they carry that cell's
                        // attributes and content. Surplus cells come off the end. Each matched
                        // case sets colspan 1 on lastYear, and counts other than 1 to 4 are left
                        // as they are.
                        if (periods.Count > 0)
                        {
                            switch (periods.Count)
                            {
                                // With one cell, a lastMonth in quarter 1 keeps it and only sets
                                // colspan. Each later quarter appends quarter - 1 clones of that
                                // cell, so every branch ends with as many Okres as the quarter
                                // number.
                                case 1:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    // Quarter 2, for example lastMonth 5, appends one clone,
                                    // giving two cells.
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    // Quarter 3, for example lastMonth 8, appends two clones,
                                    // giving three cells that all copy periods[0]'s attributes and
                                    // content.
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        XmlNode copy2 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    // Quarter 4 appends three clones, giving four cells. lastMonth
                                    // comes from DateTime.Month and is always 1 to 12, so one of
                                    // the four tests in each case always matches.
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        XmlNode copy2 = periods[0].Clone();
                                        XmlNode copy3 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.AppendChild(copy3);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // With two cells, quarter 1 removes the second, quarter 2 keeps
                                // both, and quarters 3 and 4 append one or two clones of the
                                // first.
                                case 2:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = periods[1];
                                        lastYear.RemoveChild(second);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        XmlNode copy2 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // With three cells, removals come off the end. Quarter 2 drops
                                // periods[2], and quarter 1 drops periods[1] and periods[2],
                                // leaving the leading cells in order.
                                case 3:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = periods[1];
                                        XmlNode third = periods[2];
                                        lastYear.RemoveChild(second);
                                        lastYear.RemoveChild(third);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode third = periods[2];
                                        lastYear.RemoveChild(third);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    // Quarter 3 already matches three cells, so only colspan
                                    // changes.
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    // Quarter 4 appends one clone of the first cell, bringing the
                                    // count to four.
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = periods[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // With four cells, an else-if chain replaces the early breaks but
                                // gives the same result. Quarter 1 removes the last three cells,
                                // quarter 2 the last two, quarter 3 the last one, and quarter 4
                                // none.
                                case 4:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = periods[1];
                                        XmlNode third = periods[2];
                                        XmlNode fourth = periods[3];
                                        lastYear.RemoveChild(second);
                                        lastYear.RemoveChild(third);
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode third = periods[2];
                                        XmlNode fourth = periods[3];
                                        lastYear.RemoveChild(third);
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode fourth = periods[3];
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;
                            }
                        }
                        // Beneficjent cells in the same Rok get the same quarter rule on their
                        // own. When both kinds start with 1 to 4 cells, they end with equal
                        // counts, and colspan 1 is set again.
                        XmlNodeList beneficiaries = lastYear.SelectNodes("Beneficjent");
                        if (beneficiaries.Count > 0)
                        {
                            switch (beneficiaries.Count)
                            {
                                // Example: one Beneficjent with lastMonth 11 gets three clones of
                                // itself, four in all, each carrying the first cell's val.
                                case 1:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        XmlNode copy2 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        XmlNode copy2 = beneficiaries[0].Clone();
                                        XmlNode copy3 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.AppendChild(copy3);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // Example: two Beneficjent with lastMonth 2 lose the second,
                                // leaving one.
                                case 2:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = beneficiaries[1];
                                        lastYear.RemoveChild(second);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        XmlNode copy2 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.AppendChild(copy2);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // Example: three Beneficjent with lastMonth 6 lose the third,
                                // leaving two.
                                case 3:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = beneficiaries[1];
                                        XmlNode third = beneficiaries[2];
                                        lastYear.RemoveChild(second);
                                        lastYear.RemoveChild(third);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode third = beneficiaries[2];
                                        lastYear.RemoveChild(third);
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                        break;
                                    }
                                    if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        XmlNode copy1 = beneficiaries[0].Clone();
                                        lastYear.AppendChild(copy1);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;

                                // Example: four Beneficjent with lastMonth 9 lose the fourth,
                                // while lastMonth 12 keeps all four.
                                case 4:
                                    if ((lastMonth > 0) && (lastMonth < 4))
                                    {
                                        XmlNode second = beneficiaries[1];
                                        XmlNode third = beneficiaries[2];
                                        XmlNode fourth = beneficiaries[3];
                                        lastYear.RemoveChild(second);
                                        lastYear.RemoveChild(third);
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 3) && (lastMonth < 7))
                                    {
                                        XmlNode third = beneficiaries[2];
                                        XmlNode fourth = beneficiaries[3];
                                        lastYear.RemoveChild(third);
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 6) && (lastMonth < 10))
                                    {
                                        XmlNode fourth = beneficiaries[3];
                                        lastYear.RemoveChild(fourth);
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    else if ((lastMonth > 9) && (lastMonth < 13))
                                    {
                                        lastYear.SetAttribute("colspan", "1");
                                    }
                                    break;
                            }
                        }
                    }
                    if (stageIndex == 1)
                    {
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        // etaps[1] to etaps[3] are addressed by absolute position, so stage 1
                        // needs at least four Etap rows. Their Okres lists need at least as many
                        // cells as the quarter count, which the switch above provides when they
                        // started with 1 to 4.
                        XmlElement yearHeader = (XmlElement) etaps[1].SelectNodes("Rok")[etaps[1].SelectNodes("Rok").Count - 1];
                        XmlNodeList quarterLabels = etaps[2].SelectNodes("Rok")[etaps[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                        XmlNodeList quarterValues = etaps[3].SelectNodes("Rok")[etaps[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                        if ((lastMonth > 0) && (lastMonth < 4))
                        {
                            yearHeader.SetAttribute("colspan", "1");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 3) && (lastMonth < 7))
                        {
                            yearHeader.SetAttribute("colspan", "2");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 6) && (lastMonth < 10))
                        {
                            yearHeader.SetAttribute("colspan", "3");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[2]).SetAttribute("val", "III");
                            ((XmlElement) quarterValues[2]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 9) && (lastMonth < 13))
                        {
                            yearHeader.SetAttribute("colspan", "4");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[2]).SetAttribute("val", "III");
                            ((XmlElement) quarterValues[2]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[3]).SetAttribute("val", "IV");
                            ((XmlElement) quarterValues[3]).SetAttribute("val", "-");
                        }
                    }
                    stageIndex++;
                }
                // Returning here skips the pass at the end of the method that sets break on
                // first-stage cells.
                return;
            }
            else if ((from == previousFrom) && (to > previousTo))
            {
                int yearsToAdd = to.Year - previousTo.Year;
                int lastMonth = to.Month;
                // Padding runs only when whole years are added, so the old last Rok becomes a full
                // four-quarter year before new years follow it.
                if (yearsToAdd > 0)
                {
                    XmlNodeList scheduleStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                    foreach (XmlNode stage in scheduleStages)
                    {
                        // Unlike the year-adding loops, this pad covers every Etap of every stage,
                        // including stage 1's first.
                        foreach (XmlNode etap in stage.SelectNodes("Etap"))
                        {
                            XmlNodeList years = etap.SelectNodes("Rok");
                            XmlElement lastYear = (XmlElement) years[years.Count - 1];
                            XmlNodeList periods = lastYear.SelectNodes("Okres");
                            XmlNodeList beneficiaries = lastYear.SelectNodes("Beneficjent");
                            // Okres counts of 1 to 3 are raised to 4 by appending clones of the
                            // first cell; two cells, for example, get two clones. Counts of 0 or 4
                            // and more are left alone.
                            if ((periods.Count > 0) && (periods.Count < 4))
                            {
                                switch (periods.Count)
                                {
                                    case 1:
                                        {
                                            XmlElement copy1 = (XmlElement) periods[0].Clone();
                                            XmlElement copy2 = (XmlElement) periods[0].Clone();
                                            XmlElement copy3 = (XmlElement) periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.AppendChild(copy3);
                                            break;
                                        }
                                    case 2:
                                        {
                                            XmlElement copy1 = (XmlElement) periods[0].Clone();
                                            XmlElement copy2 = (XmlElement) periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            break;
                                        }
                                    case 3:
                                        {
                                            XmlElement copy1 = (XmlElement) periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            break;
                                        }
                                }
                            }
                            // Beneficjent cells are padded the same way. The continue in cases 1
                            // and 2 ends this Etap's iteration, which is also where break would
                            // lead, since nothing follows the switch.
                            if ((beneficiaries.Count > 0) && (beneficiaries.Count < 4))
                            {
                                switch (beneficiaries.Count)
                                {
                                    case 1:
                                        {
                                            XmlElement copy1 = (XmlElement) beneficiaries[0].Clone();
                                            XmlElement copy2 = (XmlElement) beneficiaries[0].Clone();
                                            XmlElement copy3 = (XmlElement) beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.AppendChild(copy3);
                                            continue;
                                        }
                                    case 2:
                                        {
                                            XmlElement copy1 = (XmlElement) beneficiaries[0].Clone();
                                            XmlElement copy2 = (XmlElement) beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            continue;
                                        }
                                    case 3:
                                        {
                                            XmlElement copy1 = (XmlElement) beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    // Stage 1's header for the old last year is reset to a full year with colspan
                    // 4 and all four labels. This needs at least two stages and four Okres in the
                    // last Rok of etaps[2] and etaps[3]; the padding supplies them when those Rok
                    // held 1 to 4.
                    XmlElement secondStage = (XmlElement) scheduleStages[1];
                    XmlNodeList etaps = secondStage.SelectNodes("Etap");
                    XmlElement yearHeader = (XmlElement) etaps[1].SelectNodes("Rok")[etaps[1].SelectNodes("Rok").Count - 1];
                    XmlNodeList quarterLabels = etaps[2].SelectNodes("Rok")[etaps[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    XmlNodeList quarterValues = etaps[3].SelectNodes("Rok")[etaps[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    yearHeader.SetAttribute("colspan", "4");
                    ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                    ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                    ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                    ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                    ((XmlElement) quarterLabels[2]).SetAttribute("val", "III");
                    ((XmlElement) quarterValues[2]).SetAttribute("val", "-");
                    ((XmlElement) quarterLabels[3]).SetAttribute("val", "IV");
                    ((XmlElement) quarterValues[3]).SetAttribute("val", "-");
                }
                // One pass runs per added year. Each pass re-selects the stages and inserts after
                // the current last Rok, so the passes build on each other in order. Example:
                // previousTo in 2025 with yearsToAdd 2 appends 2026 on pass 1 and 2027 on pass 2.
                for (int yearOffset = 1; yearOffset < (yearsToAdd + 1); yearOffset++)
                {
                    XmlNodeList stageList = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                    int stageIndex = 0;
                    foreach (XmlNode stage in stageList)
                    {
                        int etapIndex = 0;
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        // position starts at 0 only in stage 1, so that stage's first Etap is
                        // skipped. etapIndex counts only the rows processed, so etapIndex 0 in
                        // stage 1 is its second Etap.
                        int position = 0;
                        if (stageIndex != 1)
                        {
                            position = 1;
                        }
                        foreach (XmlNode etap in etaps)
                        {
                            if (position != 0)
                            {
                                // Each new year is a deep clone of the row's first Rok, not its
                                // last, so it starts from that Rok's cells and values. A break of
                                // 3 on the clone's direct children becomes 0, while other values
                                // are kept.
                                XmlElement newYear = (XmlElement) etap.SelectSingleNode("Rok").Clone();
                                foreach (XmlNode yearChild in newYear.ChildNodes)
                                {
                                    XmlElement childElement = (XmlElement) yearChild;
                                    if (childElement.GetAttribute("break") == "3")
                                    {
                                        childElement.SetAttribute("break", "0");
                                    }
                                }
                                // Only stage 1's first processed row gets a year value, counted
                                // from the stored end year. Other rows keep whatever val the first
                                // Rok had.
                                if ((etapIndex == 0) && (stageIndex == 1))
                                {
                                    int year = previousTo.Year + yearOffset;
                                    newYear.SetAttribute("val", year.ToString());
                                }
                                // An Etap with break 1 gives its new Rok break 1; otherwise the
                                // clone keeps the first Rok's break.
                                if (((XmlElement) etap).GetAttribute("break") == "1")
                                {
                                    newYear.SetAttribute("break", "1");
                                }
                                XmlNodeList years = etap.SelectNodes("Rok");
                                XmlNode lastYearNode = years[years.Count - 1];
                                // Inserting after the last Rok, rather than appending, leaves any
                                // children that follow the years in place at the end of the row.
                                etap.InsertAfter(newYear, lastYearNode);
                                etapIndex++;
                            }
                            position++;
                        }
                        stageIndex++;
                    }
                }
                // The stages are re-selected, and the new last Rok of every Etap, including stage
                // 1's first, is cut to lastMonth's quarter by the same rule as the trim path. If
                // the cloned first Rok had four Okres, lastMonth 8 removes one.
                XmlNodeList updatedStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                int stagePosition = 0;
                foreach (XmlNode stage in updatedStages)
                {
                    foreach (XmlNode etap in stage.SelectNodes("Etap"))
                    {
                        XmlNodeList years = etap.SelectNodes("Rok");
                        // Rows with no Rok at all are skipped here.
                        if (years.Count > 0)
                        {
                            XmlNodeList periods = years[years.Count - 1].SelectNodes("Okres");
                            XmlElement lastYear = (XmlElement) years[years.Count - 1];
                            if (periods.Count > 0)
                            {
                                switch (periods.Count)
                                {
                                    // Example: a last Rok with one Okres and lastMonth 4 gains one
                                    // clone, giving two cells for quarters 1 and 2.
                                    case 1:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            XmlNode copy2 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            XmlNode copy2 = periods[0].Clone();
                                            XmlNode copy3 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.AppendChild(copy3);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // Example: a last Rok with two Okres and lastMonth 12 gains
                                    // two clones of the first cell, giving four.
                                    case 2:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = periods[1];
                                            lastYear.RemoveChild(second);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            XmlNode copy2 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // Example: a last Rok with three Okres and lastMonth 1 loses
                                    // periods[1] and periods[2], keeping only the first.
                                    case 3:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = periods[1];
                                            XmlNode third = periods[2];
                                            lastYear.RemoveChild(second);
                                            lastYear.RemoveChild(third);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode third = periods[2];
                                            lastYear.RemoveChild(third);
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            break;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = periods[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // A freshly appended year cloned from a four-cell first Rok
                                    // lands here. lastMonth 8 removes periods[3], and October to
                                    // December leaves all four.
                                    case 4:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = periods[1];
                                            XmlNode third = periods[2];
                                            XmlNode fourth = periods[3];
                                            lastYear.RemoveChild(second);
                                            lastYear.RemoveChild(third);
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode third = periods[2];
                                            XmlNode fourth = periods[3];
                                            lastYear.RemoveChild(third);
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode fourth = periods[3];
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;
                                }
                            }
                            // The Beneficjent branches end with continue, which moves to the next
                            // Etap. Because this switch is the last statement of the iteration,
                            // that has the same effect as break.
                            XmlNodeList beneficiaries = lastYear.SelectNodes("Beneficjent");
                            if (beneficiaries.Count > 0)
                            {
                                switch (beneficiaries.Count)
                                {
                                    // Example: one Beneficjent with lastMonth 7 gets two clones,
                                    // giving three.
                                    case 1:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            XmlNode copy2 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            XmlNode copy2 = beneficiaries[0].Clone();
                                            XmlNode copy3 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.AppendChild(copy3);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // Example: two Beneficjent with lastMonth 3 lose the second.
                                    case 2:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = beneficiaries[1];
                                            lastYear.RemoveChild(second);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            XmlNode copy2 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.AppendChild(copy2);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // Example: three Beneficjent with lastMonth 4 lose the third,
                                    // keeping two.
                                    case 3:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = beneficiaries[1];
                                            XmlNode third = beneficiaries[2];
                                            lastYear.RemoveChild(second);
                                            lastYear.RemoveChild(third);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode third = beneficiaries[2];
                                            lastYear.RemoveChild(third);
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                            continue;
                                        }
                                        if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            XmlNode copy1 = beneficiaries[0].Clone();
                                            lastYear.AppendChild(copy1);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;

                                    // Example: four Beneficjent with lastMonth 2 keep only the
                                    // first.
                                    case 4:
                                        if ((lastMonth > 0) && (lastMonth < 4))
                                        {
                                            XmlNode second = beneficiaries[1];
                                            XmlNode third = beneficiaries[2];
                                            XmlNode fourth = beneficiaries[3];
                                            lastYear.RemoveChild(second);
                                            lastYear.RemoveChild(third);
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 3) && (lastMonth < 7))
                                        {
                                            XmlNode third = beneficiaries[2];
                                            XmlNode fourth = beneficiaries[3];
                                            lastYear.RemoveChild(third);
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 6) && (lastMonth < 10))
                                        {
                                            XmlNode fourth = beneficiaries[3];
                                            lastYear.RemoveChild(fourth);
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        else if ((lastMonth > 9) && (lastMonth < 13))
                                        {
                                            lastYear.SetAttribute("colspan", "1");
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    if (stagePosition == 1)
                    {
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        XmlElement yearHeader = (XmlElement) etaps[1].SelectNodes("Rok")[etaps[1].SelectNodes("Rok").Count - 1];
                        XmlNodeList quarterLabels = etaps[2].SelectNodes("Rok")[etaps[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                        XmlNodeList quarterValues = etaps[3].SelectNodes("Rok")[etaps[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                        if ((lastMonth > 0) && (lastMonth < 4))
                        {
                            yearHeader.SetAttribute("colspan", "1");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 3) && (lastMonth < 7))
                        {
                            yearHeader.SetAttribute("colspan", "2");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 6) && (lastMonth < 10))
                        {
                            yearHeader.SetAttribute("colspan", "3");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[2]).SetAttribute("val", "III");
                            ((XmlElement) quarterValues[2]).SetAttribute("val", "-");
                        }
                        else if ((lastMonth > 9) && (lastMonth < 13))
                        {
                            yearHeader.SetAttribute("colspan", "4");
                            ((XmlElement) quarterLabels[0]).SetAttribute("val", "I");
                            ((XmlElement) quarterValues[0]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[1]).SetAttribute("val", "II");
                            ((XmlElement) quarterValues[1]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[2]).SetAttribute("val", "III");
                            ((XmlElement) quarterValues[2]).SetAttribute("val", "-");
                            ((XmlElement) quarterLabels[3]).SetAttribute("val", "IV");
                            ((XmlElement) quarterValues[3]).SetAttribute("val", "-");
                        }
                    }
                    stagePosition++;
                }
            }
            else
            {
                // Rebuild path for every other change, including runs without stored dates. Every
                // Etap is first cut to its first two Rok. Rok[0] is the one cloned for each
                // further year, and Rok[1] is rewritten as the first year.
                foreach (XmlNode stage in stages)
                {
                    foreach (XmlNode etap in stage.SelectNodes("Etap"))
                    {
                        XmlNodeList years = etap.SelectNodes("Rok");
                        int rokCount = years.Count;
                        // Removes Rok from the end down to index 2; a row with five Rok loses
                        // years[4], years[3] and years[2] in that order.
                        for (int index = rokCount; index > 2; index--)
                        {
                            etap.RemoveChild(years[index - 1]);
                        }
                    }
                }
                // Short period of up to twelve months in at most two calendar years, so yearCount
                // is 1 or 2. Rok[1] becomes a single run of months from startMonth, and the loop's
                // second-year Rok, if any, is removed again after the trim below.
                if ((monthCount > 0) && (monthCount < 13))
                {
                    for (int yearIndex = 0; yearIndex < yearCount; yearIndex++)
                    {
                        XmlNodeList stageList = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                        int stageIndex = 0;
                        foreach (XmlNode stage in stageList)
                        {
                            int etapIndex = 0;
                            XmlNodeList etaps = stage.SelectNodes("Etap");
                            int position = 0;
                            // As in the append path, position starts at 0 only for stage 1,
                            // skipping its first Etap, and etapIndex counts processed rows only.
                            if (stageIndex != 1)
                            {
                                position = 1;
                            }
                            foreach (XmlNode etap in etaps)
                            {
                                if (position != 0)
                                {
                                    // yearIndex 0 rewrites the kept Rok[1] in place; later indexes
                                    // append clones of Rok[0].
                                    if (yearIndex == 0)
                                    {
                                        // Rok[1] must exist, which the cut above leaves in place
                                        // when the row had at least two.
                                        XmlElement firstYear = (XmlElement) etap.SelectNodes("Rok")[1];
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            // A period crossing a year boundary is labelled with
                                            // both years, so 2023-11 to 2024-03 gives '2023/2024';
                                            // otherwise only the year is used.
                                            if (from.Year != to.Year)
                                            {
                                                int firstYearNumber = from.Year + yearIndex;
                                                int secondYearNumber = (from.Year + yearIndex) + 1;
                                                firstYear.SetAttribute("val", firstYearNumber.ToString() + "/" + secondYearNumber.ToString());
                                            }
                                            else
                                            {
                                                int yearNumber = from.Year + yearIndex;
                                                firstYear.SetAttribute("val", yearNumber.ToString());
                                            }
                                        }
                                        else if ((etapIndex == 1) && (stageIndex == 1))
                                        {
                                            // Stage 1's second processed row has its first four
                                            // Okres set to '-', so that Rok needs at least four.
                                            XmlNodeList quarters = firstYear.SelectNodes("Okres");
                                            ((XmlElement) quarters[0]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[1]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[2]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[3]).SetAttribute("val", "-");
                                        }
                                        else if ((etapIndex == 2) && (stageIndex == 1))
                                        {
                                            // Month labels start at startMonth, wrap after 12, and
                                            // stop after twelve cells; startMonth 11 gives 11, 12,
                                            // 1, 2 and so on up to 10. The trim below keeps the
                                            // first monthCount cells, leaving 11, 12, 1, 2, 3 for
                                            // a five-month period.
                                            XmlNodeList months = firstYear.SelectNodes("Okres");
                                            int counter = 0;
                                            int monthNumber = startMonth;
                                            foreach (XmlNode period in months)
                                            {
                                                if (counter == 12)
                                                {
                                                    break;
                                                }
                                                if (monthNumber > 12)
                                                {
                                                    int wrappedMonth = monthNumber - 12;
                                                    ((XmlElement) period).SetAttribute("val", wrappedMonth.ToString());
                                                }
                                                else
                                                {
                                                    ((XmlElement) period).SetAttribute("val", monthNumber.ToString());
                                                }
                                                counter++;
                                                monthNumber++;
                                            }
                                        }
                                        else
                                        {
                                            // Every other row's first year is cleared. Checked
                                            // Okres become unchecked, any value other than
                                            // unchecked becomes empty, and each Beneficjent val
                                            // becomes empty; the long rebuild below uses '0' for
                                            // Beneficjent instead.
                                            XmlNodeList periodsToReset = firstYear.SelectNodes("Okres");
                                            foreach (XmlNode period in periodsToReset)
                                            {
                                                if (((XmlElement) period).GetAttribute("val") == "checked")
                                                {
                                                    ((XmlElement) period).SetAttribute("val", "unchecked");
                                                }
                                                else if (((XmlElement) period).GetAttribute("val") != "unchecked")
                                                {
                                                    ((XmlElement) period).SetAttribute("val", "");
                                                }
                                            }
                                            XmlNodeList beneficiariesToReset = firstYear.SelectNodes("Beneficjent");
                                            foreach (XmlNode beneficiary in beneficiariesToReset)
                                            {
                                                ((XmlElement) beneficiary).SetAttribute("val", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The second calendar year of a short period is appended
                                        // here as a clone of Rok[0], valued from.Year + 1 in stage
                                        // 1's year row. This Rok is removed again after the trim,
                                        // although the break changes below remain on the other
                                        // Rok.
                                        XmlElement newYear = (XmlElement) etap.SelectSingleNode("Rok").Clone();
                                        foreach (XmlNode yearChild in newYear.ChildNodes)
                                        {
                                            XmlElement childElement = (XmlElement) yearChild;
                                            if (childElement.GetAttribute("break") == "3")
                                            {
                                                childElement.SetAttribute("break", "0");
                                            }
                                        }
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            int yearNumber = from.Year + yearIndex;
                                            newYear.SetAttribute("val", yearNumber.ToString());
                                        }
                                        // Unlike the January-start path, an Etap with break 1
                                        // gives the new Rok break 0 here.
                                        if (((XmlElement) etap).GetAttribute("break") == "1")
                                        {
                                            newYear.SetAttribute("break", "0");
                                        }
                                        XmlNodeList years = etap.SelectNodes("Rok");
                                        XmlNode lastYearNode = years[years.Count - 1];
                                        etap.InsertAfter(newYear, lastYearNode);
                                        // After insertion, a new Rok whose break is not 3 gets
                                        // break 0. When it is 3, every child of the Etap, their
                                        // children and the next level down get break 0 unless
                                        // their break is 3. Each of these nodes is cast to
                                        // XmlElement, so the row must hold only element children.
                                        if (newYear.GetAttribute("break") != "3")
                                        {
                                            newYear.SetAttribute("break", "0");
                                        }
                                        else if (newYear.ChildNodes != null)
                                        {
                                            foreach (XmlNode yearNode in etap.ChildNodes)
                                            {
                                                if (((XmlElement) yearNode).GetAttribute("break") != "3")
                                                {
                                                    ((XmlElement) yearNode).SetAttribute("break", "0");
                                                }
                                                if (((XmlElement) yearNode).GetAttribute("break") == "2")
                                                {
                                                    ((XmlElement) yearNode).SetAttribute("break", "1");
                                                }
                                                foreach (XmlNode cell in yearNode.ChildNodes)
                                                {
                                                    if (((XmlElement) cell).GetAttribute("break") != "3")
                                                    {
                                                        ((XmlElement) cell).SetAttribute("break", "0");
                                                    }
                                                    if (((XmlElement) cell).GetAttribute("break") == "2")
                                                    {
                                                        ((XmlElement) cell).SetAttribute("break", "1");
                                                    }
                                                    foreach (XmlNode cellChild in cell.ChildNodes)
                                                    {
                                                        if (((XmlElement) cellChild).GetAttribute("break") != "3")
                                                        {
                                                            ((XmlElement) cellChild).SetAttribute("break", "0");
                                                        }
                                                        if (((XmlElement) cellChild).GetAttribute("break") == "2")
                                                        {
                                                            ((XmlElement) cellChild).SetAttribute("break", "1");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    etapIndex++;
                                }
                                position++;
                            }
                            stageIndex++;
                        }
                    }
                    // Trims the first year of every Etap to monthCount. etapPosition counts all
                    // Etap rows, so in stage 1 positions 1 and 2 are its second and third Etap.
                    // Those two are handled as four quarter cells, and all other rows as twelve
                    // month Okres with four Beneficjent groups.
                    XmlNodeList scheduleStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                    int stagePosition = 0;
                    foreach (XmlNode stage in scheduleStages)
                    {
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        int etapPosition = 0;
                        foreach (XmlNode etap in etaps)
                        {
                            XmlNodeList years = etap.SelectNodes("Rok");
                            // Rows holding only Rok[0] have no first year and are skipped.
                            if (years.Count > 1)
                            {
                                XmlNode secondYear = years[1];
                                XmlNodeList periods = secondYear.SelectNodes("Okres");
                                if (((stagePosition != 1) || (etapPosition != 1)) && ((stagePosition != 1) || (etapPosition != 2)))
                                {
                                    // Removes Okres from index 11 down to monthCount, keeping the
                                    // first monthCount cells; monthCount 5 removes indexes 11 to
                                    // 5. A row with any Okres must have twelve.
                                    for (int periodIndex = 11; periodIndex >= monthCount; periodIndex--)
                                    {
                                        if (periods.Count > 0)
                                        {
                                            secondYear.RemoveChild(periods[periodIndex]);
                                        }
                                    }
                                    // The number of Beneficjent groups kept is the quarter count
                                    // of monthCount, removed from the end, and the last kept
                                    // group's colspan is the number of months left over in it.
                                    // Example: monthCount 2 removes [3], [2] and [1] and gives
                                    // beneficiaries[0] colspan 2. A row with any Beneficjent must
                                    // have four.
                                    if ((monthCount > 0) && (monthCount < 4))
                                    {
                                        XmlNodeList beneficiaries = secondYear.SelectNodes("Beneficjent");
                                        if (beneficiaries.Count > 0)
                                        {
                                            secondYear.RemoveChild(beneficiaries[3]);
                                            secondYear.RemoveChild(beneficiaries[2]);
                                            secondYear.RemoveChild(beneficiaries[1]);
                                            if (monthCount == 1)
                                            {
                                                ((XmlElement) beneficiaries[0]).SetAttribute("colspan", "1");
                                            }
                                            else if (monthCount == 2)
                                            {
                                                ((XmlElement) beneficiaries[0]).SetAttribute("colspan", "2");
                                            }
                                            else if (monthCount == 3)
                                            {
                                                ((XmlElement) beneficiaries[0]).SetAttribute("colspan", "3");
                                            }
                                        }
                                    }
                                    else if ((monthCount > 3) && (monthCount < 7))
                                    {
                                        // Example: monthCount 5 removes [3] and [2], and
                                        // beneficiaries[1] spans the remaining 5 - 3 = 2 months.
                                        XmlNodeList beneficiaries = secondYear.SelectNodes("Beneficjent");
                                        if (beneficiaries.Count > 0)
                                        {
                                            secondYear.RemoveChild(beneficiaries[3]);
                                            secondYear.RemoveChild(beneficiaries[2]);
                                            if (monthCount == 4)
                                            {
                                                ((XmlElement) beneficiaries[1]).SetAttribute("colspan", "1");
                                            }
                                            else if (monthCount == 5)
                                            {
                                                ((XmlElement) beneficiaries[1]).SetAttribute("colspan", "2");
                                            }
                                            else if (monthCount == 6)
                                            {
                                                ((XmlElement) beneficiaries[1]).SetAttribute("colspan", "3");
                                            }
                                        }
                                    }
                                    else if ((monthCount > 6) && (monthCount < 10))
                                    {
                                        // Example: monthCount 8 removes [3], and beneficiaries[2]
                                        // spans 8 - 6 = 2 months.
                                        XmlNodeList beneficiaries = secondYear.SelectNodes("Beneficjent");
                                        if (beneficiaries.Count > 0)
                                        {
                                            secondYear.RemoveChild(beneficiaries[3]);
                                            if (monthCount == 7)
                                            {
                                                ((XmlElement) beneficiaries[2]).SetAttribute("colspan", "1");
                                            }
                                            else if (monthCount == 8)
                                            {
                                                ((XmlElement) beneficiaries[2]).SetAttribute("colspan", "2");
                                            }
                                            else if (monthCount == 9)
                                            {
                                                ((XmlElement) beneficiaries[2]).SetAttribute("colspan", "3");
                                            }
                                        }
                                    }
                                    else if ((monthCount > 9) && (monthCount < 13))
                                    {
                                        // With 10 to 12 months all four groups stay, and only
                                        // beneficiaries[3]'s colspan changes; monthCount 12 gives
                                        // 3.
                                        XmlNodeList beneficiaries = secondYear.SelectNodes("Beneficjent");
                                        if (beneficiaries.Count > 0)
                                        {
                                            if (monthCount == 10)
                                            {
                                                ((XmlElement) beneficiaries[3]).SetAttribute("colspan", "1");
                                            }
                                            else if (monthCount == 11)
                                            {
                                                ((XmlElement) beneficiaries[3]).SetAttribute("colspan", "2");
                                            }
                                            else if (monthCount == 12)
                                            {
                                                ((XmlElement) beneficiaries[3]).SetAttribute("colspan", "3");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // In stage 1's second and third Etap, only as many Okres as
                                    // monthCount's quarter count are kept. The third Etap's last
                                    // kept cell gets the leftover months as its colspan, and the
                                    // second Etap's Rok gets colspan monthCount. Example:
                                    // monthCount 5 keeps two cells, sets quarters[1] colspan 2 and
                                    // sets the header Rok's colspan to 5.
                                    if ((monthCount > 0) && (monthCount < 4))
                                    {
                                        XmlNodeList quarters = secondYear.SelectNodes("Okres");
                                        if (quarters.Count > 0)
                                        {
                                            secondYear.RemoveChild(quarters[3]);
                                            secondYear.RemoveChild(quarters[2]);
                                            secondYear.RemoveChild(quarters[1]);
                                            if ((stagePosition == 1) && (etapPosition == 2))
                                            {
                                                if (monthCount == 1)
                                                {
                                                    ((XmlElement) quarters[0]).SetAttribute("colspan", "1");
                                                }
                                                else if (monthCount == 2)
                                                {
                                                    ((XmlElement) quarters[0]).SetAttribute("colspan", "2");
                                                }
                                                else if (monthCount == 3)
                                                {
                                                    ((XmlElement) quarters[0]).SetAttribute("colspan", "3");
                                                }
                                            }
                                        }
                                        // The header Rok spans one column per month of the short
                                        // period.
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) secondYear).SetAttribute("colspan", monthCount.ToString());
                                        }
                                    }
                                    else if ((monthCount > 3) && (monthCount < 7))
                                    {
                                        // Example: monthCount 4 removes quarters[3] and
                                        // quarters[2] and gives quarters[1] colspan 1.
                                        XmlNodeList quarters = secondYear.SelectNodes("Okres");
                                        if (quarters.Count > 0)
                                        {
                                            secondYear.RemoveChild(quarters[3]);
                                            secondYear.RemoveChild(quarters[2]);
                                            if ((stagePosition == 1) && (etapPosition == 2))
                                            {
                                                if (monthCount == 4)
                                                {
                                                    ((XmlElement) quarters[1]).SetAttribute("colspan", "1");
                                                }
                                                else if (monthCount == 5)
                                                {
                                                    ((XmlElement) quarters[1]).SetAttribute("colspan", "2");
                                                }
                                                else if (monthCount == 6)
                                                {
                                                    ((XmlElement) quarters[1]).SetAttribute("colspan", "3");
                                                }
                                            }
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) secondYear).SetAttribute("colspan", monthCount.ToString());
                                        }
                                    }
                                    else if ((monthCount > 6) && (monthCount < 10))
                                    {
                                        // Example: monthCount 9 removes quarters[3] and gives
                                        // quarters[2] colspan 3.
                                        XmlNodeList quarters = secondYear.SelectNodes("Okres");
                                        if (quarters.Count > 0)
                                        {
                                            secondYear.RemoveChild(quarters[3]);
                                            if ((stagePosition == 1) && (etapPosition == 2))
                                            {
                                                if (monthCount == 7)
                                                {
                                                    ((XmlElement) quarters[2]).SetAttribute("colspan", "1");
                                                }
                                                else if (monthCount == 8)
                                                {
                                                    ((XmlElement) quarters[2]).SetAttribute("colspan", "2");
                                                }
                                                else if (monthCount == 9)
                                                {
                                                    ((XmlElement) quarters[2]).SetAttribute("colspan", "3");
                                                }
                                            }
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) secondYear).SetAttribute("colspan", monthCount.ToString());
                                        }
                                    }
                                    else if ((monthCount > 9) && (monthCount < 13))
                                    {
                                        // With 10 to 12 months no quarter is removed, and only
                                        // stage 1's third Etap has its last cell's colspan set.
                                        XmlNodeList quarters = secondYear.SelectNodes("Okres");
                                        if ((quarters.Count > 0) && ((stagePosition == 1) && (etapPosition == 2)))
                                        {
                                            if (monthCount == 10)
                                            {
                                                ((XmlElement) quarters[3]).SetAttribute("colspan", "1");
                                            }
                                            else if (monthCount == 11)
                                            {
                                                ((XmlElement) quarters[3]).SetAttribute("colspan", "2");
                                            }
                                            else if (monthCount == 12)
                                            {
                                                ((XmlElement) quarters[3]).SetAttribute("colspan", "3");
                                            }
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) secondYear).SetAttribute("colspan", monthCount.ToString());
                                        }
                                    }
                                }
                            }
                            etapPosition++;
                        }
                        stagePosition++;
                        // This runs once per stage, inside the stage loop. Every Etap in the
                        // document with more than two Rok loses Rok[2], which drops the
                        // second-year Rok the year loop appended for a two-year short period.
                        // Later passes find only two Rok and change nothing.
                        foreach (XmlNode etapNode in xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu/Etap"))
                        {
                            XmlNodeList etapYears = etapNode.SelectNodes("Rok");
                            if (etapYears.Count > 2)
                            {
                                etapNode.RemoveChild(etapYears[2]);
                            }
                        }
                    }
                    // For a short period crossing the new year, each Etap, including stage 1's
                    // first, gets one more clone of Rok[0] at its end. Its Okres and Beneficjent
                    // get break 1 in stage 1 and 0 elsewhere, and in stage 1's second Etap it is
                    // valued with the end year, such as 2024 for 2023-11 to 2024-03.
                    if (to.Year != from.Year)
                    {
                        scheduleStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                        stagePosition = 0;
                        foreach (XmlNode stage in scheduleStages)
                        {
                            XmlNodeList etaps = stage.SelectNodes("Etap");
                            int etapPosition = 0;
                            foreach (XmlNode etap in etaps)
                            {
                                XmlNodeList years = etap.SelectNodes("Rok");
                                // This clone is taken from Rok[0] and appended after every other
                                // child of the Etap.
                                XmlNode yearCopy = years[0].Clone();
                                etap.AppendChild(yearCopy);
                                XmlNodeList periods = yearCopy.SelectNodes("Okres");
                                XmlNodeList beneficiaries = yearCopy.SelectNodes("Beneficjent");
                                if ((periods != null) && (periods.Count > 0))
                                {
                                    foreach (XmlNode period in periods)
                                    {
                                        if (stagePosition != 1)
                                        {
                                            ((XmlElement) period).SetAttribute("break", "0");
                                        }
                                        else
                                        {
                                            ((XmlElement) period).SetAttribute("break", "1");
                                        }
                                    }
                                }
                                if ((beneficiaries != null) && (beneficiaries.Count > 0))
                                {
                                    foreach (XmlNode beneficiary in beneficiaries)
                                    {
                                        if (stagePosition != 1)
                                        {
                                            ((XmlElement) beneficiary).SetAttribute("break", "0");
                                        }
                                        else
                                        {
                                            ((XmlElement) beneficiary).SetAttribute("break", "1");
                                        }
                                    }
                                }
                                // etapPosition counts all rows here, so position 1 in stage 1 is
                                // the same row that received the '2023/2024' style value above.
                                if ((etapPosition == 1) && (stagePosition == 1))
                                {
                                    ((XmlElement) yearCopy).SetAttribute("val", to.Year.ToString());
                                }
                                // When the row's Rok list holds more than two entries, its last
                                // entry is cut to the single quarter that endMonth falls in. Stage
                                // 1's second Etap then gets colspan 1 on that Rok.
                                if (years.Count > 2)
                                {
                                    XmlNode lastYearNode = years[years.Count - 1];
                                    // For endMonth 1 or 2, Okres and Beneficjent [3], [2] and [1]
                                    // are removed, keeping only [0].
                                    if ((endMonth > 0) && (endMonth < 3))
                                    {
                                        XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                        if (lastPeriods.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastPeriods[3]);
                                            lastYearNode.RemoveChild(lastPeriods[2]);
                                            lastYearNode.RemoveChild(lastPeriods[1]);
                                        }
                                        XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                        if (lastBeneficiaries.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                        }
                                    }
                                    else if ((endMonth > 3) && (endMonth < 6))
                                    {
                                        // For endMonth 4 or 5, [3], [2] and [0] are removed,
                                        // keeping only the second cell.
                                        XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                        if (lastPeriods.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastPeriods[3]);
                                            lastYearNode.RemoveChild(lastPeriods[2]);
                                            lastYearNode.RemoveChild(lastPeriods[0]);
                                        }
                                        XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                        if (lastBeneficiaries.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[0]);
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                        }
                                    }
                                    else if ((endMonth > 6) && (endMonth < 9))
                                    {
                                        // For endMonth 7 or 8, [3], [1] and [0] are removed,
                                        // keeping only the third cell.
                                        XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                        if (lastPeriods.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastPeriods[3]);
                                            lastYearNode.RemoveChild(lastPeriods[1]);
                                            lastYearNode.RemoveChild(lastPeriods[0]);
                                        }
                                        XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                        if (lastBeneficiaries.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[0]);
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                        }
                                    }
                                    else if ((endMonth > 9) && (endMonth < 12))
                                    {
                                        // For endMonth 10 or 11, [2], [1] and [0] are removed,
                                        // keeping only the fourth cell.
                                        XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                        if (lastPeriods.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastPeriods[2]);
                                            lastYearNode.RemoveChild(lastPeriods[1]);
                                            lastYearNode.RemoveChild(lastPeriods[0]);
                                        }
                                        XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                        if (lastBeneficiaries.Count > 0)
                                        {
                                            lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                            lastYearNode.RemoveChild(lastBeneficiaries[0]);
                                        }
                                        if ((stagePosition == 1) && (etapPosition == 1))
                                        {
                                            ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                        }
                                    }
                                    else
                                    {
                                        // The only months the ranges above leave out are 3, 6, 9
                                        // and 12, and for those the last Rok is removed from the
                                        // row.
                                        switch (endMonth)
                                        {
                                            case 3:
                                            case 6:
                                            case 9:
                                            case 12:
                                                etap.RemoveChild(lastYearNode);
                                                break;
                                        }
                                    }
                                    // The last Rok is also removed when the period starts in a
                                    // later month than it ends, such as November to March. The
                                    // ParentNode check skips a Rok the switch already removed.
                                    if ((startMonth > endMonth) && (lastYearNode.ParentNode != null))
                                    {
                                        lastYearNode.ParentNode.RemoveChild(lastYearNode);
                                    }
                                }
                                etapPosition++;
                            }
                            stagePosition++;
                        }
                    }
                }
                else if (startMonth == 1)
                {
                    for (int yearIndex = 0; yearIndex < yearCount; yearIndex++)
                    {
                        XmlNodeList stageList = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                        int stageIndex = 0;
                        foreach (XmlNode stage in stageList)
                        {
                            int etapIndex = 0;
                            XmlNodeList etaps = stage.SelectNodes("Etap");
                            int position = 0;
                            if (stageIndex != 1)
                            {
                                position = 1;
                            }
                            foreach (XmlNode etap in etaps)
                            {
                                if (position != 0)
                                {
                                    // On this path the first year's cells keep their values, and
                                    // only the year value and the month labels are written.
                                    if (yearIndex == 0)
                                    {
                                        XmlElement firstYear = (XmlElement) etap.SelectNodes("Rok")[1];
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            int yearNumber = from.Year + yearIndex;
                                            firstYear.SetAttribute("val", yearNumber.ToString());
                                        }
                                        else if ((etapIndex == 2) && (stageIndex == 1))
                                        {
                                            // Month labels run 1, 2, 3 and onward over every Okres
                                            // in the row, with no cap at twelve.
                                            XmlNodeList months = firstYear.SelectNodes("Okres");
                                            int monthNumber = 1;
                                            foreach (XmlNode period in months)
                                            {
                                                ((XmlElement) period).SetAttribute("val", monthNumber.ToString());
                                                monthNumber++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Later years are clones of Rok[0] with break 3 on their
                                        // children turned into 0, valued from.Year + yearIndex in
                                        // stage 1's year row.
                                        XmlElement newYear = (XmlElement) etap.SelectSingleNode("Rok").Clone();
                                        foreach (XmlNode yearChild in newYear.ChildNodes)
                                        {
                                            XmlElement childElement = (XmlElement) yearChild;
                                            if (childElement.GetAttribute("break") == "3")
                                            {
                                                childElement.SetAttribute("break", "0");
                                            }
                                        }
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            int yearNumber = from.Year + yearIndex;
                                            newYear.SetAttribute("val", yearNumber.ToString());
                                        }
                                        // Here an Etap with break 1 gives the new Rok break 1, and
                                        // no further break changes follow.
                                        if (((XmlElement) etap).GetAttribute("break") == "1")
                                        {
                                            newYear.SetAttribute("break", "1");
                                        }
                                        XmlNodeList years = etap.SelectNodes("Rok");
                                        XmlNode lastYearNode = years[years.Count - 1];
                                        etap.InsertAfter(newYear, lastYearNode);
                                    }
                                    etapIndex++;
                                }
                                position++;
                            }
                            stageIndex++;
                        }
                    }
                    // The last calendar year of every row is cut to endMonth's quarter when the
                    // row has more than two Rok. October to December needs no change, so that case
                    // has no branch.
                    XmlNodeList scheduleStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                    int stagePosition = 0;
                    foreach (XmlNode stage in scheduleStages)
                    {
                        int etapPosition = 0;
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        foreach (XmlNode etap in etaps)
                        {
                            XmlNodeList years = etap.SelectNodes("Rok");
                            if (years.Count > 2)
                            {
                                XmlNode lastYearNode = years[years.Count - 1];
                                // For endMonth 1 to 3, Okres and Beneficjent [3], [2] and [1] are
                                // removed, and stage 1's second Etap gets colspan 1.
                                if ((endMonth > 0) && (endMonth < 4))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                        lastYearNode.RemoveChild(lastPeriods[1]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                    }
                                }
                                else if ((endMonth > 3) && (endMonth < 7))
                                {
                                    // For endMonth 4 to 6, for example June, [3] and [2] are
                                    // removed, and the header colspan becomes 2.
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "2");
                                    }
                                }
                                else if ((endMonth > 6) && (endMonth < 10))
                                {
                                    // For endMonth 7 to 9, [3] is removed, and the header colspan
                                    // becomes 3.
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "3");
                                    }
                                }
                            }
                            etapPosition++;
                        }
                        stagePosition++;
                    }
                }
                else
                {
                    for (int yearIndex = 0; yearIndex < yearCount; yearIndex++)
                    {
                        XmlNodeList stageList = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                        int stageIndex = 0;
                        foreach (XmlNode stage in stageList)
                        {
                            int etapIndex = 0;
                            XmlNodeList etaps = stage.SelectNodes("Etap");
                            int position = 0;
                            if (stageIndex != 1)
                            {
                                position = 1;
                            }
                            foreach (XmlNode etap in etaps)
                            {
                                if (position != 0)
                                {
                                    if (yearIndex == 0)
                                    {
                                        XmlElement firstYear = (XmlElement) etap.SelectNodes("Rok")[1];
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            if (startMonth > 1)
                                            {
                                                int firstYearNumber = from.Year + yearIndex;
                                                int secondYearNumber = (from.Year + yearIndex) + 1;
                                                firstYear.SetAttribute("val", firstYearNumber.ToString() + "/" + secondYearNumber.ToString());
                                            }
                                            else
                                            {
                                                int yearNumber = from.Year + yearIndex;
                                                firstYear.SetAttribute("val", yearNumber.ToString());
                                            }
                                        }
                                        else if ((etapIndex == 1) && (stageIndex == 1))
                                        {
                                            // As on the short path, stage 1's second processed row
                                            // has its first four Okres set to '-'.
                                            XmlNodeList quarters = firstYear.SelectNodes("Okres");
                                            ((XmlElement) quarters[0]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[1]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[2]).SetAttribute("val", "-");
                                            ((XmlElement) quarters[3]).SetAttribute("val", "-");
                                        }
                                        else if ((etapIndex == 2) && (stageIndex == 1))
                                        {
                                            // Month labels wrap as on the short path, so
                                            // startMonth 5 gives 5 to 12 and then 1 to 4, twelve
                                            // cells in all.
                                            XmlNodeList months = firstYear.SelectNodes("Okres");
                                            int counter = 0;
                                            int monthNumber = startMonth;
                                            foreach (XmlNode period in months)
                                            {
                                                if (counter == 12)
                                                {
                                                    break;
                                                }
                                                if (monthNumber > 12)
                                                {
                                                    int wrappedMonth = monthNumber - 12;
                                                    ((XmlElement) period).SetAttribute("val", wrappedMonth.ToString());
                                                }
                                                else
                                                {
                                                    ((XmlElement) period).SetAttribute("val", monthNumber.ToString());
                                                }
                                                counter++;
                                                monthNumber++;
                                            }
                                        }
                                        else
                                        {
                                            // Checked Okres become unchecked, and any value other
                                            // than unchecked becomes empty.
                                            XmlNodeList periodsToReset = firstYear.SelectNodes("Okres");
                                            foreach (XmlNode period in periodsToReset)
                                            {
                                                if (((XmlElement) period).GetAttribute("val") == "checked")
                                                {
                                                    ((XmlElement) period).SetAttribute("val", "unchecked");
                                                }
                                                else if (((XmlElement) period).GetAttribute("val") != "unchecked")
                                                {
                                                    ((XmlElement) period).SetAttribute("val", "");
                                                }
                                            }
                                            // Unlike the short-period path, Beneficjent values are
                                            // reset to '0' here rather than to an empty string.
                                            XmlNodeList beneficiariesToReset = firstYear.SelectNodes("Beneficjent");
                                            foreach (XmlNode beneficiary in beneficiariesToReset)
                                            {
                                                ((XmlElement) beneficiary).SetAttribute("val", "0");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Later years are clones of Rok[0], valued from.Year +
                                        // yearIndex in stage 1's year row; for a May 2023 start
                                        // that is 2024, 2025 and onward.
                                        XmlElement newYear = (XmlElement) etap.SelectSingleNode("Rok").Clone();
                                        foreach (XmlNode yearChild in newYear.ChildNodes)
                                        {
                                            XmlElement childElement = (XmlElement) yearChild;
                                            if (childElement.GetAttribute("break") == "3")
                                            {
                                                childElement.SetAttribute("break", "0");
                                            }
                                        }
                                        if ((etapIndex == 0) && (stageIndex == 1))
                                        {
                                            int yearNumber = from.Year + yearIndex;
                                            newYear.SetAttribute("val", yearNumber.ToString());
                                        }
                                        // As on the short path, an Etap with break 1 gives the new
                                        // Rok break 0.
                                        if (((XmlElement) etap).GetAttribute("break") == "1")
                                        {
                                            newYear.SetAttribute("break", "0");
                                        }
                                        XmlNodeList years = etap.SelectNodes("Rok");
                                        XmlNode lastYearNode = years[years.Count - 1];
                                        etap.InsertAfter(newYear, lastYearNode);
                                        // The break normalisation matches the short path: non-3
                                        // break becomes 0 on the new Rok, and when it is 3, on
                                        // every Rok and the two levels below it in this row.
                                        if (newYear.GetAttribute("break") != "3")
                                        {
                                            newYear.SetAttribute("break", "0");
                                        }
                                        else if (newYear.ChildNodes != null)
                                        {
                                            foreach (XmlNode yearNode in etap.ChildNodes)
                                            {
                                                if (((XmlElement) yearNode).GetAttribute("break") != "3")
                                                {
                                                    ((XmlElement) yearNode).SetAttribute("break", "0");
                                                }
                                                if (((XmlElement) yearNode).GetAttribute("break") == "2")
                                                {
                                                    ((XmlElement) yearNode).SetAttribute("break", "1");
                                                }
                                                foreach (XmlNode cell in yearNode.ChildNodes)
                                                {
                                                    if (((XmlElement) cell).GetAttribute("break") != "3")
                                                    {
                                                        ((XmlElement) cell).SetAttribute("break", "0");
                                                    }
                                                    if (((XmlElement) cell).GetAttribute("break") == "2")
                                                    {
                                                        ((XmlElement) cell).SetAttribute("break", "1");
                                                    }
                                                    foreach (XmlNode cellChild in cell.ChildNodes)
                                                    {
                                                        if (((XmlElement) cellChild).GetAttribute("break") != "3")
                                                        {
                                                            ((XmlElement) cellChild).SetAttribute("break", "0");
                                                        }
                                                        if (((XmlElement) cellChild).GetAttribute("break") == "2")
                                                        {
                                                            ((XmlElement) cellChild).SetAttribute("break", "1");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    etapIndex++;
                                }
                                position++;
                            }
                            stageIndex++;
                        }
                    }
                    // Front and end cuts are chosen by how many Rok the row has. With more than
                    // three, years[2] is the Rok valued from.Year + 1 and the last Rok is a
                    // separate year. With exactly three, years[2] is also the last Rok and both
                    // cuts fall on it.
                    XmlNodeList scheduleStages = xmlDoc.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                    int stagePosition = 0;
                    foreach (XmlNode stage in scheduleStages)
                    {
                        XmlNodeList etaps = stage.SelectNodes("Etap");
                        int etapPosition = 0;
                        foreach (XmlNode etap in etaps)
                        {
                            XmlNodeList years = etap.SelectNodes("Rok");
                            if (years.Count > 3)
                            {
                                XmlNode thirdYear = years[2];
                                // Front cut by startMonth's quarter. A start in quarter 2 removes
                                // the first Okres and Beneficjent and sets stage 1's header
                                // colspan to 3. Starts in February or March cut nothing. Example:
                                // a May start keeps quarters 2 to 4 of the following year.
                                if ((startMonth > 3) && (startMonth < 7))
                                {
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) thirdYear).SetAttribute("colspan", "3");
                                    }
                                }
                                else if ((startMonth > 6) && (startMonth < 10))
                                {
                                    // A start in quarter 3 removes the first two cells and sets
                                    // the header colspan to 2.
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[1]);
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[1]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) thirdYear).SetAttribute("colspan", "2");
                                    }
                                }
                                else if ((startMonth > 9) && (startMonth < 13))
                                {
                                    // A start in quarter 4 removes the first three cells, keeping
                                    // only the last, and sets the header colspan to 1.
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[2]);
                                        thirdYear.RemoveChild(thirdPeriods[1]);
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[2]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[1]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) thirdYear).SetAttribute("colspan", "1");
                                    }
                                }
                                // The last Rok is cut by endMonth's quarter as on the January
                                // path: quarter 1 keeps one cell, quarter 2 keeps two, quarter 3
                                // keeps three, and quarter 4 keeps all four.
                                XmlNode lastYearNode = years[years.Count - 1];
                                if ((endMonth > 0) && (endMonth < 4))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                        lastYearNode.RemoveChild(lastPeriods[1]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                    }
                                }
                                else if ((endMonth > 3) && (endMonth < 7))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "2");
                                    }
                                }
                                else if ((endMonth > 6) && (endMonth < 10))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "3");
                                    }
                                }
                            }
                            else if (years.Count == 3)
                            {
                                // Only two calendar years, as in 2023-05 to 2024-09. The end cut
                                // runs first, then the front cut removes leading cells from what
                                // is left. The kept cells are the quarters from the start quarter
                                // to the end quarter of that year.
                                XmlNode lastYearNode = years[years.Count - 1];
                                XmlNode thirdYear = years[2];
                                if ((endMonth > 0) && (endMonth < 4))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                        lastYearNode.RemoveChild(lastPeriods[1]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[1]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "1");
                                    }
                                }
                                else if ((endMonth > 3) && (endMonth < 7))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                        lastYearNode.RemoveChild(lastPeriods[2]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                        lastYearNode.RemoveChild(lastBeneficiaries[2]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "2");
                                    }
                                }
                                else if ((endMonth > 6) && (endMonth < 10))
                                {
                                    XmlNodeList lastPeriods = lastYearNode.SelectNodes("Okres");
                                    if (lastPeriods.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastPeriods[3]);
                                    }
                                    XmlNodeList lastBeneficiaries = lastYearNode.SelectNodes("Beneficjent");
                                    if (lastBeneficiaries.Count > 0)
                                    {
                                        lastYearNode.RemoveChild(lastBeneficiaries[3]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        ((XmlElement) lastYearNode).SetAttribute("colspan", "3");
                                    }
                                }
                                // The header colspan is the number of quarters kept, end quarter
                                // minus start quarter plus one, written out case by case. A
                                // February or March start leaves the colspan equal to the end
                                // quarter, so endMonth 9 gives 3.
                                if ((startMonth > 0) && (startMonth < 4))
                                {
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        if ((endMonth > 0) && (endMonth < 4))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "1");
                                        }
                                        else if ((endMonth > 3) && (endMonth < 7))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "2");
                                        }
                                        else if ((endMonth > 6) && (endMonth < 10))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "3");
                                        }
                                        else if ((endMonth > 9) && (endMonth < 13))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "4");
                                        }
                                    }
                                }
                                else if ((startMonth > 3) && (startMonth < 7))
                                {
                                    // A start in quarter 2 removes the first remaining Okres and
                                    // Beneficjent. Example: start 5 and end 9 leave quarters 2 and
                                    // 3, with header colspan 2.
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        if ((endMonth > 0) && (endMonth < 4))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 3) && (endMonth < 7))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "1");
                                        }
                                        else if ((endMonth > 6) && (endMonth < 10))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "2");
                                        }
                                        else if ((endMonth > 9) && (endMonth < 13))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "3");
                                        }
                                    }
                                }
                                else if ((startMonth > 6) && (startMonth < 10))
                                {
                                    // A start in quarter 3 removes the first two remaining cells.
                                    // Example: start 8 and end 11 leave quarters 3 and 4, with
                                    // header colspan 2.
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[1]);
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[1]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        if ((endMonth > 0) && (endMonth < 4))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 3) && (endMonth < 7))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 6) && (endMonth < 10))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "1");
                                        }
                                        else if ((endMonth > 9) && (endMonth < 13))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "2");
                                        }
                                    }
                                }
                                else if ((startMonth > 9) && (startMonth < 13))
                                {
                                    // A start in quarter 4 removes the first three remaining
                                    // cells, so with end in quarter 4 only the last quarter stays,
                                    // with header colspan 1.
                                    XmlNodeList thirdPeriods = thirdYear.SelectNodes("Okres");
                                    if (thirdPeriods.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdPeriods[2]);
                                        thirdYear.RemoveChild(thirdPeriods[1]);
                                        thirdYear.RemoveChild(thirdPeriods[0]);
                                    }
                                    XmlNodeList thirdBeneficiaries = thirdYear.SelectNodes("Beneficjent");
                                    if (thirdBeneficiaries.Count > 0)
                                    {
                                        thirdYear.RemoveChild(thirdBeneficiaries[2]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[1]);
                                        thirdYear.RemoveChild(thirdBeneficiaries[0]);
                                    }
                                    if ((stagePosition == 1) && (etapPosition == 1))
                                    {
                                        if ((endMonth > 0) && (endMonth < 4))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 3) && (endMonth < 7))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 6) && (endMonth < 10))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "0");
                                        }
                                        else if ((endMonth > 9) && (endMonth < 13))
                                        {
                                            ((XmlElement) thirdYear).SetAttribute("colspan", "1");
                                        }
                                    }
                                }
                            }
                            etapPosition++;
                        }
                        stagePosition++;
                    }
                }
            }
            // This final pass runs on the append and rebuild paths. Every Okres under the first
            // stage's Etap/Rok gets break 1 unless its break is 3, overriding the 0 values set
            // above for that stage. stages[0] is the node captured before the branches, and its
            // fresh SelectNodes sees every Rok added since.
            XmlNode firstStage = stages[0];
            foreach (XmlNode period in firstStage.SelectNodes("Etap/Rok/Okres"))
            {
                XmlElement periodElement = (XmlElement) period;
                if (periodElement.GetAttribute("break") != "3")
                {
                    periodElement.SetAttribute("break", "1");
                }
            }
            // Beneficjent cells of the first stage get the same break rule, so at least one stage
            // must exist for stages[0] to be valid.
            foreach (XmlNode beneficiary in firstStage.SelectNodes("Etap/Rok/Beneficjent"))
            {
                XmlElement beneficiaryElement = (XmlElement) beneficiary;
                if (beneficiaryElement.GetAttribute("break") != "3")
                {
                    beneficiaryElement.SetAttribute("break", "1");
                }
            }
        }
    }
}
