/*
 * Checks staging XML rows against rules read from a configuration XML, and adds one Error element
 * to xmlRecordError for each failure. Each method picks config Rows by a ValType code (26, 27 or
 * 28) and by FormId. For each rule, it takes the staging Rows whose PreLnkBaseId equals the rule's
 * FieldPID and tests the attribute named by FieldName. Code 26 rejects dates later than a limit,
 * 27 reports keys whose field is blank in every row, and 28 reports repeated values. All three
 * take iErrCount by reference, so error numbers keep counting across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        //FnCompareDateWithSys
        public void FnCompareDateWithSysForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string FieldSheetID;
            string FieldSysDate = "";
            string strFilterConfig = "";

            // Rules are matched by string comparison. A config Row that lacks ValType, FormId or
            // any attribute read below throws NullReferenceException from .Value.
            IEnumerable<XElement> VConfigrows = (from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "26" && q.Attribute("FormId").Value == FormId.ToString() select q);
            IEnumerable<XElement> rows = ObjXDocStagging.Descendants("Row");
            strFilterConfig = "should not be greater than system date, ";
            // The limit starts as the current date and time. Because it includes the time of day,
            // a value for today parses to midnight and passes.
            DateTime dtPeriodEndedDate = Convert.ToDateTime(DateTime.Now);
            foreach (XElement VConfigrow in VConfigrows)
            {
                FieldName = VConfigrow.Attribute("FieldName").Value;
                FieldPID = VConfigrow.Attribute("FieldPID").Value;
                PrimaryField = VConfigrow.Attribute("PrimaryField").Value;
                FieldSheetID = VConfigrow.Attribute("SheetID").Value;
                FieldSysDate = VConfigrow.Attribute("SysDate").Value;
                // SysDate "0" checks against the ReportingDate value of the PreLnkBaseId "1" row,
                // but only for forms 1009, 1039 and 2039. For any other form, or when there is no
                // such row, dtPeriodEndedDate keeps whatever the previous rule left in it.
                if (FieldSysDate == "0")
                {
                    // With no ReportingDate row, FirstOrDefault yields null, and ?? falls back to
                    // the boxed current limit. A ReportingDate value that is not a date makes
                    // Convert.ToDateTime throw.
                    if (FormId.ToString() == "1009")
                        dtPeriodEndedDate = Convert.ToDateTime((object)((from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate") select q.Attribute("Value").Value).Select(q => q).FirstOrDefault()) ?? dtPeriodEndedDate);
                    if (FormId.ToString() == "1039" || FormId.ToString() == "2039")
                    {
                        // Same lookup as for form 1009, but here a null result is tested
                        // explicitly instead of falling back through ??.
                        var dr = (((from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate") select q.Attribute("Value").Value).Select(q => q)).FirstOrDefault());
                        if (dr != null)
                            dtPeriodEndedDate = Convert.ToDateTime(((from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate") select q.Attribute("Value").Value).Select(q => q).FirstOrDefault()));
                        else
                            strFilterConfig = "Report ended date Can't be null";
                    }
                    // This description text is used for every SysDate "0" rule, whatever the form.
                    strFilterConfig = "should not be greater than Report ended date, ";
                }
                else
                {
                    // Any SysDate other than "0" resets the limit to now, so a ReportingDate limit
                    // from an earlier rule does not carry into this one.
                    dtPeriodEndedDate = Convert.ToDateTime(DateTime.Now);
                    strFilterConfig = "should not be greater than system date, ";
                }


                // Only non-blank yyyy-mm-dd values that are real dates are compared. A row is
                // reported only when its date is strictly later than dtPeriodEndedDate, so a date
                // equal to the limit passes.
                var items = (from q in ObjXDocStagging.Descendants("Row")
                             where q.Attribute("PreLnkBaseId").Value == FieldPID
                             select q).Where(x => x.Attribute(FieldName).Value.ToString().Trim() != "" && x.Attribute(FieldName).Value.Contains('-')
                             && (x.Attribute(FieldName).Value.ToString().Split('-').Length == 3 && x.Attribute(FieldName).Value.ToString().Split('-')[0].Length == 4 && x.Attribute(FieldName).Value.ToString().Split('-')[1].Length == 2 && x.Attribute(FieldName).Value.ToString().Split('-')[2].Length == 2)
                             && DateTime.TryParse(x.Attribute(FieldName).Value.ToString(), out DateTime date) && date > dtPeriodEndedDate).Select(x => new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(FieldName).Value }).ToArray();

                // A value without the 4-2-2 shape, such as "1-2-2024", is never reported even if
                // TryParse would accept it. Each entry in items becomes one error.
                if (items.Count() > 0)
                {
                    foreach (var item in items)
                    {
                        // The counter is raised before use, so numbering continues from the value
                        // passed in.
                        iErrCount = iErrCount + 1;

                        // Description is plain concatenation. For example, FieldName F,
                        // PrimaryField K and key 7 give "Fshould not be greater than system date,
                        // K:7".
                        xmlRecordError.Root.Add(new XElement("Error",
                    new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(FieldSheetID))),
                new XAttribute("ColumnName", FieldName),
                new XAttribute("ReportedValue", item.ReportedValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", FieldName + strFilterConfig + PrimaryField + ":" + item.PanNo + "")));

                    }
                }
            }
        }

        /// <summary>
        /// Mandatory check: a key is reported only when FieldName is blank in every row that has
        /// that key under FieldPID.
        /// </summary>
        public void FnValidateSec4(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldSheetID = "";

            try
            {
                string FieldName = "";
                string FieldPID = "";
                string PrimaryField = "";


                IEnumerable<XElement> VConfigrows = (from q in ObjXDocValConfig.Descendants("Row")
                                                     where q.Attribute("ValType").Value == "27"
                                                     && q.Attribute("FormId").Value == FormId.ToString()
                                                     select q);

                IEnumerable<XElement> rows = ObjXDocStagging.Descendants("Row");


                foreach (XElement VConfigrow in VConfigrows)
                {
                    FieldName = VConfigrow.Attribute("FieldName").Value;
                    FieldPID = VConfigrow.Attribute("FieldPID").Value;
                    PrimaryField = VConfigrow.Attribute("PrimaryField").Value;
                    FieldSheetID = VConfigrow.Attribute("SheetID").Value;

                    // Blank means empty after Trim, so whitespace-only values count as blank. Each
                    // blank row gives one entry holding its key and raw value.
                    var items1NullCheck = (from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == FieldPID
                                           select q).Where(x => x.Attribute(FieldName).Value.ToString().Trim() == "").Select(X => new { PanNo = X.Attribute(PrimaryField).Value, ReportedValue = X.Attribute(FieldName).Value }).ToArray();
                    var smalltable = (from q in ObjXDocStagging.Descendants("Row")
                                      where q.Attribute("PreLnkBaseId").Value == FieldPID
                                      select q);

                    // Pairs each blank entry with every row of the same key and keeps the pairs
                    // whose partner is filled. This lists the blank entries whose key also has a
                    // filled row. Repeats here do no harm, since Except removes them all.
                    var items1EmptyCheck = items1NullCheck.Join(smalltable,
                         X => X.PanNo,
                         Y => (string)Y.Attribute(PrimaryField),
                        (X, Y) => new { X, Y })
                        .Where(b => b.Y.Attribute(FieldName).Value.Trim() != "")
                        .Select(b => new { PanNo = b.X.PanNo, ReportedValue = b.X.ReportedValue });
                    // Except compares both PanNo and ReportedValue and returns distinct entries,
                    // so each key with no filled row gets exactly one error. For example, key A
                    // with rows "", "", "x" gives no error, and key B with rows "", "" gives one.
                    var items = items1NullCheck.Except(items1EmptyCheck).ToList();

                    if (items.Count() > 0)
                    {
                        foreach (var item in items)
                        {
                            iErrCount = iErrCount + 1;

                            // ReportedValue is the raw blank text, which may be whitespace. The
                            // description reads like "F should be mandatory,K:7".
                            xmlRecordError.Root.Add(new XElement("Error",
                        new XAttribute("ErrorNo", iErrCount.ToString()),
                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(FieldSheetID))),
                    new XAttribute("ColumnName", FieldName),
                    new XAttribute("ReportedValue", item.ReportedValue),
                    new XAttribute("ExpectedValue", ""),
                    new XAttribute("Description", FieldName + " should be mandatory," + PrimaryField + ":" + item.PanNo + "")));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing attribute on a Row, goes to the caller and the
                // remaining rules are skipped. Errors already added stay in xmlRecordError.
                throw ex;
            }
        }

        /// <summary>
        /// Uniqueness check on one field across the rows under FieldPID. No key field is read, so
        /// errors name only the value.
        /// </summary>
        public void FnCheckUnique(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldSheetID = "";
            string FieldName = "";
            string FieldPID = "";

            IEnumerable<XElement> VConfigrows = (from q in ObjXDocValConfig.Descendants("Row")
                                                 where q.Attribute("ValType").Value == "28"
                                                 && q.Attribute("FormId").Value == FormId.ToString()
                                                 select q);

            IEnumerable<XElement> rows = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (XElement VConfigrow in VConfigrows)
                {
                    FieldSheetID = VConfigrow.Attribute("SheetID").Value;
                    FieldName = VConfigrow.Attribute("FieldName").Value;
                    FieldPID = VConfigrow.Attribute("FieldPID").Value;


                    // rows is a deferred query, so it runs again against the staging document for
                    // each rule.
                    List<string> fieldValues = (from dr in rows
                                                where dr.Attribute("PreLnkBaseId").Value == FieldPID
                                                select dr.Attribute(FieldName).Value).ToList();

                    // Only exactly empty values are dropped. Whitespace-only values stay and are
                    // compared like any other.
                    fieldValues.RemoveAll(x => x == "");
                    // Skip(1) keeps every occurrence after the first, so a value seen n times
                    // gives n-1 errors. For example, A, A, A, B yields A, A and two errors, and B
                    // gives none. Grouping uses case-sensitive ordinal string equality.
                    var res = fieldValues.GroupBy(s => s).SelectMany(grp => grp.Skip(1)).ToList();

                    if (res.Count() > 0)
                    {
                        foreach (var item in res)
                        {
                            iErrCount = iErrCount + 1;

                            // Description repeats FieldName where the other checks put the key,
                            // for example "F should be Unique,F:A".
                            xmlRecordError.Root.Add(new XElement("Error",
                        new XAttribute("ErrorNo", iErrCount.ToString()),
                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(FieldSheetID))),
                    new XAttribute("ColumnName", FieldName),
                    new XAttribute("ReportedValue", item),
                    new XAttribute("ExpectedValue", ""),
                    new XAttribute("Description", FieldName + " should be Unique," + FieldName + ":" + item + "")));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the mandatory check, a failure stops the remaining rules, and errors added
                // so far are kept.
                throw ex;
            }
        }
    }
}
