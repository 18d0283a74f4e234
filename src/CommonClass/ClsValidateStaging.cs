/*
 * Validates a staging XML file of reported rows against rule rows from a validation configuration
 * XML, and writes what it finds to an error XML. FnValidateStagging is the entry point. It asks
 * ExtractNilReportingValue whether the staging file holds a true nil-reporting flag for the form.
 * If it does, the rules come from FilterAndModifyRows, which keeps only the rule rows named by the
 * nil-reporting entries; otherwise the whole ValidationConfiguration.xml is used. It then runs a
 * form-dependent sequence of checks, passing each the staging document, the rule document, one
 * shared error document and a running counter by reference. The checks shown here pick their rules
 * by ValType and FormId and tie a rule to staging rows through PreLnkBaseId equal to the rule's
 * FieldPID.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Returns the Row elements of the staging file for one return whose PreLnkBaseId equals
        /// the given number in string form, so "007" would not match 7. Returns null, not an empty
        /// sequence, when the file does not exist, so callers must test for null before
        /// enumerating.
        /// </summary>
        public IEnumerable<XElement> FunPubSelectByPreLnkBaseIdForValidate(int ParamIntReturnId, int ParamStrPreLnkBaseId)
        {
            // The path is the two app settings, the return id, a directory separator and
            // "Staging.xml" joined with no further separators. XmlDataBasePath must therefore end
            // in a separator of its own.
            if (File.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + ParamIntReturnId + Path.DirectorySeparatorChar + "Staging.xml"))
            {
                XDocument xdoc = XDocument.Load(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] +
                    ParamIntReturnId + Path.DirectorySeparatorChar + "Staging.xml");

                // The document is loaded now, but the filter is deferred: it runs each time the
                // caller enumerates the result, and every Row must carry a PreLnkBaseId attribute
                // when that happens.
                return from b in xdoc.Descendants("Row") where b.Attribute("PreLnkBaseId").Value == ParamStrPreLnkBaseId.ToString() select b;

            }
            else
                return null;
        }

        /// <summary>
        /// Reports whether the staging file sets the nil-reporting flag for FormId. The
        /// NilReporting rows of iDealConfig.xml whose ReturnId equals FormId name a PreLnkBaseId
        /// and Code pair to look up in the staging file. The first matching staging Row whose Value
        /// parses as a boolean decides the result. A missing row or a value that does not parse
        /// moves on to the next config row, and the method ends with false if none decides.
        /// </summary>
        public bool ExtractNilReportingValue(string strStagingFile, int FormId)
        {
            try
            {
                // Load main XML (config file)
                string mainXmlPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "iDealConfig.xml";
                // The same iDealConfig.xml is read again by FilterAndModifyRows, so both methods
                // see the same NilReporting rows.
                XDocument mainXDoc = ClsParallelFileOperations.GetXDocument(mainXmlPath);

                // Filter the main XML rows where Name = NilReporting
                var filteredElements = mainXDoc.Descendants("Row").Where(e => e.Attribute("Name") != null && e.Attribute("Name").Value == "NilReporting");

                // Loop through filtered rows
                foreach (XElement row in filteredElements)
                {
                    // Use null-coalescing to safely extract attribute values
                    int parentReturnId = (int?)row.Attribute("ReturnId") ?? 0;  // Safely extract as integer
                    // A missing PreLnkBaseId or Code stays null, and null equals a staging row's
                    // missing attribute in the comparison below. A config row lacking both would
                    // match the first staging Row that also lacks both.
                    string preLnkBaseId = row.Attribute("PreLnkBaseId")?.Value;
                    string code = row.Attribute("Code")?.Value;

                    // Check if ParentReturnId matches ParamReturnID
                    if (parentReturnId == FormId)
                    {
                        // Load the staging XML from the path passed as parameter
                        XDocument stagingXDoc = ClsParallelFileOperations.GetXDocument(strStagingFile);  // Staging path is already provided

                        // Find the corresponding row in the staging XML using PreLnkBaseId and Code
                        var stagingRow = stagingXDoc.Root?.Elements("Row")
                            .FirstOrDefault(e => e.Attribute("PreLnkBaseId")?.Value == preLnkBaseId
                                                  && e.Attribute("Code")?.Value == code);

                        // Check if the staging row exists and its value is a boolean
                        if (stagingRow != null && bool.TryParse(stagingRow.Attribute("Value")?.Value, out bool stagingValue))
                        {
                            // bool.TryParse ignores case and surrounding white space, so " TRUE "
                            // counts as true. Any other text, such as "1" or "Y", does not parse
                            // and is skipped.
                            return stagingValue; // Return the found boolean value from the staging XML
                        }
                    }
                }

                // Reached also when no NilReporting row has this ReturnId, so the caller treats
                // the form as a normal return.
                return false; // Return false if no matching row is found
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, including a non-numeric ReturnId, which makes
                // the int? cast throw. Any failure therefore reads as "not nil reporting" and the
                // full rule set is used.
                logger.Error(ex, "Error in  ExtractNilReportingValue method");
                return false;
            }
        }

        /// <summary>
        /// Builds a reduced rule document for nil-reported forms. For each NilReporting row of
        /// iDealConfig.xml, it keeps the rows of the given validation file whose FormId equals that
        /// row's ReturnId and whose FieldPID is one of its pipe-separated FieldPID values. Example:
        /// ReturnId "1009" with FieldPID "101|102" keeps rules with FormId 1009 and FieldPID 101 or
        /// 102. Returns null after logging if anything throws.
        /// </summary>
        public XDocument FilterAndModifyRows(string xmlFilePath)
        {
            try
            {
                // Load the main XML file
                string mainXmlPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "iDealConfig.xml";
                XDocument mainXDoc = ClsParallelFileOperations.GetXDocument(mainXmlPath);

                // Filter the rows where Name = NilReporting
                var filteredElements = mainXDoc.Descendants("Row").Where(e => e.Attribute("Name") != null && e.Attribute("Name").Value == "NilReporting");

                // Load the validation configuration
                XDocument validationXDoc = ClsParallelFileOperations.GetXDocument(xmlFilePath);

                // Create a new XML that only contains the filtered and matching rows
                List<XElement> filteredRows = new List<XElement>();

                // Loop through the filtered rows
                foreach (var filteredRow in filteredElements)
                {
                    // Get the ReturnId and FieldPIDs from the filtered element
                    string returnId = filteredRow.Attribute("ReturnId")?.Value;
                    // A NilReporting row without a FieldPID attribute leaves this null, and the
                    // Split below throws. That ends the method with the logged null result.
                    string fieldPidsToFilter = filteredRow.Attribute("FieldPID")?.Value;
                    // The pieces are compared as exact strings, so "101| 102" would look for "
                    // 102" with its leading space.
                    string[] fieldPidsArray = fieldPidsToFilter.Split('|');

                    // Filter rows from validationXDoc where FormId = ReturnId and FieldPID is in the fieldPidsArray
                    var matchingRows = validationXDoc.Descendants("Row").Where(row => row.Attribute("FormId")?.Value == returnId && fieldPidsArray.Contains(row.Attribute("FieldPID")?.Value));

                    // Add the matching rows to the new XML
                    filteredRows.AddRange(matchingRows);
                }

                // Create the filtered XDocument with the matching rows
                XDocument filteredXDoc = new XDocument(new XElement("Document", filteredRows));

                // Return the filtered XDocument that contains the required rows
                return filteredXDoc;
            }
            catch (Exception ex)
            {
                // Only logging happens here, and control falls through to the null return.
                logger.Error(ex, "Error in FilterAndModifyRows Method");
            }

            // FnValidateStagging passes this result on as the rule document without checking it.
            return null; // Return null on failure


        }


        /// <summary>
        /// Runs every check that applies to FormId and returns 0 when nothing was reported, 1 when
        /// at least one error was counted, and 2 when there were only warnings. In the two
        /// reporting cases the error document is saved to ErrorFile, holding both errors and
        /// warnings. With 0 no file is written.
        /// </summary>
        public int FnValidateStagging(int FormId, string ErrorFileName, string ErrorFilePath, string ReportingDate, string strStagingFile)
        {
            // Errors and warnings are counted apart: most checks add to iRecordCount, but
            // FnWarnings and FnWarningsForGreaterOrLessThan receive iWarnErrorCount. Both counters
            // start at 0 and feed ErrorNo, so warning numbers may repeat error numbers in the same
            // document.
            int iRecordCount = 0, iWarnErrorCount = 0;
            // The path and name are joined with no separator, so ErrorFilePath must end in one.
            string ErrorFile = ErrorFilePath + ErrorFileName;
            int RetValues = 0;

            // One error document is shared by every check through ref, and all entries go under
            // this Document root in call order.
            XDocument xmlRecordError = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Document"));
            XDocument ObjXDocValConfig = null;
            // The nil-reporting decision must come first, because it chooses which rule document
            // every later check reads.
            bool result = ExtractNilReportingValue(strStagingFile, FormId);
            if (!result)
            {
                string filePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "ValidationConfiguration.xml";
                // The full configuration is loaded here, with no filtering by form; each check
                // filters by FormId itself.
                ObjXDocValConfig = XDocument.Load(filePath);
            }
            else
            {
                string filePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "ValidationConfiguration.xml";
                // In the nil case only the rule rows named in iDealConfig.xml survive, so checks
                // find far fewer rules for this form.
                ObjXDocValConfig = FilterAndModifyRows(filePath);
            }


            // Loaded outside the try, so a missing or malformed staging file reaches the caller as
            // the original exception.
            XDocument ObjXDocStagging = XDocument.Load(strStagingFile);

            try
            {
                // FormId 1021 gets only four checks. The mandatory check runs first, so
                // blank-field errors take the lowest ErrorNo values.
                if (FormId == 1021)
                {
                    FnMandatoryValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                    FnValidateMaster(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                    FnDateFormatForBEF(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                    FnLengthBEF(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                }
                else
                {
                    // Forms 2066, 2067 and 2068 share one four-check sequence and skip the total,
                    // regulatory and warning checks of the general path.
                    if (FormId == 2066 || FormId == 2067 || FormId == 2068)
                    {
                        FnAuthorisedSignatoryGE(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnGEAuditedUnaudited(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnValidateMaster(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnValidateTop1000Borrower(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                    }
                    else
                    {
                        // General path: every other FormId runs this long sequence. The shared
                        // counter grows through it, so reordering the calls changes the ErrorNo
                        // each error receives.
                        FnAuthorisedSignatoryGE(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnTotalValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnMandatoryValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnRegulatoryValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnTEAndTCEValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnEnableDisable(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnAdditionAndSub(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnAdditionAndSubFor3(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnCompareFields(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnCompareMINCalculation(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnCheckDecimal(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnValidateMaster(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnValidateCompare(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnValidateGroup(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnCheckUnique(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnCheckNegative(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        FnDuplicatePanRDB(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        // Forms 1039 and 2039 get the extra checks below. All other general forms
                        // run FnTCEValForRlc in their place.
                        if (FormId == 1039 || FormId == 2039)
                        {
                            FnGEAuditedUnaudited(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnAdditionCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnAdditionCrilc2(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnCompareTwoFieldsForCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnLengthForCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnDateFormatForCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnCompareDateWithSysForCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnValidateSec4ForDirectors(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnLengthForCrilcDirectors(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnEnableDisableForDateSMA(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnMatchRegExpForCrilc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnDateLessThan(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnMantatoryWithCondition(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                            FnValidateTop1000Borrower(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        }
                        else
                        {
                            FnTCEValForRlc(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        }

                        // Runs for every general form, whichever branch was taken above.
                        FnCompareTwoSheetvalueForCRILC(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                        // The two warning checks are given the warning counter, so what they
                        // report alone does not make the return value 1.
                        FnWarnings(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iWarnErrorCount, ErrorFile, FormId);
                        FnWarningsForGreaterOrLessThan(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iWarnErrorCount, ErrorFile, FormId);
                        // Called after the warnings and counted as an error, so it can still turn
                        // a warnings-only result into 1.
                        FnValidateSec4(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iRecordCount, ErrorFile, FormId);
                    }
                }
                // The error count wins: any error gives 1, even when warnings were also recorded.
                if (iRecordCount > 0)
                {
                    RetValues = 1;
                    xmlRecordError.Save(ErrorFile);
                }
                // Only warnings: the file is still written, but the caller sees 2.
                if (iRecordCount == 0 && iWarnErrorCount > 0)
                {
                    RetValues = 2;
                    xmlRecordError.Save(ErrorFile);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return RetValues;
        }
        #region Total
        /// <summary>
        /// Checks column totals for rules with ValType "1". The total (x1) is the first non-blank
        /// TotalFieldName value among staging rows with PreLnkBaseId equal to TotalPID. The
        /// expected value (x2) is the sum of FieldName over staging rows with PreLnkBaseId equal to
        /// FieldPID. A mismatch adds one Error with both numbers.
        /// </summary>
        public void FnTotalValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string ValidationType = "";
            string FieldName = "";
            string TotalFieldName = "";
            string FieldPID = "";
            string TotalPID = "";
            string DecimalType = "";
            string ErrMessage = "";
            decimal x1 = 0, x2 = 0;
            string SheetID = null;

            // The query is deferred and first runs in the foreach inside the try. A rule row
            // missing ValType or FormId therefore surfaces as the wrapped SystemException below.
            IEnumerable<XElement> ColViewData = from q in ObjXDocValConfig.Descendants("Row").AsEnumerable()
                                                where q.Attribute("ValType").Value == "1" && q.Attribute("FormId").Value == FormId.ToString()
                                                select q;
            IEnumerable<XElement> StagingViewData = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement rows in ColViewData)
                {
                    ValidationType = rows.Attribute("ValType").Value;
                    FieldName = rows.Attribute("FieldName").Value;
                    TotalFieldName = rows.Attribute("TotalFieldName").Value;
                    FieldPID = rows.Attribute("FieldPID").Value;
                    TotalPID = rows.Attribute("TotalPID").Value;
                    DecimalType = rows.Attribute("Decimal").Value;
                    ErrMessage = rows.Attribute("ErrorMsg").Value;
                    SheetID = rows.Attribute("SheetID").Value;
                    // Reset per rule, so a rule whose detail rows are all blank compares 0 with 0
                    // and reports nothing, whatever the total row holds.
                    x1 = 0;
                    x2 = 0;

                    IEnumerable<XElement> sViewData = from dr in StagingViewData
                                                      where dr.Attribute("PreLnkBaseId").Value == FieldPID && dr.Attribute(FieldName).Value != ""
                                                      select dr;
                    // x1 is read only when some detail value is present. Without detail values, a
                    // filled total is never compared.
                    if (sViewData.Count() > 0)
                    {
                        // Only the first non-blank total row is used; later total rows with the
                        // same TotalPID are ignored.
                        if (StagingViewData.Where(dr => dr.Attribute("PreLnkBaseId").Value == TotalPID && dr.Attribute(TotalFieldName).Value != "").Count() > 0)
                            x1 = Convert.ToDecimal(StagingViewData.Where(dr => dr.Attribute("PreLnkBaseId").Value == TotalPID && dr.Attribute(TotalFieldName).Value != "").Attributes(TotalFieldName).FirstOrDefault().Value, CultureInfo.InvariantCulture);

                        // The decimal cast on an XAttribute parses in the invariant culture, as
                        // Convert.ToDecimal above does. Blank cells are filtered out first so the
                        // cast never sees "". Example: detail rows 10, 20.5 and 5 give x2 = 35.5.
                        // A total row of 36 is then reported with ReportedValue 36 and
                        // ExpectedValue 35.5.
                        x2 = StagingViewData.Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID && x.Attribute(FieldName).Value != "").Sum(x => (decimal)x.Attribute(FieldName));

                    }

                    // The comparison is exact decimal equality, with no rounding tolerance, so
                    // 35.50 and 35.5 are equal but 35.49 is not.
                    if (x1 != x2)
                    {
                        iErrCount = iErrCount + 1;

                        // Enum.GetName returns null when SheetID is not a defined SheetDetail
                        // value. SheetID must therefore be a number that SheetDetail defines.
                        xmlRecordError.Root.Add(new XElement("Error",
                                  new XAttribute("ErrorNo", iErrCount.ToString()),
                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                  new XAttribute("ColumnName", FieldName),
                                  new XAttribute("ReportedValue", x1),
                                  new XAttribute("ExpectedValue", x2),
                                  new XAttribute("Description", "Total Value of :" + FieldName + " Doesnot match with Summation of column total.")));
                    }

                }
            }
            catch (Exception ex)
            {
                // The variables hold the last rule read, so the message names the sheet and field
                // being processed when the failure happened. If no rule was read yet, SheetID is
                // null and Convert.ToInt32 gives 0.
                string message = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Reports blank cells for rules with ValType "2". FieldName may list several columns
        /// separated by "|". For each column, every staging row with PreLnkBaseId equal to FieldPID
        /// whose trimmed cell is empty yields one Error. The Error identifies the row by its
        /// PrimaryField value, so a row blank in three listed columns produces three errors.
        /// </summary>
        public void FnMandatoryValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string ValidationType = "";
            string FieldName = "";
            string FieldPID = "";
            string ErrMessage = "";
            string[] ColumnArr = { "" };
            string PrimaryField = "";
            XAttribute[] XsvalConfig = new XAttribute[] { };
            string SheetID;
            string RowFormId;
            IEnumerable<XElement> ColViewData = from q in ObjXDocValConfig.Descendants("Row").AsEnumerable()
                                                where q.Attribute("ValType").Value == "2" && q.Attribute("FormId").Value == FormId.ToString()
                                                select q;

            IEnumerable<XElement> StagingViewData = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement rows in ColViewData)
                {
                    ValidationType = rows.Attribute("ValType").Value;
                    FieldName = rows.Attribute("FieldName").Value;
                    FieldPID = rows.Attribute("FieldPID").Value;
                    ErrMessage = rows.Attribute("ErrorMsg").Value;
                    PrimaryField = rows.Attribute("PrimaryField").Value;
                    SheetID = rows.Attribute("SheetID").Value;
                    RowFormId = rows.Attribute("FormId").Value;

                    ColumnArr = FieldName.Split('|');
                    foreach (string cols in ColumnArr)
                    {
                        // The PrimaryField attribute of each offending row is kept, so the message
                        // can show which row it was. Its parent element is reached later for the
                        // written-off case.
                        XsvalConfig = StagingViewData.Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID && x.Attribute(cols).Value.Trim() == "").Select(x => x.Attribute(PrimaryField)).ToArray();

                        // For forms 2039 and 1039 a blank written-off amount is accepted when the
                        // written-off date is present; only rows blank in both are reported.
                        if (cols == "AmounttechnicallyprudentiallyWrittenOff" && (RowFormId == "2039" || RowFormId == "1039"))
                        {
                            string SecondCols = "DateWhenPrudentiallyTechnicallyWrittenOff";
                            // This second test compares with "" untrimmed, so a whitespace-only
                            // amount is flagged by the first filter but dropped here.
                            XsvalConfig = XsvalConfig.Where(pan => pan.Parent.Attribute(cols).Value == "" && pan.Parent.Attribute(SecondCols).Value == "").ToArray();
                        }
                        // Errors for one column are added in staging-document order, each with the
                        // next counter value.
                        if (XsvalConfig.Count() > 0)
                        {
                            foreach (XAttribute XAtt in XsvalConfig)
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                          new XAttribute("ErrorNo", iErrCount.ToString()),
                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                          new XAttribute("ColumnName", cols),
                                          new XAttribute("ReportedValue", ""),
                                          new XAttribute("ExpectedValue", ""),
                                          new XAttribute("Description", ErrMessage + ": Field:-" + cols + "," + PrimaryField + ":" + XAtt.Value)));
                            }
                        }
                    }

                }
            }
            catch (Exception ex) { throw ex; }

        }

        #region Regulatory
        /// <summary>
        /// Checks single values for rules with ValType "3", reading FieldName from the first
        /// staging row whose PreLnkBaseId equals FieldPID. RestrictValue selects the check, and
        /// only forms 1009, 1039 and 2039 report anything. For any other form the rules are read
        /// but nothing is added.
        /// </summary>
        public void FnRegulatoryValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string ValidationType = "";
            string FieldName = "";
            string FieldPID = "";
            string ErrMessage = "";
            string ComValue = "";
            string CompareType = "";
            string RestrictValue = "";
            string[] ColumnArr = { "" };
            string fieldValue = "";
            string SheetID = null;
            IEnumerable<XElement> ColViewData = from q in ObjXDocValConfig.Descendants("Row").AsEnumerable()
                                                where q.Attribute("ValType").Value == "3" && q.Attribute("FormId").Value == FormId.ToString()
                                                select q;

            IEnumerable<XElement> StagingViewData = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (XElement rows in ColViewData)
                {
                    // Every ValType "3" rule must carry CompareValue, CompareType, RestrictValue
                    // and SheetID, or reading it throws and the check ends with the wrapped
                    // exception.
                    ValidationType = rows.Attribute("ValType").Value;
                    FieldName = rows.Attribute("FieldName").Value;
                    FieldPID = rows.Attribute("FieldPID").Value;
                    ErrMessage = rows.Attribute("ErrorMsg").Value;
                    ComValue = rows.Attribute("CompareValue").Value;
                    CompareType = rows.Attribute("CompareType").Value;
                    RestrictValue = rows.Attribute("RestrictValue").Value;
                    SheetID = rows.Attribute("SheetID").Value;

                    // When no staging row has this PreLnkBaseId, FirstOrDefault yields null and
                    // reading Value throws, which ends the whole check for this form.
                    fieldValue = StagingViewData.Where(dr => dr.Attribute("PreLnkBaseId").Value == FieldPID).Attributes(FieldName).FirstOrDefault().Value;

                    ColumnArr = RestrictValue.Split('|');

                    // Form 1009: RestrictValue "1" demands a value that is not blank and not the
                    // literal text "0". RestrictValue "0" forbids negative values but allows a
                    // blank.
                    if (FormId == 1009)
                    {
                        if (RestrictValue == "1")
                        {
                            // This is a string test, so "0.00" or " 0 " after trimming other than
                            // "0" passes. Only the exact text "0" is rejected as zero.
                            if (fieldValue.Trim() == "0" || fieldValue.Trim() == "")
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                          new XAttribute("ErrorNo", iErrCount.ToString()),
                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                          new XAttribute("ColumnName", FieldName),
                                          new XAttribute("ReportedValue", fieldValue),
                                          new XAttribute("ExpectedValue", ""),
                                          new XAttribute("Description", "Regulatory Capital (Tier-I and Tier-II Capital) of previous March can be negative but not zero  AND is Mandatory")));
                            }
                        }
                        else if (RestrictValue == "0")
                        {
                            if (fieldValue.Trim() != "")
                            {
                                // Convert.ToDecimal without a culture parses in the current
                                // culture, unlike the invariant parsing in FnTotalValidate. A
                                // non-numeric value throws and is wrapped below.
                                if (Convert.ToDecimal(fieldValue.Trim()) < 0)
                                {
                                    iErrCount = iErrCount + 1;

                                    xmlRecordError.Root.Add(new XElement("Error",
                                              new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", fieldValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", "Capital Infusion during the period (April to date) cannot have negative values")));
                                }
                            }
                        }
                    }
                    // Forms 1039 and 2039: RestrictValue "1" requires a value. RestrictValue "0"
                    // requires a value that is not negative, and blank and negative values share
                    // one message.
                    if (FormId == 1039 || FormId == 2039)
                    {
                        if (RestrictValue == "1")
                        {
                            if (fieldValue.Trim() == "")
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                          new XAttribute("ErrorNo", iErrCount.ToString()),
                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                          new XAttribute("ColumnName", FieldName),
                                          new XAttribute("ReportedValue", fieldValue),
                                          new XAttribute("ExpectedValue", ""),
                                          new XAttribute("Description", "Regulatory Capital (Tier-I and Tier-II Capital) of previous March is Mandatory")));
                            }
                        }
                        else if (RestrictValue == "0")
                        {
                            // Blank is tested first, so Convert.ToDecimal below never sees an
                            // empty string. For example, "-5" reaches the parse and is reported,
                            // and "0" passes.
                            if (fieldValue.Trim() == "")
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                          new XAttribute("ErrorNo", iErrCount.ToString()),
                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                          new XAttribute("ColumnName", FieldName),
                                          new XAttribute("ReportedValue", fieldValue),
                                          new XAttribute("ExpectedValue", ""),
                                          new XAttribute("Description", "Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0")));
                            }
                            else if (Convert.ToDecimal(fieldValue.Trim()) < 0)
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                          new XAttribute("ErrorNo", iErrCount.ToString()),
                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                          new XAttribute("ColumnName", FieldName),
                                          new XAttribute("ReportedValue", fieldValue),
                                          new XAttribute("ExpectedValue", ""),
                                          new XAttribute("Description", "Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0")));
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The message names the sheet and field of the last rule read, as in
                // FnTotalValidate, and keeps the original exception as the inner exception.
                string message = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(message, ex);
            }
        }
        #endregion
    }
}
