/*
 * Validates staging rows against rules from the validation config XML. Each method picks the rule
 * rows with its own ValType code for the given form, applies each rule to the staging rows whose
 * PreLnkBaseId equals the rule's FieldPID, and appends one Error element to xmlRecordError per
 * failure. The shared ref counter iErrCount is raised before each append, so ErrorNo values stay
 * sequential across calls. FnDuplicatePanRDB reports repeated pairs of two fields, FnDuplicatePan
 * reports repeated values of one field, and FnValidateTop1000Borrower compares fields against a
 * master XML file chosen by the form's IsCims flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using System.Data;

using System.Text.RegularExpressions;
using System.Configuration;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        //Function to check Duplicate PAN
        public void FnDuplicatePanRDB(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
           
            // These are declared outside the try so the catch block can put the current rule's
            // sheet and field into its message; they hold the last rule read when the failure
            // happened.
            string FieldName1 = "";
            string FieldName2 = "a";
            string FieldPID = "";
            string PrimaryField = "b";
            string SheetID = null;
            
            try
            {
                // Only rules with ValType "64" for this form apply; a rule or staging row missing
                // any attribute read with .Value throws, and the catch below rethrows it.
                var DataRows = from q in ObjXDocValConfig.Descendants("Row")
                               where q.Attribute("ValType").Value == "64" && q.Attribute("FormId").Value == FormId.ToString()
                               select q;

                foreach (XElement _objVal in DataRows)
                {
                    FieldName1 = _objVal.Attribute("FieldName1").Value;
                    FieldName2 = _objVal.Attribute("FieldName2").Value.ToString();
                    FieldPID = _objVal.Attribute("FieldPID").Value;
                    PrimaryField = _objVal.Attribute("PrimaryField").Value;
                    SheetID = _objVal.Attribute("SheetID").Value;
                   
                    var DataRows1 = ObjXDocStagging.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID);
                    // The two field values are joined with no separator to form the key, e.g.
                    // "ABCDE1234F" + "C01"; Skip(1) keeps every member after the first, so a key
                    // seen three times yields two rows. ToList runs the query while this rule's
                    // field names are still set.
                    var DataRows2 = DataRows1
                            .GroupBy(v => v.Attribute(FieldName1).Value + v.Attribute(FieldName2).Value)
                            .SelectMany(g => g.Skip(1)).ToList();

                    // The single-column table turns each duplicate into a "PAN|id" string so that
                    // Distinct below reports each repeated pair only once, however many extra
                    // copies exist.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Temp");
                    foreach (var duplicateRow in DataRows2)
                    {
                        string PAN = duplicateRow.Attribute(FieldName1).Value;
                        string BorCustid = duplicateRow.Attribute(FieldName2).Value;
                        
                        dt.Rows.Add(PAN + "|" + BorCustid);
                    }

                    var results = dt.AsEnumerable().Select(row => row.Field<String>("Temp")).Distinct();

                    // When no pair repeats, this rule adds no errors.
                    if (results.Count() > 0)
                    {
                        foreach (var pair in results)
                        {

                            // The stored string is split back into the first field value and the
                            // second field value.
                            string PAN = pair.Split('|')[0];
                            string BorCustid = pair.Split('|')[1];
                            iErrCount = iErrCount + 1;
                            
                            // The error names the second field as the column and reports its
                            // value; the sheet name is the SheetDetail enum name for the rule's
                            // numeric SheetID.
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount),
                                new XAttribute("Sheet", (System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)))),
                                new XAttribute("ColumnName", FieldName2),
                                new XAttribute("ReportedValue", BorCustid),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName2  +" should be Unique for same PAN "+", PAN: "+PAN)));
                        }
                    }
                }//for each val types close
            }//try close
            catch (Exception ErrMsg)
            {
                // The original exception is kept as the inner exception, and its text is added
                // after the sheet name and first field name.
                string strMsg = "Sheet:-" + System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName1 + "|" + ErrMsg.ToString();
                throw new System.SystemException(strMsg, ErrMsg);
            }
        }

        /// <summary>
        /// Reports repeated values of a single field for rules with ValType "62", without pairing
        /// it with a second field.
        /// </summary>
        public void FnDuplicatePan(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName1 = "";
            string FieldName2 = "a";
            string FieldPID = "";
            string PrimaryField = "b";
            string SheetID = null;
            try
            {
                var DataRows = from q in ObjXDocValConfig.Descendants("Row")
                               where q.Attribute("ValType").Value == "62" && q.Attribute("FormId").Value == FormId.ToString()
                               select q;

                foreach (XElement _objVal in DataRows)
                {
                    FieldName1 = _objVal.Attribute("FieldName1").Value;
                    FieldName2 = _objVal.Attribute("FieldName2").Value.ToString();
                    FieldPID = _objVal.Attribute("FieldPID").Value;
                    PrimaryField = _objVal.Attribute("PrimaryField").Value;
                    SheetID = _objVal.Attribute("SheetID").Value;

                    // Every row after the first that repeats a PAN of this FieldPID is reported.
                    var Duplicates = ObjXDocStagging.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID)
                            .GroupBy(v => v.Attribute(FieldName1).Value)
                            .SelectMany(g => g.Skip(1));
                    // Unlike the pair check, there is no Distinct step: a PAN appearing three
                    // times gives two errors. Each error names the PrimaryField value of that
                    // repeating row.
                    foreach (XElement Duplicate in Duplicates)
                    {
                        iErrCount = iErrCount + 1;
                        xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount),
                            new XAttribute("Sheet", (System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)))),
                            new XAttribute("ColumnName", FieldName1),
                            new XAttribute("ReportedValue", Duplicate.Attribute(FieldName1).Value),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", FieldName1 + " should not be repeated," + PrimaryField + ":" + Duplicate.Attribute(PrimaryField).Value)));
                    }
                }
            }
            catch (Exception ErrMsg)
            {
                string strMsg = "Sheet:-" + System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName1 + "|" + ErrMsg.ToString();
                throw new System.SystemException(strMsg, ErrMsg);
            }
        }

        //Function to Validate Top1000Borrower
        //MasterFile XML path = "RepositoryPath"+"XmlDataBasePath"
        public void FnValidateTop1000Borrower(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string Descd = "";
            string MasterField = "";
            string PrimaryField = "";
            string SheetID = "";

            // The two settings are joined directly, so the configured values themselves must
            // supply any path separator before the file names added below.
            string xmlDataBasePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];

            
            bool IsCims;
            // Any returned text that bool.TryParse rejects, such as null or "yes", leaves IsCims
            // false, so MasterFile.xml is loaded.
            string IsCimsFromXML = GetReturnAttributeValue(xmlDataBasePath + "Returns.xml", FormId.ToString(), "IsCims");

            if (!bool.TryParse(IsCimsFromXML, out IsCims))
            {
                IsCims = false;
            }

            // The empty document is replaced in both branches. These loads run outside the try, so
            // a missing file surfaces as the load's own exception.
            var ObjXDocumentMasterFile = new XDocument();
            if (IsCims == true)
            {
                ObjXDocumentMasterFile = XDocument.Load(xmlDataBasePath + "MasterFile_Cims.xml");

            }
            else
            {
                ObjXDocumentMasterFile = XDocument.Load(xmlDataBasePath + "MasterFile.xml");
            }




            // Only rules with ValType "65" for this form apply. All staging rows are taken here;
            // the join below narrows them to the rule's FieldPID.
            var DataRows = from q in ObjXDocValConfig.Descendants("Row")
                           where q.Attribute("ValType").Value == "65" && q.Attribute("FormId").Value == FormId.ToString()
                           select q;
            var ObjXDocumentRows = from g in ObjXDocStagging.Descendants("Row") select g;
            // Only rows under the Top1000Borrower element of the master file take part in the
            // join.
            var ObjDocumentMasterRows = ObjXDocumentMasterFile.Descendants("Top1000Borrower").Descendants("Row");

            try
            {
                foreach (XElement _objVal in DataRows)
                {
                    FieldName = _objVal.Attribute("FieldName").Value;
                    FieldPID = _objVal.Attribute("FieldPID").Value;
                    Descd = _objVal.Attribute("Descd").Value;
                    MasterField = _objVal.Attribute("MasterField").Value;
                    PrimaryField = _objVal.Attribute("PrimaryField").Value;
                    SheetID = _objVal.Attribute("SheetID").Value;

                    List<string> MasterDescdRows = ObjXDocumentMasterFile.Descendants(Descd).Descendants("Row").Select(q => q.Attribute(MasterField).Value).ToList();

                    // The key is the staging PAN plus PreLnkBaseId against the master PanNo plus
                    // this rule's FieldPID. For example, PAN "X" with PreLnkBaseId "7" matches
                    // PanNo "X" only when FieldPID is "7". A missing attribute casts to null and
                    // joins as empty text, and a PAN listed twice in the master is compared twice.
                    var joinedRows = from X in ObjXDocumentRows
                                     join Y in ObjDocumentMasterRows
                                  on (string)X.Attribute("PAN") + (string)X.Attribute("PreLnkBaseId") equals (string)Y.Attribute("PanNo") + FieldPID
                                     select new
                                     {
                                         stagging = X,
                                         Master = Y
                                     };
                    foreach (var joinedRow in joinedRows)
                    {
                        // The comparison is an exact string match, so case or spacing differences
                        // are reported as mismatches, with the master value given as the expected
                        // value.
                        if (joinedRow.Master.Attribute(MasterField).Value != joinedRow.stagging.Attribute(FieldName).Value)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount),
                                new XAttribute("Sheet", (System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", joinedRow.stagging.Attribute(FieldName).Value),
                                new XAttribute("ExpectedValue", joinedRow.Master.Attribute(MasterField).Value),
                                new XAttribute("Description", FieldName + " Doesnt Match with Top 1000 Borrower Master.," + PrimaryField + ":" + joinedRow.stagging.Attribute("PAN").Value )));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
