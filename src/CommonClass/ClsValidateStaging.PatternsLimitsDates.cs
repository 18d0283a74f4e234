/*
 * Runs three checks over staging XML, each driven by configuration, and appends numbered Error or
 * Warning elements to the root of xmlRecordError. Each method selects validation-config rows whose
 * ValType (55, 58 or 60) and FormId match. For each such row it picks the staging rows whose
 * PreLnkBaseId equals the config row's FieldPID and tests the attribute named by FieldName,
 * skipping blank values. Regex mismatches and date-ordering violations become errors counted
 * through iErrCount, while numeric limits and the twentieth-century date range become warnings
 * counted through iWrnCount. The counters are passed by ref, so numbering continues across calls
 * that share one result document, and any exception is rethrown as a SystemException naming the
 * sheet and field being processed when it occurred.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Text.RegularExpressions;
using System.Configuration;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        #region RegExp
        /// <summary>
        /// Reports an error for each non-empty field value that fails its configured pattern.
        /// Config rows supply FieldName, RegExp, FieldPID, PrimaryField and SheetID. Every matched
        /// config row and every staging row it selects must carry those attributes, because .Value
        /// on a missing attribute throws and control lands in the catch below.
        /// </summary>
        public void FnMatchRegExpForCrilc(ref XDocument ObjXDocStagging,
                             ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, String ErrorFile, int FormId)
        {
            // These are declared before the try so that the catch block can report which sheet and
            // field were being processed when the failure happened.
            String strFieldName = "";
            String strRegExp = "";
            String FieldPID = "";
            String strSheet = null;
            String PrimaryField = "";
            // The query is deferred, so it runs only when the foreach below enumerates it inside
            // the try. A config row missing ValType or FormId therefore surfaces as the wrapped
            // SystemException. FormId is compared as text, so form 7 matches only the attribute
            // value "7", not "07".
            var ValConfigRows = from q in ObjXDocValConfig.Descendants("Row") where (q.Attribute("ValType").Value == "55" && q.Attribute("FormId").Value == FormId.ToString()) select q;
            var StagingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var objr in ValConfigRows)
                {
                    // These values are overwritten for every config row, so the catch sees those
                    // of the row that failed.
                    strFieldName = objr.Attribute("FieldName").Value;                   
                    strRegExp = objr.Attribute("RegExp").Value;
                    FieldPID = objr.Attribute("FieldPID").Value;
                    PrimaryField = objr.Attribute("PrimaryField").Value;
                    strSheet = objr.Attribute("SheetID").Value;
                    // Selects the staging rows belonging to this config row by matching
                    // PreLnkBaseId to FieldPID. The whole staging document is scanned again for
                    // each config row.
                    var StagingRows1 = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == FieldPID ) select q;
                    foreach (var dr in StagingRows1)
                    {
                        
                        // Whitespace-only values count as blank and are not validated, so an empty
                        // field is never reported by this check.
                        if (dr.Attribute(strFieldName).Value.Trim() != "")
                        {
                            string strValue = dr.Attribute(strFieldName).Value;
                            // IsMatch succeeds when the pattern matches anywhere in the value, so
                            // only a pattern anchored with ^ and $ constrains the whole value. For
                            // example, an unanchored [0-9]{4} accepts "AB1234CD".
                            Regex regex = new Regex(strRegExp);
                            if (!regex.IsMatch(strValue))
                            {
                                // The row is identified in the message through its PrimaryField
                                // value; a staging row lacking that attribute throws here.
                                string PrimaryValue = dr.Attribute(PrimaryField).Value;
                                string ReportValue = dr.Attribute(strFieldName).Value;
                                // The counter is incremented before the element is built. If it
                                // entered at 3, the first error added here is numbered 4, and the
                                // caller sees the final total afterwards.
                                iErrCount = iErrCount + 1;
                                // Sheet holds the SheetDetail enum name for the numeric SheetID,
                                // and ExpectedValue is left empty because a pattern has no single
                                // expected value.
                                xmlRecordError.Root.Add(new XElement("Error",
                                            new XAttribute("ErrorNo", iErrCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", ReportValue),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", strFieldName + " Invalid Format, " + PrimaryField + ":" + PrimaryValue)));

                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // If the failure came before any config row was read, strSheet is still null and
                // Convert.ToInt32 turns it into 0. The original exception is kept as the inner
                // exception, and its full text is also embedded in the message.
                string ErrDetails = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet)) + "|" + strFieldName + "|" + ex.ToString();
                throw new SystemException(ErrDetails, ex);
            }

        }
        #endregion

        #region Warning
        /// <summary>
        /// Raises warnings, not errors, for config rows with ValType 58. It covers numeric fields
        /// beyond fixed limits and dates that fall before 2000. CompareType selects the kind of
        /// check, and config rows with any other CompareType produce nothing.
        /// </summary>
        public void FnWarningsForGreaterOrLessThan(ref XDocument ObjXDocStagging,
                             ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iWrnCount, String ErrorFile, int FormId)
        {
            String strFieldName = "";
            String FieldPID = "";
            String strPrimaryField = "";
            String strSheet = null;
            var ValConfigRows = from q in ObjXDocValConfig.Descendants("Row") where (q.Attribute("ValType").Value == "58" && q.Attribute("FormId").Value == FormId.ToString()) select q;
            var StagingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var objr in ValConfigRows)
                {
                    // Number and Date are tested by two separate ifs rather than else-if, but a
                    // config row has one CompareType, so at most one branch runs per row.
                    if (objr.Attribute("CompareType").Value == "Number")
                    {
                        strFieldName = objr.Attribute("FieldName").Value;
                        FieldPID = objr.Attribute("FieldPID").Value;
                        strPrimaryField = objr.Attribute("PrimaryField").Value;
                        strSheet = objr.Attribute("SheetID").Value;
                        var StagingRows1 = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == FieldPID) select q;
                        foreach (var dr in StagingRows1)
                        {
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            { 
                                        // Specific field names are checked first. Any field not
                                        // named in these branches falls through to the generic
                                        // upper limit in the final else.
                                        if (strFieldName == "TCEasPerofCapitalFunds")
                                        {
                                            // The stored value is treated as a fraction and scaled
                                            // to a percentage before comparison: 0.25 becomes 25
                                            // and warns, while 0.15 becomes 15 and does not.
                                            // float.Parse uses the current culture's decimal
                                            // separator and throws on non-numeric text, which ends
                                            // the whole run through the catch.
                                            float TCEasPerofCapitalFunds = float.Parse(dr.Attribute(strFieldName).Value) * 100;
                                            if (TCEasPerofCapitalFunds > 20)
                                            {
                                                string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                                string ReportedValue = dr.Attribute(strFieldName).Value;
                                                iWrnCount = iWrnCount + 1;
                                                xmlRecordError.Root.Add(new XElement("Warning",
                                            new XAttribute("No", iWrnCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", TCEasPerofCapitalFunds),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "TCE as % of Capital Funds should be less than 20. " + strPrimaryField + ":" + PrimaryValue)));

                                            }
                                        }

                                        else if (strFieldName == "TEasPerofCapitalFunds")
                                        {
                                            // Uses the same fraction-to-percentage scaling and the
                                            // same strict limit of 20 as the branch above.
                                            float TEasPerofCapitalFunds = float.Parse(dr.Attribute(strFieldName).Value) * 100;

                                            if (TEasPerofCapitalFunds > 20)
                                            {
                                                string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                                string ReportedValue = dr.Attribute(strFieldName).Value;
                                                iWrnCount = iWrnCount + 1;
                                                xmlRecordError.Root.Add(new XElement("Warning",
                                            new XAttribute("No", iWrnCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", TEasPerofCapitalFunds),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "TE as % of Capital Funds should be less than 20. " + strPrimaryField + ":" + PrimaryValue)));

                                            }
                                        }
                                        else if (strFieldName == "AmounttechnicallyprudentiallyWrittenOff" || strFieldName == "BalanceInCurrentAccount" && strSheet == "17")
                                        {
                                            float intAmounttechnicallyprudentiallyWrittenOff = float.Parse(dr.Attribute(strFieldName).Value);
                                            // The test below is strictly greater than, so a value
                                            // exactly equal to the limit passes.
                                            float intAmount = 1000000;
                                            // If the IsCRILCValueActual setting is missing,
                                            // Convert.ToBoolean returns false and the limit stays
                                            // at 1,000,000. The value true raises the limit to
                                            // 100,000,000,000, and any text other than true or
                                            // false throws a FormatException.
                                            if (Convert.ToBoolean(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                                intAmount = 100000000000;
                                            if (intAmounttechnicallyprudentiallyWrittenOff > intAmount)
                                            {
                                                string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                                string ReportedValue = dr.Attribute(strFieldName).Value;
                                                iWrnCount = iWrnCount + 1;
                                                xmlRecordError.Root.Add(new XElement("Warning",
                                            new XAttribute("No", iWrnCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", intAmounttechnicallyprudentiallyWrittenOff.ToString("#,##0")),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "Field Value should not be greater than " + intAmount.ToString("#,##0") + " lakhs. " + strPrimaryField + ":" + PrimaryValue)));

                                            }
                                            // Adds a lower-bound check on the same value after the
                                            // upper-bound check. Because of the branch condition
                                            // above, this is reached for BalanceInCurrentAccount
                                            // only on sheet 17.
                                            if (strFieldName == "BalanceInCurrentAccount")
                                            {
                                                float intBalanceInCurrentAccount = float.Parse(dr.Attribute(strFieldName).Value);
                                                float intMinBalance = -500;
                                                // With IsCRILCValueActual true, the floor moves from
                                                // -500 to -50,000,000. A balance of -600 warns under
                                                // the default floor but not under the larger one.
                                                if (Convert.ToBoolean(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                                    intMinBalance = -50000000;

                                                if (intBalanceInCurrentAccount < intMinBalance)
                                                {
                                                    string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                                    string ReportedValue = dr.Attribute(strFieldName).Value;
                                                    iWrnCount = iWrnCount + 1;
                                                    xmlRecordError.Root.Add(new XElement("Warning",
                                                new XAttribute("No", iWrnCount.ToString()),
                                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                                new XAttribute("ColumnName", strFieldName),
                                                new XAttribute("ReportedValue", intBalanceInCurrentAccount),
                                                new XAttribute("ExpectedValue", ""),
                                                new XAttribute("Description", "Current Account Balance less than -5 crore is considerably large. " + strPrimaryField + ":" + PrimaryValue)));

                                                }
                                            }
                                        }
                                        else
                                        {
                                            // This is the generic upper limit for every other
                                            // numeric field. It is 100,000,000 by default, or
                                            // 1000000L * 10000000 = 10,000,000,000,000 when
                                            // IsCRILCValueActual is true, and the long product is
                                            // stored in a float.
                                            float intVlaue = float.Parse(dr.Attribute(strFieldName).Value);
                                            float intAmount = 100 * 1000000;
                                            if (Convert.ToBoolean(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                                intAmount = 1000000L * 10000000;
                                            if (intVlaue > intAmount)
                                            {
                                                string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                                string ReportedValue = dr.Attribute(strFieldName).Value;
                                                iWrnCount = iWrnCount + 1;
                                                xmlRecordError.Root.Add(new XElement("Warning",
                                            new XAttribute("No", iWrnCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", intVlaue.ToString("#,##0")),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "Field Value should not be greater than " + intAmount.ToString("#,##0") + " lakhs. " + strPrimaryField + ":" + PrimaryValue)));

                                            }
                                        }
                                
                            }
                        }
                    }

                    // This block is reached for config rows whose CompareType is Date. It uses the
                    // same field, FieldPID and sheet attributes as the numeric branch.
                    if (objr.Attribute("CompareType").Value == "Date")
                    {
                        strFieldName = objr.Attribute("FieldName").Value;
                        FieldPID = objr.Attribute("FieldPID").Value;
                        strPrimaryField = objr.Attribute("PrimaryField").Value;
                        strSheet = objr.Attribute("SheetID").Value;
                        var StagingRows1 = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == FieldPID) select q;
                        foreach (var dr in StagingRows1)
                        {
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            {
                                // Convert.ToDateTime parses with the current culture, so a value
                                // such as 03/04/2001 is read as day-month or month-day depending
                                // on the server's settings. Text that is not a date throws and
                                // aborts the run.
                                DateTime intAchievementDate = System.Convert.ToDateTime(dr.Attribute(strFieldName).Value);
                                DateTime FixedDate = new DateTime(1900, 1, 1);
                                DateTime FixedDate1 = new DateTime(2000, 1, 1);
                                // Both bounds are exclusive. 1999-12-31 warns, while 2000-01-01
                                // and 1900-01-01 themselves do not; dates before 1900-01-01 are
                                // reported as errors by FnDateLessThan instead.
                                if (intAchievementDate > FixedDate && intAchievementDate < FixedDate1)
                                {
                                    string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                    string ReportedValue = dr.Attribute(strFieldName).Value;
                                    iWrnCount = iWrnCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Warning",
                                            new XAttribute("No", iWrnCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", ReportedValue),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "Date should not be less than 01-01-2000. " + strPrimaryField + ":" + PrimaryValue)));

                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the exception the same way as FnMatchRegExpForCrilc, naming the sheet and
                // field of the config row that was being processed.
                string ErrDetails = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet)) + "|" + strFieldName + "|" + ex.ToString();
                throw new SystemException(ErrDetails, ex);
            }

        }
        #endregion

        #region LessThan
        /// <summary>
        /// Records errors for config rows with ValType 60 and CompareType Date. Each selected
        /// staging row goes through four independent checks, each guarded by its own non-empty
        /// test, so one row can yield several errors. The checks are: any date before 1900-01-01; a
        /// filing date later than the admission date; and filing or admission dates later than the
        /// reporting date.
        /// </summary>
        public void FnDateLessThan(ref XDocument ObjXDocStagging,
                             ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, String ErrorFile, int FormId)
        {
            String strFieldName = "";
            String FieldPID = "";
            String strPrimaryField = "";
            String strSheet = null;
            var ValConfigRows = from q in ObjXDocValConfig.Descendants("Row") where (q.Attribute("ValType").Value == "60" && q.Attribute("FormId").Value == FormId.ToString()) select q;
            var StagingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var objr in ValConfigRows)
                {
                    if (objr.Attribute("CompareType").Value == "Date")
                    {
                        strFieldName = objr.Attribute("FieldName").Value;
                        FieldPID = objr.Attribute("FieldPID").Value;
                        strPrimaryField = objr.Attribute("PrimaryField").Value;
                        strSheet = objr.Attribute("SheetID").Value;

                        var StagingRows1 = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == FieldPID) select q;
                        foreach (var dr in StagingRows1)
                        {
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            {
                                // The configured field must parse as a date under the current
                                // culture; otherwise the exception ends the method through the
                                // catch.
                                DateTime intAchievementDate = System.Convert.ToDateTime(dr.Attribute(strFieldName).Value);
                                // The comparison is strict: 1900-01-01 itself passes, and
                                // 1899-12-31 is an error.
                                if (intAchievementDate < new DateTime(1900, 1, 1))
                                {
                                    string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                    string ReportedValue = dr.Attribute(strFieldName).Value;
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error",
                                            new XAttribute("ErrorNo", iErrCount.ToString()),
                                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                            new XAttribute("ColumnName", strFieldName),
                                            new XAttribute("ReportedValue", ReportedValue),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", "Date should not be less than 01-01-1900. " + strPrimaryField + ":" + PrimaryValue)));

                                }
                            }
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            {
                                // Only DateOfFilingWithNCLT gets the admission-date comparison.
                                // For other configured fields this block does nothing after the
                                // blank check.
                                if (strFieldName == "DateOfFilingWithNCLT")
                                {

                                    String ReportedValue = dr.Attribute(strFieldName).Value;
                                    DateTime DateOfFilingWithNCLT = System.Convert.ToDateTime(dr.Attribute(strFieldName).Value);
                                    // The filing-versus-admission comparison needs both dates on
                                    // the same staging row. A blank admission date skips it
                                    // without any error.
                                    if (dr.Attribute("DateOfAddmissionInNCLT").Value.Trim() != "")
                                    {
                                        DateTime DateOfAddmissionInNCLT = System.Convert.ToDateTime(dr.Attribute("DateOfAddmissionInNCLT").Value);


                                        // Equal dates pass. Only a filing date later than
                                        // admission is reported, for example filing 2020-05-10
                                        // against admission 2020-05-01.
                                        if (DateOfFilingWithNCLT > DateOfAddmissionInNCLT)
                                        {
                                            string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                            string ReportedValue1 = dr.Attribute(strFieldName).Value;
                                            iErrCount = iErrCount + 1;
                                            xmlRecordError.Root.Add(new XElement("Error",
                                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                                        new XAttribute("ColumnName", strFieldName),
                                                        new XAttribute("ReportedValue", ReportedValue1),
                                                        new XAttribute("ExpectedValue", ""),
                                                        new XAttribute("Description", "\u00A0'Date of filing with NCLT' should not be Greater than 'Date of admission in NCLT' ," + strPrimaryField + ":" + PrimaryValue)));

                                        }
                                    }

                                }
                            }
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            {
                                if (strFieldName == "DateOfFilingWithNCLT")
                                {
                                    String ReportedValue = dr.Attribute(strFieldName).Value;
                                    DateTime DateOfFilingWithNCLT = System.Convert.ToDateTime(dr.Attribute(strFieldName).Value);
                                    // The reporting date comes from the Value attribute of the
                                    // staging row with PreLnkBaseId "1" and Code "ReportingDate".
                                    // Because && short-circuits, Code is read only on rows that
                                    // pass the PreLnkBaseId test. If no such row exists,
                                    // FirstOrDefault gives null and Convert.ToDateTime returns
                                    // DateTime.MinValue, so every non-empty filing date compares
                                    // as later.
                                    DateTime ReportingDate = System.Convert.ToDateTime(ObjXDocStagging.Descendants("Row").Where(q => (q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate")).Select(q => q.Attribute("Value").Value).FirstOrDefault());

                                    // Only a filing date strictly after the reporting date is an
                                    // error; a filing on the reporting date itself passes.
                                    if (DateOfFilingWithNCLT > ReportingDate)
                                    {
                                        string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                        string ReportedValue1 = dr.Attribute(strFieldName).Value;
                                        iErrCount = iErrCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Error",
                                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                                    new XAttribute("ColumnName", strFieldName),
                                                    new XAttribute("ReportedValue", ReportedValue1),
                                                    new XAttribute("ExpectedValue", ""),
                                                    new XAttribute("Description", "'" + strFieldName + "' should not greater than 'Report for the period ended' ," + strPrimaryField + ":" + PrimaryValue)));


                                    }

                                }
                            }
                            if (dr.Attribute(strFieldName).Value.Trim() != "")
                            {
                                // Applies the same reporting-date comparison to the admission
                                // date. The lookup of the reporting-date row is repeated for each
                                // staging row that reaches this point.
                                if (strFieldName == "DateOfAddmissionInNCLT")
                                {

                                    String ReportedValue = dr.Attribute(strFieldName).Value;
                                    // The attribute read here is DateOfAddmissionInNCLT by name,
                                    // which in this branch is also the configured field.
                                    DateTime DateOfAddmissionInNCLT = System.Convert.ToDateTime(dr.Attribute("DateOfAddmissionInNCLT").Value);
                                    DateTime ReportingDate = System.Convert.ToDateTime(ObjXDocStagging.Descendants("Row").Where(q => (q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate")).Select(q => q.Attribute("Value").Value).FirstOrDefault());

                                    if (DateOfAddmissionInNCLT > ReportingDate)
                                    {
                                        string PrimaryValue = dr.Attribute(strPrimaryField).Value;
                                        string ReportedValue1 = dr.Attribute(strFieldName).Value;
                                        iErrCount = iErrCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Error",
                                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet))),
                                                    new XAttribute("ColumnName", strFieldName),
                                                    new XAttribute("ReportedValue", ReportedValue1),
                                                    new XAttribute("ExpectedValue", ""),
                                                    new XAttribute("Description", "'" + strFieldName + "' should not greater than 'Report for the period ended' ," + strPrimaryField + ":" + PrimaryValue)));
                                    }

                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse failure in the four checks ends the whole method here, so the
                // remaining rows and config entries are not validated.
                string ErrDetails = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheet)) + "|" + strFieldName + "|" + ex.ToString();
                throw new SystemException(ErrDetails, ex);
            }

        }

        #endregion
    }
}
