/*
 * Checks staged report rows held in an XML document against rules read from a validation-config
 * XML document, and adds one Error element to a shared error document for each failure. Each
 * public method takes the config Row elements that carry one ValType code ("2", "15", "16" or
 * "17") and the caller's FormId. For each rule, it scans the staging Row elements whose
 * PreLnkBaseId equals the rule's FieldPID. The rules are: named columns must not be blank, a total
 * column must equal the sum of eight or six other columns, and one column must not exceed another.
 * All methods share the ref counter iErrCount, so ErrorNo values keep rising across calls in
 * whatever order the caller runs them, and each error's sheet name comes from looking up SheetID
 * in the SheetDetail enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        #region ValType=2 Mandatory If Data Condition With Error Messages
        /// <summary>
        /// Mandatory If Data Condition With Error Messages
        /// <example>
        /// For Example
        /// BDR.NetExt10_1DetailsOfFundedExposureBorrowerWise.NameOfTheBorrowerConcern,
        /// BDR.NetExt10_1DetailsOfFundedExposureBorrowerWise.AccountID,
        /// BDR.NetExt10_1DetailsOfFundedExposureBorrowerWise.IfLoanLiability
        /// </example>
        /// </summary>
        /// <param name="ObjXDocStagging"></param>
        /// <param name="ObjXDocValConfig"></param>
        /// <param name="xmlRecordError"></param>
        /// <param name="iErrCount"></param>
        /// <param name="ErrorFile"></param>
        /// <param name="FormId"></param>
        public void FnMandatoryWithCodeAndValue(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string ValType = "";
            string FieldName = "";
            string FieldPID = "";
            string ErrorMsg = "";
            string PrimaryField = "";
            string[] Field = new string[] { "" };
            string SheetId;
            // Config rows are matched by string equality, so ValType must be exactly "2" and
            // FormId must equal the int's decimal text. The query is lazy and runs in the foreach
            // inside the try, so a config Row missing either attribute throws
            // NullReferenceException there, and the catch passes it on.
            IEnumerable<System.Xml.Linq.XElement> FileRow = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "2" && q.Attribute("FormId").Value == FormId.ToString());
            // Holds every staging Row, whatever its sheet; each rule narrows them by PreLnkBaseId.
            // Every staging row needs a PreLnkBaseId attribute, because the filter reads it first.
            IEnumerable<System.Xml.Linq.XElement> FileRow1 = ObjXDocStagging.Descendants("Row");
            System.Xml.Linq.XAttribute[] ObjTable = { };
            try
            {
                foreach (System.Xml.Linq.XElement FileRow2 in FileRow)
                {
                    ValType = FileRow2.Attribute("ValType").Value;
                    FieldName = FileRow2.Attribute("FieldName").Value;
                    FieldPID = FileRow2.Attribute("FieldPID").Value;
                    ErrorMsg = FileRow2.Attribute("ErrorMsg").Value;
                    PrimaryField = FileRow2.Attribute("PrimaryField").Value;
                    // SheetID is only converted when an error is written: Convert.ToInt32 must
                    // accept it, and Enum.GetName returns null for a number that SheetDetail does
                    // not define, which XAttribute rejects with ArgumentNullException.
                    SheetId = FileRow2.Attribute("SheetID").Value;
                    // FieldName may list several columns separated by '|'. For example, "A|B"
                    // gives two separate blank checks, each reported under its own column name.
                    Field = FieldName.Split('|');

                    foreach (var s in Field)
                    {
                        // Within the rule's group, a row fails when column s is empty or only
                        // whitespace after Trim, and its PrimaryField attribute is kept to
                        // identify it. Because && short-circuits, only rows in the group need
                        // attribute s. ToArray runs the query now, while s and FieldPID still hold
                        // this iteration's values.
                        ObjTable = FileRow1.Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID && x.Attribute(s).Value.Trim() == "")
                            .Select(x => x.Attribute(PrimaryField)).ToArray();
                        if (ObjTable.Count() > 0)
                        {
                            // Errors come out column by column, so for "A|B" every row blank in A
                            // is reported before any row blank in B, each with its own ErrorNo.
                            foreach (System.Xml.Linq.XAttribute dr in ObjTable)
                            {

                                // The counter is incremented before use, so the first error here
                                // gets the caller's value plus one, and numbering continues across
                                // rules and across the other methods.
                                iErrCount = iErrCount + 1;
                                // Blank checks leave ReportedValue and ExpectedValue empty. The
                                // description joins ErrorMsg, the column and the row key. For
                                // example, ErrorMsg "Required", column "AccountID" and key "Code"
                                // = "X1" give "Required: Field:-AccountID,Code:X1".
                                xmlRecordError.Root.Add(
                                                        new System.Xml.Linq.XElement("Error", new System.Xml.Linq.XAttribute("ErrorNo", iErrCount.ToString()),
                                                        new System.Xml.Linq.XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                        new System.Xml.Linq.XAttribute("ColumnName", s),
                                                        new System.Xml.Linq.XAttribute("ReportedValue", ""),
                                                        new System.Xml.Linq.XAttribute("ExpectedValue", ""),
                                                        new System.Xml.Linq.XAttribute("Description", ErrorMsg + ": Field:-" + s + "," + PrimaryField + ":" + dr.Value)
                                                        )
                                    );

                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Any failure passes on to the caller, such as a missing attribute or a SheetID
                // that is not an integer. Errors already added to xmlRecordError stay there, and
                // the iErrCount increments already made also stay, because the counter is passed
                // by ref.
                throw ex;
            }
        }

        #endregion

        #region Additional 1 Fiels Added Compared With One ValType = 15
        /// <summary>
        /// Till 6th April 2020 data Field value Should Be Equal To Addition of(value1 + value2 + value3 + value4 + value5 + value6 + value7)
        /// </summary>
        /// <example>
        /// From 7th April 2020 Data Onwards data Field value Should Be Equal To Addition of(value1 + value2 + value3 + value4 + value5 + value6 + value7 + value8)
        /// ValType=15,FieldName hence total is on 6th,compareFiekd-
        /// BDR.netext51_l3poreconducts.AggregateExposuretotrap.Total|IfBorrowerIsCorporateFailCriteriaLimit_6|
        /// IfBorrowerNotCorporateFailCriteriaBalAmount_8|IfBorrowerIsNotCorporatePosAlloctedBalAmount_10|
        /// IfBorrowerIsCorporatePosAlloctedLimit_5|IfBorrowerNotCorporateCorpOrgPos_9|
        /// IfBorrowerIsCorporateCorpOrgGuarantee_4|IfBorrowerNotCorporateCorpOrgGuarantee_7
        /// </example>
        /// <param name="ObjXDocStagging"></param>
        /// <param name="ObjXDocValConfig"></param>
        /// <param name="xmlRecordError"></param>
        /// <param name="iErrCount"></param>
        /// <param name="ErrorFile"></param>
        /// <param name="FormId"></param>
        public void FnAdditionCrilc(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string ValType = "";
            string PrimaryField = "";
            string[] Field = new string[] { "" };
            // SheetId starts null so the catch can still build its message if a failure comes
            // before any rule is read; Convert.ToInt32 turns a null string into 0.
            string SheetId = null;
            // Selects ValType "15" rules. The local named ValType below holds AddFieldName
            // instead: the '|'-separated list of addend columns.
            IEnumerable<System.Xml.Linq.XElement> FileRow = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "15" && q.Attribute("FormId").Value == FormId.ToString());
            IEnumerable<System.Xml.Linq.XElement> FileRow1 = ObjXDocStagging.Descendants("Row");

            try
            {
                // Each config row is one rule: a total column FieldName, the addend columns, the
                // group id FieldPID, and the key column PrimaryField.
                foreach (System.Xml.Linq.XElement var in FileRow)
                {
                    FieldName = var.Attribute("FieldName").Value;
                    FieldPID = var.Attribute("FieldPID").Value;
                    ValType = var.Attribute("AddFieldName").Value;
                    PrimaryField = var.Attribute("PrimaryField").Value;
                    SheetId = var.Attribute("SheetID").Value;
                    // Only Field[0] to Field[7] are used. Names past the eighth are ignored, and a
                    // list of fewer than eight makes Field[7] throw IndexOutOfRangeException,
                    // which the catch wraps with the sheet and field name.
                    Field = ValType.Split('|');
                    // A group row fails when its total differs from the sum of the eight addends.
                    // An empty value counts as 0. Other text goes through Convert.ToDecimal with
                    // the current culture, and anything that is not a number throws
                    // FormatException. Example: total "100" with addends 10, 20, empty, 30, 0, 15,
                    // 5, 10 sums to 90, so the row is reported. A total of "90" would pass.
                    var validationRow = (from FileRow3 in FileRow1.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                         where Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(FieldName).Value) ? FileRow3.Attribute(FieldName).Value : "0")
                                         != Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[0]).Value) ? FileRow3.Attribute(Field[0]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[1]).Value) ? FileRow3.Attribute(Field[1]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[2]).Value) ? FileRow3.Attribute(Field[2]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[3]).Value) ? FileRow3.Attribute(Field[3]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[4]).Value) ? FileRow3.Attribute(Field[4]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[5]).Value) ? FileRow3.Attribute(Field[5]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[6]).Value) ? FileRow3.Attribute(Field[6]).Value : "0")
                                         + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[7]).Value) ? FileRow3.Attribute(Field[7]).Value : "0")
                                         select new
                                         {
                                             // The sum is worked out again here for the error
                                             // record. ReportedValue is the raw text, so an empty
                                             // total is reported as empty even though it was
                                             // compared as 0.
                                             PanNo = FileRow3.Attribute(PrimaryField).Value,
                                             ReportedValue = FileRow3.Attribute(FieldName).Value,
                                             ExpectedValue = Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[0]).Value)
                                             ? FileRow3.Attribute(Field[0]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[1]).Value) ? FileRow3.Attribute(Field[1]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[2]).Value) ? FileRow3.Attribute(Field[2]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[3]).Value) ? FileRow3.Attribute(Field[3]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[4]).Value) ? FileRow3.Attribute(Field[4]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[5]).Value) ? FileRow3.Attribute(Field[5]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[6]).Value) ? FileRow3.Attribute(Field[6]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[7]).Value) ? FileRow3.Attribute(Field[7]).Value : "0")
                                         }).ToArray();

                    // Nothing is added, and the counter is left unchanged, when the group is empty
                    // or every row in it balances.
                    if (validationRow.Count() > 0)
                    {
                        foreach (var dr in validationRow)
                        {
                            iErrCount = iErrCount + 1;
                            // ColumnName is the total column, and ExpectedValue is the decimal sum
                            // (90 in the example above). The description lists the eight addend
                            // column names in order, not their values.
                            xmlRecordError.Root.Add(
                                                    new System.Xml.Linq.XElement("Error", new System.Xml.Linq.XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new System.Xml.Linq.XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                    new System.Xml.Linq.XAttribute("ColumnName", FieldName),
                                                    new System.Xml.Linq.XAttribute("ReportedValue", dr.ReportedValue),
                                                    new System.Xml.Linq.XAttribute("ExpectedValue", dr.ExpectedValue),
                                                    new System.Xml.Linq.XAttribute("Description", "Value Of '" + FieldName + "' Should Be Equal To Addition of(" + Field[0] + " + " + Field[1] + " + " + Field[2] + " + " + Field[3] + " + " + Field[4] + " + " + Field[5] + " + " + Field[6] + " + " + Field[7] + ")")
                                                    )

                            );

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The wrapping message names the sheet and the FieldName last read, which is the
                // rule in progress, and embeds the full inner exception text. The original
                // exception is also kept as InnerException. If the failure comes before any
                // SheetID is read, the sheet is looked up as 0.
                string Errmsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Errmsg, ex);
            }
        }
        #endregion

        #region Additional 2 Fiels Added Compared With One ValType = 16
        /// <summary>
        /// Till 6th April 2020 data Field value Should Be Equal To Addition of( value1 + value2 + value3 + value4 + value5 + value6)
        /// </summary>
        /// <example>
        /// From 7th April 2020 Data Onwards data Field value Should Be Equal To Addition of( value1 + value2 + value3 + value4 + value5 + value6 + value7)
        /// ValType=16,FieldName hence total is on 6th,compareFiekd-
        /// BDR.netext51_l3poreconducts.AggregateExposuretotrap.Total|IfBorrowerIsCorporateFailCriteriaLimit_6|
        /// IfBorrowerNotCorporateFailCriteriaBalAmount_8|IfBorrowerIsNotCorporatePosAlloctedBalAmount_10|
        /// IfBorrowerIsCorporatePosAlloctedLimit_5|IfBorrowerNotCorporateCorpOrgPos_9|
        /// IfBorrowerIsCorporateCorpOrgGuarantee_4
        /// </example>
        /// <param name="ObjXDocStagging"></param>
        /// <param name="ObjXDocValConfig"></param>
        /// <param name="xmlRecordError"></param>
        /// <param name="iErrCount"></param>
        /// <param name="ErrorFile"></param>
        /// <param name="FormId"></param>
        public void FnAdditionCrilc2(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string ValType = "";
            string PrimaryField = "";
            string[] Field = new string[] { "" };
            string SheetId = null;
            // Same shape as the ValType 15 check, but for ValType "16" rules whose totals have six
            // addends, Field[0] to Field[5].
            IEnumerable<System.Xml.Linq.XElement> FileRow = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "16" && q.Attribute("FormId").Value == FormId.ToString());
            IEnumerable<System.Xml.Linq.XElement> FileRow1 = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (System.Xml.Linq.XElement var in FileRow)
                {
                    FieldName = var.Attribute("FieldName").Value;
                    FieldPID = var.Attribute("FieldPID").Value;
                    ValType = var.Attribute("AddFieldName").Value;
                    PrimaryField = var.Attribute("PrimaryField").Value;
                    SheetId = var.Attribute("SheetID").Value;
                    // Names past the sixth are ignored, and a list of fewer than six makes
                    // Field[5] throw IndexOutOfRangeException, which the catch wraps.
                    Field = ValType.Split('|');
                    // Example: total "60" with addends 10, 10, 10, 10, 10 and empty sums to 50, so
                    // the row is reported with ExpectedValue 50. A blank total with all addends
                    // blank compares 0 with 0 and passes.
                    var validationRow = (from FileRow3 in FileRow1.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                         where Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(FieldName).Value) ? FileRow3.Attribute(FieldName).Value : "0")
                                         != Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[0]).Value) ? FileRow3.Attribute(Field[0]).Value : "0")
                                          + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[1]).Value) ? FileRow3.Attribute(Field[1]).Value : "0")
                                          + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[2]).Value) ? FileRow3.Attribute(Field[2]).Value : "0")
                                          + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[3]).Value) ? FileRow3.Attribute(Field[3]).Value : "0")
                                          + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[4]).Value) ? FileRow3.Attribute(Field[4]).Value : "0")
                                          + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[5]).Value) ? FileRow3.Attribute(Field[5]).Value : "0")
                                         select new
                                         {
                                             PanNo = FileRow3.Attribute(PrimaryField).Value,
                                             ReportedValue = FileRow3.Attribute(FieldName).Value,
                                             ExpectedValue = Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[0]).Value)
                                             ? FileRow3.Attribute(Field[0]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[1]).Value) ? FileRow3.Attribute(Field[1]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[2]).Value) ? FileRow3.Attribute(Field[2]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[3]).Value) ? FileRow3.Attribute(Field[3]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[4]).Value) ? FileRow3.Attribute(Field[4]).Value : "0")
                                             + Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(Field[5]).Value) ? FileRow3.Attribute(Field[5]).Value : "0")
                                         }).ToArray();

                    if (validationRow.Count() > 0)
                    {
                        // One error is written per failing row, in staging document order within
                        // the group.
                        foreach (var dr in validationRow)
                        {
                            iErrCount = iErrCount + 1;
                            // Same layout as the eight-addend check: the total column, its raw
                            // text, the decimal sum, and the six addend names in the description.
                            xmlRecordError.Root.Add(
                                                    new System.Xml.Linq.XElement("Error", new System.Xml.Linq.XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new System.Xml.Linq.XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                    new System.Xml.Linq.XAttribute("ColumnName", FieldName),
                                                    new System.Xml.Linq.XAttribute("ReportedValue", dr.ReportedValue),
                                                    new System.Xml.Linq.XAttribute("ExpectedValue", dr.ExpectedValue),
                                                    new System.Xml.Linq.XAttribute("Description", "Value Of '" + FieldName + "' Should Be Equal To Addition of( " + Field[0] + " + " + Field[1] + " + " + Field[2] + " + " + Field[3] + " + " + Field[4] + " + " + Field[5] + ")")
                                                    )

                            );

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wrapped the same way as the ValType 15 check, so the caller's message shows
                // which sheet and total column were being checked.
                string Errmsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Errmsg, ex);
            }
        }
        #endregion

        #region Compare Greater than two fiels
        /// <summary>
        /// FieldName Should be less than or equal to OtherFieldName
        /// </summary>
        /// <example>
        /// BDR.netext51_l3poreconducts.AggregateExposuretotrap.IfBorrowerIsCorporateFailCriteriaLimit_6Y|BDR.netext51_l3poreconducts.AggregateExposuretotrap.IfBorrowerIsCorporateCorpOrgGuarantee_4MM
        /// </example>
        /// <param name="ObjXDocStagging"></param>
        /// <param name="ObjXDocValConfig"></param>
        /// <param name="xmlRecordError"></param>
        /// <param name="iErrCount"></param>
        /// <param name="ErrorFile"></param>
        /// <param name="FormId"></param>
        public void FnCompareTwoFieldsForCrilc(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string OtherFieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetId = null;
            // Selects ValType "17" rules. Each rule names two columns of the same staging row:
            // FieldName and OtherFieldName.
            IEnumerable<System.Xml.Linq.XElement> FileRow = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "17" && q.Attribute("FormId").Value == FormId.ToString());
            IEnumerable<System.Xml.Linq.XElement> FileRow1 = ObjXDocStagging.Descendants("Row");
            // Holds the raw NPADueToForeignCountryRegulation text of the row being checked in the
            // special case below.
            string FieldValue;
            try
            {
                foreach (System.Xml.Linq.XElement var in FileRow)
                {
                    FieldName = var.Attribute("FieldName").Value;
                    OtherFieldName = var.Attribute("OtherFieldName").Value;
                    FieldPID = var.Attribute("FieldPID").Value;
                    PrimaryField = var.Attribute("PrimaryField").Value;
                    SheetId = var.Attribute("SheetID").Value;
                    // A row fails only when FieldName is strictly greater than OtherFieldName,
                    // with empty values read as 0. For example, 50 against 40 fails, while 40
                    // against 40 passes, and so do an empty value against an empty one, since both
                    // read as 0. Non-numeric text throws FormatException.
                    var validationRow = (from FileRow3 in FileRow1.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                         where Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(FieldName).Value) ? FileRow3.Attribute(FieldName).Value : "0")
                                         > Convert.ToDecimal(!string.IsNullOrEmpty(FileRow3.Attribute(OtherFieldName).Value) ? FileRow3.Attribute(OtherFieldName).Value : "0")
                                         select new
                                         {
                                             // PanNo is the row's PrimaryField value; it goes into
                                             // the description so the failing row can be found.
                                             PanNo = FileRow3.Attribute(PrimaryField).Value,
                                             ReportedValue = FileRow3.Attribute(FieldName).Value,
                                         }).ToArray();

                    if (validationRow.Count() > 0)
                    {
                        foreach (var dr in validationRow)
                        {
                            iErrCount = iErrCount + 1;
                            // ExpectedValue here is text naming the other column, not a number,
                            // and the description ends with the row key.
                            xmlRecordError.Root.Add(
                                                    new System.Xml.Linq.XElement("Error", new System.Xml.Linq.XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new System.Xml.Linq.XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                    new System.Xml.Linq.XAttribute("ColumnName", FieldName),
                                                    new System.Xml.Linq.XAttribute("ReportedValue", dr.ReportedValue),
                                                    new System.Xml.Linq.XAttribute("ExpectedValue", "Less Than or equal to :-" + OtherFieldName),
                                                    new System.Xml.Linq.XAttribute("Description", FieldName + " Should be less than or equal to " + OtherFieldName + " :- " + PrimaryField + ":" + dr.PanNo)
                                                    )

                            );

                        }
                    }

                    // This query is lazy and captures FieldPID. It is enumerated only within this
                    // iteration, so it sees this rule's group; enumerating it after the loop would
                    // filter with the last FieldPID assigned.
                    var validationRow2 = FileRow1.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);


                    // This second pass runs only for a rule whose FieldName is exactly this column
                    // name. It comes after that rule's comparison check, so its errors follow that
                    // rule's comparison errors.
                    if (FieldName == "OfTEExposurethroughOverseasBranchesofIndianBanks")
                    {
                        foreach (System.Xml.Linq.XElement var3 in validationRow2)
                        {
                            // As in the decimal checks, an empty value is read as 0. Any other
                            // value that float.Parse rejects throws FormatException, which the
                            // catch below wraps with the sheet and field.
                            float validationRow3 = float.Parse(!string.IsNullOrEmpty(var3.Attribute(FieldName).Value) ? var3.Attribute(FieldName).Value : "0");
                            // Every row in the group needs this attribute. The test below is
                            // case-sensitive, so only the exact text "true" triggers it.
                            FieldValue = var3.Attribute("NPADueToForeignCountryRegulation").Value;
                            // Example: flag "true" with value "0.00" parses to 0 and is reported.
                            // Flag "true" with "12.5", or flag "false" with "0", is not reported.
                            if (FieldValue == "true" && validationRow3 == 0)
                            {
                                string PrimaryFieldValue = var3.Attribute(PrimaryField).Value;
                                string ReportedValue = var3.Attribute(FieldName).Value;
                                iErrCount = iErrCount + 1;
                                // ReportedValue here is the parsed float (0), not the raw text.
                                // ExpectedValue is left empty, and the description ends with the
                                // row's key.
                                xmlRecordError.Root.Add(
                                                        new System.Xml.Linq.XElement("Error", new System.Xml.Linq.XAttribute("ErrorNo", iErrCount.ToString()),
                                                        new System.Xml.Linq.XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                        new System.Xml.Linq.XAttribute("ColumnName", FieldName),
                                                        new System.Xml.Linq.XAttribute("ReportedValue", validationRow3),
                                                        new System.Xml.Linq.XAttribute("ExpectedValue", ""),
                                                        new System.Xml.Linq.XAttribute("Description", "NPA due to foreign country regulations” is true then “Of TE, Exposure through Overseas' Branches of Indian Banks” cannot be 0.00 " + PrimaryField + ":" + PrimaryFieldValue)
                                                        )

                                );

                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Wrapped like the other checks, so a failure in either the comparison pass or the
                // second pass reports the sheet and the FieldName of the rule in progress.
                string Errmsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Errmsg, ex);
            }
        }
        #endregion
    }
}
