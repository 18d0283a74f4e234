/*
 * Renders three sections of the CRILC return as HTML tables from parsed context collections. Each
 * method writes a fixed header and treats contexts whose ID starts with "asof_" as rows; section 4
 * also takes "fromto_" contexts with exactly three typed dimensions. For each row it resets a
 * reused array of cells, fills the identity columns from typed-dimension domains, then fills the
 * data columns from element values in every context whose ID ends with the same suffix. Text is
 * HTML-encoded, while amounts go through ValueAfterDivision with divider. Section 4 matches
 * suffixes with the IsEndsWith helper, and each method returns its own StringBuilder closed with
 * the table tag.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Builds Section 2 with one numbered row per borrower context and one Total row per
        /// context without typed dimensions. Cells 0 to 14 of newData line up with the fifteen
        /// header columns after Sr No, so PAN is cell 0 and Total Write off is cell 14.
        /// </summary>
        private StringBuilder CRILCHtmlRenderingSection2(List<KeyValuePair<string, ClsCollection>> sec2Collection)
        {
            StringBuilder sbData = new StringBuilder();
            sbData.Append("<Table><tr><th colspan='16'><div style='float:left;display:inline-block;'>Section 2 - Reporting of Technically/Prudentially Written-off Accounts</div><div style='float:right;display:inline-block;'>(Amount in Rs. Lakh)</div></th></tr>");
            sbData.Append("<tr><th>Sr No</th>");
            sbData.Append("<th>PAN Number</th>");
            sbData.Append("<th>Customer Name</th>");
            sbData.Append("<th>Group Code</th>");
            sbData.Append("<th>Group Name</th>");
            sbData.Append("<th>Industry Code</th>");
            sbData.Append("<th>Industry Name</th>");
            sbData.Append("<th>Borrower Classified as Wilful Default</th>");
            sbData.Append("<th>Date of Classification as Wilful Default</th>");
            sbData.Append("<th>Whether classified as Fraud</th>");
            sbData.Append("<th>Date of classification as Fraud</th>");
            sbData.Append("<th>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            sbData.Append("<th>Date When Prudentially / Technically Written Off </th>");
            sbData.Append("<th>Write offs through settlement2</th>");
            sbData.Append("<th>Other Write offs3</th>");
            sbData.Append("<th>Total Write off</th>");
            sbData.Append("</tr>");

            int cnt = 0;
            // Fifteen data cells; the sixteenth column, Sr No or Total, is written separately
            // through firstPart.
            int fieldsCnt = 15;
            string[] newData = new string[fieldsCnt];
            string firstPart;
            // Where keeps input order, so rows appear in the order of the incoming list.
            var sec2Coll = sec2Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_"));

            foreach (ClsCollection sec2 in sec2Coll)
            {
                // Strips "asof_" so the remaining suffix can match the same context under another
                // prefix. For example, "asof_C7" gives "C7", which "fromto_C7" also ends with.
                string desiredContext = sec2.Context.PropPubStrContextID.Replace("asof_", "");

                // newData is shared across rows, so every cell is reset first; without this a row
                // missing a value would show the previous row's value.
                for (int i = 0; i < fieldsCnt; i++)
                {
                    newData[i] = "<td></td>";
                }

                firstPart = string.Empty;
                IEnumerable<ClsCollection> concernedColl;
                // More than five typed dimensions marks a borrower row and zero marks a Total row.
                // Contexts with one to five typed dimensions produce no row and do not advance the
                // serial number.
                if (5 < sec2.Context.PropPubLstTypedDimDom.Count)
                {
                    // cnt is incremented only here, so Total rows and skipped contexts leave the
                    // numbering unbroken.
                    firstPart = "<tr><td>" + ++cnt + "</td>";
                    foreach (ClsDimDom dimension in sec2.Context.PropPubLstTypedDimDom)
                    {
                        switch (dimension.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                            case constCustomerNameAxis:
                                // The cell is the hash code minus 1001, so these two codes must
                                // resolve to cells 0 and 1, where the header puts PAN and Customer
                                // Name. Dimensions not named in the switch are ignored.
                                newData[dimension.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                                break;
                            case constGroupBorrowerCode:
                            case constGroupAxis:
                            case constIndustryCodeAxis:
                            case constIndustryNameAxis:
                                // A separate offset of 1003 must resolve these four codes to cells
                                // 2 to 5, under Group Code through Industry Name.
                                newData[dimension.PropPubStrDimensionHashCode - 1003] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                                break;
                        }
                    }
                    // Values are gathered from every context, whatever its prefix, that has more
                    // than five typed dimensions and ends with the suffix.
                    concernedColl = sec2Collection.Select(e => e.Value).Where(ee => 5 < ee.Context.PropPubLstTypedDimDom.Count && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
                }
                else if (sec2.Context.PropPubLstTypedDimDom.Count == 0)
                {
                    firstPart = "<tr><td> Total </td>";
                    // The Total row draws only on "asof_" contexts without typed dimensions that
                    // end with the suffix.
                    concernedColl = sec2Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubLstTypedDimDom.Count == 0 && ee.Context.PropPubStrContextID.StartsWith("asof_") && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
                }
                else
                {
                    continue;
                }
                // When several concerned contexts carry the same element, the later one in list
                // order overwrites the cell.
                foreach (ClsCollection coll in concernedColl)
                {
                    foreach (ClsContextRef contextRef in coll.ContextRefList)
                    {
                        switch (contextRef.PropPubStrPrimaryElementHashCode)
                        {
                            case constBorrowerClassificationMaster:
                            case constDateOfClassificationAsWilfulDefault:
                            case constWhetherClassifiedAsRFAOrFraud:
                            case constDateOfClassificationAsRFAOrFraud:
                                // Offset 1011 must resolve the wilful-default and fraud elements
                                // to cells 6 to 9, the four columns after Industry Name.
                                newData[contextRef.PropPubStrPrimaryElementHashCode - 1011] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                // The written-off date is fixed at cell 11, between the
                                // written-off amount and the settlement amount.
                                newData[11] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            case constWriteOffThroughSettlement:
                            case constOtherWriteOffs:
                            case constAggregateWriteOffs:
                                // Amounts are not HTML-encoded; they are converted through
                                // ValueAfterDivision with divider and printed with ToString.
                                // Offset 1061 must resolve these four elements to cells 10, 12, 13
                                // and 14.
                                newData[contextRef.PropPubStrPrimaryElementHashCode - 1061] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                        }
                    }
                }
                // firstPart holds the opening tr and the Sr No or Total cell, so the row is
                // written only once its cells are filled.
                sbData.Append(firstPart);
                sbData.Append(string.Join("", newData));
                sbData.AppendLine("</tr>");
            }

            sbData.Append("</table></br></br>");
            return (sbData);
        }
        /// <summary>
        /// Builds Section 3 on the same pattern with seven cells: PAN, name, credit, debit,
        /// balance, the CC/OD flag and the only-current-account flag. Contexts with exactly two
        /// typed dimensions give numbered rows, those with none give Total rows, and all others are
        /// skipped.
        /// </summary>
        private StringBuilder CRILCHtmlRenderingSection3(List<KeyValuePair<string, ClsCollection>> sec3Collection)
        {
            StringBuilder sbData = new StringBuilder();
            sbData.Append("<Table><tr><th colspan='8'><div style='float:left;display:inline-block;'>Section 3 - Reporting of Balance in Current Account</div><div style='float:right;display:inline-block;'>(Amount in Rs. Lakh)</div></th></tr>");
            sbData.Append("<tr><th rowspan='2'>Sr No</th>");
            sbData.Append("<th rowspan='2'>PAN Number*</th>");
            sbData.Append("<th rowspan='2'>Customer Name*</th>");
            sbData.Append("<th rowspan='2'>Total Credit Summation (Sum of all credit entries) during the month</th>");
            sbData.Append("<th rowspan='2'>Total Debit Summation (Sum of all debit entries) during the month</th>");
            sbData.Append("<th rowspan='2'>Balance in Current Account</th>");
            sbData.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
            sbData.Append("<th rowspan='2'>Whether maintaining Only Current Account</th></tr><tr></tr>");

            int cnt = 0;
            int fieldsCnt = 7;
            string[] newData = new string[fieldsCnt];

            var sec3Coll = sec3Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_"));
            foreach (ClsCollection sec3 in sec3Coll)
            {
                string desiredContext = sec3.Context.PropPubStrContextID.Replace("asof_", "");
                IEnumerable<ClsCollection> concernedColl = sec3Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.EndsWith(desiredContext));
                for (int i = 0; i < fieldsCnt; i++)
                {
                    newData[i] = "<td></td>";
                }
                // Exactly two typed dimensions marks a borrower row; any other nonzero count
                // reaches the continue below.
                if (sec3.Context.PropPubLstTypedDimDom.Count == 2)
                {
                    // The row opening is appended straight to sbData in both branches that fill
                    // cells, and the continue branch appends nothing, so skipped contexts leave no
                    // partial row.
                    sbData.Append("<tr>");
                    sbData.Append("<td>" + ++cnt + "</td>");
                    foreach (ClsDimDom dimension in sec3.Context.PropPubLstTypedDimDom)
                    {
                        // No switch guards this: each dimension goes to its hash code minus 1001,
                        // so both codes must land inside the seven cells (0 and 1 for PAN and
                        // name), or the indexing throws IndexOutOfRangeException.
                        newData[dimension.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                    }
                    // Detail values come from any context with two typed dimensions that ends with
                    // the suffix, whatever its prefix.
                    concernedColl = sec3Collection.Select(e => e.Value).Where(ee => 2 == ee.Context.PropPubLstTypedDimDom.Count && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
                }
                else if (sec3.Context.PropPubLstTypedDimDom.Count == 0)
                {
                    sbData.Append("<tr>");
                    sbData.Append("<td>Total</td>");
                    concernedColl = sec3Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubLstTypedDimDom.Count == 0 && ee.Context.PropPubStrContextID.StartsWith("asof_") && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
                }
                else
                {
                    continue;
                }
                foreach (ClsCollection coll in concernedColl)
                {
                    foreach (ClsContextRef contextRef in coll.ContextRefList)
                    {
                        switch (contextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Credit, debit and balance amounts are scaled through
                            // ValueAfterDivision, while the two yes or no flags are HTML-encoded
                            // text.
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                newData[2] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                newData[3] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constBalanceInCurrentAccounts: //BalanceInCurrentAccountMayBeContent
                                newData[4] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constWhetherHavingCCOrODFacility: //YesOrNoMemberMayBeContent2
                                newData[5] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                            case constOnlyCurrentAccount: //WhetherMaintainingOnlyCurrentAccountMayBeContent
                                newData[6] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;

                        }
                    }
                }
                sbData.Append(string.Join("", newData));
                sbData.AppendLine("</tr>");
            }
            sbData.AppendLine("</table></br></br>");
            return (sbData);
        }

        /// <summary>
        /// Builds Section 4. Unlike the other two sections, it gives every selected context a
        /// numbered row and has no Total row or skip branch.
        /// </summary>
        private StringBuilder CRILCHtmlRenderingSection4(List<KeyValuePair<string, ClsCollection>> sec4Collection)
        {
            StringBuilder sbData = new StringBuilder();
            sbData.Append("<Table><tr><th colspan='9'><div style='float:left;display:inline-block;'>Section 4: Reporting of Non co-operative Borrowers</div><div style='float:right;display:inline-block;'>(Rs. Lakh)</div></th></tr>");
            sbData.Append("<tr><th>Sr No</th>");
            sbData.Append("<th>PAN Borrower</th>");
            sbData.Append("<th>Borrower Name</th>");
            sbData.Append("<th>Total Exposure</th>");
            sbData.Append("<th>Total Amount Outstanding (Funded + Non Funded)</th>");
            sbData.Append("<th>Reasons for Categorising as Non - Cooperative Borrower **</th>");
            sbData.Append("<th>Full Name of Directors/ Partners/ Sole Proprietor</th>");
            sbData.Append("<th>Director Identification Number</th>");
            sbData.Append("<th>Status ***</th></tr>");

            int cnt = 0;
            int fieldsCnt = 8;
            string[] newData = new string[fieldsCnt];


            // Selects "asof_" contexts of any dimension count, and "fromto_" contexts only when
            // they have exactly three typed dimensions.
            var sec4Coll = sec4Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_") || (ee.Context.PropPubStrContextID.StartsWith("fromto_") && ee.Context.PropPubLstTypedDimDom.Count == 3));
            foreach (ClsCollection sec4 in sec4Coll)
            {
                // For a "fromto_" context nothing is replaced, so desiredContext is the whole ID
                // and the lookup below matches that context and any other whose ID ends with it.
                string desiredContext = sec4.Context.PropPubStrContextID.Replace("asof_", "");
                // Values are gathered from every context ending with the suffix, whatever its
                // typed-dimension count; ToList runs the match once for the row.
                var currentContexts = sec4Collection.Select(e => e.Value).Where(ee => IsEndsWith(ee.Context.PropPubStrContextID, desiredContext)).ToList();
                for (int i = 0; i < fieldsCnt; i++)
                {
                    newData[i] = "<td></td>";
                }

                // AppendLine leaves a line break between the Sr No cell and the data cells, which
                // HTML treats as whitespace.
                sbData.AppendLine("<tr><td>" + ++cnt + "</td>");
                // Only the PAN, customer name and director name dimensions are used, in cells 0, 1
                // and 5; other typed dimensions fall to default and are ignored.
                foreach (ClsDimDom dimension in sec4.Context.PropPubLstTypedDimDom)
                {
                    switch (dimension.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            newData[0] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                            break;
                        case constCustomerNameAxis:
                            newData[1] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                            break;
                        case constNameOfDirectorAxis:
                            newData[5] = "<td>" + WebUtility.HtmlEncode(dimension.PropPubStrDomain) + "</td>";
                            break;
                        default:
                            break;
                    }
                }

                foreach (ClsCollection coll in currentContexts)
                {
                    foreach (ClsContextRef contextRef in coll.ContextRefList)
                    {
                        switch (contextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Exposure and outstanding amounts go through ValueAfterDivision,
                            // while the reason, DIN and status are HTML-encoded text. For each
                            // cell, the last matching context in list order wins.
                            case constAggregateExposure:
                                newData[2] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constAggregateAmountOutstanding:
                                newData[3] = "<td>" + ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constReasonsForCategorisingAsNonCooperativeBorrower:
                                newData[4] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                            case constDirectorIdentificationNumber:
                                newData[6] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                            case constStatusOfDirectorMaster:
                                newData[7] = "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>";
                                break;
                        }
                    }
                }
                sbData.AppendLine(string.Join("", newData));
                sbData.AppendLine("</tr>");
            }

            sbData.AppendLine("</table></br></br>");
            return (sbData);
        }
        /// <summary>
        /// Reports whether content ends with matchWith by comparing characters one at a time from
        /// the end, with exact character equality and no culture rules. An empty matchWith returns
        /// true, and a null argument throws when its Length is read.
        /// </summary>
        static bool IsEndsWith(string content, string matchWith)
        {
            int lenOne = content.Length;
            int lenTwo = matchWith.Length;

            // A shorter content cannot end with a longer string, and this check also keeps j from
            // going negative in the loop.
            if (lenOne < lenTwo)
            {
                return false;
            }
            // i walks matchWith and j walks content backwards in step. For content "fromto_C7" and
            // matchWith "C7", i=1 and j=8 compare '7' with '7', then i=0 and j=7 compare 'C' with
            // 'C', and the loop ends with true.
            for (var (i, j) = (lenTwo - 1, lenOne - 1); i >= 0; i--, j--)
            {
                if (!content.ElementAt(j).Equals(matchWith.ElementAt(i)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
