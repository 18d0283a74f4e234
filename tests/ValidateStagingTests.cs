/*
 * Exercises ClsValidateStaging: the FnValidateStagging driver for several form ids, nil-reporting
 * detection, the section A/B comparison, reading a return's staging file, and three rule methods
 * called on their own. A staging file is a Document root of Row elements whose PreLnkBaseId picks
 * the section: 1 for coded general information, 3 for borrower rows, 4 for the second section.
 * Stage writes rows to Staging.xml, and Validate runs the driver against it, writing Errors.xml in
 * the same folder. Written then reads back the Error or Warning elements. The class is partial,
 * and the rule tests reuse Row, Audit and Rule.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommonClass;
using Xunit;

namespace Tests
{
    /// <summary>Validation of staging files through the driver and the methods a caller uses alone.</summary>
    public partial class ValidateStagingTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder. The trailing
        /// separator lets Stage, Validate and Written append file names directly.
        /// </summary>
        private readonly string folder = Repository.NewFolder() + Path.DirectorySeparatorChar;

        internal static XElement Row(int preLnkBaseId, params (string Name, string Value)[] columns)
        {
            return new XElement("Row", new XAttribute("PreLnkBaseId", preLnkBaseId), columns.Select(c => new XAttribute(c.Name, c.Value)));
        }

        private static XElement Borrower(string pan, string name, string asset)
        {
            // A section-3 row. "STD" passes the asset classification master check and "XYZ" fails
            // it.
            return Row(3, ("PAN", pan), ("BorrowerName", name), ("AssetClassification", asset));
        }

        private static XElement NilFlag(string value)
        {
            // With "true" the driver applies only the nil-reporting rules; with "false" it applies
            // the full rule set.
            return Row(1, ("Code", "WhetherNilReporting"), ("Value", value));
        }

        /// <summary>The report status and date of audit rows that forms 1039, 2039 and 2066 to 2068 check.</summary>
        private static XElement[] Audit(int statusCode, string status, string date)
        {
            // The date row takes the code after the status row, so 1005 gives Report Status and
            // 1006 gives Date of Audit.
            return new[]
            {
                Row(1, ("Code", statusCode.ToString()), ("CodeDescription", "Report Status"), ("Value", status)),
                Row(1, ("Code", (statusCode + 1).ToString()), ("CodeDescription", "Date of Audit"), ("Value", date)),
            };
        }

        private string Stage(params XElement[] rows)
        {
            // Every call overwrites the same file, so a later Stage within a test replaces the
            // earlier rows.
            string path = folder + "Staging.xml";
            new XDocument(new XElement("Document", rows)).Save(path);
            return path;
        }

        private int Validate(int formId, string stagingFile)
        {
            // The form id picks the rule set. Errors and warnings go to Errors.xml in the test
            // folder, and "31-03-2026" is passed as the reporting date argument.
            return new ClsValidateStaging().FnValidateStagging(formId, "Errors.xml", folder, "31-03-2026", stagingFile);
        }

        private XElement[] Written(string kind)
        {
            // Load throws when Errors.xml is absent, which is the case after a run that returns 0.
            return XDocument.Load(folder + "Errors.xml").Root.Elements(kind).ToArray();
        }

        [Fact]
        public void OtherFormsRunTheGeneralRulesAndReportErrorsWithWarnings()
        {
            // Form 1009 with the nil flag false: the blank name and the unknown class "XYZ" give
            // two errors, listed in row order. Warnings are written too, yet the status is 1, so
            // errors outrank warnings.
            int status = Validate(1009, Stage(NilFlag("false"), Borrower("ABCDE1234F", "", "STD"), Borrower("PQRST6789K", "Steel Ltd", "XYZ")));

            Assert.Equal(1, status);
            XElement[] errors = Written("Error");
            Assert.Equal(2, errors.Length);
            // The blank column is reported with an empty ReportedValue and a description ending in
            // the PAN of its row.
            Assert.Equal(new[] { "SectionA", "BorrowerName", "", "Borrower name is mandatory: Field:-BorrowerName,PAN:ABCDE1234F" },
                new[] { "Sheet", "ColumnName", "ReportedValue", "Description" }.Select(a => errors[0].Attribute(a).Value));
            Assert.Equal("XYZ", errors[1].Attribute("ReportedValue").Value);
            Assert.Equal("AssetClassification Doesnt Match with Master.,PAN:PQRST6789K", errors[1].Attribute("Description").Value);
            Assert.NotEmpty(Written("Warning"));
        }

        [Fact]
        public void WarningsAloneGiveTwoAndNothingFoundGivesZeroWithoutAFile()
        {
            // One clean borrower leaves only the record-count warning, so the status is 2 and the
            // file holds no Error element.
            Assert.Equal(2, Validate(1009, Stage(NilFlag("false"), Borrower("ABCDE1234F", "Steel Ltd", "STD"))));
            Assert.Empty(Written("Error"));
            Assert.Equal("Total Number of records are less than 50.", Written("Warning")[0].Attribute("Description").Value);

            // Deleting first makes the existence check below reflect only this run. Form 1010
            // reports nothing for these rows, returns 0 and writes no file.
            File.Delete(folder + "Errors.xml");
            Assert.Equal(0, Validate(1010, Stage(Borrower("ABCDE1234F", "", "XYZ"))));
            Assert.False(File.Exists(folder + "Errors.xml"));
        }

        [Fact]
        public void Form1021RunsTheMandatoryChecks()
        {
            // A whitespace-only name counts as blank for form 1021.
            Assert.Equal(1, Validate(1021, Stage(Borrower("ABCDE1234F", " ", "STD"))));
            Assert.Equal("RBI137BEFReport", Written("Error").Single().Attribute("Sheet").Value);
        }

        [Fact]
        public void Forms2066To2068CheckMastersButNotMandatoryFields()
        {
            // Both audit rows are valid and the blank name is not reported for form 2066, so only
            // the master check on "XYZ" fails.
            Assert.Equal(1, Validate(2066, Stage(Audit(1004, "Audited", "2026-04-15").Append(Borrower("ABCDE1234F", "", "XYZ")).ToArray())));
            XElement error = Written("Error").Single();
            Assert.Equal("AssetClassification", error.Attribute("ColumnName").Value);
            Assert.Equal("DefaultBorrowers", error.Attribute("Sheet").Value);
        }

        [Fact]
        public void Forms1039And2039RunTheCrilcChecks()
        {
            // The nine-character PAN "ABCDE1234" is the only value reported; the ten-character one
            // and both audit rows pass.
            Assert.Equal(1, Validate(1039, Stage(Audit(1005, "Audited", "2026-04-15").Concat(new[] { Borrower("ABCDE1234", "Steel Ltd", "STD"), Borrower("ABCDE1234F", "Iron Ltd", "STD") }).ToArray())));
            XElement error = Written("Error").Single();
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr", "PAN", "ABCDE1234" }, new[] { "Sheet", "ColumnName", "ReportedValue" }.Select(a => error.Attribute(a).Value));
        }

        [Fact]
        public void ANilReturnAppliesOnlyTheNilReportingRules()
        {
            // ExtractNilReportingValue reads the flag from the file for the given form. Under nil
            // reporting the blank name and "XYZ" are ignored, but warnings still make the status
            // 2.
            Assert.True(new ClsValidateStaging().ExtractNilReportingValue(Stage(NilFlag("true"), Borrower("ABCDE1234F", "", "XYZ")), 1009));
            Assert.Equal(2, Validate(1009, folder + "Staging.xml"));
            Assert.Empty(Written("Error"));

            // The nil-reporting rules still require the GeneralRemarks value.
            Assert.Equal(1, Validate(1009, Stage(NilFlag("true"), Row(1, ("Code", "GeneralRemarks"), ("Value", "")))));
            Assert.Equal("General information is mandatory: Field:-Value,Code:GeneralRemarks", Written("Error").Single().Attribute("Description").Value);
        }

        [Fact]
        public void SectionAAndBAreComparedForEachCommonPan()
        {
            // The RLC log is written under Repository.Root in Instance/RLC, not in the test
            // folder. The test therefore creates that folder and deletes any old log first.
            string logFolder = Path.Combine(Repository.Root, "Instance", "RLC");
            Directory.CreateDirectory(logFolder);
            string log = Path.Combine(logFolder, "RLC_Errors.xml");
            File.Delete(log);
            var validate = new ClsValidateStaging();

            string same = Stage(Row(3, ("PAN", "P1"), ("FundedLimitSanctioned", "100"), ("FundedAmountOutstanding", "90")),
                                Row(4, ("PAN", "P1"), ("FundedLimitSanctioned", "100"), ("FundedAmountOutstanding", "90")),
                                Row(4, ("PAN", "P2"), ("FundedLimitSanctioned", "5"), ("FundedAmountOutstanding", "5")));
            // P1 matches in both sections, and P2 appears only in section 4, so it has nothing to
            // be compared with. False means no difference was found, and no log is created.
            Assert.False(validate.FnValidateRLCSectionASectionB(same, "RLC", "RLC_Errors.xml"));
            Assert.False(File.Exists(log));

            string differs = Stage(Row(3, ("PAN", "P1"), ("FundedLimitSanctioned", "100"), ("FundedAmountOutstanding", "90")),
                                   Row(4, ("PAN", "P1"), ("FundedLimitSanctioned", "100.00"), ("FundedAmountOutstanding", "90")));
            // "100" and "100.00" are reported as different, so the values are compared as text.
            // The error joins both column names with "|", takes ReportedValue from section B and
            // takes ExpectedValue from section A.
            Assert.True(validate.FnValidateRLCSectionASectionB(differs, "RLC", "RLC_Errors.xml"));
            XElement error = XDocument.Load(log).Root.Elements("Error").Single();
            Assert.Equal(new[] { "SectionB", "FundedLimitSanctioned|FundedLimitSanctioned", "100.00", "100" },
                new[] { "Sheet", "ColumnName", "ReportedValue", "ExpectedValue" }.Select(a => error.Attribute(a).Value));
        }

        [Fact]
        public void FunPubSelectByPreLnkBaseIdForValidateReadsTheReturnsStagingFile()
        {
            Repository.Write(Path.Combine("XmlDataBase", "4711", "Staging.xml"), new XElement("Document", Borrower("P1", "A", "STD"), Row(4, ("PAN", "P2")), Borrower("P3", "B", "SUB")));
            var validate = new ClsValidateStaging();

            // Section-3 rows come back in document order, skipping the section-4 row. A return id
            // with no file gives null.
            Assert.Equal(new[] { "P1", "P3" }, validate.FunPubSelectByPreLnkBaseIdForValidate(4711, 3).Select(r => r.Attribute("PAN").Value));
            Assert.Null(validate.FunPubSelectByPreLnkBaseIdForValidate(4712, 3));
        }
    
        private static XElement[] RunRule(Action<ClsValidateStaging, XDocument, XDocument, XDocument> rule, XElement config, params XElement[] rows)
        {
            // Everything stays in memory, and only Error elements are returned, so warnings are
            // dropped.
            var errors = new XDocument(new XElement("Document"));
            rule(new ClsValidateStaging(), new XDocument(new XElement("Document", rows)), new XDocument(new XElement("Document", config)), errors);
            return errors.Root.Elements("Error").ToArray();
        }

        /// <summary>A configuration row for form 1039, Section 1 rows (PreLnkBaseId 3) keyed by PAN, unless the attributes say otherwise.</summary>
        private static XElement Rule(int valType, params (string Name, string Value)[] attributes)
        {
            // Defaults: form 1039, rows of section 3, SheetID 15 for the sheet name written in
            // errors, and PAN as the key quoted in descriptions. Attributes passed in replace
            // these defaults.
            var rule = new XElement("Row", new XAttribute("FormId", "1039"), new XAttribute("ValType", valType), new XAttribute("FieldPID", "3"),
                new XAttribute("SheetID", "15"), new XAttribute("PrimaryField", "PAN"));
            foreach (var attribute in attributes)
            {
                rule.SetAttributeValue(attribute.Name, attribute.Value);
            }
            return rule;
        }

        [Fact]
        public void FnMandatoryWithCodeAndValueReportsEachBlankColumn()
        {
            XElement config = Rule(2, ("FieldName", "BorrowerName|AssetClassification"), ("ErrorMsg", "Required"));
            // The counter starts at 4 and the errors are numbered 5 and 6. The method therefore
            // increments the shared count before writing each error, and numbering carries across
            // rules.
            Action<ClsValidateStaging, XDocument, XDocument, XDocument> rule = (v, s, c, e) => { int n = 4; v.FnMandatoryWithCodeAndValue(ref s, ref c, ref e, ref n, "", 1039); };

            // P1 has a whitespace-only name and an empty class, and both count as blank.
            XElement[] errors = RunRule(rule, config, Borrower("P1", " ", ""), Borrower("P2", "Steel Ltd", "STD"));

            Assert.Equal(new[] { "5", "6" }, errors.Select(e => e.Attribute("ErrorNo").Value));
            Assert.Equal("Required: Field:-BorrowerName,PAN:P1", errors[0].Attribute("Description").Value);
            Assert.Equal("AssetClassification", errors[1].Attribute("ColumnName").Value);
            Assert.Empty(RunRule(rule, config, Borrower("P2", "Steel Ltd", "STD")));
        }

        [Fact]
        public void FnDuplicatePanReportsEveryRepeatedPan()
        {
            XElement config = Rule(62, ("FieldName1", "PAN"), ("FieldName2", "BorrowerName"));
            Action<ClsValidateStaging, XDocument, XDocument, XDocument> rule = (v, s, c, e) => { int n = 0; v.FnDuplicatePan(ref s, ref c, ref e, ref n, "", 1039); };

            // P1 occurs three times and each repeat after the first is reported, giving two
            // errors. Differing borrower names do not matter.
            XElement[] errors = RunRule(rule, config, Borrower("P1", "A", "STD"), Borrower("P1", "B", "STD"), Borrower("P2", "C", "STD"), Borrower("P1", "D", "STD"));

            Assert.Equal(2, errors.Length);
            Assert.All(errors, e => Assert.Equal("P1", e.Attribute("ReportedValue").Value));
            Assert.Equal("Sec_1_Exp_LargeBorr", errors[0].Attribute("Sheet").Value);
            Assert.Empty(RunRule(rule, config, Borrower("P1", "A", "STD"), Borrower("P2", "A", "STD")));
        }

        [Fact]
        public void FnDuplicatePanWithSameDateReportsAPanRepeatedOnTheSameDate()
        {
            XElement config = Rule(62, ("FieldName1", "PAN"), ("FieldName2", "DateofDefault"));
            Action<ClsValidateStaging, XDocument, XDocument, XDocument> rule = (v, s, c, e) => { int n = 0; v.FnDuplicatePanWithSameDate(ref s, ref c, ref e, ref n, "", 1039); };

            // Only the third row repeats both the PAN and the date of the first; the second P1 row
            // has a different date.
            XElement[] errors = RunRule(rule, config,
                Row(3, ("PAN", "P1"), ("DateofDefault", "2026-01-31")),
                Row(3, ("PAN", "P1"), ("DateofDefault", "2026-02-28")),
                Row(3, ("PAN", "P1"), ("DateofDefault", "2026-01-31")));

            Assert.Equal("PAN should not be repeated with the same DateofDefault,PAN:P1", errors.Single().Attribute("Description").Value);
            // A date shared by different PANs is allowed.
            Assert.Empty(RunRule(rule, config, Row(3, ("PAN", "P1"), ("DateofDefault", "2026-01-31")), Row(3, ("PAN", "P2"), ("DateofDefault", "2026-01-31"))));
        }
}
}
