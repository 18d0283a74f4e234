/*
 * Checks staged spreadsheet rows held in ObjXDocStagging against rules taken from
 * ObjXDocValConfig, where each method picks its rules by a fixed ValType and the given FormId.
 * Every method follows the same path: read field names from each rule row, select staging rows
 * whose PreLnkBaseId equals the rule's FieldPID, test them with a LINQ predicate, and append one
 * "Error" element per failing row to xmlRecordError. iErrCount is passed by ref and grows with
 * each error, so ErrorNo values keep counting upward across calls that share the same counter and
 * error document. The Sheet attribute is the SheetDetail enum name for the rule's numeric SheetID.
 * Most methods catch any failure and throw a SystemException whose message names the sheet and
 * field of the rule being checked.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Net.Mail;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies ValType 19 rules, which check date text in the yyyy-mm-dd shape. Each rule runs
        /// three passes over the same rows: malformed hyphenated values, non-blank values with no
        /// hyphen, and well-formed dates later than now. The passes cover disjoint cases, so a
        /// value gets at most one error per rule. Blank or whitespace-only values pass all three.
        /// </summary>
        public void FnDateFormatForBEF(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            // These locals sit outside the try so the catch can report the sheet and field of the
            // rule that failed. If the failure comes before the first rule is read, SheetId is
            // still null, and Convert.ToInt32(null) gives 0.
            string SheetId = null;

            // The Where is lazy and only runs in the foreach inside the try. A config row that
            // lacks ValType or FormId therefore throws there, and the catch wraps it.
            IEnumerable<XElement> ValidationConfig = ObjXDocValConfig.Descendants("Row")
             .Where(q => q.Attribute("ValType").Value == "19" && q.Attribute("FormId").Value == FormId.ToString());

            try
            {
                foreach (XElement xRecord in ValidationConfig)
                {
                    FieldName = xRecord.Attribute("FieldName").Value;
                    FieldPID = xRecord.Attribute("FieldPID").Value;
                    PrimaryField = xRecord.Attribute("PrimaryField").Value;
                    // SheetID stays a string here. It is converted to int on each error so it can
                    // be looked up in SheetDetail, and a non-numeric value throws at that point.
                    SheetId = xRecord.Attribute("SheetID").Value;

                    // descripancy Grater then length
                    var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                        .Where(x => x.Attribute(FieldName).Value.ToString().Trim() != ""
                        && x.Attribute(FieldName).Value.ToString().Contains("-")
                        && ((x.Attribute(FieldName).Value.ToString().Split('-')[0].Length > 4 || x.Attribute(FieldName).Value.ToString().Split('-')[0].Length < 4 || x.Attribute(FieldName).Value.ToString().Split('-')[1].Length > 2 || x.Attribute(FieldName).Value.ToString().Split('-')[1].Length < 2) || (x.Attribute(FieldName).Value.ToString().Split('-').Length < 3 || x.Attribute(FieldName).Value.ToString().Split('-')[2].Length > 2 || x.Attribute(FieldName).Value.ToString().Split('-')[2].Length < 2 || !DateTime.TryParse(x.Attribute(FieldName).Value, out _))))
                        .Select(x => new
                        {
                            PanNo = x.Attribute(PrimaryField).Value,
                            ReportedValue = x.Attribute(FieldName).Value,
                        }).ToArray();

                    // The first pass flags non-blank values that contain a hyphen but are not
                    // split into 4-2-2 character parts, or that DateTime.TryParse (current
                    // culture) rejects. For example, "2023-1-05" fails because part 1 has length
                    // 1, and "2023-13-05" has the right lengths but fails to parse. Index [1]
                    // always exists once "-" is present, and index [2] is read only after the
                    // Length<3 test is false.
                    if (duplicateRecords.Count() > 0)
                    {
                        foreach (var dr in duplicateRecords)
                        {
                            // The counter goes up before the element is built, so the first error
                            // ever written has ErrorNo 1 when the caller starts at 0.
                            iErrCount = iErrCount + 1;
                            // ExpectedValue is left empty. The PrimaryField value (PanNo) goes
                            // into Description so the user can find the failing row.
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", dr.ReportedValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + dr.PanNo)));
                        }
                    }

                    //Value without separator
                    duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                      .Where(x => x.Attribute(FieldName).Value.ToString().Trim() != ""
                      && !x.Attribute(FieldName).Value.ToString().Contains("-"))
                      .Select(x => new
                      {
                          PanNo = x.Attribute(PrimaryField).Value,
                          ReportedValue = x.Attribute(FieldName).Value,
                      }).ToArray();

                    // The second pass catches non-blank values that have no hyphen at all, such as
                    // "20230105" or "05/01/2023". Dates written with other separators are
                    // therefore reported here with the same format message, not in the first pass.
                    if (duplicateRecords.Count() > 0)
                    {
                        foreach (var dr in duplicateRecords)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", dr.ReportedValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + dr.PanNo)));
                        }
                    }
                    //Date Value Can't be Greater then Current DAte
                    duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                      .Where(x => (x.Attribute(FieldName).Value.ToString().Trim() != "" && x.Attribute(FieldName).Value.ToString().Contains("-")
                      && x.Attribute(FieldName).Value.ToString().Split('-').Length == 3
                      && x.Attribute(FieldName).Value.ToString().Split('-')[0].Length == 4
                      && x.Attribute(FieldName).Value.ToString().Split('-')[1].Length == 2
                      && x.Attribute(FieldName).Value.ToString().Split('-')[2].Length == 2
                      && x.Attribute(FieldName).Value.ToString().Split('-')[2].Length == 2
                      && DateTime.TryParse(x.Attribute(FieldName).Value, out DateTime date) && date > DateTime.Now))
                      .Select(x => new
                      {
                          PanNo = x.Attribute(PrimaryField).Value,
                          ReportedValue = x.Attribute(FieldName).Value,
                      }).ToArray();

                    // The third pass looks only at values with exactly three hyphen-separated
                    // parts of lengths 4, 2 and 2 that also parse. They are compared with
                    // DateTime.Now, local time of day included. A value equal to today parses to
                    // midnight and is not flagged, while "2999-01-01" is.
                    if (duplicateRecords.Count() > 0)
                    {
                        foreach (var dr in duplicateRecords)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", dr.ReportedValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", FieldName + " Should not be greater then todays date," + PrimaryField + ":" + dr.PanNo)));
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // The original exception text and stack go into the message, and the exception is
                // also kept as the inner exception.
                String Extype = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Extype, ex);
            }
        }
        /// <summary>
        /// Applies ValType 18 rules, which require the value in FieldName to have a fixed number of
        /// characters. That number is the count of characters in the config's CompareLength string,
        /// not its numeric value: a CompareLength of "ABCDE12345" requires 10 characters. Blank
        /// values are not exempt, so an empty cell is flagged whenever the required length is above
        /// zero. The Description shows the CompareLength text itself.
        /// </summary>
        public void FnLengthBEF(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetId = null;
            string CompareLength = "";

            IEnumerable<XElement> ValidationConfig = ObjXDocValConfig.Descendants("Row")
                .Where(q => q.Attribute("ValType").Value == "18" && q.Attribute("FormId").Value == FormId.ToString());

            try
            {
                foreach (XElement xRecord in ValidationConfig)
                {
                    FieldName = xRecord.Attribute("FieldName").Value;
                    FieldPID = xRecord.Attribute("FieldPID").Value;
                    PrimaryField = xRecord.Attribute("PrimaryField").Value;
                    SheetId = xRecord.Attribute("SheetID").Value;
                    // A rule row without a CompareLength attribute throws here, and the catch
                    // below wraps it with the sheet and field.
                    CompareLength = xRecord.Attribute("CompareLength").Value;
                    var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                    .Where(x => x.Attribute(FieldName).Value.ToString().Length != Convert.ToInt32(CompareLength.Length))
                    .Select(x => new
                    {
                        PanNo = x.Attribute(PrimaryField).Value,
                        ReportedValue = x.Attribute(FieldName).Value,
                    }).ToArray();

                    // Each row whose length differs produces one error, in the order the rows
                    // appear in the staging document.
                    if (duplicateRecords.Count() > 0)
                    {
                        foreach (var dr in duplicateRecords)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", dr.ReportedValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", FieldName + " Value should be of size (" + CompareLength + ")," + PrimaryField + ":" + dr.PanNo)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The sheet and field recorded are those of the last rule read. A failure while
                // reading a rule's attributes is reported against that rule's FieldName if it was
                // already assigned, otherwise against the previous one.
                String Extype = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Extype, ex);
            }
        }
        /// <summary>
        /// Applies ValType 50 rules in the same way as the ValType 18 check: the required length is
        /// the character count of CompareLength. Unlike that check, empty values are skipped. The
        /// emptiness test does not trim, so a value of only spaces is still length-checked. Nothing
        /// here tests the sign or the digits, even though the message mentions non-negative.
        /// </summary>
        public void FnLengthForCrilcDirectors(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string CompareLength = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetId = null;
            int ValLegth = 0;

            IEnumerable<XElement> ValidationConfig = ObjXDocValConfig.Descendants("Row")
                .Where(q => q.Attribute("ValType").Value == "50" && q.Attribute("FormId").Value == FormId.ToString());

            try
            {
                foreach (XElement xRecord in ValidationConfig)
                {
                    FieldName = xRecord.Attribute("FieldName").Value;
                    CompareLength = xRecord.Attribute("CompareLength").Value;
                    FieldPID = xRecord.Attribute("FieldPID").Value;
                    PrimaryField = xRecord.Attribute("PrimaryField").Value;
                    SheetId = xRecord.Attribute("SheetID").Value;
                    // Computed once per rule so the predicate compares each row against a plain
                    // int. With CompareLength "000000", ValLegth is 6 and "12345" is flagged.
                    ValLegth = CompareLength.Length;

                    var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                    .Where(x => (x.Attribute(FieldName).Value.ToString().Length != ValLegth)
                    && x.Attribute(FieldName).Value.ToString() != "")
                    .Select(x => new
                    {
                        PanNo = x.Attribute(PrimaryField).Value,
                        ReportedValue = x.Attribute(FieldName).Value,
                    }).ToArray();
                    // Errors are appended in the document order of the matching staging rows.
                    if (duplicateRecords.Count() > 0)
                    {
                        foreach (var dr in duplicateRecords)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                              new XAttribute("ColumnName", FieldName),
                                              new XAttribute("ReportedValue", dr.ReportedValue),
                                              new XAttribute("ExpectedValue", ""),
                                              new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + CompareLength + ")," + PrimaryField + ":" + dr.PanNo)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String Extype = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Extype, ex);
            }
        }
        /// <summary>
        /// Applies ValType 112 rules, which make FieldName depend on CompareField. When
        /// CompareField holds one of the listed values, Mandatory "0" means FieldName must be blank
        /// and any other Mandatory value means it must be filled. Rows whose SMA column is "NA"
        /// after trimming are skipped in both modes.
        /// </summary>
        public void FnEnableDisableForDateSMA(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string CompareField = "";
            string CompareValue = "";
            string Mandatory = "";
            string PrimaryField = "";
            string SheetId = "";
            string[] FieldValue = { "" };
            IEnumerable<XElement> ValidationConfig = ObjXDocValConfig.Descendants("Row")
                .Where(q => q.Attribute("ValType").Value == "112" && q.Attribute("FormId").Value == FormId.ToString());

            try
            {
                foreach (XElement xRecord in ValidationConfig)
                {
                    FieldName = xRecord.Attribute("FieldName").Value;
                    FieldPID = xRecord.Attribute("FieldPID").Value;
                    CompareField = xRecord.Attribute("CompareField").Value;
                    CompareValue = xRecord.Attribute("CompareValue").Value;
                    Mandatory = xRecord.Attribute("Mandatory").Value;
                    PrimaryField = xRecord.Attribute("PrimaryField").Value;
                    SheetId = xRecord.Attribute("SheetID").Value;
                    // CompareValue is a pipe-separated list, so "Y|Yes" gives ["Y","Yes"].
                    // Contains on the array is an exact, case-sensitive match and does not trim,
                    // so "y" or " Y" match neither entry.
                    FieldValue = CompareValue.Split('|');
                    // Only the exact string "0" selects the must-be-blank branch. "", "1" or
                    // anything else goes to the must-be-filled branch.
                    if (Mandatory == "0")
                    {
                        // The SMA column is read as SpecialMentionAccountsSMA, or as
                        // SPECIALMENTIONACCOUNTSSMA when the first spelling is absent. If neither
                        // attribute exists on a row, the .Value access throws.
                        var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                        .Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString())
                        && x.Attribute(FieldName).Value.ToString().Trim() != ""
                            && (x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) != "NA"
                        )
                        .Select(x => new
                        {
                            PanNo = x.Attribute(PrimaryField).Value,
                            ReportedValue = x.Attribute(FieldName).Value,
                            CompareFldVal = x.Attribute(CompareField).Value,
                        }).ToArray();

                        if (duplicateRecords.Count() > 0)
                        {
                            foreach (var dr in duplicateRecords)
                            {
                                iErrCount = iErrCount + 1;
                                // The Description quotes the row's actual CompareField value, not
                                // the whole configured list, so it shows which value triggered the
                                // rule.
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                  new XAttribute("ColumnName", FieldName),
                                                  new XAttribute("ReportedValue", dr.ReportedValue),
                                                  new XAttribute("ExpectedValue", ""),
                                                  new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + dr.CompareFldVal + "'," + PrimaryField + ":" + dr.PanNo)));
                            }
                        }
                    }
                    else
                    {
                        // This is the mirror of the first branch. It flags rows where CompareField
                        // matches the list but FieldName is empty or whitespace, again skipping
                        // rows whose SMA value is "NA".
                        var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                         .Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() == "" && (x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) != "NA"
                        )
                         .Select(x => new
                         {
                             PanNo = x.Attribute(PrimaryField).Value,
                             ReportedValue = x.Attribute(FieldName).Value,
                             CompareFldVal = x.Attribute(CompareField).Value,
                         }).ToArray();

                        if (duplicateRecords.Count() > 0)
                        {
                            foreach (var dr in duplicateRecords)
                            {
                                iErrCount = iErrCount + 1;
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                                  new XAttribute("ColumnName", FieldName),
                                                  new XAttribute("ReportedValue", dr.ReportedValue),
                                                  new XAttribute("ExpectedValue", ""),
                                                  new XAttribute("Description", FieldName + " Is Mandatory When " + CompareField + " is Equal To '" + dr.CompareFldVal + "'," + PrimaryField + ":" + dr.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its stack intact. Unlike the other
                // methods, it carries no sheet or field context.
                throw;
            }
        }
        /// <summary>
        /// Applies ValType 62 rules, which report rows that repeat the same pair of FieldName1 and
        /// FieldName2 values within the staging rows for the rule's FieldPID. The error records the
        /// FieldName1 column and value for each repeat after the first occurrence.
        /// </summary>
        public void FnDuplicatePanWithSameDate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldName2 = string.Empty;
            string FieldPID = "";
            string PrimaryField = "";
            string SheetId = null;
            string PANNo = string.Empty;

            IEnumerable<XElement> ValidationConfig = ObjXDocValConfig.Descendants("Row")
                .Where(q => q.Attribute("ValType").Value == "62" && q.Attribute("FormId").Value == FormId.ToString());

            try
            {
                foreach (XElement xRecord in ValidationConfig)
                {
                    // FieldName1 names the column being tested for repeats, and FieldName2 names
                    // the column it is paired with.
                    PANNo = xRecord.Attribute("FieldName1").Value;

                    string Date1 = string.Empty;
                    FieldName = xRecord.Attribute("FieldName1").Value;
                    FieldName2 = xRecord.Attribute("FieldName2").Value;
                    Date1 = xRecord.Attribute("FieldName2").Value.ToString();
                    FieldPID = xRecord.Attribute("FieldPID").Value;
                    PrimaryField = xRecord.Attribute("PrimaryField").Value;
                    SheetId = xRecord.Attribute("SheetID").Value;

                    // Rows are grouped on FieldName1 and FieldName2. The two values are joined with
                    // no separator, so rows fall in one group whenever the joined strings are
                    // equal. Skip(1) keeps every row after the first in each group, so three
                    // matching rows yield two errors.
                    var duplicateRecords = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                           .GroupBy(x => x.Attribute(FieldName).Value + x.Attribute(FieldName2).Value)
                           .SelectMany(group => group.Skip(1));
                    // duplicateRecords is a deferred query, so grouping runs when this loop
                    // starts. A row missing either attribute throws here, inside the try. Errors
                    // come out group by group, in the order each group first appears.
                    foreach (XElement duplicate in duplicateRecords)
                    {
                        iErrCount = iErrCount + 1;
                        xmlRecordError.Root.Add(new XElement("Error",
                            new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                            new XAttribute("ColumnName", FieldName),
                            new XAttribute("ReportedValue", duplicate.Attribute(FieldName).Value),
                            new XAttribute("ExpectedValue", ""),
                            new XAttribute("Description", FieldName + " should not be repeated with the same " + FieldName2 + "," + PrimaryField + ":" + duplicate.Attribute(PrimaryField).Value)));
                    }
                }
            }
            catch (Exception ex)
            {
                // SheetId is null until the first rule is read, and the wrapped message then uses
                // the enum name for 0.
                String Extype = "Sheet:-" + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)) + "|" + FieldName + "|" + ex.ToString();
                throw new SystemException(Extype, ex);
            }
        }
    }
}
