/*
 * Cross-checks staging data between two report sections. Staging rows tagged PreLnkBaseId 3
 * (Section A) and 4 (Section B) are paired by their PAN attribute. For each pair, column mappings
 * read from a StagingValidation.xml file chosen by return code decide which Section A attribute
 * must equal which Section B attribute. Each inequality on a recognised column becomes a numbered
 * Error element in an in-memory log. The log is written to disk only when at least one error was
 * recorded, and the boolean result tells the caller whether that happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using CommonClass;
using System.Configuration;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Compares mapped columns of every Section A / Section B row pair that shares a PAN.
        /// Returns true after saving an error log when any mapped pair differs, and false when none
        /// do; in that case no file is written. StagingFilePath is loaded as XML, ReturnCode
        /// selects both the mapping file and the output folder, and ErrorFileName is appended to
        /// that folder when saving. Any load, lookup or save failure surfaces as an exception, and
        /// no partial log is kept.
        /// </summary>
        public bool FnValidateRLCSectionASectionB(string StagingFilePath, string ReturnCode, string ErrorFileName)
        {
            // RowCount counts Error elements added so far, not staging rows; it supplies each
            // ErrorNo (1, 2, 3, ...) and decides at the end whether to save.
            int RowCount = 0;

            // The appSettings values are joined by plain concatenation, not Path.Combine, so each
            // setting must already carry its own trailing separator for the paths to resolve.
            string ApplicationPath = System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"];

            string InstancePath = System.Configuration.ConfigurationManager.AppSettings["InstancePath"];
            string LinkBaseNameErr = ReturnCode;

            string FilePath;
            char DirectorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
            // Output folder for the error log, for example RepositoryPath "D:\Repo\" plus
            // InstancePath "Inst\" plus ReturnCode "RLC" gives "D:\Repo\Inst\RLC\" followed by the
            // platform separator.
            FilePath = ApplicationPath + InstancePath + LinkBaseNameErr + DirectorySeparatorChar;

            // The mapping file path uses a literal backslash before the file name, unlike the
            // output folder built above with DirectorySeparatorChar.
            string ValidationFile = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + ReturnCode + "\\" + "StagingValidation.xml";
            XDocument Valdoc = XDocument.Load(ValidationFile);
            // Materialised into a list because the mapping rows are walked again, by index, for
            // every matched A/B pair.
            List<XElement> rows = Valdoc.Descendants("Row").ToList();

            XDocument sheetdoc = XDocument.Load(StagingFilePath);
            // Both section filters are lazy and only run when the join below is enumerated inside
            // the try; every staging Row is expected to carry a PreLnkBaseId attribute, since its
            // Value is read without a check.
            var InputSectionA = sheetdoc.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == "3");
            var InputSectionB = sheetdoc.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == "4");

            // The log starts as an empty Document root with a UTF-8 standalone declaration; Error
            // children are appended in the order mismatches are found.
            XDocument xErrorLog = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Document"));

            try
            {
                // Inner join on the PAN attribute: a PAN present in only one section produces no
                // pair and is never checked. Duplicate PANs multiply, so two Section A rows and
                // three Section B rows with one PAN yield six pairs, each checked in full. Pairs
                // come out in Section A document order.
                var sectiondata =
                    from X in InputSectionA
                    join Y in InputSectionB
                        on (string)X.Attribute("PAN") equals (string)Y.Attribute("PAN")
                    select new { SectionA = X, SectionB = Y };

                // j indexes the mapping rows; it is declared outside the pair loop and reset for
                // each pair.
                int j = 0;
                foreach (var data in sectiondata)
                {
                    // Restart from the first mapping row so that every pair is checked against all
                    // mappings.
                    j = 0;
                    while (j < rows.Count)
                    {
                        // SecA names the attribute to read on the Section A row and SecB the one
                        // on the Section B row; a mapping row lacking either attribute throws
                        // here.
                        var sheet1ColName = rows[j].Attribute("SecA").Value.ToString();
                        var sheet2ColName = rows[j].Attribute("SecB").Value.ToString();

                        // Only mapping rows whose names pass one of the following tests are
                        // compared; others are skipped silently. The tests are independent ifs,
                        // not else-ifs. A mapping whose SecA passes one test and whose SecB passes
                        // another logs the same mismatch twice, under two ErrorNo values. This
                        // first test is an exact match on the upper-cased SecA name.
                        if (sheet1ColName.ToUpper() == "FUNDEDLIMITSANCTIONED")
                        {
                            // Values are compared as raw strings, so "100" against "100.00" or "
                            // 100" counts as a mismatch. A staging row lacking the named attribute
                            // throws and aborts the whole run.
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                // Incremented before use, so the first error gets ErrorNo 1.
                                RowCount = RowCount + 1;
                                // Each Error records the Section B value as reported and the
                                // Section A value as expected, so Section A is the reference side.
                                // ColumnName joins both attribute names with a pipe, for example
                                // "FundedLimitSanctioned|FundedLimitSanctioned". The description
                                // repeats the PAN taken from the Section A row.
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Exact, case-insensitive match on the SecA name; the comparison and error
                        // layout are the same as in the block above.
                        if (sheet1ColName.ToUpper() == "FUNDEDAMOUNTOUTSTANDING")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // This test looks at the SecB name rather than SecA, still as an exact
                        // upper-cased match.
                        if (sheet2ColName.ToUpper() == "AMOUNTELEGIBLEFUNDEDEXPOSURE")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Exact match only, so a SecA of "NonFundedCreditExposure" does not
                        // trigger this block; it upper-cases to "NONFUNDEDCREDITEXPOSURE", which
                        // is not equal to "FUNDEDCREDITEXPOSURE". It is caught by the
                        // NONFUNDEDCREDITEXPOSURE test further down.
                        if (sheet1ColName.ToUpper() == "FUNDEDCREDITEXPOSURE")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName == null ? "" : sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }

                        // Exact upper-cased match on the SecA name.
                        if (sheet1ColName.ToUpper() == "NONFUNDEDLIMITSANCTIONED")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }

                        // Exact upper-cased match on the SecA name.
                        if (sheet1ColName.ToUpper() == "NONFUNDEDAMOUNTOUTSTANDING")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }

                        // Two accepted spellings: an exact match on the upper-cased name, or a
                        // case-sensitive substring test on the name as written in the mapping
                        // file, so "amountElegibleForNettingFromNonFundedExposure" in lower camel
                        // case is not matched by the second part.
                        if (sheet1ColName.ToUpper() == "AMT_ELIGIBLE_NETNG_NONFUNDED" || sheet1ColName.Contains("AmountElegibleForNettingFromNonFundedExposure"))
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Exact upper-cased match on the SecA name.
                        if (sheet1ColName.ToUpper() == "NONFUNDEDCREDITEXPOSURE")
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // From here several tests use substring matching on the upper-cased name,
                        // so a SecB such as "TotalLimitBorrowerGroup" also qualifies.
                        if (sheet2ColName.ToUpper().Contains("TOTALLIMITBORROWER") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Substring test on the upper-cased SecB name.
                        if (sheet2ColName.ToUpper().Contains("TOTALAMOUNTOUTSTANDING") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Substring test on SecA. "TOTALCREDITEXPOSURE" does not contain
                        // "TOTALEXPOSURE", so a name passing this test does not also pass the
                        // TOTALEXPOSURE test below.
                        if (sheet1ColName.ToUpper().Contains("TOTALCREDITEXPOSURE") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        };

                        // Substring test on SecB. "TCEPER" does not contain "TEPER", so a name
                        // like "TCEPer" is logged here only and not again by the TEPER test below.
                        if (sheet2ColName.ToUpper().Contains("TCEPER") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Substring test on SecA; "TOTALINVESTMENTEXPOSURE" does not contain
                        // "TOTALEXPOSURE", so the next test does not fire for the same name.
                        if (sheet1ColName.ToUpper().Contains("TOTALINVESTMENTEXPOSURE") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Substring test on SecA, so "TotalExposureAmount" qualifies as well as
                        // "TotalExposure".
                        if (sheet1ColName.ToUpper().Contains("TOTALEXPOSURE") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Substring test on the upper-cased SecB name.
                        if (sheet2ColName.ToUpper().Contains("TEPER") == true)
                        {
                            if (data.SectionA.Attribute(sheet1ColName).Value != data.SectionB.Attribute(sheet2ColName).Value)
                            {
                                RowCount = RowCount + 1;
                                xErrorLog.Root.Add(
                                  new XElement("Error",
                                     new XAttribute("ErrorNo", RowCount.ToString()),
                                     new XAttribute("Sheet", "SectionB"),
                                     new XAttribute("ColumnName", data.SectionA.Attribute(sheet1ColName).Name?.ToString() + "|" + data.SectionB.Attribute(sheet2ColName).Name?.ToString()),
                                     new XAttribute("ReportedValue", data.SectionB.Attribute(sheet2ColName).Value),
                                     new XAttribute("ExpectedValue", data.SectionA.Attribute(sheet1ColName).Value),
                                     new XAttribute("Description", "Data Reported in Section B for Column " + sheet2ColName + " Does not Match with Section A column " + sheet1ColName + " for Common reported PanNo : " + data.SectionA.Attribute("PAN").Value)));
                            }
                        }
                        // Move to the next mapping row; the while loop ends once every mapping has
                        // been tried for the current pair.
                        j++;
                    };
                }
                // Error count Check
                if (RowCount > 0)
                {
                    // The log is saved only when at least one error exists; an existing file of
                    // the same name is overwritten.
                    xErrorLog.Save(FilePath + ErrorFileName);
                    return true;
                }
                else
                {
                    // No mismatches, or no PAN shared by both sections: nothing is written and the
                    // caller gets false.
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any failure from enumerating the staging rows, reading attributes or saving the
                // log reaches the caller, and no log file is produced for that run.
                throw ex;
            }
        }
    }
}
