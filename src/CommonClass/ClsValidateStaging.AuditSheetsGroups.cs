/*
 * Runs cross-field checks on a staging XDocument and appends an Error element to the shared error
 * document for each failure. Each check takes its rules from validation-config rows chosen by a
 * ValType number and the form id. It finds staging rows by matching their PreLnkBaseId attribute
 * to a config FieldPID. Every error-producing check takes iErrCount by reference and increments it
 * before adding an error, so ErrorNo values keep counting across all checks that write to one
 * error document. The group check also loads a master XML file, chosen by a per-form flag read
 * from Returns.xml.
 */
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System;
using System.Configuration;
using System.Data;
using Serilog;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Text.RegularExpressions;

using ICSharpCode.SharpZipLib.Zip;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Checks the reported audit status against a date field on the same return. "AUDITED"
        /// requires the date to be filled in. "UN-AUDITED" requires it to be blank. Any other
        /// status adds no error. xmlRecordError must already have a root element, because errors
        /// are added under it.
        /// </summary>
        public void FnGEAuditedUnaudited(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref Int32 iErrCount, string ErrorFile, int FormId)
        {
                string lStrSheetId = "";

                string Code = "";
                string DtCode = "";
                
                string FieldPID = "";
                string DtFieldPID = "";

                string ColumnName = "";
                string ReportedValue = "";

                    // Takes only ValType 20 rules for this form with Code 1004, 1005 or 1006. The
                    // branches below pick two of these rows by Code, and which two depends on the
                    // form id.
                    IEnumerable<XElement> ValConFig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "20" && q.Attribute("FormId").Value == FormId.ToString() && (q.Attribute("Code").Value == "1005" || q.Attribute("Code").Value == "1004" || q.Attribute("Code").Value == "1006") select q;

                    IEnumerable<XElement> StagingData = (from q in ObjXDocStagging.Descendants("Row") select q);
                XElement GEStaging, DateStagingField;
                string[] Values = new string[2];
                // For form 1039 the status field is the Code 1005 rule and the date field is the
                // Code 1006 rule. First throws if either rule is missing from the config.
                if (FormId == 1039)
                    {
                        XElement AuditField = ValConFig.Where(x => x.Attribute("Code").Value == "1005").First();
                        FieldPID = AuditField.Attribute("FieldPID").Value;

                    XElement DFieldPID = ValConFig.Where(x => x.Attribute("Code").Value == "1006").First();
                    DtFieldPID = DFieldPID.Attribute("FieldPID").Value;

                    Code = AuditField.Attribute("Code").Value;
                    DtCode = DFieldPID.Attribute("Code").Value;
                    lStrSheetId = AuditField.Attribute("SheetID").Value;
                    }
                    // For forms 2039, 2066, 2067 and 2068 the codes move down by one: 1004 is the
                    // status field and 1005 is the date field. The sheet id always comes from the
                    // status rule.
                    if (FormId == 2039 || FormId == 2066|| FormId == 2067|| FormId == 2068)
                    {
                        XElement AuditField = ValConFig.Where(x => x.Attribute("Code").Value == "1004").First();
                        FieldPID = AuditField.Attribute("FieldPID").Value;

                    XElement DFieldPID = ValConFig.Where(x => x.Attribute("Code").Value == "1005").First();
                    DtFieldPID = DFieldPID.Attribute("FieldPID").Value;

                    Code = AuditField.Attribute("Code").Value;
                    DtCode = DFieldPID.Attribute("Code").Value;
                    lStrSheetId = AuditField.Attribute("SheetID").Value;
                    }

                    // Each staging row must match both the rule's FieldPID and its Code, with the
                    // staging Code trimmed first. First takes the earliest match, so duplicate
                    // rows after it are ignored, and it throws when nothing matches.
                    GEStaging = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID && q.Attribute("Code").Value.ToString().Trim() == Code).First();
                    DateStagingField = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == DtFieldPID && q.Attribute("Code").Value.ToString().Trim() == DtCode).First();
                    // ToUpper makes the comparison case-insensitive, but surrounding spaces are
                    // not trimmed. For example, "Audited" matches and " Audited" does not.
                    if (GEStaging.Attribute("Value").Value.ToUpper() == "AUDITED")
                    {
                        // Only a null or zero-length date counts as missing. A value of spaces
                        // counts as reported and passes.
                        if (string.IsNullOrEmpty(DateStagingField.Attribute("Value").Value))
                        {
                            iErrCount++;
                            ColumnName = DateStagingField.Attribute("CodeDescription").Value;
                            ReportedValue = DateStagingField.Attribute("Value").Value;
                            // The error uses the date field's CodeDescription as the column name.
                            // The sheet name comes from converting the status rule's SheetID to an
                            // int and looking it up in SheetDetail.
                            xmlRecordError.Root.Add(
                                                                   new XElement("Error",
                                                                       new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                       new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId))),
                                                                       new XAttribute("ColumnName", ColumnName),
                                                                       new XAttribute("ReportedValue", ReportedValue),
                                                                       new XAttribute("ExpectedValue", ""),
                                                                       new XAttribute("Description", "" + ColumnName + " Is Mandatory.")
                                                                       )
                                                                   );
                        }
                    }

                if (GEStaging.Attribute("Value").Value.ToUpper() == "UN-AUDITED")
                {
                    // This is the reverse of the audited case: any non-empty date is an error, and
                    // the reported date goes into ReportedValue.
                    if (!string.IsNullOrEmpty(DateStagingField.Attribute("Value").Value))
                    {
                        iErrCount++;
                        ColumnName = DateStagingField.Attribute("CodeDescription").Value;
                        ReportedValue = DateStagingField.Attribute("Value").Value;
                        xmlRecordError.Root.Add(
                                                               new XElement("Error",
                                                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId))),
                                                                   new XAttribute("ColumnName", ColumnName),
                                                                   new XAttribute("ReportedValue", ReportedValue),
                                                                   new XAttribute("ExpectedValue", ""),
                                                                   new XAttribute("Description", "When Report status is Un-Audited " + ColumnName + " Must not be reported.")
                                                                   )
                                                               );
                    }
                }
        }
        /// <summary>
        /// Compares values between two groups of staging rows, one group per FieldPID, for every
        /// ValType 21 rule of the form. Rules with TypeVal "PAN" report values that appear in both
        /// groups. All other rules pair rows by a shared key and report values that differ.
        /// </summary>
        public void FnCompareTwoSheetvalueForCRILC(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref Int32 iErrCount, string ErrorFile, int FormId)
        {
                string lStrSheetId = "";
                string FieldName = "";
                string ValType = "";
                string FieldPID = "";
                string OtherFieldPID = "";
                string OtherFieldName="";
                string PrimaryField = "";
                
            // The rules run in config order, and each rule's errors are added before the next rule
            // starts.
            IEnumerable<XElement> ValConFig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "21" && q.Attribute("FormId").Value == FormId.ToString() select q;
                IEnumerable<XElement> SheetData = (from q in ObjXDocStagging.Descendants("Row") select q);
              
                foreach (var conf in ValConFig)
                {
                    // Every attribute read here must exist on the rule row. Reading .Value on a
                    // missing attribute throws.
                    lStrSheetId = conf.Attribute("SheetID").Value;
                    FieldName = conf.Attribute("FieldName").Value;
                    ValType = conf.Attribute("TypeVal").Value;
                    FieldPID = conf.Attribute("FieldPID").Value;
                    OtherFieldPID = conf.Attribute("OtherFieldPID").Value;
                    OtherFieldName = conf.Attribute("OtherFieldName").Value;
                    PrimaryField = conf.Attribute("PrimaryField").Value;
                
                // TypeVal is compared after ToUpper, so "pan" and "Pan" also take this branch.
                if (ValType.ToUpper() == "PAN")
                {
                    IEnumerable<XElement> PanCommonTwoForm = from q in SheetData where q.Attribute("PreLnkBaseId").Value == FieldPID select q;
                    // Collects the FieldName value of every row in the first group, duplicates
                    // included. Each of these rows must carry the FieldName attribute.
                    List<string> lstPan = PanCommonTwoForm.Select(s => s.Attribute(FieldName).Value).ToList();

                    // A row in the second group is an error when its non-empty OtherFieldName
                    // value is also in the first group's list. For example, if the first group
                    // holds "A1" and "B2", and the second group has rows with "B2", "C3" and "",
                    // only the "B2" row is reported. The error shows that row's FieldName value,
                    // so second-group rows must carry FieldName as well.
                    var PanDiff =(SheetData.Where(q=>q.Attribute("PreLnkBaseId").Value== OtherFieldPID).Where(x => (lstPan.Contains(x.Attribute(OtherFieldName).Value) && x.Attribute(OtherFieldName).Value != ""))).Select(x => new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(FieldName).Value }).ToArray();

                        if (PanDiff.Count() > 0)
                    {
                        foreach (var des in PanDiff)
                        {
                            iErrCount++;

                            xmlRecordError.Root.Add(
                                                                    new XElement("Error",
                                                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId))),
                                                                        new XAttribute("ColumnName", FieldName),
                                                                        new XAttribute("ReportedValue", des.ReportedValue),
                                                                        new XAttribute("ExpectedValue", ""),
                                                                        new XAttribute("Description", "If the " + FieldName + " is reported in Sec 1 it should not be repeated in " + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId)))
                                                                        )
                                                                    );
                        }
                    }
                }
                else
                {
                     // Both queries are deferred. The Join below enumerates each of them once.
                     IEnumerable<XElement> StagingFieldElement = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);
                    IEnumerable<XElement> StagingOtherFieldElement = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == OtherFieldPID);
                    // Pairs rows from the two groups that share the same PrimaryField value, then
                    // keeps pairs where both values are non-empty and unequal. For example, key P1
                    // with "10" in the first group and "12" in the second gives one error with
                    // ReportedValue "12" and ExpectedValue "10". A key that appears twice in one
                    // group pairs with every matching row in the other group, so it can produce
                    // several errors.
                    var DataDiff = StagingFieldElement.Join(StagingOtherFieldElement, X => (string)X.Attribute(PrimaryField), Y => (string)Y.Attribute(PrimaryField), (X, Y) => new { X, Y }).Where(b => (string)b.X.Attribute(FieldName) != (string)b.Y.Attribute(OtherFieldName) && (string)b.Y.Attribute(OtherFieldName) != "" && (string)b.X.Attribute(FieldName) != "" ).Select(b => new { PanNo = b.X.Attribute(PrimaryField).Value, ReportedValue = b.Y.Attribute(OtherFieldName).Value, ReportedValue1 = b.X.Attribute(FieldName).Value }).ToArray();
                    if (DataDiff.Count() > 0)
                    {
                        foreach (var des in DataDiff)
                        {
                            iErrCount++;

                            xmlRecordError.Root.Add(
                                                                    new XElement("Error",
                                                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId))),
                                                                        new XAttribute("ColumnName", FieldName + "|" + OtherFieldName),
                                                                        new XAttribute("ReportedValue", des.ReportedValue),
                                                                        new XAttribute("ExpectedValue", des.ReportedValue1),
                                                                        new XAttribute("Description", "Data Reported in Section 1 for Column " + FieldName + " Does not Match with " + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId)) + " Column " + OtherFieldName + " for Common reported PanNo : " + des.PanNo + "")
                                                                        )
                                                                    );
                        }
                    }
                }


                }
        }

        public void FnTCEValForRlc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref Int32 iErrCount, string ErrorFile, int FormId)
        {
            try
            {
            }

            catch (Exception ex)
            {
                // The message packs the sheet name, a fixed label and the full exception text,
                // separated by "|". The original exception is kept as the inner exception.
                string MsgErrorAppend = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(4)) +  "|" + "TCEAsPerOfCapitalFunds" + "|" + ex.ToString();

                throw new SystemException(MsgErrorAppend, ex);
            }


        }

        /// <summary>
        /// Checks staged values against a group master file for every ValType 11 rule of the form
        /// whose DescdMaster reads GROUPMASTER in any case. For each staged row it looks up the
        /// master rows with the same key and reports the ones whose value differs.
        /// </summary>
        public void FnValidateGroup(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref Int32 iErrCount, string ErrorFile, int FormId)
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

                    // The two app settings are joined with no separator. RepositoryPath must
                    // therefore end with a path separator, or the folder name and XmlDataBasePath
                    // run together.
                    string RepositoryPath = Convert.ToString(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"]);
                    string AllowCims = GetReturnAttributeValue(RepositoryPath + "Returns.xml", FormId.ToString(), "IsCims");
                    bool IsCims;
                    // If the IsCims flag is missing or is not "true" or "false" in any case, the
                    // standard master file is used.
                    if (!bool.TryParse(AllowCims, out IsCims))
                    {
                        IsCims = false;
                    }
                    XDocument objXDocMaster;
                    if (IsCims)
                    {
                        objXDocMaster = XDocument.Load(RepositoryPath + "MasterFile_Cims.xml");
                    }
                    else
                    {
                        objXDocMaster = XDocument.Load(RepositoryPath + "MasterFile.xml");
                    }
                    string lStrSheetId = "";
                // The filter compares DescdMaster in upper case. The element lookup below,
                // however, uses the attribute exactly as written, and XML element names are
                // case-sensitive.
                IEnumerable<XElement> ValConFig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "11" && q.Attribute("FormId").Value == FormId.ToString() && q.Attribute("DescdMaster").Value.ToUpper()== "GROUPMASTER"  select q;
               foreach (var conf in ValConFig)
                {
                    FieldName = conf.Attribute("FieldName").Value;
                    CompareFieldName = conf.Attribute("CompareFieldName").Value;
                    FieldPID = conf.Attribute("FieldPID").Value;
                    DescdMaster = conf.Attribute("DescdMaster").Value;
                    MasterField = conf.Attribute("MasterField").Value;
                    MasterFieldCompare = conf.Attribute("MasterFieldCompare").Value;
                    PrimaryField = conf.Attribute("PrimaryField").Value;
                    lStrSheetId = conf.Attribute("SheetID").Value;
            

                    // Takes every Row under any element named by DescdMaster, at any depth in the
                    // chosen master file.
                    IEnumerable<XElement> dMF = objXDocMaster.Descendants(DescdMaster).Descendants("Row");
                    IEnumerable<XElement> StagingData = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);
                    // Pairs each staged row with every master row whose MasterFieldCompare equals
                    // the row's CompareFieldName value. A pair is kept when the staged FieldName
                    // differs from the master's MasterField. For example, key K1 staged as "A"
                    // against a master K1 of "B" gives ReportedValue "A" and ExpectedValue "B". If
                    // the master holds K1 twice, as "A" and "B", only the "B" pair is kept, so the
                    // row is still reported.
                    var GroupCodeDiff = (from gc in StagingData.AsEnumerable()
                                        join
mg in dMF.AsEnumerable()
on
(string)gc.Attribute(CompareFieldName) equals
(string)mg.Attribute(MasterFieldCompare)
                                         where (string)gc.Attribute(FieldName) != (string)mg.Attribute(MasterField)
                                select new
                                        {
                                            // Staged rows must carry the PrimaryField and
                                            // FieldName attributes, and master rows must carry
                                            // MasterField. Reading .Value on a missing attribute
                                            // throws.
                                            PanNo = gc.Attribute(PrimaryField).Value,
                                            CompareValue = (string)gc.Attribute(CompareFieldName),
                                            ReportedValue = gc.Attribute(FieldName).Value,
                                            ExpectedValue = mg.Attribute(MasterField).Value
                                        }).ToArray();
                    // This second match is keyed by the compare value against MasterFieldCompare
                    // and serves only as a gate. When it finds at least one mismatch, every row of
                    // GroupCodeDiff is reported; when it finds none, nothing is reported for this
                    // rule.
                    var GroupCodeMismatch = from gc in GroupCodeDiff
                                            join mg in dMF on gc.CompareValue equals (string)mg.Attribute(MasterFieldCompare)
                                            where gc.ReportedValue != (string)mg.Attribute(MasterField)
                                            select new
                                            {
                                                gc.PanNo,
                                                gc.ReportedValue,
                                                ExpectedValue = mg.Attribute(MasterField).Value
                                            };
                    // Count runs the deferred gate query once per rule. The master rows are read
                    // again each time it runs.
                    if (GroupCodeMismatch.Count() > 0)
                    {
                        // The loop reports the rows of GroupCodeDiff, not the rows of the gate
                        // query. Each error's description names the compare field and the row's
                        // PrimaryField value.
                        foreach (var des in GroupCodeDiff)
                        {
                            iErrCount++;

                            xmlRecordError.Root.Add(
                                                                    new XElement("Error",
                                                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(lStrSheetId))),
                                                                        new XAttribute("ColumnName", FieldName),
                                                                        new XAttribute("ReportedValue", des.ReportedValue),
                                                                        new XAttribute("ExpectedValue", des.ExpectedValue),
                                                                        new XAttribute("Description", "" + FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + des.PanNo)
                                                                        )
                                                                    );
                        }
                    }
                }
            }

                catch (Exception ex)
                { throw ex; }
            
        }





    }

}
