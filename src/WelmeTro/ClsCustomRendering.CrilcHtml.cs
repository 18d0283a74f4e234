/*
 * Turns one XBRL instance into a single HTML report made of fixed tables and returns the report's
 * file name. FunPubGetSegment supplies the contexts with their explicit and typed dimension
 * members, and FunPubXBRLRendererProcessar supplies the facts. Each table picks its contexts by
 * how many members they carry, takes the text after an "asof_" or "fromto_" prefix as a key, and
 * collects the facts whose context ref ends with that key. Element codes are then switched into
 * fixed columns, amounts pass through ValueAfterDivision with the class's divider, and cells are
 * HTML-encoded on output. The file is emptied once and then grows by one SaveLargeRenderData call
 * per finished table, so the order of those calls is the order of the tables on the page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;


namespace WelmeTro
{
    public partial class ClsCustomRendering
    {

        /// <summary>
        /// Builds the HTML report for one return and returns its file name. The file is written in
        /// this order: style, General Info, Capital Funds, Sections 1 to 4, then Sign Info. Each
        /// table is appended as soon as it is complete.
        /// </summary>
        public string CRILCHtmlRendering(int intReturnId, string strInstancePath)
        {

            // The file name is the instance name with its extension removed and "_Instance" turned
            // into "_Render", plus ".html". For example, "R42_Instance.xml" becomes
            // "R42_Render.html". A name without "_Instance" only has its extension swapped, so
            // "abc.xml" becomes "abc.html".
            string FileName = Path.GetFileNameWithoutExtension(strInstancePath).Replace("_Instance", "_Render") + ".html";

            // The folder is RepositoryPath/RenderPath/returnId, for example Repo\Render\42.
            // Path.Combine drops the earlier parts when a later setting is rooted, and it throws
            // when a setting is missing.
            string RenderPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["RepositoryPath"], ConfigurationManager.AppSettings["RenderPath"], intReturnId.ToString());

            // One folder per return id keeps report files of different returns apart.
            if (!Directory.Exists(RenderPath))
            {
                // CreateDirectory also creates every missing parent folder, so a repository that
                // has no RenderPath folder yet still works on the first call.
                Directory.CreateDirectory(RenderPath);
            }

            // Every later write uses this one path, so all tables end up in the same file. With
            // the earlier examples, the path would be Repo\Render\42\R42_Render.html.
            string renderingFilePath = System.IO.Path.Combine(RenderPath, FileName);

            // The file is created or truncated to empty first. The sections are appended after
            // this, so a second run for the same return does not add onto an earlier report.
            File.WriteAllText(renderingFilePath, "");

            // sbHtml is used only for the style block below. Each later table is built in its own
            // string or StringBuilder and written separately.
            StringBuilder sbHtml = new StringBuilder();

            // The style block is written first so that it precedes every table in the file.
            sbHtml.Append(@"<style type='text/css'>
    table {
border:1px;
}
th {
background-color:  #C0C0C0;
  padding: 5px 8px;
}
td {
background-color: #ffffff;
  padding: 5px 8px;
}
thead {
 
  color: #fff;
}

td {
  border-bottom: 1px solid #cecfd5;
  border-right: 1px solid #cecfd5;
}
td:first-child {
  border-left: 1px solid #cecfd5;
}
</style>
");
            // This is the first of the SaveLargeRenderData calls that make up the file. Each call
            // gets a finished fragment and the same path. Moving a call therefore moves its table
            // in the report, and a fragment that is never passed here never reaches the file.
            SaveLargeRenderData(sbHtml.ToString(), renderingFilePath);
            // The builder is cleared after each write, so the same text is never saved twice.
            sbHtml.Clear();

            // lstContext holds the contexts with their explicit (PropPubLstDimDom) and typed
            // (PropPubLstTypedDimDom) members. lstXBRLInformation holds the facts with their
            // context ref, element code and value.
            List<ClsContext> lstContext = FunPubGetSegment(strInstancePath);
            // Every table below reads both lists, and none of them changes either list. A fact is
            // tied to a context only through text: contexts are looked up by the end of
            // PropPubStrContextID and facts by the end of PropPubStrContextRef. The two lists must
            // therefore spell context IDs the same way, or rows come out blank.
            List<ClsContextRef> lstXBRLInformation = FunPubXBRLRendererProcessar(strInstancePath);

            // The table stays an open string while the switch below adds one th/td pair per
            // matching fact. The closing tag is added only after the loop. The heading cell spans
            // two columns, so every row added must keep exactly one th and one td to stay aligned.
            string TableGeneralAttributes = "<Table><tr><th colspan='2'>General Info</th></tr>";
            // Building Sign Info here lets a single pass over the facts feed both tables. Each
            // fact's code decides which of the two strings grows.
            string TableSignInfo = "<Table><tr><th colspan='2'>Sign Info</th></tr>";

            // Only facts without explicit dimension members reach the General Info and Sign Info
            // tables. Facts from dimensional contexts are never listed here.
            foreach (ClsContextRef classInput in lstXBRLInformation.Where(x => x.PropPubLstDimDom.Count() <= 0))
            {
                // Values are encoded because they are inserted straight into the HTML markup.
                string strEncodedValue = WebUtility.HtmlEncode(classInput.PropPubStrValue);
                // Rows are added in the order the facts occur in the instance, not in case order.
                // A repeated fact gives a repeated row, and unlisted codes are dropped.
                switch (classInput.PropPubStrPrimaryElementHashCode)
                {
                    // Each code selects the label and the table for the value. Codes 213–217, 15
                    // and 16 go to Sign Info, and the rest go to General Info.
                    case constReturnName:
                        // Every case follows the same pattern: a th with a fixed label, then a td
                        // with the encoded value. For example, a Return Code fact with the value
                        // R&D gives the row <tr><th>Return Code</th><td>R&amp;D</td></tr>.
                        TableGeneralAttributes += "<tr><th>Return Name</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReturnCode:
                        TableGeneralAttributes += "<tr><th>Return Code</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constNameOfReportingInstitution:
                        TableGeneralAttributes += "<tr><th>Name Of Reporting Institution</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    // Validation Status, like the other values, is printed exactly as the instance
                    // holds it, after encoding. Nothing here checks or translates it.
                    case constValidationStatus:
                        TableGeneralAttributes += "<tr><th>Validation Status</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constBankCode:
                        TableGeneralAttributes += "<tr><th>Bank Code</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReportStatus:
                        TableGeneralAttributes += "<tr><th>Report Status</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReportingPeriodStartDate:
                        TableGeneralAttributes += "<tr><th>Reporting Period Start Date</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReportForThePeriodEnded:
                        TableGeneralAttributes += "<tr><th>Report For The Period Ended</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReportingFrequency:
                        TableGeneralAttributes += "<tr><th>Reporting Frequency</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constDateOfAudit:
                        TableGeneralAttributes += "<tr><th>Date Of Audit</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constReturnVersion:
                        TableGeneralAttributes += "<tr><th>Return Version</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constDateOfReport:
                        TableGeneralAttributes += "<tr><th>Date Of Report</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    // Whether Nil Reporting is shown as the raw fact text. No yes/no mapping takes
                    // place, so whatever the instance reports appears in the cell.
                    case constWhetherNilReporting:
                        TableGeneralAttributes += "<tr><th>Whether Nil Reporting</th>";
                        TableGeneralAttributes += "<td>" + strEncodedValue + "</td></tr>";
                        break;

                    // From here on the cases grow TableSignInfo instead. The label and the target
                    // string are chosen together, so moving a case between the two blocks is
                    // enough to move its row to the other table.
                    case constNameOfSignatory:
                        TableSignInfo += "<tr><th>Name Of Signatory</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constDesignationOfSignatory:
                        TableSignInfo += "<tr><th>Designation Of Signatory</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constPlaceOfSignature:
                        TableSignInfo += "<tr><th>Place Of Signature</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constDateOfDocumentAuthorisation:
                        TableSignInfo += "<tr><th>Date Of Document Authorisation</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    // The th text is the only thing the reader sees, and it need not match the
                    // constant's wording. A label can be changed without touching how the fact is
                    // matched.
                    case constAuthorisedSignatoryMobileNumber:
                        TableSignInfo += "<tr><th>Mobile No Of Signatory</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constEMailIDOfAuthorisedReportingOfficial:
                        TableSignInfo += "<tr><th>Email Id Of Signatory</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                    case constAuthorisedSignatoryLandlineNumber:
                        TableSignInfo += "<tr><th>Landline No Of Signatory</th>";
                        TableSignInfo += "<td>" + strEncodedValue + "</td></tr>";
                        break;
                }

            }

            // General Info is closed and written now. Sign Info is closed below but held back
            // until the end of the method.
            TableGeneralAttributes = TableGeneralAttributes + "</Table>" + "</br></br>";

            // General Info goes to the file right after the style block. When no fact matched, the
            // table still holds its heading row, so an empty table is printed rather than nothing.
            SaveLargeRenderData(TableGeneralAttributes, renderingFilePath);


            // TableSignInfo is now complete. Nothing in the sections below reads or changes it
            // before the final write.
            TableSignInfo = TableSignInfo + "</Table>" + "</br>";

            #region CapitalFund

            // This table gets rows only for the four tier-and-element combinations handled in the
            // switch below. The fixed note row is always added after them.
            string TableCapitalFunds = "<Table><tr><th colspan='2'>Capital Funds of the Bank</th></tr>";

            // Context_CapitalFund holds domain names, not context IDs. If two qualifying contexts
            // both carry TierIMember, the name is stored twice. The fact lookup then runs twice
            // for it, and each matching fact yields its row twice.
            List<string> Context_CapitalFund = new List<string>();

            // The query is not materialised, so the Count() below and the foreach each run it over
            // lstContext again. It calls PropPubLstTypedDimDom.Count() without a null check on
            // that list, so every context is expected to carry a typed list, even if it is empty.
            var CapitalFundsTableContext = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0);

            // When no context passes, Context_CapitalFund stays empty. The table then holds only
            // its heading and the note row.
            if (CapitalFundsTableContext.Count() > 0)
            {
                // Only contexts with a single explicit member qualify, so index 0 below is that
                // member. A context with two explicit members and no typed ones is left for the
                // Section 1 Total rows.
                foreach (ClsContext item in CapitalFundsTableContext.Where(x => x.PropPubLstDimDom.Count() == 1))
                {
                    // "asof" can appear anywhere in the ID, not only as a prefix. Only the member
                    // name is kept, so facts are matched later by that name as a suffix.
                    if ((item.PropPubStrContextID.Contains("asof") && item.PropPubStrContextID.Contains("TierIMember")) || (item.PropPubStrContextID.Contains("asof") && item.PropPubStrContextID.Contains("TierIIMember")))
                    {
                        // Keeping the domain name rather than the context ID lets facts from any
                        // context ending in "TierIMember" or "TierIIMember" land in this table,
                        // for example the period-based capital infusion values.
                        Context_CapitalFund.Add(item.PropPubLstDimDom[0].PropPubStrDomain);
                    }
                }
            }

            // For each stored domain name, every fact is scanned again, so the work grows as names
            // × facts. With both tier names stored, each fact is tested twice.
            foreach (string cText in Context_CapitalFund)
            {

                // "TierIIMember" does not end with "TierIMember", so the suffix match keeps the
                // two tiers apart.
                IEnumerable<ClsContextRef> lstInstancePerContex_CapitalFund = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText));

                // The loop variable is named var. C# allows this because var is only a contextual
                // keyword, and inside this loop the name refers to a ClsContextRef.
                foreach (ClsContextRef var in lstInstancePerContex_CapitalFund)
                {
                    // The row label comes from the fact's own first explicit member. Index 0
                    // requires that every fact matched by suffix carries at least one explicit
                    // member.
                    switch (var.PropPubLstDimDom[0].PropPubStrDomain)
                    {
                        // The case labels must match PropPubStrDomain exactly. A fact whose first
                        // explicit member is neither tier name matches no case and adds no row.
                        case "TierIMember":
                            // This is a substring test on the element name. An element whose name
                            // contains both "CapitalInfusion" and "RegulatoryCapital" would add
                            // two rows.
                            if (var.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                            {
                                // The amount passes through ValueAfterDivision with the shared
                                // divider before ToString. Capital Funds values are therefore
                                // scaled the same way as the amount columns of the sections below.
                                TableCapitalFunds += "<tr><th>Tier-I Capital Infusion during the period (April to date)</th>";
                                TableCapitalFunds += "<td>" + ValueAfterDivision(var.PropPubStrValue, divider).ToString() + "</td></tr>";
                            }

                            if (var.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                            {
                                TableCapitalFunds += "<tr><th>Regulatory Tier-I Capital of previous March</th>";
                                TableCapitalFunds += "<td>" + ValueAfterDivision(var.PropPubStrValue, divider).ToString() + "</td></tr>";
                            }
                            // Within a tier, rows follow fact order. The tiers themselves follow
                            // the order in which their contexts were found, so Tier II rows come
                            // first when the instance lists a Tier II context first.
                            break;
                        case "TierIIMember":
                            if (var.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                            {
                                TableCapitalFunds += "<tr><th>Tier-II Capital Infusion during the period (April to date)</th>";
                                TableCapitalFunds += "<td>" + ValueAfterDivision(var.PropPubStrValue, divider).ToString() + "</td></tr>";
                            }

                            if (var.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                            {
                                TableCapitalFunds += "<tr><th>Regulatory Tier-II Capital of previous March</th>";
                                TableCapitalFunds += "<td>" + ValueAfterDivision(var.PropPubStrValue, divider).ToString() + "</td></tr>";
                            }
                            break;
                    }
                }
            }

            // The note row is always added, even when no capital rows were found.
            TableCapitalFunds += "<tr><td colspan='2'>Note: The regulatory capital as per extant guidelines on capital adequacy</td></tr> ";

            // The table is closed only after the note row, which keeps the note as its last row.
            TableCapitalFunds = TableCapitalFunds + "</Table>" + "</br></br>";

            SaveLargeRenderData(TableCapitalFunds, renderingFilePath);
            #endregion

            #region Section1
            // Section 1 uses a StringBuilder because each row appends 76 cells. The header, the
            // borrower rows and the Total rows all go into this one builder and are written
            // together.
            StringBuilder TableSection1 = new StringBuilder();

            // colspan 76 is the "Sr No" column plus the 75 data columns. It must stay in step with
            // the array width used below.
            TableSection1.Append("<Table><tr><th colspan='76'>Section 1 - Exposure to Large Borrowers (Global Operations, i.e., Domestic Operations and/or Overseas Operations of Indian Banks, if any)</th></tr>");
            // Sr No and every ungrouped header span both header rows. This leaves the second
            // header row free for the sub-headers of the two grouped columns.
            TableSection1.Append("<tr><th rowspan='2'>Sr No</th>");
            TableSection1.Append("<th rowspan='2'>PAN Number*</th>");
            TableSection1.Append("<th rowspan='2'>Customer Name*</th>");
            // LEI and CIN (array columns 2 and 3) are filled from facts. The PAN, name, group and
            // industry columns around them come from the context's typed members.
            TableSection1.Append("<th rowspan='2'>LEI</th>");
            TableSection1.Append("<th rowspan='2'>CIN</th>");
            TableSection1.Append("<th rowspan='2'>Group Code*</th>");
            TableSection1.Append("<th rowspan='2'>Group Name*</th>");
            TableSection1.Append("<th rowspan='2'>Industry Code*</th>");
            TableSection1.Append("<th rowspan='2'>Industry Name*</th>");
            // Sector Code and Banking Arrangement (array columns 8 and 9) are facts. Lead Bank
            // Name, column 10, comes from a typed member again.
            TableSection1.Append("<th rowspan='2'>Sector Code</th>");
            TableSection1.Append("<th rowspan='2'>Banking Arrangement*</th>");
            TableSection1.Append("<th rowspan='2'>Lead Bank Name*</th>");
            TableSection1.Append("<th rowspan='2'>Internal Rating</th>");
            TableSection1.Append("<th rowspan='2'>External Rating</th>");
            TableSection1.Append("<th rowspan='2'>Assets Classification*</th>");
            TableSection1.Append("<th rowspan='2'>Date of NPA Classification</th>");
            TableSection1.Append("<th rowspan='2'>Date from which Restructuring Scheme became effective, if any of the facility is restructured</th>");
            TableSection1.Append("<th rowspan='2'>Borrower Classified as Wilful Default*</th>");
            TableSection1.Append("<th rowspan='2'>Date of Classification as Wilful Default </th>");
            TableSection1.Append("<th rowspan='2'>Whether classified as Fraud</th>");
            TableSection1.Append("<th rowspan='2'>Date of classification as Fraud</th>");
            TableSection1.Append("<th rowspan='2'>NPA due to foreign country regulation (Yes/No)</th>");
            TableSection1.Append("<th rowspan='2'>Special Mention Accounts(SMA)*</th>");
            TableSection1.Append("<th rowspan='2'>Date of SMA Classification</th>");
            TableSection1.Append("<th rowspan='2'>Resolution Plan Status*</th>");
            TableSection1.Append("<th rowspan='2'>Date of filing with NCLT</th>");
            TableSection1.Append("<th rowspan='2'>Date of addmission in NCLT</th>");
            TableSection1.Append("<th rowspan='2'>Loan Buyout/Takeover Status</th>");
            TableSection1.Append("<th rowspan='2'>Date of Buyout/Takeover</th>");
            TableSection1.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
            TableSection1.Append("<th rowspan='2'>Aggregate Fund based Working Capital Limit</th>");
            TableSection1.Append("<th rowspan='2'>of which, intra-day credit limit</th>");
            // This is the last single column before the funded group, at array column 31 (1032).
            // The nine grouped cells that follow start at column 32.
            TableSection1.Append("<th rowspan='2'>Limit Sanctioned - Funded</th>");
            // The two grouped headers span 9 and 7 columns. Their sub-headers come from the second
            // header row, while every other header spans both rows.
            TableSection1.Append("<th colspan='9'>Amount Outstanding - Funded</th>");
            // The columns after the funded group resume at array column 41 (1042). The nine
            // grouped cells 32 to 40 therefore sit under the nine funded sub-headers.
            TableSection1.Append("<th rowspan='2'>Amount Eligible for netting from Funded Exposure</th>");
            TableSection1.Append("<th rowspan='2'>Funded Credit Exposure</th>");
            TableSection1.Append("<th rowspan='2'>Secured Funded Amount</th>");
            TableSection1.Append("<th rowspan='2'>Limit Sanctioned - Non Funded</th>");
            // The non-funded group covers array columns 45 to 51 (codes 1046 to 1052), seven cells
            // for its seven sub-headers. Column 44 (1045), just before it, is the non-funded
            // sanctioned limit.
            TableSection1.Append("<th colspan='7'>Amount Outstanding - Non Funded</th>");
            TableSection1.Append("<th rowspan='2'>Amount Eligible for netting from Non Funded Exposure</th>");
            TableSection1.Append("<th rowspan='2'>Non Funded Credit Exposure</th>");
            TableSection1.Append("<th rowspan='2'>Total Limit Sanctioned to the Borrower</th>");
            TableSection1.Append("<th rowspan='2'>Total Amount Outstanding (Funded + Non Funded)</th>");
            TableSection1.Append("<th rowspan='2'>Of Which Additional Finance Which are Classified as Standard</th>");
            TableSection1.Append("<th rowspan='2'>Total Credit Exposure (TCE)</th>");
            TableSection1.Append("<th rowspan='2'>Total Credit Exposures (Post CRM and post CCF)</th>");
            TableSection1.Append("<th rowspan='2'>TCE as % of Capital Funds</th>");
            TableSection1.Append("<th rowspan='2'>Total Investment Exposure</th>");
            TableSection1.Append("<th rowspan='2'>Total Exposure (TE)</th>");
            TableSection1.Append("<th rowspan='2'>of TE, Foreign currency Exposure (in INR)</th>");
            TableSection1.Append("<th rowspan='2'>Total Exposure (Post CRM and post CCF)</th>");
            TableSection1.Append("<th rowspan='2'>TE as % of Capital Funds</th>");
            TableSection1.Append("<th rowspan='2'>Of TE, Exposure through Overseas' Branches of Indian Banks</th>");
            TableSection1.Append("<th rowspan='2'>Total Provisions Held For NPAs</th>");
            TableSection1.Append("<th rowspan='2'>DICGC / ECGC / CGMTMSE / Other claims</th>");
            TableSection1.Append("<th rowspan='2'>Of the Total Amount Outstanding (Funded and Non-Funded), Unsecured Amount Outstanding</th>");
            TableSection1.Append("<th rowspan='2'>Balance in Current Account</th>");
            TableSection1.Append("<th rowspan='2'>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            TableSection1.Append("<th rowspan='2'>Date When Prudentially / Technically Written Off</th>");
            TableSection1.Append("<th rowspan='2'>Write offs through settlement12</th>");
            TableSection1.Append("<th rowspan='2'>Other Write offs13</th>");
            // This header ends the first header row. Its cells come from array column 74 (1075),
            // the last column of the array.
            TableSection1.Append("<th rowspan='2'>Total Written off </th></tr>");
            // The 16 sub-headers here fill the 9 + 7 slots opened by the two colspan groups, in
            // column order.
            TableSection1.Append("<tr><th>Cash Credit/ Overdraft</th>");
            // The sub-header order must follow the array. Cash Credit/Overdraft is column 32
            // (1033), and the group ends with Total Funded - Outstanding at column 40 (1041).
            TableSection1.Append("<th>Working Capital Demand Loan (including CPs)</th>");
            TableSection1.Append("<th>Inland Bills</th>");
            TableSection1.Append("<th>Packing Credit</th>");
            TableSection1.Append("<th>Export Bills</th>");
            TableSection1.Append("<th>Term Loan</th>");
            TableSection1.Append("<th>Bills discounted in respect of sales on deferred payment basis</th>");
            TableSection1.Append("<th>Other Funded Outstanding</th>");
            TableSection1.Append("<th>Total Funded - Outstanding</th>");
            // Letter of Credit starts the non-funded sub-headers at column 45 (1046). The group
            // ends with Total Non Funded - Outstanding at column 51 (1052).
            TableSection1.Append("<th>Letter of Credit</th>");
            TableSection1.Append("<th>Guarantees</th>");
            TableSection1.Append("<th>Acceptances</th>");
            TableSection1.Append("<th>Foreign Exchange Contracts</th>");
            TableSection1.Append("<th>Interest Rate Derivatives (incl FX Interest Rate Derivatives)</th>");
            TableSection1.Append("<th>Other Non-Funded Outstanding</th>");
            TableSection1.Append("<th>Total Non Funded - Outstanding</th></tr>");

            // arrayLenght counts the keys collected below and then sets the row count of the
            // array. It is reused, after a reset to 0, for the Total rows and for the later
            // sections.
            int arrayLenght = 0;
            // Context_Section1 holds the key of each borrower row in row order. It is replaced
            // with a new list before the Total rows and Section 2 collect their own keys.
            List<string> Context_Section1 = new List<string>();
            // Borrower rows come from contexts carrying at least 6 typed members. Section 2 uses
            // the same typed filter, but with one explicit member instead of two.
            var OutstandingTableContext = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() >= 6).ToList();

            // When no context qualifies, the array is allocated with zero rows, and the table
            // shows its headers and no borrower rows.
            if (OutstandingTableContext.Count() > 0)
            {
                // Exactly two explicit members separates Section 1 borrower contexts from the
                // Section 2 contexts, which carry one explicit member.
                foreach (ClsContext item in OutstandingTableContext.Where((x => x.PropPubLstDimDom.Count() == 2)))
                {
                    // Two asof_ contexts with the same tail each add a key. This gives two rows
                    // filled from the same facts.
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        // The key is the context ID without its 5-character "asof_" prefix. For
                        // example, "asof_XYZ" becomes "XYZ". Only "asof_" contexts create rows,
                        // but the suffix match at the next step can pull in facts from other
                        // contexts that share the tail.
                        Context_Section1.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // The row count equals the number of keys collected above. The width of 75 must match
            // the 75 data columns of the header, which has colspan 76 including "Sr No". Cells
            // that are never filled stay null.
            string[,] section1OutputArray = new string[arrayLenght, 75];
            // assginArrayIndex is the row being filled. It must advance exactly once per key, so
            // that array row i stays tied to Context_Section1[i].
            int assginArrayIndex = 0;
            // Keys are processed in the order they were collected, which is the order of
            // lstContext. Rows are therefore numbered in the order the contexts appear in the
            // instance.
            foreach (string cText in Context_Section1)
            {
                // Facts are matched by the end of their context ref, not by the exact context ID.
                // Any context whose ID ends with the key therefore feeds this row, not only the
                // "asof_" one the key came from.
                IEnumerable<ClsContextRef> lstInstancePerContex_Section1 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText));
                // The first context whose ID ends with the key supplies the typed values. At least
                // one always exists, because the key was cut from such a context.
                ClsContext segmentClass_Section1 = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();

                // Only the typed members of this one context fill the identifying columns. Columns
                // 2, 3, 8 and 9 in that range are left to facts.
                foreach (ClsDimDom var in segmentClass_Section1.PropPubLstTypedDimDom)
                {
                    // Typed members fill the key columns by code − 1001. For example, 1001 fills
                    // column 0 (PAN) and 1011 fills column 10 (Lead Bank Name). Codes not listed
                    // are ignored.
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        // Typed values are stored from PropPubStrDomain exactly as held, with no
                        // scaling. They are encoded only when the row is printed.
                        case constCustomerPermanentAccountNumberAxis:
                            section1OutputArray[assginArrayIndex, 0] = var.PropPubStrDomain;//1001
                            break;
                        case constCustomerNameAxis:
                            section1OutputArray[assginArrayIndex, 1] = var.PropPubStrDomain;//1002
                            break;
                        case constGroupBorrowerCode:
                            section1OutputArray[assginArrayIndex, 4] = var.PropPubStrDomain;//1005
                            break;
                        case constGroupAxis:
                            section1OutputArray[assginArrayIndex, 5] = var.PropPubStrDomain;//1006
                            break;
                        case constIndustryCodeAxis:
                            section1OutputArray[assginArrayIndex, 6] = var.PropPubStrDomain;//1007
                            break;
                        case constIndustryNameAxis:
                            section1OutputArray[assginArrayIndex, 7] = var.PropPubStrDomain;//1008
                            break;
                        case constLeadBankNameAxis:
                            section1OutputArray[assginArrayIndex, 10] = var.PropPubStrDomain;//1011
                            break;
                    }
                }


                // This switch runs for every fact found by the suffix match, including facts of
                // other periods that share the key. A code with no case is skipped, so unlisted
                // elements leave no trace in the row.
                foreach (ClsContextRef var in lstInstancePerContex_Section1)
                {
                    // Each element code from 1003 to 1075 goes to column code − 1001, so the array
                    // lines up with the header after "Sr No". For example, 1030 goes to column 29,
                    // "Aggregate Fund based Working Capital Limit". Text and date fields are
                    // copied raw. Amounts are passed through ValueAfterDivision with divider. 1060
                    // and 1065 are multiplied by 100. If an element code appears twice for the
                    // same key, the later fact wins.
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        // The raw value goes into the array unchanged, because encoding happens
                        // once, when the row is printed. Encoding it here as well would show & as
                        // &amp;amp; in the page.
                        case constLegalEntityIdentifier:
                            section1OutputArray[assginArrayIndex, 2] = var.PropPubStrValue;//1003
                            break;
                        case constCorporateIdentityNumber:
                            section1OutputArray[assginArrayIndex, 3] = var.PropPubStrValue;//1004
                            break;
                        case constSectorCodeMaster:
                            section1OutputArray[assginArrayIndex, 8] = var.PropPubStrValue;//1009
                            break;
                        case constBankingArrangementMaster:
                            section1OutputArray[assginArrayIndex, 9] = var.PropPubStrValue;//1010
                            break;
                        case constInternalRating:
                            section1OutputArray[assginArrayIndex, 11] = var.PropPubStrValue;//1012
                            break;
                        case constExternalRating:
                            section1OutputArray[assginArrayIndex, 12] = var.PropPubStrValue;//1013
                            break;
                        case constAssetClassificationRLCMaster:
                            section1OutputArray[assginArrayIndex, 13] = var.PropPubStrValue;//1014
                            break;
                        // Dates are copied as text in whatever format the instance uses. Nothing
                        // here parses or reformats them.
                        case constDateOfNPAClassifiaction:
                            section1OutputArray[assginArrayIndex, 14] = var.PropPubStrValue;//1015
                            break;
                        case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                            section1OutputArray[assginArrayIndex, 15] = var.PropPubStrValue;//1016
                            break;
                        case constBorrowerClassificationMaster:
                            section1OutputArray[assginArrayIndex, 16] = var.PropPubStrValue;//1017
                            break;
                        case constDateOfClassificationAsWilfulDefault:
                            section1OutputArray[assginArrayIndex, 17] = var.PropPubStrValue;//1018
                            break;
                        case constWhetherClassifiedAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 18] = var.PropPubStrValue;//1019
                            break;
                        case constDateOfClassificationAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 19] = var.PropPubStrValue;//1020
                            break;
                        case constNPADueToForeignCountryRegulation:
                            section1OutputArray[assginArrayIndex, 20] = var.PropPubStrValue;//1021
                            break;
                        case constTypeOfSMAMaster:
                            section1OutputArray[assginArrayIndex, 21] = var.PropPubStrValue;//1022
                            break;
                        case constDateOfSMAClassifiaction:
                            section1OutputArray[assginArrayIndex, 22] = var.PropPubStrValue;//1023
                            break;
                        case constResolutionPlanStatusMaster:
                            section1OutputArray[assginArrayIndex, 23] = var.PropPubStrValue;//1024
                            break;
                        case constDateOfFilingWithNCLT:
                            section1OutputArray[assginArrayIndex, 24] = var.PropPubStrValue;//1025
                            break;
                        case constDateOfAdmissionInNCLT:
                            section1OutputArray[assginArrayIndex, 25] = var.PropPubStrValue;//1026
                            break;
                        case constLoanBuyoutOrTakeoverStatusMaster:
                            section1OutputArray[assginArrayIndex, 26] = var.PropPubStrValue;//1027
                            break;
                        case constDateOfBuyoutOrTakeover:
                            section1OutputArray[assginArrayIndex, 27] = var.PropPubStrValue;//1028
                            break;
                        case constWhetherHavingCCOrODFacility:
                            section1OutputArray[assginArrayIndex, 28] = var.PropPubStrValue;//1029
                            break;
                        case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            // Amount columns from here on go through ValueAfterDivision with
                            // divider. Only 1060, 1065 and 1072 in this range are handled
                            // differently.
                            section1OutputArray[assginArrayIndex, 29] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1030
                            break;
                        case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            section1OutputArray[assginArrayIndex, 30] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1031
                            break;
                        case constAggregateLimitSanctionedForFundedExposure:
                            section1OutputArray[assginArrayIndex, 31] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1032
                            break;
                        case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                            // The nine funded outstanding amounts, 1033 to 1041, each land in the
                            // column under the matching sub-header of the second header row.
                            section1OutputArray[assginArrayIndex, 32] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1033
                            break;
                        case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                            section1OutputArray[assginArrayIndex, 33] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1034
                            break;
                        case constAmountOutstandingForFundedExposureForInlandBills:
                            section1OutputArray[assginArrayIndex, 34] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1035
                            break;
                        case constAmountOutstandingForFundedExposureForPackingCredit:
                            section1OutputArray[assginArrayIndex, 35] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1036
                            break;
                        case constAmountOutstandingForFundedExposureForExportBills:
                            section1OutputArray[assginArrayIndex, 36] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1037
                            break;
                        case constAmountOutstandingForFundedExposureForTermLoan:
                            section1OutputArray[assginArrayIndex, 37] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1038
                            break;
                        case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                            section1OutputArray[assginArrayIndex, 38] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1039
                            break;
                        case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                            section1OutputArray[assginArrayIndex, 39] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1040
                            break;
                        case constAggregateAmountOutstandingForFundedExposure:
                            section1OutputArray[assginArrayIndex, 40] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1041
                            break;
                        case constAmountEligibleForNettingFromFundedExposure:
                            section1OutputArray[assginArrayIndex, 41] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1042
                            break;
                        case constFundedCreditExposure:
                            section1OutputArray[assginArrayIndex, 42] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1043
                            break;
                        case constAggregateAmountOutstandingForSecuredFundedExposure:
                            section1OutputArray[assginArrayIndex, 43] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1044
                            break;
                        case constAggregateLimitSanctionedForNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 44] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1045
                            break;
                        // The codes 1046 to 1052 fill the seven non-funded sub-header columns 45
                        // to 51, in the same order as those sub-headers.
                        case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                            section1OutputArray[assginArrayIndex, 45] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1046
                            break;
                        case constAmountOutstandingForNonFundedExposureForGuarantees:
                            section1OutputArray[assginArrayIndex, 46] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1047
                            break;
                        case constAmountOutstandingForNonFundedExposureForAcceptances:
                            section1OutputArray[assginArrayIndex, 47] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1048
                            break;
                        case constAmountOfForeignExchangeContracts:
                            section1OutputArray[assginArrayIndex, 48] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1049
                            break;
                        case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                            section1OutputArray[assginArrayIndex, 49] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1050
                            break;
                        case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                            section1OutputArray[assginArrayIndex, 50] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1051
                            break;
                        case constAggregateAmountOutstandingForNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 51] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1052
                            break;
                        case constAmountEligibleForNettingFromNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 52] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1053
                            break;
                        case constNonFundedCreditExposure:
                            section1OutputArray[assginArrayIndex, 53] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1054
                            break;
                        case constAggregateLimitSanctioned:
                            section1OutputArray[assginArrayIndex, 54] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1055
                            break;
                        case constAggregateAmountOutstanding:
                            section1OutputArray[assginArrayIndex, 55] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1056
                            break;
                        case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                            section1OutputArray[assginArrayIndex, 56] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1057
                            break;
                        case constAggregateCreditExposure:
                            section1OutputArray[assginArrayIndex, 57] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1058
                            break;
                        case constAggregateCreditExposurePostCRMAndPostCCF:
                            section1OutputArray[assginArrayIndex, 58] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1059
                            break;
                        case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                            section1OutputArray[assginArrayIndex, 59] = (Convert.ToDouble(var.PropPubStrValue) * 100).ToString();//1060
                            break;
                        case constAggregateInvestmentExposure:
                            section1OutputArray[assginArrayIndex, 60] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1061
                            break;
                        case constAggregateExposure:
                            section1OutputArray[assginArrayIndex, 61] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1062
                            break;
                        case constOfTotalExposureForeignCurrencyExposure:
                            section1OutputArray[assginArrayIndex, 62] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1063
                            break;
                        case constAggregateExposurePostCRMAndPostCCF:
                            section1OutputArray[assginArrayIndex, 63] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1064
                            break;
                        case constAggregateExposureAsPercentageOfCapitalFunds:
                            // This is the same percentage scaling as 1060, applied to the column
                            // under "TE as % of Capital Funds". For example, 0.4 becomes "40".
                            section1OutputArray[assginArrayIndex, 64] = (Convert.ToDouble(var.PropPubStrValue) * 100).ToString();//1065
                            break;
                        case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                            section1OutputArray[assginArrayIndex, 65] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1066
                            break;
                        case constAmountOfAggregateProvisionsHeldForNPAs:
                            section1OutputArray[assginArrayIndex, 66] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1067
                            break;
                        case constDICGCAndOtherClaims:
                            section1OutputArray[assginArrayIndex, 67] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1068
                            break;
                        case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                            section1OutputArray[assginArrayIndex, 68] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1069
                            break;
                        case constBalanceInCurrentAccounts:
                            section1OutputArray[assginArrayIndex, 69] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1070
                            break;
                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            section1OutputArray[assginArrayIndex, 70] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1071
                            break;
                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            // 1072 sits under "Date When Prudentially / Technically Written Off".
                            // It is copied raw like the other date fields and is not divided.
                            section1OutputArray[assginArrayIndex, 71] = var.PropPubStrValue;//1072
                            break;
                        case constWriteOffThroughSettlement:
                            // After the raw date in column 71, the write-off amounts 1073 to 1075
                            // go back to the divided form.
                            section1OutputArray[assginArrayIndex, 72] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1073
                            break;
                        case constOtherWriteOffs:
                            section1OutputArray[assginArrayIndex, 73] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1074
                            break;
                        case constAggregateWriteOffs:
                            section1OutputArray[assginArrayIndex, 74] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1075
                            break;
                    }
                }
                // The row index advances once per key, even when no fact matched. A key with no
                // facts still produces a numbered, blank row.
                assginArrayIndex++;
            }

            // The serial number is generated from the row position and does not come from the
            // instance.
            for (int i = 0; i < section1OutputArray.GetLength(0); i++)
            {
                // Rows are printed in array order. The serial number i + 1 starts at 1 in this
                // table and does not depend on the keys.
                TableSection1.Append("<tr>");
                TableSection1.Append("<td>" + (i + 1).ToString() + "</td>");
                // Every row prints all 75 cells, filled or not. Each row therefore always has 76
                // td elements and lines up with the header.
                for (int j = 0; j < section1OutputArray.GetLength(1); j++)
                {
                    // Every cell is HTML-encoded before it is inserted. A null cell encodes to
                    // null and concatenates as an empty string, giving an empty td.
                    TableSection1.Append("<td>" + WebUtility.HtmlEncode(section1OutputArray[i, j]) + "</td>");
                }
                TableSection1.Append("</tr>");
            }


            // Total rows come from contexts with no typed members and two explicit members. One
            // "Total" row is printed per matching "asof_" context.
            var ContextWithWithoutDimesion = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0).ToList();
            // Context_Section1 and arrayLenght are reset before reuse. Without the reset, the
            // Total keys would be added after the borrower keys and the Total array would be sized
            // for both.
            Context_Section1 = new List<string>();
            arrayLenght = 0;
            // When no context qualifies, no Total row is printed for Section 1. Sections 2 and 3
            // behave differently and always print at least one Total line.
            if (ContextWithWithoutDimesion.Count() > 0)
            {
                // Two explicit members and no typed ones mark a Section 1 total context. The
                // Capital Funds table took the one-member contexts from the same pool.
                foreach (ClsContext item in ContextWithWithoutDimesion.Where((x => x.PropPubLstDimDom.Count() == 2)))
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        Context_Section1.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // The array is reallocated for the Total rows. The borrower rows above were already
            // appended to TableSection1, so nothing printed is lost.
            section1OutputArray = new string[arrayLenght, 75];
            // The row index restarts at 0 for the newly allocated Total array.
            assginArrayIndex = 0;

            foreach (string cText in Context_Section1)
            {
                // The matches are materialised with ToList here, while the borrower loop leaves
                // them deferred. Both give the same facts, because lstXBRLInformation does not
                // change during the loop.
                var lstInstancePerContex_Section1 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText)).ToList();
                ClsContext segmentClass_Section1 = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();

                // When the matched context has no typed members, this loop adds nothing, and the
                // key columns of the Total row stay blank.
                foreach (ClsDimDom var in segmentClass_Section1.PropPubLstTypedDimDom)
                {
                    // The typed switch is kept identical to the borrower one. A column change
                    // there must be copied here, or the total and borrower columns will not match.
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            section1OutputArray[assginArrayIndex, 0] = var.PropPubStrDomain;//1001
                            break;
                        case constCustomerNameAxis:
                            section1OutputArray[assginArrayIndex, 1] = var.PropPubStrDomain;//1002
                            break;
                        case constGroupBorrowerCode:
                            section1OutputArray[assginArrayIndex, 4] = var.PropPubStrDomain;//1005
                            break;
                        case constGroupAxis:
                            section1OutputArray[assginArrayIndex, 5] = var.PropPubStrDomain;//1006
                            break;
                        case constIndustryCodeAxis:
                            section1OutputArray[assginArrayIndex, 6] = var.PropPubStrDomain;//1007
                            break;
                        case constIndustryNameAxis:
                            section1OutputArray[assginArrayIndex, 7] = var.PropPubStrDomain;//1008
                            break;
                        case constLeadBankNameAxis:
                            section1OutputArray[assginArrayIndex, 10] = var.PropPubStrDomain;//1011
                            break;
                    }
                }


                foreach (ClsContextRef var in lstInstancePerContex_Section1)
                {
                    // The same code-to-column rule as the borrower rows applies here (column =
                    // code − 1001), so totals line up under the same headers.
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        case constLegalEntityIdentifier:
                            section1OutputArray[assginArrayIndex, 2] = var.PropPubStrValue;//1003
                            break;
                        case constCorporateIdentityNumber:
                            section1OutputArray[assginArrayIndex, 3] = var.PropPubStrValue;//1004
                            break;
                        case constSectorCodeMaster:
                            section1OutputArray[assginArrayIndex, 8] = var.PropPubStrValue;//1009
                            break;
                        case constBankingArrangementMaster:
                            section1OutputArray[assginArrayIndex, 9] = var.PropPubStrValue;//1010
                            break;
                        case constInternalRating:
                            section1OutputArray[assginArrayIndex, 11] = var.PropPubStrValue;//1012
                            break;
                        case constExternalRating:
                            section1OutputArray[assginArrayIndex, 12] = var.PropPubStrValue;//1013
                            break;
                        case constAssetClassificationRLCMaster:
                            section1OutputArray[assginArrayIndex, 13] = var.PropPubStrValue;//1014
                            break;
                        case constDateOfNPAClassifiaction:
                            section1OutputArray[assginArrayIndex, 14] = var.PropPubStrValue;//1015
                            break;
                        case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                            section1OutputArray[assginArrayIndex, 15] = var.PropPubStrValue;//1016
                            break;
                        case constBorrowerClassificationMaster:
                            section1OutputArray[assginArrayIndex, 16] = var.PropPubStrValue;//1017
                            break;
                        case constDateOfClassificationAsWilfulDefault:
                            section1OutputArray[assginArrayIndex, 17] = var.PropPubStrValue;//1018
                            break;
                        case constWhetherClassifiedAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 18] = var.PropPubStrValue;//1019
                            break;
                        case constDateOfClassificationAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 19] = var.PropPubStrValue;//1020
                            break;
                        case constNPADueToForeignCountryRegulation:
                            section1OutputArray[assginArrayIndex, 20] = var.PropPubStrValue;//1021
                            break;
                        case constTypeOfSMAMaster:
                            section1OutputArray[assginArrayIndex, 21] = var.PropPubStrValue;//1022
                            break;
                        case constDateOfSMAClassifiaction:
                            section1OutputArray[assginArrayIndex, 22] = var.PropPubStrValue;//1023
                            break;
                        case constResolutionPlanStatusMaster:
                            section1OutputArray[assginArrayIndex, 23] = var.PropPubStrValue;//1024
                            break;
                        case constDateOfFilingWithNCLT:
                            section1OutputArray[assginArrayIndex, 24] = var.PropPubStrValue;//1025
                            break;
                        case constDateOfAdmissionInNCLT:
                            section1OutputArray[assginArrayIndex, 25] = var.PropPubStrValue;//1026
                            break;
                        case constLoanBuyoutOrTakeoverStatusMaster:
                            section1OutputArray[assginArrayIndex, 26] = var.PropPubStrValue;//1027
                            break;
                        case constDateOfBuyoutOrTakeover:
                            section1OutputArray[assginArrayIndex, 27] = var.PropPubStrValue;//1028
                            break;
                        case constWhetherHavingCCOrODFacility:
                            section1OutputArray[assginArrayIndex, 28] = var.PropPubStrValue;//1029
                            break;
                        case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            section1OutputArray[assginArrayIndex, 29] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1030
                            break;
                        case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            section1OutputArray[assginArrayIndex, 30] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1031
                            break;
                        case constAggregateLimitSanctionedForFundedExposure:
                            section1OutputArray[assginArrayIndex, 31] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1032
                            break;
                        case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                            section1OutputArray[assginArrayIndex, 32] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1033
                            break;
                        case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                            section1OutputArray[assginArrayIndex, 33] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1034
                            break;
                        case constAmountOutstandingForFundedExposureForInlandBills:
                            section1OutputArray[assginArrayIndex, 34] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1035
                            break;
                        case constAmountOutstandingForFundedExposureForPackingCredit:
                            section1OutputArray[assginArrayIndex, 35] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1036
                            break;
                        case constAmountOutstandingForFundedExposureForExportBills:
                            section1OutputArray[assginArrayIndex, 36] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1037
                            break;
                        case constAmountOutstandingForFundedExposureForTermLoan:
                            section1OutputArray[assginArrayIndex, 37] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1038
                            break;
                        case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                            section1OutputArray[assginArrayIndex, 38] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1039
                            break;
                        case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                            section1OutputArray[assginArrayIndex, 39] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1040
                            break;
                        case constAggregateAmountOutstandingForFundedExposure:
                            section1OutputArray[assginArrayIndex, 40] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1041
                            break;
                        case constAmountEligibleForNettingFromFundedExposure:
                            section1OutputArray[assginArrayIndex, 41] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1042
                            break;
                        case constFundedCreditExposure:
                            section1OutputArray[assginArrayIndex, 42] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1043
                            break;
                        case constAggregateAmountOutstandingForSecuredFundedExposure:
                            section1OutputArray[assginArrayIndex, 43] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1044
                            break;
                        case constAggregateLimitSanctionedForNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 44] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1045
                            break;
                        case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                            section1OutputArray[assginArrayIndex, 45] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1046
                            break;
                        case constAmountOutstandingForNonFundedExposureForGuarantees:
                            section1OutputArray[assginArrayIndex, 46] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1047
                            break;
                        case constAmountOutstandingForNonFundedExposureForAcceptances:
                            section1OutputArray[assginArrayIndex, 47] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1048
                            break;
                        case constAmountOfForeignExchangeContracts:
                            section1OutputArray[assginArrayIndex, 48] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1049
                            break;
                        case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                            section1OutputArray[assginArrayIndex, 49] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1050
                            break;
                        case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                            section1OutputArray[assginArrayIndex, 50] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1051
                            break;
                        case constAggregateAmountOutstandingForNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 51] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1052
                            break;
                        case constAmountEligibleForNettingFromNonFundedExposure:
                            section1OutputArray[assginArrayIndex, 52] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1053
                            break;
                        case constNonFundedCreditExposure:
                            section1OutputArray[assginArrayIndex, 53] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1054
                            break;
                        case constAggregateLimitSanctioned:
                            section1OutputArray[assginArrayIndex, 54] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1055
                            break;
                        case constAggregateAmountOutstanding:
                            section1OutputArray[assginArrayIndex, 55] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1056
                            break;
                        case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                            section1OutputArray[assginArrayIndex, 56] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1057
                            break;
                        case constAggregateCreditExposure:
                            section1OutputArray[assginArrayIndex, 57] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1058
                            break;
                        case constAggregateCreditExposurePostCRMAndPostCCF:
                            section1OutputArray[assginArrayIndex, 58] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1059
                            break;
                        // Total rows use the same ×100 scaling for the percentage columns. For
                        // example, a total ratio of 0.3 is printed as 30.
                        case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                            section1OutputArray[assginArrayIndex, 59] = (Convert.ToDouble(var.PropPubStrValue) * 100).ToString();//1060
                            break;
                        case constAggregateInvestmentExposure:
                            section1OutputArray[assginArrayIndex, 60] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1061
                            break;
                        case constAggregateExposure:
                            section1OutputArray[assginArrayIndex, 61] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1062
                            break;
                        case constOfTotalExposureForeignCurrencyExposure:
                            section1OutputArray[assginArrayIndex, 62] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1063
                            break;
                        case constAggregateExposurePostCRMAndPostCCF:
                            section1OutputArray[assginArrayIndex, 63] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1064
                            break;
                        case constAggregateExposureAsPercentageOfCapitalFunds:
                            section1OutputArray[assginArrayIndex, 64] = (Convert.ToDouble(var.PropPubStrValue) * 100).ToString();//1065
                            break;
                        case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                            section1OutputArray[assginArrayIndex, 65] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1066
                            break;
                        case constAmountOfAggregateProvisionsHeldForNPAs:
                            section1OutputArray[assginArrayIndex, 66] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1067
                            break;
                        case constDICGCAndOtherClaims:
                            section1OutputArray[assginArrayIndex, 67] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1068
                            break;
                        case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                            section1OutputArray[assginArrayIndex, 68] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1069
                            break;
                        case constBalanceInCurrentAccounts:
                            section1OutputArray[assginArrayIndex, 69] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1070
                            break;
                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            section1OutputArray[assginArrayIndex, 70] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1071
                            break;
                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            section1OutputArray[assginArrayIndex, 71] = var.PropPubStrValue;//1072
                            break;
                        case constWriteOffThroughSettlement:
                            section1OutputArray[assginArrayIndex, 72] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1073
                            break;
                        case constOtherWriteOffs:
                            section1OutputArray[assginArrayIndex, 73] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1074
                            break;
                        case constAggregateWriteOffs:
                            section1OutputArray[assginArrayIndex, 74] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1075
                            break;
                    }
                }
                // The index advances once per total key, so every key gives its own Total row.
                assginArrayIndex++;
            }
            // Total rows print after all borrower rows, in the order their keys were collected.
            for (int i = 0; i < section1OutputArray.GetLength(0); i++)
            {
                TableSection1.Append("<tr>");
                // "Total" takes the place of the serial number in these rows.
                TableSection1.Append("<td>Total</td>");
                for (int j = 0; j < section1OutputArray.GetLength(1); j++)
                {
                    TableSection1.Append("<td>" + WebUtility.HtmlEncode(section1OutputArray[i, j]) + "</td>");
                }
                TableSection1.Append("</tr>");
            }

            // The table is opened as Table and closed as table. HTML tag names are
            // case-insensitive, so the two tags still pair.
            TableSection1.Append("</table></br></br>");

            // The borrower and Total rows of Section 1 are written in one call, after both loops
            // have finished.
            SaveLargeRenderData(TableSection1.ToString(), renderingFilePath);

            // Section 2 starts a new builder, so clearing this one only drops text that has
            // already been written.
            TableSection1.Clear();

            #endregion

            #region Section2
            // Section 2 reuses section1OutputArray, Context_Section1, arrayLenght and
            // assginArrayIndex from Section 1, and resets each of them before use.
            StringBuilder TableSection2 = new StringBuilder();

            // colspan 16 is "Sr No" plus the 15 data columns of this section.
            TableSection2.Append("<Table><tr><th colspan='16'>Section 2 - Reporting of Technically/Prudentially Written-off Accounts</th></tr>");
            // Every Section 2 header sits in a single row. There are no grouped columns here, so
            // no rowspan is needed.
            TableSection2.Append("<tr><th>Sr No</th>");
            TableSection2.Append("<th>PAN Number</th>");
            TableSection2.Append("<th>Customer Name</th>");
            TableSection2.Append("<th>Group Code</th>");
            TableSection2.Append("<th>Group Name</th>");
            TableSection2.Append("<th>Industry Code</th>");
            TableSection2.Append("<th>Industry Name</th>");
            TableSection2.Append("<th>Borrower Classified as Wilful Default</th>");
            TableSection2.Append("<th>Date of Classification as Wilful Default</th>");
            TableSection2.Append("<th>Whether classified as Fraud</th>");
            TableSection2.Append("<th>Date of classification as Fraud</th>");
            TableSection2.Append("<th>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            TableSection2.Append("<th>Date When Prudentially / Technically Written Off </th>");
            TableSection2.Append("<th>Write offs through settlement2</th>");
            TableSection2.Append("<th>Other Write offs3</th>");
            TableSection2.Append("<th>Total Write off</th>");
            TableSection2.Append("</tr>");

            Context_Section1 = new List<string>();
            arrayLenght = 0;
            // This uses the same typed filter as Section 1. The explicit member count (1 here, 2
            // there) decides which table a context belongs to.
            var printTableSection2DimensonWise = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() >= 6).ToList();

            if (printTableSection2DimensonWise.Count() > 0)
            {
                // Only contexts with one explicit member qualify. Combined with the typed filter
                // above, these are the written-off borrower contexts.
                foreach (ClsContext item in printTableSection2DimensonWise.Where((x => x.PropPubLstDimDom.Count() == 1)))
                {
                    // The asof_ prefix is required here too, and the key is the ID without its
                    // first five characters, as in Section 1.
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        Context_Section1.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // The array is 15 wide, matching the 15 headers after "Sr No".
            section1OutputArray = new string[arrayLenght, 15];
            assginArrayIndex = 0;

            foreach (string cContext in Context_Section1)
            {
                // As in Section 1, the query stays deferred and runs when the inner loop
                // enumerates it, once per key.
                var lstInstancePerContex_Section1 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cContext));
                ClsContext segmentClass_Section1 = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cContext)).First();

                foreach (ClsDimDom var in segmentClass_Section1.PropPubLstTypedDimDom)
                {
                    // The same typed codes as Section 1 are packed into adjacent columns here. For
                    // example, 1005 goes to column 2 here, but to 4 in Section 1.
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        // The identifying columns here are PAN 0, Customer Name 1, Group Code 2,
                        // Group Name 3, Industry Code 4 and Industry Name 5, matching the header
                        // order after Sr No. Lead Bank Name has no case, because this table has no
                        // such column.
                        case constCustomerPermanentAccountNumberAxis:
                            section1OutputArray[assginArrayIndex, 0] = var.PropPubStrDomain;
                            break;
                        case constCustomerNameAxis:
                            section1OutputArray[assginArrayIndex, 1] = var.PropPubStrDomain;
                            break;
                        case constGroupBorrowerCode:
                            section1OutputArray[assginArrayIndex, 2] = var.PropPubStrDomain;
                            break;
                        case constGroupAxis:
                            section1OutputArray[assginArrayIndex, 3] = var.PropPubStrDomain;
                            break;
                        case constIndustryCodeAxis:
                            section1OutputArray[assginArrayIndex, 4] = var.PropPubStrDomain;
                            break;
                        case constIndustryNameAxis:
                            section1OutputArray[assginArrayIndex, 5] = var.PropPubStrDomain;
                            break;

                    }
                }


                foreach (ClsContextRef var in lstInstancePerContex_Section1)
                {
                    // The element codes are shared with Section 1, but the columns are compact.
                    // For example, 1071 goes to column 10 here instead of 70, and 1072 stays a raw
                    // date in column 11.
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        // The fact columns start at 6 with the wilful default flag. Text and date
                        // values are copied raw, and only the written-off amount and the three
                        // write-off amounts are divided.
                        case constBorrowerClassificationMaster:
                            section1OutputArray[assginArrayIndex, 6] = var.PropPubStrValue;
                            break;
                        case constDateOfClassificationAsWilfulDefault:
                            section1OutputArray[assginArrayIndex, 7] = var.PropPubStrValue;
                            break;
                        case constWhetherClassifiedAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 8] = var.PropPubStrValue;
                            break;
                        case constDateOfClassificationAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 9] = var.PropPubStrValue;
                            break;
                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            section1OutputArray[assginArrayIndex, 10] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            section1OutputArray[assginArrayIndex, 11] = var.PropPubStrValue;
                            break;
                        case constWriteOffThroughSettlement:
                            section1OutputArray[assginArrayIndex, 12] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constOtherWriteOffs:
                            section1OutputArray[assginArrayIndex, 13] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constAggregateWriteOffs:
                            section1OutputArray[assginArrayIndex, 14] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;

                    }
                }
                assginArrayIndex++;
            }

            // Each Section 2 borrower row prints 15 cells after its serial number, which fills the
            // 16 columns of the heading.
            for (int i = 0; i < section1OutputArray.GetLength(0); i++)
            {
                TableSection2.Append("<tr>");
                TableSection2.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < section1OutputArray.GetLength(1); j++)
                {
                    TableSection2.Append("<td>" + WebUtility.HtmlEncode(section1OutputArray[i, j]) + "</td>");
                }
                TableSection2.Append("</tr>");
            }

            Context_Section1 = new List<string>();
            arrayLenght = 0;
            // Section 2 totals come from contexts with no typed members and one explicit member.
            var printTableSection2NoDimensonWise = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0).ToList();
            if (printTableSection2NoDimensonWise.Count() > 0)
            {
                // No member name is checked here. Any one-member asof_ context without typed
                // members adds a key, whatever table its member belongs to.
                foreach (ClsContext item in printTableSection2NoDimensonWise.Where((x => x.PropPubLstDimDom.Count() == 1)))
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        Context_Section1.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // The Total row is allocated as a single row, whatever number of contexts matched
            // above. One Total row is always printed, and all its cells are blank when no context
            // matched.
            section1OutputArray = new string[1, 15];
            assginArrayIndex = 0;

            // Every Total context writes into row 0, because the row index is never advanced in
            // this loop. When several contexts match, a later value replaces an earlier one cell
            // by cell.
            foreach (string cContext in Context_Section1)
            {
                var lstInstancePerContex_Section1 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cContext));
                ClsContext segmentClass_Section1 = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cContext)).First();

                // The filter above gives total contexts no typed members. This loop therefore adds
                // nothing unless the first context ending with the key is a different context that
                // does carry typed members.
                foreach (ClsDimDom var in segmentClass_Section1.PropPubLstTypedDimDom)
                {
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            section1OutputArray[assginArrayIndex, 0] = var.PropPubStrDomain;
                            break;
                        case constCustomerNameAxis:
                            section1OutputArray[assginArrayIndex, 1] = var.PropPubStrDomain;
                            break;
                        case constGroupBorrowerCode:
                            section1OutputArray[assginArrayIndex, 2] = var.PropPubStrDomain;
                            break;
                        case constGroupAxis:
                            section1OutputArray[assginArrayIndex, 3] = var.PropPubStrDomain;
                            break;
                        case constIndustryCodeAxis:
                            section1OutputArray[assginArrayIndex, 4] = var.PropPubStrDomain;
                            break;
                        case constIndustryNameAxis:
                            section1OutputArray[assginArrayIndex, 5] = var.PropPubStrDomain;
                            break;

                    }
                }


                foreach (ClsContextRef var in lstInstancePerContex_Section1)
                {
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        case constBorrowerClassificationMaster:
                            section1OutputArray[assginArrayIndex, 6] = var.PropPubStrValue;
                            break;
                        case constDateOfClassificationAsWilfulDefault:
                            section1OutputArray[assginArrayIndex, 7] = var.PropPubStrValue;
                            break;
                        case constWhetherClassifiedAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 8] = var.PropPubStrValue;
                            break;
                        case constDateOfClassificationAsRFAOrFraud:
                            section1OutputArray[assginArrayIndex, 9] = var.PropPubStrValue;
                            break;
                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            section1OutputArray[assginArrayIndex, 10] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            section1OutputArray[assginArrayIndex, 11] = var.PropPubStrValue;
                            break;
                        case constWriteOffThroughSettlement:
                            section1OutputArray[assginArrayIndex, 12] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constOtherWriteOffs:
                            section1OutputArray[assginArrayIndex, 13] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                        case constAggregateWriteOffs:
                            section1OutputArray[assginArrayIndex, 14] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();
                            break;
                    }
                }
            }

            // The array has a single row, so this loop runs exactly once and prints the single
            // Total line.
            for (int i = 0; i < section1OutputArray.GetLength(0); i++)
            {
                TableSection2.Append("<tr>");
                TableSection2.Append("<td>Total</td>");
                for (int j = 0; j < section1OutputArray.GetLength(1); j++)
                {
                    TableSection2.Append("<td>" + WebUtility.HtmlEncode(section1OutputArray[i, j]) + "</td>");
                }
                TableSection2.Append("</tr>");
            }

            // Section 2 closes with one break after its table, while Sections 1 and 3 close with
            // two.
            TableSection2.Append("</table></br>");
            SaveLargeRenderData(TableSection2.ToString(), renderingFilePath);

            TableSection2.Clear();

            #endregion

            #region Section3

            // Section 3 uses its own array, output, and row counter, rowCount1, instead of reusing
            // the Section 1 variables.
            StringBuilder TableSection3 = new StringBuilder();

            // colspan 8 is "Sr No" plus the 7 data columns.
            TableSection3.Append("<Table><tr><th colspan='8'>Section 3 - Reporting of Balance in Current Account</th></tr>");
            // Six of the seven data headers span both header rows, as Sr No does. Only the unit
            // cell is left to share its column with the second row.
            TableSection3.Append("<tr><th rowspan='2'>Sr No</th>");
            TableSection3.Append("<th rowspan='2'>PAN Number*</th>");
            TableSection3.Append("<th rowspan='2'>Customer Name*</th>");
            TableSection3.Append("<th rowspan='2'>Total Credit Summation (Sum of all credit entries) during the month</th>");
            TableSection3.Append("<th rowspan='2'>Total Debit Summation (Sum of all debit entries) during the month</th>");
            // This cell has no rowspan, so "Balance in Current Account" in the second header row
            // sits under it. The amount unit is shown above that column only.
            TableSection3.Append("<th>(Amount in Rs. Lakh)</th>");
            TableSection3.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
            TableSection3.Append("<th rowspan='2'>Wheher maintaining Only Current Account</th></tr>");
            // The second header row holds one cell. It fills the only column that no rowspan in
            // the first row covers.
            TableSection3.Append("<tr><th>Balance in Current Account</th></tr>");

            // Context_Section3 first holds the borrower keys. It is replaced with a new list
            // before the total keys are collected.
            List<string> Context_Section3 = new List<string>();
            // Current-account rows need exactly two typed members, which fill the PAN and Customer
            // Name columns.
            var printTableSection3 = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 2);

            arrayLenght = 0;
            // When no context with two typed members qualifies, the array has zero rows and only
            // the headings are printed.
            if (printTableSection3.Count() > 0)
            {
                // The explicit member must be the current-account one, because other one-member
                // contexts with two typed members exist for Section 4.
                foreach (ClsContext item in printTableSection3.Where((x => x.PropPubLstDimDom.Count() == 1 && x.PropPubStrContextID.Contains("ReportingOfBalanceInCurrentAccountMember"))))
                {
                    // Section 3 rows need the asof_ prefix. Period contexts add no row here,
                    // unlike in Section 4.
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        Context_Section3.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // The array is 7 wide, matching the 7 headers after "Sr No".
            string[,] output = new string[arrayLenght, 7];
            // rowCount1 is the output row being filled. It advances once per key, at the end of
            // the loop body.
            int rowCount1 = 0;

            foreach (string cText in Context_Section3)
            {

                IEnumerable<ClsContextRef> lstInstancePerContex_Tab3 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText));
                // First() throws InvalidOperationException when no context ends with the key. Here
                // at least one always does, because each key was cut from a context in lstContext.
                ClsContext segmentClass = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                // PAN and Customer Name are the only typed codes read. Any other typed member on
                // the context is ignored.
                foreach (ClsDimDom var in segmentClass.PropPubLstTypedDimDom)
                {
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            output[rowCount1, 0] = var.PropPubStrDomain;//1001
                            break;
                        case constCustomerNameAxis:
                            output[rowCount1, 1] = var.PropPubStrDomain;//1002
                            break;
                    }
                }

                foreach (ClsContextRef var in lstInstancePerContex_Tab3)
                {
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        // Credit, debit and balance amounts go through ValueAfterDivision. The two
                        // yes/no columns, 1029 and 110, are copied raw.
                        case constTotalCreditSummationDuringTheReportingPeriod:
                            output[rowCount1, 2] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//0083
                            break;
                        case constTotalDebitSummationDuringTheReportingPeriod:
                            output[rowCount1, 3] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//0084
                            break;
                        // 1070 is the same element Section 1 shows under "Balance in Current
                        // Account".
                        case constBalanceInCurrentAccounts:
                            output[rowCount1, 4] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//1070
                            break;
                        // Whether having CC/OD facility is the same element as Section 1 column
                        // 28, and it is copied raw here as it is there.
                        case constWhetherHavingCCOrODFacility:
                            output[rowCount1, 5] = var.PropPubStrValue;//1029
                            break;
                        case constOnlyCurrentAccount:
                            output[rowCount1, 6] = var.PropPubStrValue;//0110
                            break;
                    }
                }
                rowCount1++;
            }

            for (int i = 0; i < output.GetLength(0); i++)
            {
                TableSection3.Append("<br>");
                TableSection3.Append("<tr>");
                // Each Section 3 row prints seven cells after its serial number, in the order PAN,
                // name, credit, debit, balance and the two yes/no columns.
                TableSection3.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < output.GetLength(1); j++)
                {
                    TableSection3.Append("<td>" + WebUtility.HtmlEncode(output[i, j]) + "</td>");
                }
                TableSection3.Append("</tr>");
            }

            // The key list is replaced rather than cleared. The borrower rows, which are already
            // in TableSection3, are not affected.
            Context_Section3 = new List<string>();
            // Current-account totals come from contexts with no typed members and the same
            // explicit member.
            var printTableSection3WithoutDimension = lstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0);

            arrayLenght = 0;
            if (printTableSection3WithoutDimension.Count() > 0)
            {
                // The member-name check is repeated for the totals. One-member total contexts of
                // other tables are therefore not collected here.
                foreach (ClsContext item in printTableSection3WithoutDimension.Where((x => x.PropPubLstDimDom.Count() == 1 && x.PropPubStrContextID.Contains("ReportingOfBalanceInCurrentAccountMember"))))
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        Context_Section3.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                }
            }

            // One Total row is allocated for each matching context, and one blank Total line is
            // printed when no context matched.
            output = new string[Math.Max(arrayLenght, 1), 7];
            rowCount1 = 0;

            foreach (string cText in Context_Section3)
            {

                IEnumerable<ClsContextRef> lstInstancePerContex_Tab3 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText));
                ClsContext segmentClass = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                foreach (ClsDimDom var in segmentClass.PropPubLstTypedDimDom)
                {
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            output[rowCount1, 0] = var.PropPubStrDomain;//1001
                            break;
                        case constCustomerNameAxis:
                            output[rowCount1, 1] = var.PropPubStrDomain;//1002
                            break;
                    }
                }

                foreach (ClsContextRef var in lstInstancePerContex_Tab3)
                {
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        case constTotalCreditSummationDuringTheReportingPeriod:
                            output[rowCount1, 2] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//0083
                            break;
                        case constTotalDebitSummationDuringTheReportingPeriod:
                            output[rowCount1, 3] = ValueAfterDivision(var.PropPubStrValue, divider).ToString();//0084
                            break;
                        case constBalanceInCurrentAccounts:
                            output[rowCount1, 4] = ValueAfterDivision(var.PropPubStrValue, divider).ToString(); //1070
                            break;
                        case constWhetherHavingCCOrODFacility:
                            output[rowCount1, 5] = var.PropPubStrValue;//1029
                            break;
                        case constOnlyCurrentAccount:
                            output[rowCount1, 6] = var.PropPubStrValue;//0110
                            break;
                    }

                }
                rowCount1++;
            }

            for (int i = 0; i < output.GetLength(0); i++)
            {
                TableSection3.Append("<br>");
                TableSection3.Append("<tr>");
                TableSection3.Append("<td>Total</td>");
                for (int j = 0; j < output.GetLength(1); j++)
                {
                    TableSection3.Append("<td>" + WebUtility.HtmlEncode(output[i, j]) + "</td>");
                }
                TableSection3.Append("</tr>");
            }

            TableSection3.Append("</table></br></br>");

            // Section 3 goes out as one fragment that holds both its borrower rows and its Total
            // rows.
            SaveLargeRenderData(TableSection3.ToString(), renderingFilePath);

            TableSection3.Clear();

            #endregion

            #region Section4

            // Section 4 uses its own key list, lstPanContext_Section4, and its own array and
            // counter, output1 and rowCount21.
            StringBuilder TableSection4 = new StringBuilder();

            TableSection4.Append("<Table><tr><th colspan='10'>Section 4: Reporting of Non co-operative Borrowers</th></tr>");
            TableSection4.Append("<tr><th>Sr No</th>");
            TableSection4.Append("<th>PAN Borrower</th>");
            TableSection4.Append("<th>Borrower Name</th>");
            TableSection4.Append("<th>Total Exposure</th>");
            TableSection4.Append("<th>Total Amount Outstanding (Funded + Non Funded)</th>");
            TableSection4.Append("<th>Reasons for Categorising as Non - Cooperative Borrower **</th>");
            TableSection4.Append("<th>Full Name of Directors/ Partners/ Sole Proprietor</th>");
            TableSection4.Append("<th>Director Identification Number</th>");
            TableSection4.Append("<th>(Rs. Lakh)<br>Status ***</th></tr>");

            // The keys come from both asof_ and fromto_ contexts. A borrower whose two contexts
            // both pass the checks below therefore gets two rows built from the same facts.
            List<string> lstPanContext_Section4 = new List<string>();
            // Non-cooperative borrower contexts carry two or three typed members.
            var printTableSection4 = lstContext.Where(x => x.PropPubLstDimDom != null && (x.PropPubLstTypedDimDom.Count() == 2 || x.PropPubLstTypedDimDom.Count() == 3)).ToList();
            arrayLenght = 0;
            if (printTableSection4.Count() > 0)
            {
                // The member check in the ID keeps the Section 3 contexts with two typed members
                // out of this table.
                foreach (ClsContext item in printTableSection4.Where((x => x.PropPubLstDimDom.Count() == 1 && x.PropPubStrContextID.Contains("ReportingOfNonCooperativeBorrowersMember"))))
                {
                    // An asof_ key drops 5 characters, and the fromto_ branch below drops 7, the
                    // length of "fromto_". Both give the bare tail: for example, asof_X1 and
                    // fromto_X1 both become X1.
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        // "asof_" contexts are accepted with either two or three typed members.
                        lstPanContext_Section4.Add(item.PropPubStrContextID.Remove(0, 5));
                        arrayLenght++;
                    }
                    else if (item.PropPubStrContextID.StartsWith("fromto_") && item.PropPubLstTypedDimDom.Count() == 3)
                    {
                        // Period contexts count only when they carry three typed members. With two
                        // typed members they are skipped.
                        lstPanContext_Section4.Add(item.PropPubStrContextID.Remove(0, 7));
                        arrayLenght++;
                    }
                }
            }
            // The array is 8 wide, one per data column after "Sr No". Section 4 has no Total row.
            string[,] output1 = new string[arrayLenght, 8];
            // rowCount21 indexes output1 and advances once per key, so row i matches
            // lstPanContext_Section4[i].
            int rowCount21 = 0;

            foreach (string cText in lstPanContext_Section4)
            {

                IEnumerable<ClsContextRef> lstInstancePer_Section4 = lstXBRLInformation.Where(x => x.PropPubStrContextRef.EndsWith(cText));
                // An asof_ key and a fromto_ key with the same tail are equal strings. First()
                // therefore returns the same context for both, whichever appears first in
                // lstContext.
                ClsContext segmentClass_Section4 = lstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                foreach (ClsDimDom var in segmentClass_Section4.PropPubLstTypedDimDom)
                {
                    switch (var.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            output1[rowCount21, 0] = var.PropPubStrDomain;//1001
                            break;
                        case constCustomerNameAxis:
                            output1[rowCount21, 1] = var.PropPubStrDomain;//1002
                            break;
                        // Typed member 95 fills the directors column. Here it comes from the
                        // context, not from a fact.
                        case constNameOfDirectorAxis:
                            output1[rowCount21, 5] = var.PropPubStrDomain;
                            break;
                    }
                }

                foreach (ClsContextRef var in lstInstancePer_Section4)
                {
                    switch (var.PropPubStrPrimaryElementHashCode)
                    {
                        // 1062 and 1056 are the Total Exposure and Total Amount Outstanding codes
                        // from Section 1, scaled the same way.
                        case constAggregateExposure:
                            output1[rowCount21, 2] = ValueAfterDivision(var.PropPubStrValue, divider).ToString(); //1062
                            break;
                        case constAggregateAmountOutstanding:
                            output1[rowCount21, 3] = ValueAfterDivision(var.PropPubStrValue, divider).ToString(); //1056
                            break;
                        // The reason, director identification number and status are copied as
                        // reported, without scaling.
                        case constReasonsForCategorisingAsNonCooperativeBorrower:
                            output1[rowCount21, 4] = var.PropPubStrValue;
                            break;
                        case constDirectorIdentificationNumber:
                            output1[rowCount21, 6] = var.PropPubStrValue;//0086
                            break;
                        case constStatusOfDirectorMaster:
                            output1[rowCount21, 7] = var.PropPubStrValue;//0087
                            break;
                    }

                }
                rowCount21++;
            }

            // Rows are numbered from 1 in key order. When there is no key, the table shows only
            // its headings, and there is no Total line in this section.
            for (int i = 0; i < output1.GetLength(0); i++)
            {
                TableSection4.Append("<tr>");
                TableSection4.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < output1.GetLength(1); j++)
                {
                    TableSection4.Append("<td>" + WebUtility.HtmlEncode(output1[i, j]) + "</td>");
                }
                TableSection4.Append("</tr>");
            }
            TableSection4.Append("</table></br></br>");
            SaveLargeRenderData(TableSection4.ToString(), renderingFilePath);

            TableSection4.Clear();
            #endregion

            // Sign Info was built at the start but is written only now. It therefore comes last in
            // the file, after Section 4.
            SaveLargeRenderData(TableSignInfo, renderingFilePath);

            // Only the file name is returned. The file itself sits in the per-return folder built
            // above.
            return FileName;
        }


    }
}
