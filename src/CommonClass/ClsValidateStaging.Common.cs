/*
 * Runs cross-field checks on staging data for any form, and reads one attribute of a return entry
 * from a returns file. FnAdditionAndSubFor3 takes every config Row with ValType 555 and the given
 * FormId. For each one it scans the staging Rows with the configured PreLnkBaseId and flags any
 * whose main field is below the sum of three other fields. Each hit appends a numbered Error
 * element to xmlRecordError and advances the caller's iErrCount, so the caller must pass in the
 * same error document and counter across checks. GetReturnAttributeValue loads the returns file
 * and reads an attribute from the single Return with the given Id, logging instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Serilog;

namespace CommonClass
{
    /// <summary>
    /// Validation routine to be written that are common to all forms
    /// </summary>
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Serilog logger bound to this class as its source context; GetReturnAttributeValue writes
        /// its warnings and errors through it.
        /// </summary>
        private readonly ILogger logger = Log.ForContext<ClsValidateStaging>();

        // Same as ScreenName and WorkSheetName in ValidationConfig.xml
        private enum SheetDetail
        {
            /// <summary>
            /// The numbers matter: a config SheetID is converted to int and mapped back to the
            /// member name, which becomes the error's Sheet text, so SheetID "15" is reported as
            /// "Sec_1_Exp_LargeBorr".
            /// </summary>
            GeneralInformation = 1,
            SignatoryInformation = 2,
            SectionA = 3,
            SectionB = 4,
            SectionCOverSea = 5,
            SectionCDomestic = 6,
            SectionCGlobal = 7,
            RegulatoryCapital = 8,
            SectionATotal = 9,
            SectionBTotal = 10,
            SectionCOverSeaTotal = 11,
            SectionCDomesticTotal = 12,
            SectionCGlobalTotal = 13,
            CRILC_GeneralInformation = 14,
            Sec_1_Exp_LargeBorr = 15,
            Sec_2_WriteOff = 16,
            Sec_3_CurrAcc = 17,
            Sec_4_NonCo_op_Borr = 18,
            Sec_1_Exp_LargeBorr_total = 19,
            Sec_2_WriteOff_total = 20,
            Sec_3_CurrAcc_total = 21,
            SignatoryInfo = 22,
            RBI137BEFReport = 23,
            Sheet1 = 24,
            DefaultBorrowers = 25,
            OutOfDefault = 26,
            RFA_Fraud = 27
        }

        # region Write other validation routines
        public void FnAdditionAndSubFor3(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile
            , int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string OtherField = "";
            string OtherFieldPID = "";
            string CalculationType = "";
            string PrimaryField = "";
            string ErrorMsg = "";
            string[] Field = new string[] { "" };
            string sSheetID = null;

            // The query is lazy, so it runs when the foreach inside the try starts; a config Row
            // lacking ValType or FormId throws there and is wrapped by the catch.
            var ObjOutButtonVal = from xx in ObjXDocValConfig.Descendants("Row") where xx.Attribute("ValType").Value == "555" && xx.Attribute("FormId").Value == FormId.ToString() select xx;

            try
            {
                foreach (var item in ObjOutButtonVal)
                {
                    FieldName = item.Attribute("FieldName").Value;
                    FieldPID = item.Attribute("FieldPID").Value;
                    OtherField = item.Attribute("OtherField").Value;
                    OtherFieldPID = item.Attribute("OtherFieldPID").Value;
                    CalculationType = item.Attribute("CalculationType").Value;
                    PrimaryField = item.Attribute("PrimaryField").Value;
                    ErrorMsg = item.Attribute("ErrorMsg").Value;
                    sSheetID = item.Attribute("SheetID").Value;
                    // OtherField must name at least three fields separated by '|'. Only the first
                    // three are summed, and with fewer than three, Field[2] throws.
                    Field = OtherField.Split('|');

                    // A row is flagged when FieldName < Field[0] + Field[1] + Field[2], with empty
                    // values read as 0. For example, 100 against 40, 50 and 20 gives 100 < 110 and
                    // is reported, while 110 against the same is not. Every staging Row needs
                    // PreLnkBaseId, and rows with this PID need all four fields and PrimaryField,
                    // or the query throws.
                    var PanNoWithError = (from xx in ObjXDocStagging.Descendants("Row")
                                          where xx.Attribute("PreLnkBaseId").Value == FieldPID
                                          where Convert.ToDecimal(string.IsNullOrEmpty(xx.Attribute(FieldName).Value) ? "0" : xx.Attribute(FieldName).Value)
                                          < Convert.ToDecimal(string.IsNullOrEmpty(xx.Attribute(Field[0]).Value) ? "0" : xx.Attribute(Field[0]).Value)
                                          + Convert.ToDecimal(string.IsNullOrEmpty(xx.Attribute(Field[1]).Value) ? "0" : xx.Attribute(Field[1]).Value)
                                          + Convert.ToDecimal(string.IsNullOrEmpty(xx.Attribute(Field[2]).Value) ? "0" : xx.Attribute(Field[2]).Value)
                                          select new
                                          {
                                              PanNo = xx.Attribute(PrimaryField).Value,
                                              ReportedValue = xx.Attribute(FieldName).Value
                                          }).ToArray();
                    if (PanNoWithError.Count() > 0)
                    {
                        foreach (var item1 in PanNoWithError)
                        {
                            // iErrCount is passed by ref so numbering continues across checks and
                            // calls. The first error here gets the caller's count plus one.
                            iErrCount = iErrCount + 1;
                            // SheetID must be a number defined in SheetDetail. Otherwise
                            // Enum.GetName yields null and the Sheet attribute cannot be built.
                            xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), (Convert.ToInt32(sSheetID)))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", item1.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", ErrorMsg + ": Field:-" + FieldName + "," + PrimaryField + ":" + item1.PanNo)
                                ));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure comes before any config row is read, sSheetID is still null.
                // Convert.ToInt32 turns that into 0, which no SheetDetail member has, so the sheet
                // part of the message is blank.
                string tempmsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), (Convert.ToInt32(sSheetID))) + "|" + FieldName + "|" + ex.ToString();
                SystemException se = new SystemException(tempmsg, ex);
                // The wrapper keeps the original exception as InnerException, while its message
                // carries the sheet and field that were being checked.
                throw se;
            }
        }
        # endregion Write other validation routines

        #region GetReturnAttributeValue
        /// <summary>
        ///  read return date from Returns.xml
        /// </summary>
        /// <param name="returnFileWithPath">C:\staging\datatmp\Return.xml</param>
        /// <param name="returnId">14</param>
        /// <param name="attributeName">ReturnDate</param>
        /// <returns>return attribute's value, in case of error/absence returns empty string</returns>
        private string GetReturnAttributeValue(string returnFileWithPath, string returnId, string attributeName)
        {
            string rtVal = string.Empty;
            XDocument xDoc;            
            IEnumerable<XElement> xEle;

            try
            {
                #region Load Return file
                // The file is loaded again on every call; nothing is cached between calls.
                xDoc = XDocument.Load(returnFileWithPath);
                // Every Return element needs an Id attribute. One without it throws inside the
                // filter, and the catch logs that.
                xEle = from xele in xDoc.Descendants("Return")
                       where xele.Attribute("Id").Value.Equals(returnId)
                       select xele;
                #endregion Load Return file

                // Exactly one match is required, so duplicate Ids are handled the same as a
                // missing Id.
                if (1 == xEle.Count())
                {
                    XElement xe = xEle.First();

                    // A missing attribute is not logged; the initial value is returned unchanged.
                    if (null != xe.Attribute(attributeName))
                    {
                        rtVal = xe.Attribute(attributeName).Value;
                    }
                }
                else
                {
                    logger.Warning("Either zero or more than one entry in returns.xml for returnId={rId}", returnId);
                }

            }
            catch (Exception e)
            {
                logger.Error(e, "Error while fetching attribute value from file. ReturnFileName={rfname} AttributeName={aname}"
                    , returnFileWithPath, attributeName);
            }

            return rtVal;
        }

        #endregion GetReturnAttributeValue
    }

    /// <summary>
    /// Represents a class which will hold the PanNo with its value.
    /// </summary>
    public class ErrorItem
    {
        public string PanNo { get; set; }
        public string ReportedValue { get; set; }
    }
}
