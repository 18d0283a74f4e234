/*
 * Checks staged report rows against three kinds of rules from the validation config: a minimum of
 * two differences (ValType 7), a cap on decimal places (ValType 8), and, as warnings, ratio limits
 * (ValType 9) plus record-count floors for form 1009. Each method picks the config rows whose
 * ValType and FormId match, selects the staging rows whose PreLnkBaseId equals the rule's
 * FieldPID, and appends one element per failing row to the root of xmlRecordError. The first two
 * methods add Error elements and advance the caller's iErrCount. FnWarnings adds Warning elements
 * to that same document but numbers them with its own iWrnCount, so errors and warnings are
 * numbered independently. Sheet names come from SheetDetail through the rule's numeric SheetID.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Oracle.ManagedDataAccess.Client;


namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies ValType 7 rules for FormId. Each staging row under FieldPID must have FieldName
        /// at least the minimum of two configured differences. Every failing row adds one Error
        /// element.
        /// </summary>
        public void FnCompareMINCalculation(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // These locals sit outside the try so the catch can still read them; they hold
            // whatever the last rule read, even if it failed partway through.
            string FieldName = "";
            string FieldPID = "";
            string Field1OrOtherField1 = "";
            string Field2OrOtherField2 = "";
            string PrimaryField = "";
            string Istotal = "";
            // Starts as null. Convert.ToInt32 turns a null string into 0, so the catch still
            // builds a message if the failure comes before any rule is read.
            string SheetID = null;
            // Both arrays are replaced on every rule by the Split calls below; the one-element
            // initial values are never used in a comparison.
            string[] Field1 = { "" };
            string[] Field2 = { "" };

            // This query is deferred. A config Row missing ValType or FormId throws inside the try
            // block once the foreach starts, not here.
            IEnumerable<XElement> nodeValConfig = from el in ObjXDocValConfig.Descendants("Row")
                                                  where el.Attribute("ValType").Value == "7" && el.Attribute("FormId").Value == FormId.ToString()
                                                  select el;

            // Each rule rescans every staging Row. Every Row must carry PreLnkBaseId, or the
            // filter throws.
            IEnumerable<XElement> nodeStaging = from el in ObjXDocStagging.Descendants("Row")
                                                select el;

            // One try covers the whole rule loop, so an exception stops all later ValType 7 rules.
            // Errors already added by earlier rules stay in xmlRecordError.
            try
            {
                // Rules run in config document order, and ErrorNo values follow that order, then
                // the staging row order within each rule.
                foreach (XElement el1 in nodeValConfig)
                {
                    // Every attribute read here is required; a missing one throws a
                    // NullReferenceException, which the catch below wraps.
                    FieldName = el1.Attribute("FieldName").Value;
                    FieldPID = el1.Attribute("FieldPID").Value;
                    // OtherField1 and OtherField2 hold staging column names joined by '|', such as
                    // "A|B" for the two-name form or "A|B|C" for the three-name form.
                    Field1OrOtherField1 = el1.Attribute("OtherField1").Value;
                    Field2OrOtherField2 = el1.Attribute("OtherField2").Value;
                    PrimaryField = el1.Attribute("PrimaryField").Value;
                    // Compared as text below, so only the exact string "0" selects the two-name
                    // formula; "00" or " 0" take the three-name one.
                    Istotal = el1.Attribute("Istotal").Value;
                    SheetID = el1.Attribute("SheetID").Value;

                    // A name with no '|' yields a one-element array. Index 1 then fails, and the
                    // catch below wraps that.
                    Field1 = Field1OrOtherField1.Split('|');
                    // Both arrays follow the same Istotal form. In the three-name branch each
                    // needs at least three entries, or index 2 throws.
                    Field2 = Field2OrOtherField2.Split('|');
                    // "0" selects the two-name form and every other value the three-name form.
                    if (Istotal == "0")
                    {

                        // With Istotal "0", a row fails when FieldName is below min(Field1[0] -
                        // Field1[1], Field2[0] - Field2[1]). Empty attributes count as 0. Example:
                        // 1000 - 300 = 700 and 900 - 100 = 800, so the minimum is 700; 650 is
                        // flagged and 700 passes.
                        var v1 = (from rec in nodeStaging
                                  where rec.Attribute("PreLnkBaseId").Value == FieldPID
                                  select rec
                                           into x
                                           where (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? x.Attribute(FieldName).Value : "0"))
                                                < Math.Min((Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field1[0]).Value) ? x.Attribute(Field1[0]).Value : "0") - Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field1[1]).Value) ? x.Attribute(Field1[1]).Value : "0")),
                                                    (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field2[0]).Value) ? x.Attribute(Field2[0]).Value : "0") - Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field2[1]).Value) ? x.Attribute(Field2[1]).Value : "0")))
                                           select new
                                           {
                                               // PrimaryField is read only for flagged rows, but
                                               // each of them must have it.
                                               PanNo = x.Attribute(PrimaryField).Value,
                                               ReportedValue = x.Attribute(FieldName).Value
                                           }).ToArray();

                        // ToArray evaluates every row before any error is appended. A bad number
                        // or a missing attribute on any matching row throws before this rule adds
                        // anything.
                        if (v1.Count() > 0)
                        {
                            // One Error per flagged row. Rows come out in staging document order,
                            // because the query keeps that order.
                            foreach (var i in v1)
                            {
                                // iErrCount is passed by ref, so ErrorNo keeps counting across
                                // every check that shares it.
                                iErrCount = iErrCount + 1;
                                // The ExpectedValue text names the columns in the formula rather
                                // than the computed minimum, so the reader sees which columns set
                                // the bound, not its number.
                                xmlRecordError.Root.Add(
                                    new XElement("Error",
                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                    new XAttribute("ColumnName", FieldName),
                                    new XAttribute("ReportedValue", i.ReportedValue),
                                    new XAttribute("ExpectedValue", "Greater Than Or Equal To Minimum of(" + Field1[0] + " MINUS " + Field1[1] + "," + Field2[0] + " MINUS " + Field2[1] + ")"),
                                    new XAttribute("Description", FieldName + " Should Greater Than Or Equal To Minimum of(" + Field1[0] + " MINUS " + Field1[1] + "," + Field2[0] + " MINUS " + Field2[1] + ")" + PrimaryField + ":" + i.PanNo))
                                    );
                            }
                        }
                    }
                    else
                    {
                        // Any Istotal other than "0" needs three names in each of OtherField1 and
                        // OtherField2, and subtracts the sum of the second and third from the
                        // first. Example: 1000 - (200 + 100) = 700 and 900 - (50 + 50) = 800, so
                        // the minimum is 700.
                        var v1 = (from rec in nodeStaging
                                  where rec.Attribute("PreLnkBaseId").Value == FieldPID
                                  select rec
                                           into x
                                           where (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? x.Attribute(FieldName).Value : "0"))
                                                < Math.Min((Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field1[0]).Value) ? x.Attribute(Field1[0]).Value : "0") - (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field1[1]).Value) ? x.Attribute(Field1[1]).Value : "0") + Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field1[2]).Value) ? x.Attribute(Field1[2]).Value : "0"))),
                                                    (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field2[0]).Value) ? x.Attribute(Field2[0]).Value : "0") - (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field2[1]).Value) ? x.Attribute(Field2[1]).Value : "0") + Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field2[2]).Value) ? x.Attribute(Field2[2]).Value : "0"))))


                                           select new
                                           {
                                               // The row key comes from the rule's PrimaryField
                                               // attribute, and every flagged row must carry it, or
                                               // the projection throws before any error of this
                                               // rule is added.
                                               PanNo = x.Attribute(PrimaryField).Value,
                                               ReportedValue = x.Attribute(FieldName).Value
                                           }).ToArray();

                        // An empty array adds nothing, and the counter stays unchanged for this
                        // rule.
                        if (v1.Count() > 0)
                        {
                            foreach (var i in v1)
                            {
                                // Shares the caller's counter with every other Error-producing
                                // check, so numbering goes on from earlier checks.
                                iErrCount = iErrCount + 1;
                                // In this form ExpectedValue stays empty, and the formula, with
                                // its three-name groups, appears only in Description.
                                xmlRecordError.Root.Add(
                                     new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", i.ReportedValue),
                                     new XAttribute("ExpectedValue", ""),
                                     new XAttribute("Description", FieldName + " Should Greater Than Or Equal To Minimum of((" + Field1[0] + " - ( " + Field1[1] + "+" + Field1[2] + ")) , (" + Field2[0] + " - ( " + Field2[1] + "+" + Field2[2] + ")) )" + PrimaryField + ":" + i.PanNo))
                                    );
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // SheetID and FieldName still hold the rule being processed, so the message names
                // the sheet and column that failed. The original exception is kept as inner.
                string str = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName + "|" + ex.ToString();
                // The message has the form "Sheet:-name|FieldName|full exception text". Callers
                // that catch this get both that text and the original exception as InnerException.
                throw new SystemException(str, ex);

            }
        }

        /// <summary>
        /// Applies ValType 8 rules for FormId. Each listed column may hold at most DecimalCheck
        /// digits after the decimal point. Every failing row adds one Error element.
        /// </summary>
        public void FnCheckDecimal(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Holds the whole '|' list, so the catch message names every column of the failing
            // rule, not just the one being checked.
            string FieldNameStr = "";
            string FieldPID = "";
            string PrimaryField = "";
            // Parsed with Convert.ToInt32 inside the query, and only for values that contain a
            // '.', so a non-integer DecimalCheck goes unnoticed until the first dotted value
            // appears.
            string DecimalCheck = "";
            string SheetID = null;

            // Replaced by the split column list of each rule.
            string[] FieldName = { "" };

            // Deferred like the ValType 7 query; each config Row must carry ValType and FormId, or
            // enumeration throws inside the try.
            IEnumerable<XElement> nodeValConfig = from el in ObjXDocValConfig.Descendants("Row")
                                                  where el.Attribute("ValType").Value == "8" && el.Attribute("FormId").Value == FormId.ToString()
                                                  select el;

            // Rescanned once per listed column of every rule; every staging Row must have
            // PreLnkBaseId.
            IEnumerable<XElement> nodeStaging = from el in ObjXDocStagging.Descendants("Row")
                                                select el;
            // As in the minimum check, one exception ends all remaining ValType 8 rules and
            // columns; errors already added stay.
            try
            {
                foreach (XElement el1 in nodeValConfig)
                {
                    FieldNameStr = el1.Attribute("FieldName").Value;
                    FieldPID = el1.Attribute("FieldPID").Value;
                    DecimalCheck = el1.Attribute("DecimalCheck").Value;
                    // Read before the split, so the catch can name the sheet even when a column
                    // fails.
                    SheetID = el1.Attribute("SheetID").Value;


                    // FieldName may list several columns separated by '|'. Each is checked on its
                    // own against the same DecimalCheck.
                    FieldName = FieldNameStr.Split('|');
                    // Errors come out grouped by column in list order, then by staging row.
                    foreach (string str in FieldName)
                    {
                        // For these sheets the rule's PrimaryField attribute is not read. The
                        // checked column itself is used, so the description repeats the column
                        // name and its own value.
                        string[] strThreeColumn = new string[] { "9", "10", "11", "12", "13", "19", "20", "21" };

                        // Enumerable.Contains compares the SheetID text ordinally, so only these
                        // exact strings match; "09" or " 9" fall through to the rule's
                        // PrimaryField.
                        if (strThreeColumn.Contains(SheetID))
                        {
                            PrimaryField = str;
                        }
                        else
                        {
                            // For other sheets the rule must carry PrimaryField; it is read again
                            // for each listed column.
                            PrimaryField = el1.Attribute("PrimaryField").Value;
                        }

                        // The check is purely on text: everything after the first '.' up to the
                        // next '.' is counted. Example: DecimalCheck 2 gives "12.345" flagged (3
                        // digits), "12.34" and "12.50" passing, and "12" skipped because it has no
                        // '.'. Trailing spaces count as digits, so "1.23 " has 3.
                        var v1 = (from rec in nodeStaging
                                  where rec.Attribute("PreLnkBaseId").Value == FieldPID
                                  select rec
                                           into x
                                           where x.Attribute(str).Value.ToString().Contains('.') && x.Attribute(str).Value.ToString().Split('.')[1].Length > Convert.ToInt32(DecimalCheck)
                                           select new
                                           {
                                               // On the listed sheets this is the same column as
                                               // ReportedValue, so the key repeats the checked
                                               // value.
                                               PanNo = x.Attribute(PrimaryField).Value,
                                               ReportedValue = x.Attribute(str).Value
                                           }).ToArray();



                        if (v1.Count() > 0)
                        {
                            // One Error per offending row of this column.
                            foreach (var i in v1)
                            {
                                // Same shared error counter as the other checks.
                                iErrCount = iErrCount + 1;
                                // ColumnName is the single column from the list, while Description
                                // repeats it with the allowed number of places.
                                xmlRecordError.Root.Add(
                                     new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                     new XAttribute("ColumnName", str),
                                     new XAttribute("ReportedValue", i.ReportedValue),
                                     new XAttribute("ExpectedValue", ""),
                                     new XAttribute("Description", str + " Should Have Maximum Upto " + DecimalCheck + " Decimal Places ," + PrimaryField + ":" + i.PanNo))
                                    );
                            }

                        }
                    }
                }
            }



            catch (Exception ex)
            {
                // FieldNameStr is the whole configured list, so the message shows every column of
                // the rule rather than just the one that failed.
                string str1 = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldNameStr + "|" + ex.ToString();
                throw new SystemException(str1, ex);

            }

        }

        /// <summary>
        /// Adds Warning elements to the same document as the errors, numbered by the separate
        /// iWrnCount. It gives form 1009 record-count warnings and applies ValType 9 ratio rules
        /// for FormId.
        /// </summary>
        public void FnWarnings(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iWrnCount, string ErrorFile, int FormId)
        {
            // Assigned per ValType 9 rule; the record-count warnings use fixed sheet numbers
            // instead.
            string SheetID;

            // Here the try also covers building the queries and the form 1009 block.
            try
            {
                // ValType 9 rules give warnings, not errors; they are filtered by FormId like the
                // other checks.
                IEnumerable<XElement> nodeValConfig = from el in ObjXDocValConfig.Descendants("Row")
                                                      where el.Attribute("ValType").Value == "9" && el.Attribute("FormId").Value == FormId.ToString()
                                                      select el;

                IEnumerable<XElement> nodeStaging = from el in ObjXDocStagging.Descendants("Row")
                                                    select el;

                // Form 1009 alone gets record-count warnings, counted over all staging rows
                // whatever the config says. Sheets 3 and 4 need 50 rows and sheets 5 to 7 need 20.
                // An empty sheet also warns. These come before rule warnings, so they take the
                // lowest numbers.
                if (FormId == 1009)
                {
                    // Each sheet's count rescans every staging row and compares PreLnkBaseId with
                    // the literal text "3". Example: 49 rows warn and 50 do not.
                    int cnt = nodeStaging.Where(x => x.Attribute("PreLnkBaseId").Value == "3").Count();
                    // The threshold is strict, so exactly 50 rows pass.
                    if (cnt < 50)
                    {
                        // iWrnCount is separate from iErrCount, and the number is written to a
                        // "No" attribute rather than "ErrorNo".
                        iWrnCount = iWrnCount + 1;
                        // A count warning concerns the whole sheet, so ColumnName, ReportedValue
                        // and ExpectedValue are empty.
                        xmlRecordError.Root.Add(
                                 new XElement("Warning",
                                 new XAttribute("No", iWrnCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(3))),
                                 new XAttribute("ColumnName", ""),
                                 new XAttribute("ReportedValue", ""),
                                 new XAttribute("ExpectedValue", ""),
                                 new XAttribute("Description", "Total Number of records are less than 50."))
                                 );
                    }
                    // Sheet 4 uses the same threshold of 50 as sheet 3.
                    cnt = nodeStaging.Where(x => x.Attribute("PreLnkBaseId").Value == "4").Count();
                    if (cnt < 50)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(
                                 new XElement("Warning",
                                 new XAttribute("No", iWrnCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(4))),
                                 new XAttribute("ColumnName", ""),
                                 new XAttribute("ReportedValue", ""),
                                 new XAttribute("ExpectedValue", ""),
                                 new XAttribute("Description", "Total Number of records are less than 50."))
                                 );
                    }
                    // Sheets 5 to 7 use the lower threshold; 19 rows warn and 20 do not.
                    cnt = nodeStaging.Where(x => x.Attribute("PreLnkBaseId").Value == "5").Count();
                    if (cnt < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(
                                 new XElement("Warning",
                                 new XAttribute("No", iWrnCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(5))),
                                 new XAttribute("ColumnName", ""),
                                 new XAttribute("ReportedValue", ""),
                                 new XAttribute("ExpectedValue", ""),
                                 new XAttribute("Description", "Total Number of records are less than 20."))
                                 );
                    }
                    // Same check as sheet 5, for sheet 6.
                    cnt = nodeStaging.Where(x => x.Attribute("PreLnkBaseId").Value == "6").Count();
                    if (cnt < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(
                                 new XElement("Warning",
                                 new XAttribute("No", iWrnCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(6))),
                                 new XAttribute("ColumnName", ""),
                                 new XAttribute("ReportedValue", ""),
                                 new XAttribute("ExpectedValue", ""),
                                 new XAttribute("Description", "Total Number of records are less than 20."))
                                 );
                    }
                    // Same check for sheet 7, the last count warning before the ValType 9 rules.
                    cnt = nodeStaging.Where(x => x.Attribute("PreLnkBaseId").Value == "7").Count();
                    if (cnt < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(
                                 new XElement("Warning",
                                 new XAttribute("No", iWrnCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(7))),
                                 new XAttribute("ColumnName", ""),
                                 new XAttribute("ReportedValue", ""),
                                 new XAttribute("ExpectedValue", ""),
                                 new XAttribute("Description", "Total Number of records are less than 20."))
                                 );
                    }
                }

                // Declared after the count block; all are reassigned for each ValType 9 rule.
                string FieldName = "";
                string FieldPID = "";
                string OtherField = "";
                string CompareValue = "";
                string PrimaryField = "";
                string[] Field = { "" };


                // With no ValType 9 rule for FormId, only the form 1009 count warnings, if any,
                // are added.
                foreach (XElement el1 in nodeValConfig)
                {
                    // Convert.ToDecimal parses with the current culture, so the decimal separator
                    // in staged values must match the machine's settings.
                    FieldName = el1.Attribute("FieldName").Value;
                    FieldPID = el1.Attribute("FieldPID").Value;
                    PrimaryField = el1.Attribute("PrimaryField").Value;
                    // Either one staging column name or several joined by '|'; the branch below
                    // depends on whether a '|' is present.
                    OtherField = el1.Attribute("OtherField").Value;
                    // CompareValue is parsed for each row inside the query, so a non-numeric value
                    // fails on the first row under FieldPID.
                    CompareValue = el1.Attribute("CompareValue").Value;
                    // Without a '|', Field holds the single name, and the else branch reads
                    // OtherField directly.
                    Field = OtherField.Split('|');
                    // Read last, so a missing SheetID throws only after the other attributes have
                    // been read.
                    SheetID = el1.Attribute("SheetID").Value;

                    // The test is on the raw config text, so a trailing '|' also takes this
                    // branch.
                    if (OtherField.Contains('|'))
                    {
                        // With two or more names, the limit is CompareValue times the larger of
                        // the first two, and any further names are ignored. Example: CompareValue
                        // 3 with 100 and 250 gives 750; 751 warns and 750 does not. If both are
                        // empty, any positive value warns.
                        var v1 = (from rec in nodeStaging
                                  where rec.Attribute("PreLnkBaseId").Value == FieldPID
                                  select rec
                                           into x
                                           where (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? x.Attribute(FieldName).Value : "0")) > (Convert.ToDecimal(CompareValue) * Math.Max(Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field[0]).Value) ? x.Attribute(Field[0]).Value : "0"), Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(Field[1]).Value) ? x.Attribute(Field[1]).Value : "0")))
                                           select new
                                           {
                                               // Each flagged row must still carry the rule's
                                               // PrimaryField, because it is read here; a missing
                                               // one throws before this rule adds any warning.
                                               PanNo = x.Attribute(PrimaryField).Value,
                                               ReportedValue = x.Attribute(FieldName).Value
                                           }).ToArray();

                        // Nothing is added when no row exceeds the limit.
                        if (v1.Count() > 0)
                        {
                            // One Warning per flagged row, in staging document order.
                            foreach (var i in v1)
                            {
                                // Only the warning counter moves; iErrCount is not touched by this
                                // method.
                                iWrnCount = iWrnCount + 1;
                                // ColumnName is empty and Description does not name the row, so
                                // warnings from one rule differ only in ReportedValue and No.
                                xmlRecordError.Root.Add(
                                  new XElement("Warning",
                                  new XAttribute("No", iWrnCount.ToString()),
                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                  new XAttribute("ColumnName", ""),
                                  new XAttribute("ReportedValue", i.ReportedValue),
                                  new XAttribute("ExpectedValue", ""),
                                  new XAttribute("Description", FieldName + " IS " + CompareValue + "TIMES GREATER THAN  MAX OF (" + Field[0] + "," + Field[1] + ")."))
                                 );
                            }

                        }
                    }
                    else
                    {
                        // With a single name, the warning fires when FieldName exceeds
                        // CompareValue times that field, empty counting as 0. Example:
                        // CompareValue 2 with 400 gives a limit of 800.
                        var v1 = (from rec in nodeStaging
                                  where rec.Attribute("PreLnkBaseId").Value == FieldPID
                                  select rec
                                           into x
                                           where (Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? x.Attribute(FieldName).Value : "0")) > (Convert.ToDecimal(CompareValue) * Convert.ToDecimal(!string.IsNullOrEmpty(x.Attribute(OtherField).Value) ? x.Attribute(OtherField).Value : "0"))
                                           select new
                                           {
                                               // Same key projection as the two-name branch.
                                               PanNo = x.Attribute(PrimaryField).Value,
                                               ReportedValue = x.Attribute(FieldName).Value
                                           }).ToArray();

                        // An empty result adds no warning for this rule.
                        if (v1.Count() > 0)
                        {
                            // Iterates the materialized array, so the query is not run again while
                            // warnings are added.
                            foreach (var i in v1)
                            {
                                // Continues the same sequence as the count warnings above.
                                iWrnCount = iWrnCount + 1;
                                // The description names FieldName, CompareValue and the single
                                // other column; as in the two-name branch, the row is not
                                // identified.
                                xmlRecordError.Root.Add(
                                  new XElement("Warning",
                                  new XAttribute("No", iWrnCount.ToString()),
                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                  new XAttribute("ColumnName", ""),
                                  new XAttribute("ReportedValue", i.ReportedValue),
                                  new XAttribute("ExpectedValue", ""),
                                  new XAttribute("Description", FieldName + " IS " + CompareValue + " TIMES GREATER THAN " + OtherField))
                                 );
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Goes back to the caller without wrapping; any count or ratio warnings already
                // added stay in xmlRecordError.
                throw ex;
            }
        }
    }
}
