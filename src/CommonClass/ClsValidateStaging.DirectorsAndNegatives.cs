/*
 * Runs data checks over staging XML rows, driven by rule rows in a validation-config XML that are
 * picked by ValType and FormId. Each rule names the columns to compare and the PreLnkBaseId values
 * that pick out a group of staging rows. FnValidateSec4ForDirectors does three things in order: it
 * cross-checks two linked row groups both ways (ValType 35), flags repeated value pairs, and
 * checks paired columns that must be filled together (ValType 31). FnCheckNegative flags negative
 * numbers (ValType 30). Every failing row adds an Error element to the root of xmlRecordError and
 * raises the shared iErrCount, which also becomes that error's ErrorNo.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Runs the director checks against one form. iErrCount is passed by ref, so error numbers
        /// carry on from earlier checks and later checks continue from here. xmlRecordError must
        /// already have a root element. Every rule row read must carry the attributes used below,
        /// or .Value on a missing attribute throws.
        /// </summary>
        public void FnValidateSec4ForDirectors(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            try
            {
                string SheetID = "";
                string FieldName = "";
                string FieldPID = "";
                string OtherFieldPID = "";
                string OtherFieldName = "";
                string PrimaryField = "";
                string DepField = "";
                // This is a deferred query, so each foreach below runs it again over the config
                // document. It keeps only the cross-reference rules (ValType 35) for this form.
                var ObjQryMissData = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "35" && q.Attribute("FormId").Value == FormId.ToString());
                var ObjData = ObjXDocStagging.Descendants("Row");
                foreach (XElement dr in ObjQryMissData)
                {
                    SheetID = dr.Attribute("SheetID").Value;
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    OtherFieldPID = dr.Attribute("OtherFieldPID").Value;
                    OtherFieldName = dr.Attribute("OtherFieldName").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    DepField = dr.Attribute("DepField").Value;
                    // Collects the FieldName values of the first row group, the rows whose
                    // PreLnkBaseId equals FieldPID. For example, if that group holds A and B,
                    // lstPan is [A, B].
                    var lstPan = ObjData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Select(s => s.Attribute(FieldName).Value).ToList();
                    // Finds rows in the other group (PreLnkBaseId equals OtherFieldPID) whose
                    // OtherFieldName value is neither empty nor in lstPan. With lstPan [A, B] and
                    // other-group values A, C and "", only C is reported, and its PrimaryField
                    // value becomes PanNo.
                    var lstOtherFieldOnly = (from x in ObjXDocStagging.Descendants("Row")
                                             where x.Attribute("PreLnkBaseId").Value == OtherFieldPID && !lstPan.Contains(x.Attribute(OtherFieldName).Value) && x.Attribute(OtherFieldName).Value != ""
                                             select new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(OtherFieldName).Value }).ToArray();
                    if (lstOtherFieldOnly.Count() > 0)
                    {
                        foreach (var dt in lstOtherFieldOnly)
                        {
                            // The counter goes up before the element is built, so ErrorNo is 1
                            // more than the count passed in.
                            iErrCount = iErrCount + 1;
                            // SheetID must parse as an integer for Convert.ToInt32. Enum.GetName
                            // returns null for a number SheetDetail does not define, and
                            // XAttribute throws on a null value.
                            xmlRecordError.Root.Add(new XElement("Error",
                                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                    new XAttribute("ColumnName", FieldName),
                                                    new XAttribute("ReportedValue", dt.ReportedValue),
                                                    new XAttribute("ExpectedValue", ""),
                                                    new XAttribute("Description", OtherFieldName + " Is Missing For The " + OtherFieldName + "," + PrimaryField + ":" + dt.PanNo)));
                        }
                    }
                }
                // Runs the same rules in the reverse direction: values in the FieldPID group that
                // have no match in the OtherFieldPID group.
                foreach (XElement dr in ObjQryMissData)
                {
                    SheetID = dr.Attribute("SheetID").Value;
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    OtherFieldPID = dr.Attribute("OtherFieldPID").Value;
                    OtherFieldName = dr.Attribute("OtherFieldName").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    // Here the lookup list comes from the other group's OtherFieldName values.
                    // Each FieldPID row's FieldName value is then tested against it.
                    var lstPan = ObjData.Where(q => q.Attribute("PreLnkBaseId").Value == OtherFieldPID).Select(s => s.Attribute(OtherFieldName).Value).ToList();
                    var lstFieldOnly = (from x in ObjXDocStagging.Descendants("Row")
                                        where x.Attribute("PreLnkBaseId").Value == FieldPID && !lstPan.Contains(x.Attribute(FieldName).Value) && x.Attribute(FieldName).Value != ""
                                        select new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(FieldName).Value }).ToArray();
                    if (lstFieldOnly.Count() > 0)
                    {
                        foreach (var dt in lstFieldOnly)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                    new XAttribute("ColumnName", FieldName),
                                                    new XAttribute("ReportedValue", dt.ReportedValue),
                                                    new XAttribute("ExpectedValue", ""),
                                                    new XAttribute("Description", FieldName + "Is Missing For The " + OtherFieldName + " , " + PrimaryField + ":-" + dt.PanNo)));
                        }
                    }
                }
                // Runs once, after both loops. It uses the OtherFieldPID, OtherFieldName and
                // DepField values that the last ValType 35 rule row left in the shared variables,
                // and SheetID and FieldName from the reverse loop. DepField is set only in the
                // first loop.
                var lstForm = ObjXDocStagging.Descendants("Row")
                    .Where(dr => dr.Attribute("PreLnkBaseId").Value == OtherFieldPID)
                    .Select(q => q.Attribute(OtherFieldName).Value + "-" + q.Attribute(DepField).Value).ToList();

                // GroupBy with Skip(1) keeps every repeat after the first in each group. For
                // example, keys [P1-D1, P1-D1, P1-D1, P2-D1] give [P1-D1, P1-D1], which means two
                // errors, and P2-D1 gives none.
                var ldup = lstForm
                  .GroupBy(s => s)
                  .SelectMany(grp => grp.Skip(1)).ToList();
                if (ldup.Count() > 0)
                {
                    foreach (var dt in ldup)
                    {
                        iErrCount = iErrCount + 1;
                        // The description splits the key on '-' to rebuild its two halves. For
                        // P1-D1 it reads "Pan:-P1-" then DepField, then "-D1".
                        xmlRecordError.Root.Add(new XElement("Error",
                                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                new XAttribute("ColumnName", FieldName),
                                                new XAttribute("ReportedValue", dt),
                                                new XAttribute("ExpectedValue", ""),
                                                new XAttribute("Description", "Combination of " + OtherFieldName + "," + DepField + " should be Unique" + "," + "Pan:-" + dt.Split('-')[0] + "-" + DepField + "-" + dt.Split('-')[1])));
                    }
                }
                // Reuses both variables for the interdependence rules (ValType 31). The staging
                // query is built again over the same document.
                ObjQryMissData = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "31" && q.Attribute("FormId").Value == FormId.ToString());
                ObjData = ObjXDocStagging.Descendants("Row");

                foreach (XElement dr in ObjQryMissData)
                {
                    string FormId1 = dr.Attribute("FormId").Value;
                    SheetID = dr.Attribute("SheetID").Value;
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    // FieldName holds two column names joined by '|'. The queries below read
                    // Field[0] and Field[1], so a rule without a '|' makes Field[1] go out of
                    // range.
                    var Field = new string[] { "" };
                    Field = FieldName.Split('|');
                    // Each result holds the row's PrimaryField value as PanNo and the first
                    // column's value as ReportedValue.
                    ErrorItem[] ldupInt = new ErrorItem[] {};
                    // Special rule for form 2039. A row is flagged when the first column is empty
                    // but the second is set, or when the first is not "0" and the second is empty.
                    // Rows where both are empty are left out. For example, ("", date) and ("500",
                    // "") are flagged, while ("0", "") and ("", "") are not.
                    if ((FieldName == "Amounttechnicallyprudentially|DateWhenPrudentiallyTechnicallyWrittenOff" && FormId1 == "2039"))
                    {
                        ldupInt = (from x in ObjXDocStagging.Descendants("Row")
                                   where x.Attribute("PreLnkBaseId").Value == FieldPID
                                  && ((x.Attribute(Field[0]).Value == "" && x.Attribute(Field[1]).Value != "") || ((x.Attribute(Field[0]).Value != "0" && x.Attribute(Field[1]).Value == "")))
                                  && (!(x.Attribute(Field[0]).Value == "") || (!(x.Attribute(Field[1]).Value == "")))
                                   select new ErrorItem { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(Field[0]).Value }).ToArray();
                    }
                    else if ((FieldName == "AmounttechnicallyprudentiallyWrittenOff|DateWhenPrudentiallyTechnicallyWrittenOff" && FormId1 == "2039"))
                    {
                        // Second 2039 variant with a different column name. It flags the same two
                        // cases: the first column empty with the second set, or the first not "0"
                        // with the second empty and not both empty.
                        ldupInt = (from x in ObjXDocStagging.Descendants("Row")
                                   where x.Attribute("PreLnkBaseId").Value == FieldPID
                                   && ((x.Attribute(Field[0]).Value == "" && x.Attribute(Field[1]).Value != "") || (x.Attribute(Field[0]).Value != "0" && x.Attribute(Field[1]).Value == "")
                                   && (!(x.Attribute(Field[0]).Value == "") || (!(x.Attribute(Field[1]).Value == ""))))
                                   select new ErrorItem { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(Field[0]).Value }).ToArray();
                    }
                    else
                    {
                        // General rule: a row is flagged when exactly one of the two columns is
                        // empty. For example, ("100", "") and ("", "x") are flagged, while ("",
                        // "") and ("100", "x") pass.
                        ldupInt = (from x in ObjXDocStagging.Descendants("Row")
                                   where x.Attribute("PreLnkBaseId").Value == FieldPID
                                   && ((x.Attribute(Field[0]).Value == "" && x.Attribute(Field[1]).Value != "") || (x.Attribute(Field[0]).Value != "" && x.Attribute(Field[1]).Value == ""))
                                   select new ErrorItem { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(Field[0]).Value }).ToArray();
                    }
                    if (ldupInt.Count() > 0)
                    {
                        foreach (var dt in ldupInt)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                    new XAttribute("ColumnName", FieldName),
                                                    new XAttribute("ReportedValue", dt.ReportedValue),
                                                    new XAttribute("ExpectedValue", ""),
                                                    new XAttribute("Description", Field[0] + " And " + Field[1] + " Are Interdependent. , " + PrimaryField + ":-" + dt.PanNo)));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Flags negative values in the columns that each ValType 30 rule lists, separated by '|'.
        /// IsTotal decides which column names the row in the message. "0" means the rule's
        /// PrimaryField is used; any other value makes the checked column name itself, so PanNo
        /// then repeats the reported value.
        /// </summary>
        public void FnCheckNegative(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string IsTotal = "";
            string SheetId;
            string[] Field = new string[] { "" };
            var ObjQryMissData = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "30" && q.Attribute("FormId").Value == FormId.ToString());
            var ObjData = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement dr in ObjQryMissData)
                {
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    IsTotal = dr.Attribute("IsTotal").Value;
                    Field = FieldName.Split('|');
                    if (IsTotal == "0")
                    {
                        PrimaryField = dr.Attribute("PrimaryField").Value;
                    }
                    // Each listed column is checked on its own, and a row can give one error per
                    // negative column.
                    foreach (var Primaryfield in Field)
                    {
                        if (IsTotal == "0")
                        {
                            PrimaryField = dr.Attribute("PrimaryField").Value;
                        }
                        else
                        {
                            PrimaryField = Primaryfield;
                        }
                        // Empty values are skipped before Convert.ToDecimal runs. Any other
                        // non-numeric text makes it throw, which ends the whole method. For
                        // example, "-5" is flagged and "0" or "12.5" pass.
                        var lstForm4Row = (from x in ObjXDocStagging.Descendants("Row")
                                           where x.Attribute("PreLnkBaseId").Value == FieldPID
                                           && x.Attribute(Primaryfield).Value.ToString() != "" && Convert.ToDecimal(x.Attribute(Primaryfield).Value) < 0
                                           select new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(Primaryfield).Value }).ToArray();
                        if (lstForm4Row.Count() > 0)
                        {
                            foreach (var dt in lstForm4Row)
                            {
                                iErrCount = iErrCount + 1;
                                // ColumnName is the column actually checked, not the rule's full
                                // '|'-joined FieldName as in the other checks.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                        new XAttribute("ColumnName", Primaryfield),
                                                        new XAttribute("ReportedValue", dt.ReportedValue),
                                                        new XAttribute("ExpectedValue", ""),
                                                        new XAttribute("Description", Primaryfield + " Should Be 0 or Greater Than 0." + ", " + PrimaryField + ":" + dt.PanNo)));
                            }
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
