/*
 * Checks staged data rows against rules held in a validation-config XDocument and records each
 * failure as an Error element. Each public method picks the config Rows whose ValType is 10, 11,
 * 12 or 62 and whose FormId matches. For each config row it selects the staged Rows whose
 * PreLnkBaseId equals the config FieldPID and tests one field on them. Every method shares the ref
 * counter iErrCount, incrementing it before each Error is added, so calling several methods in
 * turn keeps one running ErrorNo sequence in the same xmlRecordError root. The master and compare
 * checks first read the IsCims flag for the form from Returns.xml to choose which master XML file
 * to load.
 */
using Oracle.ManagedDataAccess.Client;
using Renci.SshNet;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Runs the ValType 10 check. For each config row it builds the list of MasterField values
        /// from the master Rows under the element named by Descd, then reports every staged row
        /// whose FieldName value is non-empty and not in that list. Example: master values
        /// {"A","B"} and staged values "C", "A", "" give one error, for "C", since "" is skipped.
        /// </summary>
        public void FnValidateMaster(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string SheetId = "";
            string _DescdMaster = "";
            string MasterField = "";
            string PrimaryField = "";
            // The folder prefix is joined to file names by plain concatenation, so the configured
            // path must already end with a separator.
            string MasterFile = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];
            bool IsCims = false;
            // The flag is looked up in Returns.xml by this form's id.
            string IsCims_Val = GetReturnAttributeValue(MasterFile + "Returns.xml", FormId.ToString(), "IsCims");
            // Any text that bool.TryParse rejects, including null or empty, leaves IsCims false,
            // so the standard master file is used. "True" and "true" both select the Cims file.
            if (Boolean.TryParse(IsCims_Val, out IsCims) == false) { IsCims = false; }
            XDocument ObjXDocMaster;
            if (IsCims == true) { ObjXDocMaster = XDocument.Load(MasterFile + "MasterFile_Cims.xml"); }
            else { ObjXDocMaster = XDocument.Load(MasterFile + "MasterFile.xml"); }
            // The query is deferred and runs when the loop below enumerates it. Every config Row
            // needs ValType and FormId, or .Value throws NullReferenceException. FormId is
            // compared as text, so a stored "010" would not match form 10.
            IEnumerable<XElement> dresult = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "10" && q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> rowOriginal = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement dr in dresult)
                {
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    _DescdMaster = dr.Attribute("Descd").Value;
                    MasterField = dr.Attribute("MasterField").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    // The list is rebuilt for each config row. Descendants matches the Descd
                    // element at any depth, and every master Row under it must carry MasterField
                    // or .Value throws.
                    List<string> lstMasterFile = ObjXDocMaster.Descendants(_DescdMaster).Descendants("Row").Select(q => q.Attribute(MasterField).Value).ToList();
                    // ToArray fixes the staged rows for this rule. Every staged Row must have a
                    // PreLnkBaseId attribute.
                    var objMappingCount = (from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q).ToArray();
                    // List.Contains is an exact, case-sensitive string match done by a linear
                    // scan, so "a" does not match a master "A". The cost grows with staged rows
                    // times master values.
                    var FnValidateMaster = (from x in objMappingCount
                                            where lstMasterFile.Contains(x.Attribute(FieldName).Value) == false && x.Attribute(FieldName).Value != ""
                                            select new { ReportedValue = x.Attribute(FieldName).Value, PanNo = x.Attribute(PrimaryField).Value }).ToArray();
                    if (FnValidateMaster.Count() > 0)
                    {
                        foreach (var drMapping in FnValidateMaster)
                        {
                            iErrCount++;
                            // SheetId must parse as an integer, and Enum.GetName maps it to a
                            // SheetDetail name. The Description joins the field, fixed text,
                            // PrimaryField and the row's key, for example "X Doesnt Match with
                            // Master.,PAN:ABC". ExpectedValue is left empty because no single
                            // master value is implied.
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", drMapping.ReportedValue), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Doesnt Match with Master.," + PrimaryField + ":" + drMapping.PanNo)));
                        }
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Runs the ValType 11 cross-field check. Each staged row is joined to master Rows whose
        /// MasterFieldCompare equals the row's CompareFieldName value, and an error is reported
        /// when the row's FieldName differs from the master's MasterField. Example: a staged row
        /// with Code "01" and Name "Foo", against a master row with Code "01" and Name "Bar",
        /// reports "Foo" with expected "Bar". Staged rows with no matching master key are not
        /// reported. Several master rows sharing a key can each yield an error.
        /// </summary>
        public void FnValidateCompare(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string CompareFieldName = "";
            string FieldPID = "";
            string DescdMaster = "";
            string MasterField = "";
            string MasterFieldCompare = "";
            string PrimaryField = "";
            try
            {
                string SheetId = "";
                string MasterFile = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];
                bool IsCims = false;
                string IsCims_Val = GetReturnAttributeValue(MasterFile + "Returns.xml", FormId.ToString(), "IsCims");
                if (Boolean.TryParse(IsCims_Val, out IsCims) == false) { IsCims = false; }
                XDocument ObjXDocMaster;
                if (IsCims == true) { ObjXDocMaster = XDocument.Load(MasterFile + "MasterFile_Cims.xml"); }
                else { ObjXDocMaster = XDocument.Load(MasterFile + "MasterFile.xml"); }
                IEnumerable<XElement> resultset = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "11" && q.Attribute("FormId").Value == FormId.ToString() select q;
                foreach (XElement dy in resultset)
                {
                    FieldName = dy.Attribute("FieldName").Value;
                    CompareFieldName = dy.Attribute("CompareFieldName").Value;
                    FieldPID = dy.Attribute("FieldPID").Value;
                    // This rule reads the master element name from DescdMaster, whereas ValType 10
                    // reads it from Descd.
                    DescdMaster = dy.Attribute("DescdMaster").Value;
                    MasterField = dy.Attribute("MasterField").Value;
                    MasterFieldCompare = dy.Attribute("MasterFieldCompare").Value;
                    PrimaryField = dy.Attribute("PrimaryField").Value;
                    SheetId = dy.Attribute("SheetID").Value;
                    IEnumerable<XElement> rowMasterFile = ObjXDocMaster.Descendants(DescdMaster).Descendants("Row");
                    IEnumerable<XElement> rowOriginal = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q;
                    // The string casts let a missing attribute read as null in the join key and
                    // the first comparison. The later .Value reads still need FieldName and
                    // PrimaryField on the staged row, and MasterField on the master row.
                    var FnValidateCompare = (from X in rowOriginal
                                             join Y in rowMasterFile
                                             on (string)X.Attribute(CompareFieldName) equals (string)Y.Attribute(MasterFieldCompare)
                                             where (string)X.Attribute(FieldName) != (string)Y.Attribute(MasterField) && X.Attribute(FieldName).Value != ""
                                             select new { PanNo = X.Attribute(PrimaryField).Value, ReportedValue = X.Attribute(FieldName).Value, ExpectedValue = Y.Attribute(MasterField).Value }).ToArray();
                    if (FnValidateCompare.Count() > 0)
                    {
                        foreach (var data in FnValidateCompare)
                        {
                            iErrCount++;
                            // Unlike the master check, ExpectedValue carries the master's value so
                            // the report shows both sides.
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", data.ReportedValue), new XAttribute("ExpectedValue", data.ExpectedValue), new XAttribute("Description", FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + data.PanNo)));
                        }
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Runs the ValType 12 enable/disable check. When Mandatory is "0", rows whose CompareField
        /// value is in the trigger list must leave FieldName blank, and a non-blank value is
        /// reported as blocked. For any other Mandatory text, those rows must fill FieldName, and a
        /// blank value is reported as mandatory.
        /// </summary>
        public void FnEnableDisable(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string CompareField = "";
            string CompareValue = "";
            string MandatoryStatus = "";
            string PrimaryField = "";
            string[] FieldValue = { "" };
            IEnumerable<XElement> resultset = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "12" && q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> rowOriginal = ObjXDocStagging.Descendants("Row");
            string SheetId;
            try
            {
                foreach (XElement dr in resultset)
                {
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    CompareField = dr.Attribute("CompareField").Value;
                    CompareValue = dr.Attribute("CompareValue").Value;
                    MandatoryStatus = dr.Attribute("Mandatory").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    // The trigger list comes from '|'-separated text, so "A|B" gives {"A","B"}. An
                    // empty CompareValue splits to one empty string, which then matches rows whose
                    // CompareField is "". Matching is exact and the CompareField value is not
                    // trimmed.
                    FieldValue = CompareValue.Split('|');
                    if (MandatoryStatus == "0")
                    {
                        // This is the special case for the resolution plan field when the trigger
                        // list holds a standard status. Here a filled value is only reported when
                        // the row's SMA value is "NA". Example: CompareField "Standard" with a
                        // filled field and SMA "NA" is reported, while SMA "SMA-1" is not.
                        if ((FieldName == "ResolutionPlanStatus" || FieldName == "RESOLUTIONPLANSTATUS") && (FieldValue.Contains("Standard") || FieldValue.Contains("Non-CDR Standard Restructured") || FieldValue.Contains("Standard Restructured under CDR")))
                        {
                            var FnEnAndMan = (from x in (from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q)
                                              where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() != "" &&
                                              ((x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) == "NA")
                                              select new { CompareFldVal = x.Attribute(CompareField).Value, ReportedValue = x.Attribute(FieldName).Value, PanNo = x.Attribute(PrimaryField).Value }).ToArray();
                            if (FnEnAndMan.Count() > 0)
                            {
                                foreach (var drMapping in FnEnAndMan)
                                {
                                    iErrCount++;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", drMapping.ReportedValue), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + drMapping.CompareFldVal + "', and SpecialMentionAccountsSMA is 'NA'" + PrimaryField + ":" + drMapping.PanNo)));
                                }
                            }
                        }
                        else
                        {
                            // This is the general blocked case. FieldName is trimmed before the
                            // blank test, so a value of only spaces counts as empty and is not
                            // reported.
                            var FnEnable = (from x in (from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q)
                                            where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() != ""
                                            select new { CompareFldVal = x.Attribute(CompareField).Value, ReportedValue = x.Attribute(FieldName).Value, PanNo = x.Attribute(PrimaryField).Value }).ToArray();
                            if (FnEnable.Count() > 0)
                            {
                                foreach (var drMapping in FnEnable)
                                {
                                    iErrCount++;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", drMapping.ReportedValue), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + drMapping.CompareFldVal + "'," + PrimaryField + ":" + drMapping.PanNo)));
                                }
                            }
                        }
                    }
                    else
                    {
                        // This is the mandatory case, and it has no SMA special case. A value of
                        // only spaces counts as blank and is reported.
                        var FnMan = (from x in (from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q)
                                     where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() == ""
                                     select new { CompareFldVal = x.Attribute(CompareField).Value, ReportedValue = x.Attribute(FieldName).Value, PanNo = x.Attribute(PrimaryField).Value }).ToArray();
                        if (FnMan.Count() > 0)
                        {
                            foreach (var drMapping in FnMan)
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", drMapping.ReportedValue), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Is Mandatory When " + CompareField + " is Equal To '" + drMapping.CompareFldVal + "'," + PrimaryField + ":" + drMapping.PanNo)));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception reaches the caller. Errors added before the failure stay in
                // xmlRecordError, and iErrCount keeps its increments.
                throw ex;
            }
        }

        /// <summary>
        /// Runs the ValType 62 conditional-mandatory check. Staged rows are reported when their
        /// CompareField value is in the trigger list, FieldName is blank after trimming, and the
        /// SMA value is SMA-0, SMA-1 or SMA-2. Example: CompareField "Standard", a blank field and
        /// SMA "SMA-2" give an error that names SMA-2.
        /// </summary>
        public void FnMantatoryWithCondition(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string CompareField = "";
            string CompareValue = "";
            string MandatoryStatus = "";
            string PrimaryField = "";
            string[] FieldValue = { "" };
            string SheetId;

            // The selection and .Value rules are the same as for the other ValTypes, so each
            // config Row needs all the attributes read below.
            IEnumerable<XElement> resultset = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "62" && q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> rowOriginal = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement dr in resultset)
                {
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    CompareField = dr.Attribute("CompareField").Value;
                    CompareValue = dr.Attribute("CompareValue").Value;
                    MandatoryStatus = dr.Attribute("Mandatory").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    FieldValue = CompareValue.Split('|');
                    // Either spelling of the field name, and of the SMA attribute on the staged rows,
                    // is acted on, as under ValType 12. Any other ValType 62 row adds no error.
                    if ((FieldName == "ResolutionPlanStatus" || FieldName == "RESOLUTIONPLANSTATUS") && (FieldValue.Contains("Standard") || FieldValue.Contains("Non-CDR Standard Restructured") || FieldValue.Contains("Standard Restructured under CDR")))
                    {
                        var FnEnAndMan = (from x in (from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == FieldPID select q)
                                          let SMA = x.Attribute("SpecialMentionAccountsSMA") ?? x.Attribute("SPECIALMENTIONACCOUNTSSMA")
                                          where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() == "" &&
                                          (SMA.Value.ToString().Trim() == "SMA-0" || SMA.Value.ToString().Trim() == "SMA-1" || SMA.Value.ToString().Trim() == "SMA-2")
                                          select new { CompareFldVal = x.Attribute(CompareField).Value, ReportedValue = x.Attribute(FieldName).Value, PanNo = x.Attribute(PrimaryField).Value, SMAStatus = SMA.Value }).ToArray();
                        if (FnEnAndMan.Count() > 0)
                        {
                            foreach (var drMapping in FnEnAndMan)
                            {
                                iErrCount++;
                                // The Description carries the untrimmed SMA text taken from the
                                // row.
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", drMapping.ReportedValue), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " is Mandatory When '" + CompareField + "' is Equal To '" + drMapping.CompareFldVal + "', and SpecialMentionAccountsSMA is '" + drMapping.SMAStatus + "'  " + PrimaryField + ":" + drMapping.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors already recorded and counter increments survive when this rethrows to the
                // caller.
                throw ex;
            }
        }
    }
}
