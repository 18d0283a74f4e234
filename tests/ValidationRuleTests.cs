/*
 * Runs each rule method of ClsValidateStaging alone, through the RuleMethod delegate, which
 * matches the ref signature the driver calls them with. Apply wraps the given rows and
 * configuration in fresh in-memory documents, takes the form id from the first configuration row
 * and returns every element written, warnings included. Configuration rows start from Rule and are
 * varied with WithAttribute, which copies, so one base row serves several cases. Most tests pair a
 * failing row with a passing one, and Single then shows that the passing row wrote nothing.
 * AssertUnconvertible checks how rules wrap a value they cannot convert.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using CommonClass;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rule methods that FnValidateStagging calls, grouped by family: for each, a staging row
    /// that breaks the rule and the error it writes, and one that passes.
    /// </summary>
    public partial class ValidateStagingTests
    {
        /// <summary>
        /// Matching this signature lets a method group such as v.FnTotalValidate convert to the
        /// delegate. The count is the running error number that the method advances.
        /// </summary>
        private delegate void RuleMethod(ref XDocument staging, ref XDocument config, ref XDocument errors, ref int count, string errorFile, int formId);

        /// <summary>Runs one rule method for the form its configuration row names and returns what it wrote.</summary>
        /// <param name="config">One configuration row, or a Rules element holding several.</param>
        private static XElement[] Apply(Func<ClsValidateStaging, RuleMethod> rule, XElement config, params XElement[] rows)
        {
            // A Rules wrapper lets one call carry several configuration rows; any other element is
            // used as the only row.
            XElement[] rules = config.Name == "Rules" ? config.Elements().ToArray() : new[] { config };
            var staging = new XDocument(new XElement("Document", rows));
            var configuration = new XDocument(new XElement("Document", rules));
            var errors = new XDocument(new XElement("Document"));
            int count = 0;
            // The form id comes from the first row only, so rows wrapped together share the form
            // under test. The error file name is empty.
            rule(new ClsValidateStaging())(ref staging, ref configuration, ref errors, ref count, "", int.Parse(rules[0].Attribute("FormId").Value));
            // Elements is not filtered by name, so Warning elements are returned along with Error
            // ones.
            return errors.Root.Elements().ToArray();
        }

        /// <summary>Sheet, ColumnName, ReportedValue, ExpectedValue and Description of one error.</summary>
        private static void AssertWritten(XElement error, string sheet, string column, string reported, string expected, string description)
        {
            // The string cast gives null for a missing attribute instead of throwing, so an absent
            // attribute fails as a plain mismatch.
            Assert.Equal(new[] { sheet, column, reported, expected, description },
                new[] { "Sheet", "ColumnName", "ReportedValue", "ExpectedValue", "Description" }.Select(a => (string)error.Attribute(a)));
        }

        private static XElement Pan(string pan, params (string Name, string Value)[] columns)
        {
            // A section-3 row keyed by PAN, the shape the default Rule reads.
            return Row(3, new[] { ("PAN", pan) }.Concat(columns).ToArray());
        }

        /// <summary>The SystemException the rules throw for a value they cannot convert, naming sheet and field.</summary>
        private static void AssertUnconvertible(Func<ClsValidateStaging, RuleMethod> rule, XElement config, string field, params XElement[] rows)
        {
            SystemException thrown = Assert.Throws<SystemException>(() => Apply(rule, config, rows));
            // The message starts with the sheet name for the rule's SheetID, then the field,
            // separated by "|". For example, SheetID 15 gives Sec_1_Exp_LargeBorr. The
            // FormatException is kept as the inner exception.
            Assert.StartsWith("Sheet:-" + Enum.GetName(typeof(SheetNames), int.Parse(config.Attribute("SheetID").Value)) + "|" + field + "|", thrown.Message);
            Assert.IsType<FormatException>(thrown.InnerException);
        }

        /// <summary>The sheet names the rules write for the SheetIDs these tests use.</summary>
        private enum SheetNames { GeneralInformation = 1, SectionA = 3, RegulatoryCapital = 8, CRILC_GeneralInformation = 14, Sec_1_Exp_LargeBorr = 15, Sec_4_NonCo_op_Borr = 18 }

        [Fact]
        public void Totals()
        {
            // Details are summed from section 3 and compared with the same column on the section-9
            // total row.
            XElement rule = Rule(1, ("FieldName", "Amount"), ("TotalFieldName", "Amount"), ("TotalPID", "9"), ("Decimal", "2"), ("ErrorMsg", "Total"));
            XElement[] details = { Pan("P1", ("Amount", "10")), Pan("P2", ("Amount", "20.5")), Pan("P3", ("Amount", "5")), Pan("P4", ("Amount", "")) };

            // 10 + 20.5 + 5, with the blank skipped, is 35.5, so a total of 36 is reported with
            // 35.5 as the expected value.
            AssertWritten(Apply(v => v.FnTotalValidate, rule, details.Append(Row(9, ("Amount", "36"))).ToArray()).Single(),
                "Sec_1_Exp_LargeBorr", "Amount", "36", "35.5", "Total Value of :Amount Doesnot match with Summation of column total.");
            Assert.Empty(Apply(v => v.FnTotalValidate, rule, details.Append(Row(9, ("Amount", "35.5"))).ToArray()));
            AssertUnconvertible(v => v.FnTotalValidate, rule, "Amount", details.Append(Row(9, ("Amount", "n/a"))).ToArray());
            // The copy pointed at section 7, which has no rows, adds no error, so only one error
            // is written.
            Assert.Single(Apply(v => v.FnTotalValidate, new XElement("Rules", rule, rule.WithAttribute("FieldPID", "7")), details.Append(Row(9, ("Amount", "36"))).ToArray()));
        }

        [Fact]
        public void Mandatory()
        {
            XElement rule = Rule(2, ("FieldName", "BorrowerName|AmounttechnicallyprudentiallyWrittenOff"), ("ErrorMsg", "Required"));

            // P1's blank name and blank written-off amount give two errors. P2, whose written-off
            // date is filled, gets none for its blank amount.
            XElement[] errors = Apply(v => v.FnMandatoryValidate, rule,
                Pan("P1", ("BorrowerName", " "), ("AmounttechnicallyprudentiallyWrittenOff", ""), ("DateWhenPrudentiallyTechnicallyWrittenOff", "")),
                Pan("P2", ("BorrowerName", "Steel Ltd"), ("AmounttechnicallyprudentiallyWrittenOff", ""), ("DateWhenPrudentiallyTechnicallyWrittenOff", "31-01-2026")));

            Assert.Equal(2, errors.Length);
            AssertWritten(errors[0], "Sec_1_Exp_LargeBorr", "BorrowerName", "", "", "Required: Field:-BorrowerName,PAN:P1");
            Assert.Equal("Required: Field:-AmounttechnicallyprudentiallyWrittenOff,PAN:P1", errors[1].Attribute("Description").Value);
        }

        [Fact]
        public void Regulatory()
        {
            // For TierI, RestrictValue 1 lets a negative value pass while zero fails. The
            // description is fixed text for the field rather than ErrorMsg.
            XElement tier1 = Rule(3, ("FormId", "1009"), ("FieldPID", "8"), ("SheetID", "8"), ("FieldName", "TierI"), ("ErrorMsg", "Regulatory"), ("CompareValue", "0"), ("CompareType", "GT"), ("RestrictValue", "1"));
            AssertWritten(Apply(v => v.FnRegulatoryValidate, tier1, Row(8, ("TierI", "0"))).Single(), "RegulatoryCapital", "TierI", "0", "",
                "Regulatory Capital (Tier-I and Tier-II Capital) of previous March can be negative but not zero  AND is Mandatory");
            Assert.Empty(Apply(v => v.FnRegulatoryValidate, tier1, Row(8, ("TierI", "-5"))));

            // With RestrictValue 0 for Infusion, -1 fails and 0 passes, so zero counts as valid
            // here.
            XElement infusion = Rule(3, ("FieldPID", "8"), ("SheetID", "8"), ("FieldName", "Infusion"), ("ErrorMsg", "Regulatory"), ("CompareValue", "0"), ("CompareType", "GT"), ("RestrictValue", "0"));
            AssertWritten(Apply(v => v.FnRegulatoryValidate, infusion, Row(8, ("Infusion", "-1"))).Single(), "RegulatoryCapital", "Infusion", "-1", "",
                "Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0");
            Assert.Empty(Apply(v => v.FnRegulatoryValidate, infusion, Row(8, ("Infusion", "0"))));
            AssertUnconvertible(v => v.FnRegulatoryValidate, infusion, "Infusion", Row(8, ("Infusion", "none")));
        }

        [Fact]
        public void TEAndTCE()
        {
            // The expected ratio is the row's Exposure divided by the sum of the SumField columns
            // on section 8.
            XElement rule = Rule(4, ("FieldName", "Ratio"), ("SumField", "TierI|TierII"), ("SumFieldPID", "8"), ("CalField", "Exposure"), ("ErrorMsg", "Ratio"));
            XElement capital = Row(8, ("TierI", "150"), ("TierII", "50"));

            // 150 + 50 gives 200 of capital. P1's 50 / 200 = 0.25 differs from the reported 0.4,
            // while P2's 100 / 200 = 0.5 matches.
            AssertWritten(Apply(v => v.FnTEAndTCEValidate, rule, capital, Pan("P1", ("Ratio", "0.4"), ("Exposure", "50")), Pan("P2", ("Ratio", "0.5"), ("Exposure", "100"))).Single(),
                "Sec_1_Exp_LargeBorr", "Ratio", "0.4", "0.25", "Ratio: Field:-Ratio,PAN:P1");
            // Zero capital gives an expected value of 0 instead of an exception, and the mismatch
            // is still reported.
            AssertWritten(Apply(v => v.FnTEAndTCEValidate, rule, Row(8, ("TierI", "0"), ("TierII", "0")), Pan("P1", ("Ratio", "0.4"), ("Exposure", "50"))).Single(),
                "Sec_1_Exp_LargeBorr", "Ratio", "0.4", "0", "Ratio: Field:-Ratio,PAN:P1");
            // Under form 1009 a correct ratio writes nothing.
            Assert.Empty(Apply(v => v.FnTEAndTCEValidate, rule.WithAttribute("FormId", "1009"), capital, Pan("P1", ("Ratio", "0.25"), ("Exposure", "50"))));
            AssertUnconvertible(v => v.FnTEAndTCEValidate, rule, "Ratio", Row(8, ("TierI", ""), ("TierII", "50")), Pan("P1", ("Ratio", "0"), ("Exposure", "0")));

            // A row without SheetID or the sum attributes fails with a NullReferenceException,
            // wrapped the same way but with an empty sheet name.
            SystemException thrown = Assert.Throws<SystemException>(() => Apply(v => v.FnTEAndTCEValidate, new XElement("Row", new XAttribute("FormId", "1039"), new XAttribute("ValType", "4"), new XAttribute("FieldName", "Ratio"))));
            Assert.StartsWith("Sheet:-|Ratio|", thrown.Message);
            Assert.IsType<NullReferenceException>(thrown.InnerException);
        }

        [Fact]
        public void AdditionsAndSubtractions()
        {
            // ValType 5 with "+" requires Total to equal Funded + NonFunded: P1's 10 against 4 + 5
            // = 9 fails, and P2's 9 passes. ExpectedValue holds the formula text, not the sum.
            XElement two = Rule(5, ("FieldName", "Total"), ("OtherField", "Funded|NonFunded"), ("OtherFieldPID", "3"), ("CalculationType", "+"), ("ErrorMsg", "Sum"));
            AssertWritten(Apply(v => v.FnAdditionAndSub, two, Pan("P1", ("Total", "10"), ("Funded", "4"), ("NonFunded", "5")), Pan("P2", ("Total", "9"), ("Funded", "4"), ("NonFunded", "5"))).Single(),
                "Sec_1_Exp_LargeBorr", "Total", "10", "Funded+NonFunded", "Sum: Field:-Total,PAN:P1");
            AssertUnconvertible(v => v.FnAdditionAndSub, two, "Total", Pan("P1", ("Total", "x"), ("Funded", "4"), ("NonFunded", "5")));

            // P1's total of 5 falls below 1 + 2 + 3 = 6 and is reported with an empty
            // ExpectedValue. P2, with C blank and a total of 7, is not reported.
            XElement three = Rule(555, ("FieldName", "Total"), ("OtherField", "A|B|C"), ("OtherFieldPID", "3"), ("CalculationType", "+"), ("ErrorMsg", "At least"));
            AssertWritten(Apply(v => v.FnAdditionAndSubFor3, three, Pan("P1", ("Total", "5"), ("A", "1"), ("B", "2"), ("C", "3")), Pan("P2", ("Total", "7"), ("A", "1"), ("B", "2"), ("C", ""))).Single(),
                "Sec_1_Exp_LargeBorr", "Total", "5", "", "At least: Field:-Total,PAN:P1");
        }

        [Fact]
        public void Comparisons()
        {
            // With OtherField set, Outstanding is checked only where Limit is greater than 0. P1
            // with Limit 5 fails with Outstanding 0, and P2 with Limit 0 is skipped. An empty
            // ErrorMsg leads to a generated description.
            XElement gated = Rule(6, ("FieldName", "Outstanding"), ("OtherField", "Limit"), ("OtherFieldPID", "3"), ("CompareType", "GT"), ("CompareValue", "0"), ("ErrorMsg", ""));
            AssertWritten(Apply(v => v.FnCompareFields, gated, Pan("P1", ("Outstanding", "0"), ("Limit", "5")), Pan("P2", ("Outstanding", "0"), ("Limit", "0"))).Single(),
                "Sec_1_Exp_LargeBorr", "Outstanding", "0", "Greater Then:- 0", "If Limit Greater Than: 0 Then Outstanding Should Be Greater Than: 0 Field:Outstanding,PAN:P1");

            // An OtherField of " na ", spaces included, drops the condition and the description's
            // If clause: -1 is reported and 0 is not.
            XElement plain = gated.WithAttribute("OtherField", " na ");
            AssertWritten(Apply(v => v.FnCompareFields, plain, Pan("P1", ("Outstanding", "-1")), Pan("P2", ("Outstanding", "0"))).Single(),
                "Sec_1_Exp_LargeBorr", "Outstanding", "-1", "Greater Then:- 0", "Outstanding Should Be Greater Than: 0 Field:Outstanding,PAN:P1");
        }
    }

    public partial class ValidateStagingTests
    {
        [Fact]
        public void MandatoryWithConditions()
        {
            // CompareValue lists, separated by "|", the classifications that make the field
            // mandatory. The SMA column adds a second condition.
            XElement rule = Rule(62, ("FieldName", "ResolutionPlanStatus"), ("CompareField", "AssetClassification"), ("CompareValue", "Standard|SUB"), ("Mandatory", "1"));
            (string, string)[] Columns(string sma) => new[] { ("AssetClassification", "Standard"), ("ResolutionPlanStatus", ""), ("SpecialMentionAccountsSMA", sma) };

            // SMA-1 triggers the error and NA does not.
            AssertWritten(Apply(v => v.FnMantatoryWithCondition, rule, Pan("P1", Columns("SMA-1")), Pan("P2", Columns("NA"))).Single(), "Sec_1_Exp_LargeBorr", "ResolutionPlanStatus", "", "",
                "ResolutionPlanStatus is Mandatory When 'AssetClassification' is Equal To 'Standard', and SpecialMentionAccountsSMA is 'SMA-1'  PAN:P1");
            // An upper-case FieldName and column with SMA-0 each still give one error, as does an
            // upper-case SMA column with SMA-2.
            Assert.Single(Apply(v => v.FnMantatoryWithCondition, rule.WithAttribute("FieldName", "RESOLUTIONPLANSTATUS"), Pan("P1", ("AssetClassification", "Standard"), ("RESOLUTIONPLANSTATUS", ""), ("SpecialMentionAccountsSMA", "SMA-0"))));
            Assert.Single(Apply(v => v.FnMantatoryWithCondition, rule, Pan("P1", ("AssetClassification", "Standard"), ("ResolutionPlanStatus", ""), ("SPECIALMENTIONACCOUNTSSMA", "SMA-2"))));
        }

        [Fact]
        public void EnableDisable()
        {
            // Mandatory 0 means the field must stay blank when the compared column matches: P1
            // (STD) with a date fails, and P2 (SUB) does not.
            XElement blocked = Rule(12, ("FieldName", "DateOfNPA"), ("CompareField", "AssetClassification"), ("CompareValue", "STD"), ("Mandatory", "0"));
            AssertWritten(Apply(v => v.FnEnableDisable, blocked, Pan("P1", ("AssetClassification", "STD"), ("DateOfNPA", "2026-01-31")), Pan("P2", ("AssetClassification", "SUB"), ("DateOfNPA", "2026-01-31"))).Single(),
                "Sec_1_Exp_LargeBorr", "DateOfNPA", "2026-01-31", "", "DateOfNPA Should Be Blocked When AssetClassification is Equal To 'STD',PAN:P1");

            // Mandatory 1 turns the rule round: when the class matches, the field must be filled.
            XElement required = blocked.WithAttribute("CompareValue", "SUB").WithAttribute("Mandatory", "1");
            AssertWritten(Apply(v => v.FnEnableDisable, required, Pan("P1", ("AssetClassification", "SUB"), ("DateOfNPA", "")), Pan("P2", ("AssetClassification", "SUB"), ("DateOfNPA", "2026-01-31"))).Single(),
                "Sec_1_Exp_LargeBorr", "DateOfNPA", "", "", "DateOfNPA Is Mandatory When AssetClassification is Equal To 'SUB',PAN:P1");

            // FnEnableDisableForDateSMA adds the SMA column: P1 with SMA-2 and no date is
            // reported, while P2 with NA is not.
            XElement sma = required.WithAttribute("ValType", "112").WithAttribute("FieldName", "DateOfSMA");
            AssertWritten(Apply(v => v.FnEnableDisableForDateSMA, sma, Pan("P1", ("AssetClassification", "SUB"), ("DateOfSMA", ""), ("SpecialMentionAccountsSMA", "SMA-2")), Pan("P2", ("AssetClassification", "SUB"), ("DateOfSMA", ""), ("SpecialMentionAccountsSMA", "NA"))).Single(),
                "Sec_1_Exp_LargeBorr", "DateOfSMA", "", "", "DateOfSMA Is Mandatory When AssetClassification is Equal To 'SUB',PAN:P1");
        }

        [Fact]
        public void MinCalculations()
        {
            // The minimum is taken over the OtherField1 difference and the OtherField2 difference:
            // min(1000 - 300, 900 - 100) = 700.
            XElement rule = Rule(7, ("FieldName", "Exposure"), ("OtherField1", "A|B"), ("OtherField2", "C|D"), ("Istotal", "0"));
            (string, string)[] Columns(string exposure) => new[] { ("Exposure", exposure), ("A", "1000"), ("B", "300"), ("C", "900"), ("D", "100") };

            // 650 is below 700 and is reported; 700 equals the minimum and passes.
            AssertWritten(Apply(v => v.FnCompareMINCalculation, rule, Pan("P1", Columns("650")), Pan("P2", Columns("700"))).Single(), "Sec_1_Exp_LargeBorr", "Exposure", "650",
                "Greater Than Or Equal To Minimum of(A MINUS B,C MINUS D)", "Exposure Should Greater Than Or Equal To Minimum of(A MINUS B,C MINUS D)PAN:P1");
            AssertUnconvertible(v => v.FnCompareMINCalculation, rule, "Exposure", Pan("P1", Columns("six")));
        }

        [Fact]
        public void CrilcComparisons()
        {
            // ValType 17 requires FieldName to be at most OtherFieldName: 12 against 10 fails, and
            // 10 against 10 passes.
            XElement rule = Rule(17, ("FieldName", "Outstanding"), ("OtherFieldName", "Limit"));
            AssertWritten(Apply(v => v.FnCompareTwoFieldsForCrilc, rule, Pan("P1", ("Outstanding", "12"), ("Limit", "10")), Pan("P2", ("Outstanding", "10"), ("Limit", "10"))).Single(),
                "Sec_1_Exp_LargeBorr", "Outstanding", "12", "Less Than or equal to :-Limit", "Outstanding Should be less than or equal to Limit :- PAN:P1");

            // With TypeVal PAN, a PAN of section 3 must not reappear in section 5, whose SheetID
            // 17 names Sec_3_CurrAcc. P1 is in both sections, while P2 is only in section 5.
            XElement repeated = Rule(21, ("TypeVal", "PAN"), ("FieldName", "PAN"), ("OtherFieldPID", "5"), ("OtherFieldName", "PAN"), ("SheetID", "17"));
            XElement[] rows = { Pan("P1", ("BorrowerName", "Steel Ltd")), Row(5, ("PAN", "P1"), ("BorrowerName", "Steel Limited")), Row(5, ("PAN", "P2"), ("BorrowerName", "Iron Ltd")) };
            AssertWritten(Apply(v => v.FnCompareTwoSheetvalueForCRILC, repeated, rows).Single(), "Sec_3_CurrAcc", "PAN", "P1", "", "If the PAN is reported in Sec 1 it should not be repeated in Sec_3_CurrAcc");

            // With TypeVal VAL, the named columns of rows sharing a PAN must match. ReportedValue
            // comes from section 5 and ExpectedValue from section 3.
            XElement same = repeated.WithAttribute("TypeVal", "VAL").WithAttribute("FieldName", "BorrowerName").WithAttribute("OtherFieldName", "BorrowerName");
            AssertWritten(Apply(v => v.FnCompareTwoSheetvalueForCRILC, same, rows).Single(), "Sec_3_CurrAcc", "BorrowerName|BorrowerName", "Steel Limited", "Steel Ltd",
                "Data Reported in Section 1 for Column BorrowerName Does not Match with Sec_3_CurrAcc Column BorrowerName for Common reported PanNo : P1");
            // Without the section-5 P1 row no PAN is shared, so nothing is compared.
            Assert.Empty(Apply(v => v.FnCompareTwoSheetvalueForCRILC, same, rows[0], rows[2]));

            XElement overseas = rule.WithAttribute("FieldName", "OfTEExposurethroughOverseasBranchesofIndianBanks");
            (string, string)[] Overseas(string regulation) => new[] { ("OfTEExposurethroughOverseasBranchesofIndianBanks", ""), ("Limit", "5"), ("NPADueToForeignCountryRegulation", regulation) };
            // The blank overseas exposure is reported only for P2, whose
            // NPADueToForeignCountryRegulation is "true".
            Assert.EndsWith("PAN:P2", Apply(v => v.FnCompareTwoFieldsForCrilc, overseas, Pan("P1", Overseas("false")), Pan("P2", Overseas("true"))).Single().Attribute("Description").Value);
        }

        [Fact]
        public void CrilcAdditions()
        {
            (string, string)[] Parts(string total, int count) => new[] { ("Total", total) }.Concat(Enumerable.Range(1, count).Select(i => ("F" + i, i.ToString()))).ToArray();

            // Parts fills F1 to Fn with 1 to n, so eight fields sum to 36 and six sum to 21. The
            // totals 35 and 20 are one short and are reported with the sum as expected value.
            XElement eight = Rule(15, ("FieldName", "Total"), ("AddFieldName", "F1|F2|F3|F4|F5|F6|F7|F8"));
            AssertWritten(Apply(v => v.FnAdditionCrilc, eight, Pan("P1", Parts("35", 8)), Pan("P2", Parts("36", 8))).Single(), "Sec_1_Exp_LargeBorr", "Total", "35", "36",
                "Value Of 'Total' Should Be Equal To Addition of(F1 + F2 + F3 + F4 + F5 + F6 + F7 + F8)");

            XElement six = Rule(16, ("FieldName", "Total"), ("AddFieldName", "F1|F2|F3|F4|F5|F6"));
            // The six-field method puts a space after the opening bracket of its description; the
            // eight-field one does not.
            AssertWritten(Apply(v => v.FnAdditionCrilc2, six, Pan("P1", Parts("20", 6)), Pan("P2", Parts("21", 6))).Single(), "Sec_1_Exp_LargeBorr", "Total", "20", "21",
                "Value Of 'Total' Should Be Equal To Addition of( F1 + F2 + F3 + F4 + F5 + F6)");
            AssertUnconvertible(v => v.FnAdditionCrilc2, six, "Total", Pan("P1", Parts("many", 6)));
        }

        [Fact]
        public void Decimals()
        {
            // DecimalCheck 2 allows at most two places in each listed column: 1.234 fails, while
            // 0.5, 1.23 and 7 pass.
            XElement rule = Rule(8, ("FieldName", "Amount|Rate"), ("DecimalCheck", "2"));

            AssertWritten(Apply(v => v.FnCheckDecimal, rule, Pan("P1", ("Amount", "1.234"), ("Rate", "0.5")), Pan("P2", ("Amount", "1.23"), ("Rate", "7"))).Single(),
                "Sec_1_Exp_LargeBorr", "Amount", "1.234", "", "Amount Should Have Maximum Upto 2 Decimal Places ,PAN:P1");
            // SheetID 19 quotes the field's own value instead of the PAN in the description, and
            // the blank Rate is not reported.
            Assert.Equal("Amount Should Have Maximum Upto 2 Decimal Places ,Amount:1.234",
                Apply(v => v.FnCheckDecimal, rule.WithAttribute("SheetID", "19"), Row(3, ("Amount", "1.234"), ("Rate", ""))).Single().Attribute("Description").Value);
        }

        [Fact]
        public void Masters()
        {
            // Each value must appear in the MasterField column of the master that Descd names.
            // "XYZ" is missing, "STD" is found and the blank P3 is skipped.
            XElement master = Rule(10, ("FieldName", "AssetClassification"), ("Descd", "AssetClassification"), ("MasterField", "Code"));
            AssertWritten(Apply(v => v.FnValidateMaster, master, Pan("P1", ("AssetClassification", "XYZ")), Pan("P2", ("AssetClassification", "STD")), Pan("P3", ("AssetClassification", ""))).Single(),
                "Sec_1_Exp_LargeBorr", "AssetClassification", "XYZ", "", "AssetClassification Doesnt Match with Master.,PAN:P1");

            // ValType 11 looks up the master Name for the code in CompareFieldName and compares it
            // with FieldName. STD's name is "Standard", so "Std" fails.
            XElement name = Rule(11, ("FieldName", "AssetName"), ("CompareFieldName", "AssetClassification"), ("DescdMaster", "AssetClassification"), ("MasterField", "Name"), ("MasterFieldCompare", "Code"));
            AssertWritten(Apply(v => v.FnValidateCompare, name, Pan("P1", ("AssetClassification", "STD"), ("AssetName", "Std")), Pan("P2", ("AssetClassification", "LOS"), ("AssetName", "Loss"))).Single(),
                "Sec_1_Exp_LargeBorr", "AssetName", "Std", "Standard", "AssetName Doesnot Match With The Corresponding AssetClassification From Masters.,PAN:P1");
        }

        [Fact]
        public void Groups()
        {
            XElement rule = Rule(11, ("FieldName", "GroupName"), ("CompareFieldName", "GroupCode"), ("DescdMaster", "GroupMaster"), ("MasterField", "Name"), ("MasterFieldCompare", "Code"), ("PrimaryField", "GroupCode"));

            // PrimaryField decides which column keys the description, here GroupCode. The expected
            // value is the master name for G001.
            AssertWritten(Apply(v => v.FnValidateGroup, rule, Row(3, ("GroupCode", "G001"), ("GroupName", "Iron Group")), Row(3, ("GroupCode", "G002"), ("GroupName", "Textile Group"))).Single(),
                "Sec_1_Exp_LargeBorr", "GroupName", "Iron Group", "Steel Group", "GroupName Doesnot Match With The Corresponding GroupCode From Masters.,GroupCode:G001");
            Assert.Equal("GroupName Doesnot Match With The Corresponding GroupCode From Masters.,PAN:P1",
                Apply(v => v.FnValidateGroup, rule.WithAttribute("PrimaryField", "PAN"), Pan("P1", ("GroupCode", "G001"), ("GroupName", "Iron Group"))).Single().Attribute("Description").Value);
        }

        [Fact]
        public void Uniqueness()
        {
            XElement rule = Rule(28, ("FieldName", "LEI"));

            // Two L1 values give one error, and the two blank values are not treated as
            // duplicates.
            AssertWritten(Apply(v => v.FnCheckUnique, rule, Pan("P1", ("LEI", "L1")), Pan("P2", ("LEI", "L1")), Pan("P3", ("LEI", "L2")), Pan("P4", ("LEI", "")), Pan("P5", ("LEI", ""))).Single(),
                "Sec_1_Exp_LargeBorr", "LEI", "L1", "", "LEI should be Unique,LEI:L1");
        }

        [Fact]
        public void Negatives()
        {
            XElement rule = Rule(30, ("FieldName", "Amount|Other"), ("IsTotal", "0"));

            // -5 is below zero and reported; 0, 3 and the blank Other pass.
            AssertWritten(Apply(v => v.FnCheckNegative, rule, Pan("P1", ("Amount", "-5"), ("Other", "")), Pan("P2", ("Amount", "0"), ("Other", "3"))).Single(),
                "Sec_1_Exp_LargeBorr", "Amount", "-5", "", "Amount Should Be 0 or Greater Than 0., PAN:P1");
        }

        [Fact]
        public void DuplicatePansForTheSameCustomer()
        {
            XElement rule = Rule(64, ("FieldName1", "PAN"), ("FieldName2", "CustomerId"));

            // The PAN and customer pair P1/C1 occurs three times but gives one error, unlike
            // FnDuplicatePan, which reports every repeat. P1/C2 is unique.
            AssertWritten(Apply(v => v.FnDuplicatePanRDB, rule, Pan("P1", ("CustomerId", "C1")), Pan("P1", ("CustomerId", "C1")), Pan("P1", ("CustomerId", "C1")), Pan("P1", ("CustomerId", "C2"))).Single(),
                "Sec_1_Exp_LargeBorr", "CustomerId", "C1", "", "CustomerId should be Unique for same PAN , PAN: P1");
        }

        [Fact]
        public void Lengths()
        {
            XElement amount = Rule(18, ("FieldName", "Amount"), ("CompareLength", "99999.99"));
            // CompareLength acts as a pattern. 123456.1 has six digits before the point against
            // five and fails, and -1.5 fails as negative. 12345.67 and 123 fit.
            XElement[] errors = Apply(v => v.FnLengthForCrilc, amount, Pan("P1", ("Amount", "123456.1")), Pan("P2", ("Amount", "-1.5")), Pan("P3", ("Amount", "12345.67")), Pan("P4", ("Amount", "123")));
            Assert.Equal(new[] { "123456.1", "-1.5" }, errors.Select(e => e.Attribute("ReportedValue").Value));
            AssertWritten(errors[0], "Sec_1_Exp_LargeBorr", "Amount", "123456.1", "", "Amount Value should be non-negative and of size (99999.99),PAN:P1");
            AssertUnconvertible(v => v.FnLengthForCrilc, amount, "Amount", Pan("P1", ("Amount", "ab.c")));

            XElement pan = Rule(18, ("FormId", "1021"), ("SheetID", "23"), ("FieldName", "PAN"), ("CompareLength", "ABCDE1234F"));
            // The BEF check compares the length with the ten-character sample, so "ABC" fails and
            // a ten-character PAN passes.
            AssertWritten(Apply(v => v.FnLengthBEF, pan, Pan("ABC"), Pan("ABCDE1234F")).Single(), "RBI137BEFReport", "PAN", "ABC", "", "PAN Value should be of size (ABCDE1234F),PAN:ABC");

            XElement din = Rule(50, ("FieldPID", "6"), ("SheetID", "18"), ("FieldName", "DIN"), ("CompareLength", "12345678"));
            // "01234567" passes, so DIN length is counted on the text, leading zero included.
            // "123" is too short, and the blank is skipped.
            AssertWritten(Apply(v => v.FnLengthForCrilcDirectors, din, Row(6, ("PAN", "P1"), ("DIN", "123")), Row(6, ("PAN", "P2"), ("DIN", "01234567")), Row(6, ("PAN", "P3"), ("DIN", ""))).Single(),
                "Sec_4_NonCo_op_Borr", "DIN", "123", "", "DIN Value should be non-negative and of size (12345678),PAN:P1");
        }

        [Fact]
        public void DateFormats()
        {
            XElement rule = Rule(19, ("FieldName", "DateOfNPA"));
            XElement[] rows = { Pan("P1", ("DateOfNPA", "31-03-2026")), Pan("P2", ("DateOfNPA", "20260331")), Pan("P3", ("DateOfNPA", "2026-03-31")), Pan("P4", ("DateOfNPA", "")), Pan("P5", ("DateOfNPA", "2026-03")) };

            XElement[] errors = Apply(v => v.FnDateFormatForCrilc, rule, rows);
            // Errors are not in row order: P1 comes first, then P5, then P2. The ISO date passes
            // and the blank is skipped.
            Assert.Equal(new[] { "31-03-2026", "2026-03", "20260331" }, errors.Select(e => e.Attribute("ReportedValue").Value));
            AssertWritten(errors[0], "Sec_1_Exp_LargeBorr", "DateOfNPA", "31-03-2026", "", "DateOfNPA Should be in the format (yyyy-mm-dd),PAN:P1");

            // The BEF variant also rejects a future date, an unpadded month and the impossible
            // 2026-02-30. The future date comes last, with its own description.
            errors = Apply(v => v.FnDateFormatForBEF, rule, rows.Concat(new[] { Pan("P6", ("DateOfNPA", "2999-01-01")), Pan("P7", ("DateOfNPA", "2026-3-31")), Pan("P8", ("DateOfNPA", "2026-02-30")) }).ToArray());
            Assert.Equal(new[] { "31-03-2026", "2026-03", "2026-3-31", "2026-02-30", "20260331", "2999-01-01" }, errors.Select(e => e.Attribute("ReportedValue").Value));
            Assert.Equal("DateOfNPA Should not be greater then todays date,PAN:P6", errors[5].Attribute("Description").Value);
        }

        [Fact]
        public void DateComparisons()
        {
            XElement reportingDate = Row(1, ("Code", "ReportingDate"), ("Value", "2026-03-31"));
            // SysDate 1 compares with the system date, and SysDate 0 compares with the
            // ReportingDate value on the Code row of section 1.
            XElement system = Rule(26, ("FieldName", "DateOfNPA"), ("SysDate", "1"));
            AssertWritten(Apply(v => v.FnCompareDateWithSysForCrilc, system, reportingDate, Pan("P1", ("DateOfNPA", "2999-01-01")), Pan("P2", ("DateOfNPA", "2026-04-15"))).Single(),
                "Sec_1_Exp_LargeBorr", "DateOfNPA", "2999-01-01", "", "DateOfNPAshould not be greater than system date, PAN:P1");
            // 2026-04-15 is after the reporting date 2026-03-31 and fails, while the equal date
            // passes.
            Assert.Equal("DateOfNPAshould not be greater than Report ended date, PAN:P2",
                Apply(v => v.FnCompareDateWithSysForCrilc, system.WithAttribute("SysDate", "0"), reportingDate, Pan("P2", ("DateOfNPA", "2026-04-15")), Pan("P3", ("DateOfNPA", "2026-03-31"))).Single().Attribute("Description").Value);
            XElement[] undated = { Pan("P1", ("DateOfNPA", "2999-01-01")), Pan("P2", ("DateOfNPA", "2026-01-01")), Pan("P3", ("DateOfNPA", "03-2026")), Pan("P4", ("DateOfNPA", "2026-02-30")) };
            foreach (string form in new[] { "1039", "1009" })
            {
                // Without a ReportingDate row, both forms report only the far-future date;
                // "03-2026" and "2026-02-30" are not reported.
                Assert.Equal("2999-01-01", Apply(v => v.FnCompareDateWithSysForCrilc, system.WithAttribute("SysDate", "0").WithAttribute("FormId", form), undated).Single().Attribute("ReportedValue").Value);
            }

            XElement nclt = Rule(60, ("CompareType", "Date"), ("FieldName", "DateOfFilingWithNCLT"));
            XElement[] errors = Apply(v => v.FnDateLessThan, nclt, reportingDate,
                Pan("P1", ("DateOfFilingWithNCLT", "2026-03-01"), ("DateOfAddmissionInNCLT", "2026-02-01")),
                Pan("P2", ("DateOfFilingWithNCLT", "1899-12-31"), ("DateOfAddmissionInNCLT", "")),
                Pan("P3", ("DateOfFilingWithNCLT", "2026-04-30"), ("DateOfAddmissionInNCLT", "")),
                Pan("P4", ("DateOfFilingWithNCLT", "2026-01-01"), ("DateOfAddmissionInNCLT", "2026-02-01")));
            // P1 files after its admission date. The description begins with a no-break space.
            AssertWritten(errors[0], "Sec_1_Exp_LargeBorr", "DateOfFilingWithNCLT", "2026-03-01", "", "\u00A0'Date of filing with NCLT' should not be Greater than 'Date of admission in NCLT' ,PAN:P1");
            // P2 falls before 1900 and P3 falls after the reporting date. P4, filed before
            // admission, passes.
            Assert.Equal(new[] { "Date should not be less than 01-01-1900. PAN:P2", "'DateOfFilingWithNCLT' should not greater than 'Report for the period ended' ,PAN:P3" },
                errors.Skip(1).Select(e => e.Attribute("Description").Value));
            AssertUnconvertible(v => v.FnDateLessThan, nclt, "DateOfFilingWithNCLT", reportingDate, Pan("P1", ("DateOfFilingWithNCLT", "someday"), ("DateOfAddmissionInNCLT", "")));
        }

        [Fact]
        public void RegularExpressions()
        {
            XElement rule = Rule(55, ("FieldName", "LEI"), ("RegExp", "^[0-9A-Z]{20}$"));

            // The pattern needs twenty upper-case letters or digits: the hyphenated value fails,
            // and the whitespace-only one is skipped.
            AssertWritten(Apply(v => v.FnMatchRegExpForCrilc, rule, Pan("P1", ("LEI", "335800-ABC")), Pan("P2", ("LEI", "335800ABCDEF12345678")), Pan("P3", ("LEI", " "))).Single(),
                "Sec_1_Exp_LargeBorr", "LEI", "335800-ABC", "", "LEI Invalid Format, PAN:P1");
        }

        [Fact]
        public void SectionFourAndDirectors()
        {
            XElement din = Rule(27, ("FieldPID", "6"), ("SheetID", "18"), ("FieldName", "DIN"));
            // DIN is required per PAN. P1 has one filled row beside its blank one and passes; P2
            // has only a blank one.
            AssertWritten(Apply(v => v.FnValidateSec4, din, Row(6, ("PAN", "P1"), ("DIN", "")), Row(6, ("PAN", "P1"), ("DIN", "D1")), Row(6, ("PAN", "P2"), ("DIN", ""))).Single(),
                "Sec_4_NonCo_op_Borr", "DIN", "", "", "DIN should be mandatory,PAN:P2");

            XElement directors = Rule(35, ("FieldName", "PAN"), ("OtherFieldPID", "6"), ("OtherFieldName", "PAN"), ("DepField", "DIN"), ("SheetID", "18"));
            // The cross-check runs both ways and then on pairs, in this order: director P9 has no
            // section-3 row, borrower P5 has no director, and P1-D1 appears twice.
            XElement[] errors = Apply(v => v.FnValidateSec4ForDirectors, directors, Pan("P1"), Pan("P5"), Row(6, ("PAN", "P1"), ("DIN", "D1")), Row(6, ("PAN", "P9"), ("DIN", "D2")), Row(6, ("PAN", "P1"), ("DIN", "D1")));
            Assert.Equal(3, errors.Length);
            AssertWritten(errors[0], "Sec_4_NonCo_op_Borr", "PAN", "P9", "", "PAN Is Missing For The PAN,PAN:P9");
            AssertWritten(errors[1], "Sec_4_NonCo_op_Borr", "PAN", "P5", "", "PANIs Missing For The PAN , PAN:-P5");
            AssertWritten(errors[2], "Sec_4_NonCo_op_Borr", "PAN", "P1-D1", "", "Combination of PAN,DIN should be Unique,Pan:-P1-DIN-D1");

            XElement interdependent = Rule(31, ("FieldPID", "6"), ("SheetID", "18"), ("FieldName", "DIN|StatusOfDirector"));
            // The same method also runs ValType 31 rows, so a DIN without StatusOfDirector fails.
            // Pointing the ValType 35 row at the empty section 9 keeps the cross-check from adding
            // errors.
            AssertWritten(Apply(v => v.FnValidateSec4ForDirectors, new XElement("Rules", directors.WithAttribute("OtherFieldPID", "9"), interdependent),
                    Row(6, ("PAN", "P1"), ("DIN", "D1"), ("StatusOfDirector", "")), Row(6, ("PAN", "P2"), ("DIN", "D2"), ("StatusOfDirector", "Active"))).Single(),
                "Sec_4_NonCo_op_Borr", "DIN|StatusOfDirector", "D1", "", "DIN And StatusOfDirector Are Interdependent. , PAN:-P1");
        }

        [Fact]
        public void AuthorisedSignatoryAndAuditedUnaudited()
        {
            // Each general row picks a Code and a check by TypeVal: MAN is mandatory, dat is the
            // yyyy-mm-dd format, and MAST is a master named by Desc.
            XElement General(string code, string typeVal, string desc) => Rule(20, ("FieldPID", "2"), ("SheetID", "22"), ("Code", code), ("TypeVal", typeVal), ("Desc", desc));
            XElement signatory = new XElement("Rules", General("2001", "MAN", "NameOfSignatory"), General("2002", "dat", "DateOfSigning"), General("2003", "MAST", "AssetClassification"));
            XElement Signed(string code, string description, string value) => Row(2, ("Code", code), ("CodeDescription", description), ("Value", value));

            // Errors take the row's CodeDescription as ColumnName and SignatoryInfo, SheetID 22,
            // as the sheet.
            XElement[] errors = Apply(v => v.FnAuthorisedSignatoryGE, signatory, Signed("2001", "Name of Signatory", " "), Signed("2002", "Date of Signing", "15-04-2026"), Signed("2003", "Asset Class", "XYZ"));
            Assert.Equal(3, errors.Length);
            AssertWritten(errors[0], "SignatoryInfo", "Name of Signatory", " ", "", "Name of Signatory Is Mandatory.");
            AssertWritten(errors[1], "SignatoryInfo", "Date of Signing", "15-04-2026", "", "Date of SigningShould be in the format (yyyy-mm-dd).");
            AssertWritten(errors[2], "SignatoryInfo", "Asset Class", "XYZ", "", "Asset Class Doesnt Match with Master.,");
            Assert.Empty(Apply(v => v.FnAuthorisedSignatoryGE, signatory, Signed("2001", "Name of Signatory", "A. Sharma"), Signed("2002", "Date of Signing", "2026-04-15"), Signed("2003", "Asset Class", "STD")));
            // Every row with a code is checked, so two badly formatted dates give two errors.
            Assert.Equal(new[] { "2026", "2026-04" }, Apply(v => v.FnAuthorisedSignatoryGE, signatory, Signed("2001", "Name of Signatory", "A. Sharma"),
                Signed("2002", "Date of Signing", "2026"), Signed("2002", "Date of Signing", "2026-04"), Signed("2003", "Asset Class", "STD")).Select(e => e.Attribute("ReportedValue").Value));

            // Code 1005 holds the report status and 1006 holds the date of audit.
            XElement audit = new XElement("Rules", Rule(20, ("FieldPID", "1"), ("SheetID", "14"), ("Code", "1005")), Rule(20, ("FieldPID", "1"), ("SheetID", "14"), ("Code", "1006")));
            // Audited needs a date and Un-Audited must have none; Audited with a date passes.
            AssertWritten(Apply(v => v.FnGEAuditedUnaudited, audit, Audit(1005, "Audited", "")).Single(), "CRILC_GeneralInformation", "Date of Audit", "", "", "Date of Audit Is Mandatory.");
            AssertWritten(Apply(v => v.FnGEAuditedUnaudited, audit, Audit(1005, "Un-Audited", "2026-04-15")).Single(), "CRILC_GeneralInformation", "Date of Audit", "2026-04-15", "",
                "When Report status is Un-Audited Date of Audit Must not be reported.");
            Assert.Empty(Apply(v => v.FnGEAuditedUnaudited, audit, Audit(1005, "Audited", "2026-04-15")));
        }

        [Fact]
        public void Top1000Borrowers()
        {
            XElement rule = Rule(65, ("FieldName", "BorrowerName"), ("Descd", "Top1000Borrower"), ("MasterField", "BorrowerName"));

            // The name must equal the master BorrowerName for the row's PAN, and the master value
            // is reported as the expected value.
            AssertWritten(Apply(v => v.FnValidateTop1000Borrower, rule, Pan("AAACS1234K", ("BorrowerName", "Steel Ltd")), Pan("AABCT5678L", ("BorrowerName", "Textile Mills Ltd"))).Single(),
                "Sec_1_Exp_LargeBorr", "BorrowerName", "Steel Ltd", "Steel Works Ltd", "BorrowerName Doesnt Match with Top 1000 Borrower Master.,PAN:AAACS1234K");
            Assert.Empty(Apply(v => v.FnValidateTop1000Borrower, rule, Pan("AAACS1234K", ("BorrowerName", "Steel Works Ltd"))));
        }

        [Fact]
        public void Warnings()
        {
            XElement single = Rule(9, ("FieldName", "Exposure"), ("OtherField", "Limit"), ("CompareValue", "2"));
            // ValType 9 warns when FieldName exceeds CompareValue times OtherField: 801 > 2 × 400
            // warns, and 800 does not. Warnings carry an empty ColumnName.
            XElement warning = Apply(v => v.FnWarnings, single, Pan("P1", ("Exposure", "801"), ("Limit", "400")), Pan("P2", ("Exposure", "800"), ("Limit", "400"))).Single();
            Assert.Equal("Warning", warning.Name.LocalName);
            AssertWritten(warning, "Sec_1_Exp_LargeBorr", "", "801", "", "Exposure IS 2 TIMES GREATER THAN Limit");

            XElement largest = single.WithAttribute("OtherField", "A|B").WithAttribute("CompareValue", "3");
            // With several other fields the largest is used: 3 × max(100, 250) = 750, so 751 warns
            // and 750 does not.
            AssertWritten(Apply(v => v.FnWarnings, largest, Pan("P1", ("Exposure", "751"), ("A", "100"), ("B", "250")), Pan("P2", ("Exposure", "750"), ("A", "100"), ("B", "250"))).Single(),
                "Sec_1_Exp_LargeBorr", "", "751", "", "Exposure IS 3TIMES GREATER THAN  MAX OF (A,B).");

            XElement share = Rule(58, ("CompareType", "Number"), ("FieldName", "TEasPerofCapitalFunds"));
            // The Number check scales the fraction to a percentage, so 0.25 is reported as 25
            // against the limit of 20. 0.1 gives 10 and passes.
            AssertWritten(Apply(v => v.FnWarningsForGreaterOrLessThan, share, Pan("P1", ("TEasPerofCapitalFunds", "0.25")), Pan("P2", ("TEasPerofCapitalFunds", "0.1"))).Single(),
                "Sec_1_Exp_LargeBorr", "TEasPerofCapitalFunds", "25", "", "TE as % of Capital Funds should be less than 20. PAN:P1");
            XElement date = Rule(58, ("CompareType", "Date"), ("FieldName", "DateOfNPA"));
            // The Date check warns for dates before 2000-01-01.
            AssertWritten(Apply(v => v.FnWarningsForGreaterOrLessThan, date, Pan("P1", ("DateOfNPA", "1999-12-31")), Pan("P2", ("DateOfNPA", "2000-01-02"))).Single(),
                "Sec_1_Exp_LargeBorr", "DateOfNPA", "1999-12-31", "", "Date should not be less than 01-01-2000. PAN:P1");
            AssertUnconvertible(v => v.FnWarningsForGreaterOrLessThan, share, "TEasPerofCapitalFunds", Pan("P1", ("TEasPerofCapitalFunds", "high")));
        }
    }

    internal static class RuleExtensions
    {
        /// <summary>A copy of the configuration row with one attribute set.</summary>
        public static XElement WithAttribute(this XElement rule, string name, string value)
        {
            // The XElement constructor copies the whole element, so the base row stays unchanged
            // and calls can chain. SetAttributeValue adds a missing attribute or replaces an
            // existing one.
            var copy = new XElement(rule);
            copy.SetAttributeValue(name, value);
            return copy;
        }
    }
}
