/*
 * Checks the rows of a staging XML document against rules read from a validation-config XML
 * document, and adds one Error element to a shared error document for each row that fails. Each
 * method picks the config rows for one ValType and the given FormId. For each rule it takes the
 * staging rows whose PreLnkBaseId equals the rule's FieldPID and tests one attribute of those
 * rows. The checks cover numeric length and sign, a dash-separated date shape, and, for code/value
 * rows, mandatory values, dates and membership in a master list. The caller's error counter is
 * passed by ref and raised before each Error is added, so ErrorNo values keep rising across calls;
 * xmlRecordError must already have a root element.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Data;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies ValType 18 rules. Each rule's CompareLength is a size pattern such as
        /// "99999.99": the number of characters before and after the dot bounds the integer and
        /// fraction parts of the staging value, and a pattern with no dot requires an exact length.
        /// Any exception, such as a missing attribute or a value Convert.ToDecimal cannot parse, is
        /// rethrown as a SystemException that names the sheet and field.
        /// </summary>
        public void FnLengthForCrilc(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // These hold the current rule's settings outside the try block, so the catch can
            // report the field and sheet that were being checked when the failure happened.
            string FieldName = "";
            string CompareLength = "";
            string FieldPID = "";
            string PrimaryField = "";
            // Stays null until the first rule is read; Convert.ToInt32 turns null into 0, so a
            // failure before any rule is read still builds a message.
            string SheetID = null;
            string[] ValLegthTemp = { "" };
            int DecimalLegth = 0;
            int ValLegth = 0;

            // The query is deferred and runs only when the foreach enumerates it inside the try,
            // so a config row without ValType or FormId throws there and is wrapped by the catch.
            var fetchFieldValidation = from q in ObjXDocValConfig.Descendants("Row")
                                       where q.Attribute("ValType").Value == "18" && q.Attribute("FormId").Value == FormId.ToString()
                                       select q;
            try
            {
                foreach (var ConfigRow in fetchFieldValidation)
                {
                    FieldName = ConfigRow.Attribute("FieldName").Value;
                    CompareLength = ConfigRow.Attribute("CompareLength").Value;
                    FieldPID = ConfigRow.Attribute("FieldPID").Value;
                    PrimaryField = ConfigRow.Attribute("PrimaryField").Value;
                    SheetID = ConfigRow.Attribute("SheetID").Value;

                    ValLegthTemp = CompareLength.Split('.');
                    if (CompareLength.Contains('.') == true)
                    {
                        // For "99999.99", Split gives ["99999","99"], so ValLegth is 5 and
                        // DecimalLegth is 2. Only the lengths of the pattern's parts count, not
                        // its digits, so "12345.67" sets the same limits.
                        DecimalLegth = ValLegthTemp[1].Length;
                        ValLegth = ValLegthTemp[0].Length;

                        // If the value has a dot, the row is reported when its fraction is longer
                        // than DecimalLegth, its integer part is longer than ValLegth, or it is
                        // below zero. If it has no dot, the row is reported when it is longer than
                        // ValLegth or below zero. With limits 5 and 2, "123456.5" fails on length,
                        // "-1234.5" fits the lengths (the minus counts as a character) but fails
                        // the sign test, and "1234.56" passes. Because || stops at the first true
                        // test, Convert.ToDecimal runs only on values whose lengths fit. An empty
                        // value converts as "0" and has length 0, so it passes.
                        var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                                where x.Attribute("PreLnkBaseId").Value == FieldPID
                                                where (x.Attribute(FieldName).Value.ToString().Contains('.') == true
                                                       && (x.Attribute(FieldName).Value.ToString().Split('.')[1].Length > DecimalLegth
                                                           || x.Attribute(FieldName).Value.ToString().Split('.')[0].Length > ValLegth
                                                           || (Convert.ToDecimal(string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? "0" : x.Attribute(FieldName).Value)) < 0))
                                                || (x.Attribute(FieldName).Value.ToString().Contains('.') == false
                                                    && (x.Attribute(FieldName).Value.ToString().Length > ValLegth
                                                        || (Convert.ToDecimal(string.IsNullOrEmpty(x.Attribute(FieldName).Value) ? "0" : x.Attribute(FieldName).Value)) < 0))
                                                select new
                                                {
                                                    // PanNo holds the row's PrimaryField value and is
                                                    // used only to locate the row in the Description.
                                                    PanNo = x.Attribute(PrimaryField).Value,
                                                    ReportedValue = x.Attribute(FieldName).Value
                                                }).ToArray();
                        if (get_DetailErrors.Count() > 0)
                        {
                            foreach (var DetailError in get_DetailErrors)
                            {
                                // The counter is raised before the element is built, so with 3
                                // errors already counted the first new Error gets ErrorNo 4.
                                iErrCount = iErrCount + 1;

                                // Sheet is the SheetDetail name for the rule's numeric SheetID.
                                // ExpectedValue stays empty, and the Description carries the size
                                // pattern and the row's PrimaryField value.
                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", DetailError.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + CompareLength + ")," + PrimaryField + ":" + DetailError.PanNo)));
                            }
                        }
                    }
                    else
                    {
                        // With no dot, the whole pattern length becomes an exact size: "999999"
                        // sets ValLegth to 6.
                        ValLegth = CompareLength.Length;
                        // A row is reported when its value contains a dot or its length differs
                        // from ValLegth. With 6, "12345" and "12.340" are reported and "123456"
                        // passes. Only the character count is compared here, and an empty value
                        // (length 0) is reported whenever the pattern is not empty.
                        var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                                where x.Attribute("PreLnkBaseId").Value == FieldPID
                                                where x.Attribute(FieldName).Value.ToString().Contains('.') == true || x.Attribute(FieldName).Value.ToString().Split('.')[0].Length != ValLegth
                                                select new
                                                {
                                                    PanNo = x.Attribute(PrimaryField).Value,
                                                    ReportedValue = x.Attribute(FieldName).Value
                                                }).ToArray();
                        if (get_DetailErrors.Count() > 0)
                        {
                            foreach (var DetailError in get_DetailErrors)
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", DetailError.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + CompareLength + ")," + PrimaryField + ":" + DetailError.PanNo)));
                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, and the message holds the
                // sheet name, the field and the full exception text, taken from the last rule
                // read.
                string exceptionMsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(exceptionMsg, ex);
            }
        }

        /// <summary>
        /// Applies ValType 19 rules to one date field per rule, in two passes over the matching
        /// staging rows. The first pass reports dash-separated values whose parts have the wrong
        /// lengths, and the second reports any non-blank value that has no dash. The dash tests of
        /// the two passes exclude each other, so a value is reported at most once. Values that are
        /// blank after trimming pass both. Exceptions are wrapped the same way as in
        /// FnLengthForCrilc.
        /// </summary>
        public void FnDateFormatForCrilc(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetID = null;
            var fetchFieldValidation = from q in ObjXDocValConfig.Descendants("Row")
                                       where q.Attribute("ValType").Value == "19" && q.Attribute("FormId").Value == FormId.ToString()
                                       select q;
            try
            {
                foreach (var ConfigRow in fetchFieldValidation)
                {
                    FieldName = ConfigRow.Attribute("FieldName").Value;
                    FieldPID = ConfigRow.Attribute("FieldPID").Value;
                    PrimaryField = ConfigRow.Attribute("PrimaryField").Value;
                    SheetID = ConfigRow.Attribute("SheetID").Value;
                    // Only part lengths are tested. There must be three parts: the first exactly 4
                    // characters, the second at most 2 and the third at most 2. "2024-5-7"
                    // passes, while "24-05-07", "2024-005-07" and "2024-05" are reported.
                    var get_DetailErrors1 = (from x in ObjXDocStagging.Descendants("Row")
                                             where x.Attribute("PreLnkBaseId").Value == FieldPID
                                             where x.Attribute(FieldName).Value.ToString().Trim() != ""
                                             && x.Attribute(FieldName).Value.ToString().Contains('-')==true

                                             && (x.Attribute(FieldName).Value.ToString().Split('-').Length < 3 || (x.Attribute(FieldName).Value.ToString().Split('-')[0].Length <= 4 
                                             && x.Attribute(FieldName).Value.ToString().Split('-')[0].Length >= 4 
                                             && x.Attribute(FieldName).Value.ToString().Split('-')[1].Length <= 2
                                             && x.Attribute(FieldName).Value.ToString().Split('-')[0].Length >= 2) == false || 
                                             x.Attribute(FieldName).Value.ToString().Split('-')[2].Length > 2
                                             || x.Attribute(FieldName).Value.ToString().Split('-')[0].Length < 2
                                             )
                                             select new
                                             {
                                                 PanNo = x.Attribute(PrimaryField).Value,
                                                 ReportedValue = x.Attribute(FieldName).Value
                                             }).ToArray();
                    // The blank test trimmed the value, but the part lengths come from the raw
                    // value, so " 2024-05-07" is reported here because its first part is five
                    // characters.
                    if (get_DetailErrors1.Count() > 0)
                    {
                        foreach (var DetailError in get_DetailErrors1)
                        {
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                            new XAttribute("ColumnName", FieldName),
                            new XAttribute("ReportedValue", DetailError.ReportedValue),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + DetailError.PanNo)));
                        }
                    }
                    // Second pass: any non-blank value with no dash, such as "20240507" or
                    // "07/05/2024", is reported as not being in yyyy-mm-dd form.
                    var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                            where x.Attribute("PreLnkBaseId").Value == FieldPID
                                            where x.Attribute(FieldName).Value.ToString().Trim() != ""
                                            && x.Attribute(FieldName).Value.ToString().Contains('-') == false
                                            select new
                                            {
                                                PanNo = x.Attribute(PrimaryField).Value,
                                                ReportedValue = x.Attribute(FieldName).Value
                                            }).ToArray();
                    if (get_DetailErrors.Count() > 0)
                    {
                        foreach (var DetailError in get_DetailErrors)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                            new XAttribute("ColumnName", FieldName),
                            new XAttribute("ReportedValue", DetailError.ReportedValue),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + DetailError.PanNo)));
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                string exceptionMsg = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(exceptionMsg, ex);
            }
        }

        /// <summary>
        /// Applies ValType 20 rules to staging rows that each carry a Code, a Value and a
        /// CodeDescription. Each rule names one Code and, through TypeVal, the kind of check.
        /// Unlike the other two methods there is no try/catch, so a missing attribute, a bad
        /// SheetID or a master file that cannot be loaded throws its own exception to the caller.
        /// </summary>
        public void FnAuthorisedSignatoryGE(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string SheetID = "";
            string Code = "";
            string TypeVal = "";
            string FieldPID = "";
            string Desc = "";
            var fetchFieldValidation = from q in ObjXDocValConfig.Descendants("Row")
                                       where q.Attribute("ValType").Value == "20" && q.Attribute("FormId").Value == FormId.ToString()
                                       select q;


            // Each config row overwrites the settings from the previous row; no state carries from
            // one rule to the next except iErrCount.
            foreach (var ConfigRow in fetchFieldValidation)
            {
                SheetID = ConfigRow.Attribute("SheetID").Value;
                Code = ConfigRow.Attribute("Code").Value;
                TypeVal = ConfigRow.Attribute("TypeVal").Value;
                FieldPID = ConfigRow.Attribute("FieldPID").Value;
                Desc = ConfigRow.Attribute("Desc").Value;

                // TypeVal is compared upper-cased, so "man", "Man" and "MAN" all select the
                // mandatory check. A TypeVal that matches none of MAN, DAT or MAST makes the rule
                // do nothing.
                if (TypeVal.ToUpper() == "MAN")
                {
                    // The staging Code is trimmed before comparison but the rule's Code is not, so
                    // a rule Code with surrounding spaces matches no row. A row is reported when
                    // its Value is empty or whitespace, and ColumnName and Description use the
                    // row's CodeDescription.
                    var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                            where x.Attribute("PreLnkBaseId").Value == FieldPID
                                            where x.Attribute("Code").Value.ToString().Trim() == Code
                                            where x.Attribute("Value").Value.ToString().Trim() == ""
                                            select new
                                            {
                                                Desc = x.Attribute("CodeDescription").Value,
                                                ReportedValue = x.Attribute("Value").Value
                                            }).ToArray();
                    if (get_DetailErrors.Count() > 0)
                    {
                        foreach (var DetailError in get_DetailErrors)
                        {
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                            new XAttribute("ColumnName", DetailError.Desc),
                            new XAttribute("ReportedValue", DetailError.ReportedValue),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", DetailError.Desc + " Is Mandatory.")));
                        }
                    }
                }
                else if (TypeVal.ToUpper() == "DAT")
                {
                    // Uses the same part-length test as the date pass in FnDateFormatForCrilc, on
                    // the Value of non-blank rows with this Code, in a single pass. When Split
                    // gives fewer than three parts, the first test is true and || skips the rest,
                    // so index [2] is never read; "20240507" gives one part and is reported. Only
                    // the first three parts are examined, so "2024-05-07-01" passes.
                    var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                            where x.Attribute("PreLnkBaseId").Value == FieldPID
                                            where x.Attribute("Value").Value.ToString().Trim() != ""
                                            && x.Attribute("Code").Value.ToString().Trim() == Code
                                            where (x.Attribute("Value").Value.ToString().Split('-').Length < 3 || (x.Attribute("Value").Value.ToString().Split('-')[0].Length <= 4
                                            && x.Attribute("Value").Value.ToString().Split('-')[0].Length >= 4
                                            && x.Attribute("Value").Value.ToString().Split('-')[1].Length <= 2
                                            && x.Attribute("Value").Value.ToString().Split('-')[0].Length >= 2) == false ||
                                            x.Attribute("Value").Value.ToString().Split('-')[2].Length > 2
                                            || x.Attribute("Value").Value.ToString().Split('-')[0].Length < 2
                                            )
                                            select new
                                            {
                                                Desc = x.Attribute("CodeDescription").Value,
                                                ReportedValue = x.Attribute("Value").Value
                                            }).ToArray();
                    if (get_DetailErrors.Count() > 0)
                    {
                        foreach (var DetailError in get_DetailErrors)
                        {
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                            new XAttribute("ColumnName", DetailError.Desc),
                            new XAttribute("ReportedValue", DetailError.ReportedValue),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", DetailError.Desc + "Should be in the format (yyyy-mm-dd).")));
                        }
                    }
                }
                else if (TypeVal.ToUpper() == "MAST")
                {
                    // The two settings are joined with no separator and the file names are
                    // appended directly, so the joined setting must end with a path separator for
                    // the loads below to find their files.
                    string configPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];
                    bool isCims;
                    // Boolean.TryParse accepts only "true" or "false", in any letter case and
                    // ignoring surrounding whitespace. Any other text, or null, leaves isCims
                    // false, and the regular master file is used.
                    string parse = GetReturnAttributeValue(configPath + "Returns.xml", FormId.ToString(), "IsCims");
                    if (!Boolean.TryParse(parse, out isCims))
                    {
                        isCims = false;
                    }
                    // The master file is loaded again for every MAST rule, because the load sits
                    // inside the rule loop.
                    XDocument ObjXDocMasters;
                    if (isCims)
                    {
                         ObjXDocMasters = XDocument.Load(configPath + "MasterFile_Cims.xml");
                    }
                    else
                    {
                     ObjXDocMasters = XDocument.Load(configPath + "MasterFile.xml");
                    }
                    // The rule's Desc names the master element whose Row descendants list the
                    // allowed Code values. If no such element exists, the list is empty and every
                    // matching staging row is reported.
                    var lstMasterFile = ObjXDocMasters.Descendants(Desc).Descendants("Row").Select(q => q.Attribute("Code").Value).ToList();
                    // The trimmed Value is compared exactly and case-sensitively against the list,
                    // so "ab" does not match a master code "AB". A blank Value fails unless the
                    // master holds an empty code.
                    var get_DetailErrors = (from x in ObjXDocStagging.Descendants("Row")
                                            where x.Attribute("PreLnkBaseId").Value == FieldPID
                                            where x.Attribute("Code").Value.ToString().Trim() == Code
                                            where lstMasterFile.Contains(x.Attribute("Value").Value.ToString().Trim()) == false
                                            select new
                                            {
                                                Desc = x.Attribute("CodeDescription").Value,
                                                ReportedValue = x.Attribute("Value").Value
                                            }).ToArray();
                    if (get_DetailErrors.Count() > 0)
                    {
                        foreach (var DetailError in get_DetailErrors)
                        {
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                            new XAttribute("ColumnName", DetailError.Desc),
                            new XAttribute("ReportedValue", DetailError.ReportedValue),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", DetailError.Desc + " Doesnt Match with Master.,")));
                        }
                    }
                }
            }
        }
    }
}
