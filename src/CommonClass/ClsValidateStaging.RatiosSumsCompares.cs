/*
 * Applies three kinds of rule-driven checks to staged rows: ratio checks (ValType "4"), two-field
 * sum checks (ValType "5") and lower-bound comparisons (ValType "6"). Each method selects its
 * rules from the validation-config XML by ValType and FormId. It looks up staging rows by their
 * PreLnkBaseId attribute and appends an Error element to xmlRecordError for every row that fails.
 * The caller-owned iErrCount is shared by all three methods and goes up by one per appended error,
 * so ErrorNo values keep counting across rules and calls. Any exception raised while processing a
 * rule is rewrapped as a SystemException whose message names the sheet and the field of the most
 * recently read rule.
 */
using System;
using System.Data;
using System.Xml.Linq;
using System.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {


        /// <summary>
        /// Checks that a field equals another field divided by a denominator built from staging
        /// values. The denominator parts are named in the rule's SumField, a '|'-separated list,
        /// and are read from the first staging row whose PreLnkBaseId equals SumFieldPID. The
        /// checked rows are those whose PreLnkBaseId equals FieldPID. Only FormId 1009, 1039 and
        /// 2039 can produce errors; rules for any other FormId are read but flag nothing.
        /// </summary>
        public void FnTEAndTCEValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {

            string FieldName = "";
            string FieldPID = "";
            string SumField = "";
            string SumFieldPID = "";
            string CalField = "";
            string PrimaryField = "";
            string ErrorMsg = "";
            // Rules are matched by comparing strings, so the FormId attribute text must equal
            // FormId.ToString() exactly. Every config Row needs a ValType attribute, or reading
            // .Value throws.
            var ResultItems = (from DataRow in ObjXDocValConfig.Descendants("Row")
                               where DataRow.Attribute("ValType").Value == "4" && DataRow.Attribute("FormId").Value == FormId.ToString()
                               select DataRow);
            // This is a deferred query over all staging rows, so each later Where on it walks the
            // whole staging document again.
            var ResultStaggring = (from DataRow in ObjXDocStagging.Descendants("Row")
                                   select DataRow);
            string[] strTSValue = new string[] { "" };
            // If an exception occurs before the first rule is read, the catch block passes this
            // null to Convert.ToInt32, which yields 0.
            string SheetID = null;
            try
            {


                // Each rule is handled on its own. Errors appended for earlier rules stay in
                // xmlRecordError even if a later rule throws.
                foreach (XElement ValConfig in ResultItems)
                {

                    // All of these attributes must exist on every selected rule, even where a
                    // branch does not use them, because .Value is read without a check.
                    FieldName = Convert.ToString(ValConfig.Attribute("FieldName").Value);
                    FieldPID = Convert.ToString(ValConfig.Attribute("FieldPID").Value);
                    SumField = Convert.ToString(ValConfig.Attribute("SumField").Value);
                    SumFieldPID = Convert.ToString(ValConfig.Attribute("SumFieldPID").Value);
                    CalField = Convert.ToString(ValConfig.Attribute("CalField").Value);
                    PrimaryField = Convert.ToString(ValConfig.Attribute("PrimaryField").Value);
                    ErrorMsg = Convert.ToString(ValConfig.Attribute("ErrorMsg").Value);
                    SheetID = Convert.ToString(ValConfig.Attribute("SheetID").Value);
                    // SumField must hold at least two '|'-separated names, since strTSValue[0] and
                    // strTSValue[1] are both read below. Fewer names raise
                    // IndexOutOfRangeException, which the catch rewraps.
                    strTSValue = SumField.Split('|');
                    String strRegC = "";
                    String strCap = "";

                    // FirstOrDefault returns null when no row matches SumFieldPID or that row
                    // lacks the named attribute, and reading .Value on it then throws. The staging
                    // data must therefore contain that row with both attributes.
                    strRegC = ResultStaggring
                                 .Where(dr => dr.Attribute("PreLnkBaseId").Value == SumFieldPID).Attributes(strTSValue[0]).FirstOrDefault().Value;

                    strCap = ResultStaggring
                       .Where(dr => dr.Attribute("PreLnkBaseId").Value == SumFieldPID).Attributes(strTSValue[1]).FirstOrDefault().Value;

                    // Blank or whitespace-only values count as zero, so the decimal conversions
                    // below do not fail on them.
                    strRegC = strRegC.Trim() == "" ? "0" : strRegC;
                    strCap = strCap.Trim() == "" ? "0" : strCap;

                    // The FormId tests are separate ifs, not else-if; each is a literal form
                    // number that this rule type handles.
                    if (FormId == 1009)
                    {
                        // A zero denominator means the ratio cannot be computed, so every checked
                        // row must instead report exactly "0".
                        if (Convert.ToDecimal(strRegC) + Convert.ToDecimal(strCap) == 0)
                        {
                            // The test compares strings, so a reported "0.00" or a blank value is
                            // also flagged.
                            var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                           where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                           where DataRow.Attribute(FieldName).Value != "0"
                                           select new
                                           {
                                               PanNo1 = DataRow.Attribute(PrimaryField).Value,
                                               ReportedValue = DataRow.Attribute(FieldName).Value

                                           }).ToArray();
                            // ToArray above makes the query run only once, so this count and the
                            // loop below see the same matches.
                            if (ItemVar.Count() > 0)
                            {
                                foreach (var ReportedVar in ItemVar)
                                {
                                    // Each error takes the next number from the caller's running
                                    // count.
                                    iErrCount = iErrCount + 1;
                                    // The sheet name is taken from the SheetDetail enum using the
                                    // rule's numeric SheetID. ExpectedValue is fixed at "0" in
                                    // this zero-denominator case.
                                    xmlRecordError.Root.Add(
                                   new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                   new XAttribute("ColumnName", FieldName),
                                   new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                                   new XAttribute("ExpectedValue", "0"),
                                   new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo1)));
                                }
                            }
                        }
                        else
                        {
                            // Both sides are rounded to four decimals before they are compared,
                            // and a blank FieldName or CalField counts as 0. Example: strRegC 100
                            // and strCap 300 give 400; a CalField of 50 gives 0.125, so a reported
                            // 0.125 passes and 0.12 is flagged.
                            var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                           where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                           where Math.Round(Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(FieldName).Value) ? DataRow.Attribute(FieldName).Value : "0"), 4)
                                                    != Math.Round(Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(CalField).Value) ? DataRow.Attribute(CalField).Value : "0")
                                                                                            / ((Convert.ToDecimal(strRegC)) + (Convert.ToDecimal(strCap))), 4)
                                           select new
                                           {
                                               PanNo1 = DataRow.Attribute(PrimaryField).Value,
                                               ReportedValue = DataRow.Attribute(FieldName).Value

                                           }).ToArray();
                            if (ItemVar.Count() > 0)
                            {
                                foreach (var ReportedVar in ItemVar)
                                {
                                    iErrCount = iErrCount + 1;
                                    // In this branch ExpectedValue is an empty string instead of
                                    // the computed ratio.
                                    xmlRecordError.Root.Add(
                                   new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                   new XAttribute("ColumnName", FieldName),
                                   new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                                   new XAttribute("ExpectedValue", ""),
                                   new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo1)));
                                }

                            }
                        }
                    }

                    // For these forms the denominator may include extra parts taken from another
                    // staging row, and every listed SumField part is added, not just the first
                    // two.
                    if (FormId == 1039 || FormId == 2039)
                    {


                        decimal sRegCap = 0;
                        // OtherFieldPID is optional on the rule. A missing attribute becomes an
                        // empty string, and then the extra parts are skipped.
                        string OtherFieldPID = ValConfig.Attribute("OtherFieldPID") != null ? Convert.ToString(ValConfig.Attribute("OtherFieldPID").Value) : "";

                        if (OtherFieldPID != "")
                        {
                            // When OtherFieldPID is given, OtherFieldName must also be present.
                            // Its '|'-separated names are attributes of the first staging row with
                            // that PreLnkBaseId.
                            string[] strTSValueOther = ValConfig.Attribute("OtherFieldName").Value.Split('|');
                            foreach (string strField in strTSValueOther)
                            {
                                // These values are converted without the blank-to-zero
                                // substitution used for strRegC and strCap, so each must hold a
                                // decimal. A blank raises FormatException, which the catch
                                // rewraps.
                                sRegCap = Convert.ToDecimal(ResultStaggring
                                                                .Where(dr => dr.Attribute("PreLnkBaseId").Value == OtherFieldPID)
                                                                .Attributes(strField).FirstOrDefault().Value) + sRegCap;
                            }

                        }
                        // Example: SumField "A|B|C" with values 10, 20 and 20 on the SumFieldPID
                        // row, and no extra parts, gives sRegCap 50.
                        foreach (string strField in strTSValue)
                        {
                            sRegCap = Convert.ToDecimal(ResultStaggring
                                                              .Where(dr => dr.Attribute("PreLnkBaseId").Value == SumFieldPID)
                                                              .Attributes(strField).FirstOrDefault().Value) + sRegCap;

                        }
                        // A zero or negative total falls back to the same test as the zero case
                        // above: every checked row must report "0".
                        if (Convert.ToDecimal(sRegCap) <= 0)
                        {
                            var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                           where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                           where DataRow.Attribute(FieldName).Value != "0"
                                           select new
                                           {
                                               PanNo1 = DataRow.Attribute(PrimaryField).Value,
                                               ReportedValue = DataRow.Attribute(FieldName).Value

                                           }).ToArray();
                            if (ItemVar.Count() > 0)
                            {
                                foreach (var ReportedVar in ItemVar)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(
                                   new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                   new XAttribute("ColumnName", FieldName),
                                   new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                                   new XAttribute("ExpectedValue", "0"),
                                   new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo1)));
                                }
                            }
                        }
                        else
                        {
                            // CalField and sRegCap are each rounded to two decimals before the
                            // division, and the quotient is rounded to four. Example: CalField
                            // 12.3456 becomes 12.35; with sRegCap 50 the expected value is 0.247,
                            // so a reported 0.247 passes and 0.25 is flagged.
                            var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                           where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                           where Math.Round(Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(FieldName).Value) ? DataRow.Attribute(FieldName).Value : "0"), 4)
                                                    != Math.Round((Math.Round(Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(CalField).Value) ? DataRow.Attribute(CalField).Value : "0"), 2)
                                                    / Math.Round(sRegCap, 2)), 4)
                                           select new
                                           {
                                               PanNo1 = DataRow.Attribute(PrimaryField).Value,
                                               ReportedValue = DataRow.Attribute(FieldName).Value,
                                               ExpectedValue = Math.Round((Math.Round(Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(CalField).Value) ? DataRow.Attribute(CalField).Value : "0"), 2)
                                                    / Math.Round(sRegCap, 2)), 4)

                                           }).ToArray();
                            if (ItemVar.Count() > 0)
                            {
                                foreach (var ReportedVar in ItemVar)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(
                                   new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                   new XAttribute("ColumnName", FieldName),
                                   new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                                   new XAttribute("ExpectedValue", ReportedVar.ExpectedValue),
                                   new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo1)));
                                }

                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // SheetID must be numeric text for Convert.ToInt32. The message joins the sheet
                // name, the last-read FieldName and the full exception text with '|'.
                string sMessage = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))
                                    + "|" + FieldName + "|" + ex.ToString();
                // The original exception is kept as the inner exception, so callers see both the
                // rule context and the underlying cause.
                throw new SystemException(sMessage, ex);
            }
        }
        /// <summary>
        /// Checks that, on each staging row whose PreLnkBaseId equals FieldPID, the FieldName value
        /// equals the sum of the two fields named in the rule's OtherField, which is '|'-separated.
        /// The comparison is exact decimal equality with no rounding, and blanks count as 0.
        /// Example: with the two fields at 10 and 5, a FieldName of 15 passes and 14 is flagged.
        /// </summary>
        public void FnAdditionAndSub(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {

            string FieldName = "";
            string FieldPID = "";
            string OtherField = "";
            string OtherFieldPID = "";
            string CalculationType = "";
            string PrimaryField = "";
            string ErrorMsg = "";
            // Only ValType "5" rules for the given FormId are selected.
            var ResultItems = (from DataRow in ObjXDocValConfig.Descendants("Row")
                               where DataRow.Attribute("ValType").Value == "5" && DataRow.Attribute("FormId").Value == FormId.ToString()
                               select DataRow);
            var ResultStaggring = (from DataRow in ObjXDocStagging.Descendants("Row")
                                   select DataRow);
            string[] Field = new string[] { "" };
            string SheetID = null;
            try
            {


                foreach (XElement ValConfig in ResultItems)
                {

                    FieldName = Convert.ToString(ValConfig.Attribute("FieldName").Value);
                    FieldPID = Convert.ToString(ValConfig.Attribute("FieldPID").Value);
                    OtherField = Convert.ToString(ValConfig.Attribute("OtherField").Value);
                    OtherFieldPID = Convert.ToString(ValConfig.Attribute("OtherFieldPID").Value);
                    CalculationType = Convert.ToString(ValConfig.Attribute("CalculationType").Value);
                    PrimaryField = Convert.ToString(ValConfig.Attribute("PrimaryField").Value);
                    ErrorMsg = Convert.ToString(ValConfig.Attribute("ErrorMsg").Value);
                    SheetID = Convert.ToString(ValConfig.Attribute("SheetID").Value);

                    // Only the first two names are used. OtherField must contain at least two, or
                    // reading Field[1] throws as soon as any row is checked.
                    Field = OtherField.Split('|');

                    // Every row with this PreLnkBaseId must carry FieldName, both summed fields
                    // and PrimaryField, because a missing attribute makes .Value throw.
                    var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                   where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                   where Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(FieldName).Value) ? DataRow.Attribute(FieldName).Value : "0")
                                                               != Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(Field[0]).Value) ? DataRow.Attribute(Field[0]).Value : "0")
                                                               + Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(Field[1]).Value) ? DataRow.Attribute(Field[1]).Value : "0")
                                   select new
                                   {
                                       PanNo = DataRow.Attribute(PrimaryField).Value,
                                       ReportedValue = DataRow.Attribute(FieldName).Value,

                                   }).ToArray();
                    // ToArray lets the count and the loop share one evaluation of the query.
                    if (ItemVar.Count() > 0)
                    {
                        foreach (var ReportedVar in ItemVar)
                        {
                            iErrCount = iErrCount + 1;
                            // ExpectedValue holds the two field names joined by "+", not the
                            // computed sum.
                            xmlRecordError.Root.Add(
                           new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                           new XAttribute("ColumnName", FieldName),
                           new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                           new XAttribute("ExpectedValue", Field[0] + "+" + Field[1]),
                           new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo)));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // This is the same rewrap as in the ratio check: the sheet name, the field name
                // and the exception text joined by '|'.
                string sMessage = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))
                                    + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(sMessage, ex);
            }
        }
        /// <summary>
        /// Applies a lower-bound check against the rule's CompareValue to rows whose PreLnkBaseId
        /// equals FieldPID. When OtherField names a field, the check applies only when that field
        /// is above the bound. When OtherField is "NA", the check applies to FieldName alone.
        /// </summary>
        public void FnCompareFields(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {

            string FieldName = "";
            string FieldPID = "";
            string OtherField = "";
            string OtherFieldPID = "";
            string CompareType = "";
            string CompareValue = "";
            string PrimaryField = "";
            string ErrorMsg = "";
            string SheetID = null;
            // ValType "6" selects these rules. CompareValue must parse as a decimal, because it is
            // converted for every row that is checked.
            var ResultItems = (from DataRow in ObjXDocValConfig.Descendants("Row")
                               where DataRow.Attribute("ValType").Value == "6" && DataRow.Attribute("FormId").Value == FormId.ToString()
                               select DataRow);
            var ResultStaggring = (from DataRow in ObjXDocStagging.Descendants("Row")
                                   select DataRow);
            try
            {


                // As in the other checks, errors from rules already processed remain appended if a
                // later rule throws.
                foreach (XElement ValConfig in ResultItems)
                {

                    FieldName = Convert.ToString(ValConfig.Attribute("FieldName").Value);
                    FieldPID = Convert.ToString(ValConfig.Attribute("FieldPID").Value);
                    OtherField = Convert.ToString(ValConfig.Attribute("OtherField").Value);
                    OtherFieldPID = Convert.ToString(ValConfig.Attribute("OtherFieldPID").Value);
                    CompareType = Convert.ToString(ValConfig.Attribute("CompareType").Value);
                    CompareValue = Convert.ToString(ValConfig.Attribute("CompareValue").Value);
                    PrimaryField = Convert.ToString(ValConfig.Attribute("PrimaryField").Value);
                    ErrorMsg = Convert.ToString(ValConfig.Attribute("ErrorMsg").Value);
                    SheetID = Convert.ToString(ValConfig.Attribute("SheetID").Value);
                    // The "NA" test ignores letter case and surrounding spaces.
                    if (OtherField.Trim().ToUpper() != "NA")
                    {
                        // A row is flagged when OtherField exceeds CompareValue while FieldName is
                        // at most CompareValue, and blanks count as 0. Example: with CompareValue
                        // 0, OtherField 5 and FieldName 0 is flagged, FieldName 1 passes, and so
                        // does any row whose OtherField is 0 or less.
                        var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                       where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                       where Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(OtherField).Value) ? DataRow.Attribute(OtherField).Value : "0")
                                                                        > Convert.ToDecimal(CompareValue)
                                                                   && Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(FieldName).Value) ? DataRow.Attribute(FieldName).Value : "0")
                                                                        <= Convert.ToDecimal(CompareValue)
                                       select new
                                       {
                                           PanNo = DataRow.Attribute(PrimaryField).Value,
                                           ReportedValue = DataRow.Attribute(FieldName).Value,

                                       }).ToArray();
                        if (ItemVar.Count() > 0)
                        {
                            foreach (var ReportedVar in ItemVar)
                            {
                                iErrCount = iErrCount + 1;
                                // The description here is built from the rule's field names and
                                // CompareValue, not from the rule's ErrorMsg.
                                xmlRecordError.Root.Add(
                               new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                               new XAttribute("ColumnName", FieldName),
                               new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                               new XAttribute("ExpectedValue", "Greater Then:- " + CompareValue),
                               new XAttribute("Description", "If " + OtherField + " Greater Than: " + CompareValue + " Then " + FieldName + " Should Be Greater Than: " + CompareValue + " Field:" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo)));
                            }
                        }
                    }
                    else
                    {
                        // Only values strictly below CompareValue are flagged, so a value equal to
                        // it passes. Example: with CompareValue 10, a FieldName of 9.99 is flagged
                        // and 10 passes.
                        var ItemVar = (from DataRow in ObjXDocStagging.Descendants("Row")
                                       where DataRow.Attribute("PreLnkBaseId").Value == FieldPID
                                       where Convert.ToDecimal(!String.IsNullOrEmpty(DataRow.Attribute(FieldName).Value) ? DataRow.Attribute(FieldName).Value : "0") < Convert.ToDecimal(CompareValue)
                                       select new
                                       {
                                           PanNo = DataRow.Attribute(PrimaryField).Value,
                                           ReportedValue = DataRow.Attribute(FieldName).Value,

                                       }).ToArray();
                        if (ItemVar.Count() > 0)
                        {
                            foreach (var ReportedVar in ItemVar)
                            {
                                iErrCount = iErrCount + 1;
                                xmlRecordError.Root.Add(
                               new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                               new XAttribute("ColumnName", FieldName),
                               new XAttribute("ReportedValue", ReportedVar.ReportedValue),
                               new XAttribute("ExpectedValue", "Greater Then:- " + CompareValue),
                               new XAttribute("Description", FieldName + " Should Be Greater Than: " + CompareValue + " Field:" + FieldName + "," + PrimaryField + ":" + ReportedVar.PanNo)));
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The same sheet, field and exception text are joined with '|' as in the other two
                // checks.
                string sMessage = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))
                                       + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(sMessage, ex);
            }
        }

    }
}
