/*
 * Renders a CRILC return into Excel: it opens the per-return template, reads the XBRL instance
 * twice (contexts from FunPubGetSegment, facts from FunPubXBRLRendererProcessar) and writes the
 * values onto five sheets. Facts without dimensions fill single cells on General Information and
 * Authorised Signatory, and capital facts fill G7–G10 of Sec-1. Sec-1, Sec-2 and Sec-3 then each
 * get a block of detail rows and a summary row, and Sec-4 gets detail rows only. The contexts for
 * each block are picked by counts of typed and explicit dimensions, the ID prefix and sometimes a
 * member name, and facts are joined to them by ID suffix. Rows are built in string arrays, each
 * block is written with one Range assignment, and the workbook is saved under the render folder
 * before Excel is released.
 */
using IBM.Data.DB2;
using Microsoft.Office.Interop.Excel;
using Oracle.ManagedDataAccess.Client;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Fills a copy of the per-return template from the XBRL instance at strInstancePath and
        /// saves it under RenderPath for intReturnId. Returns only the file name, not the full
        /// path, so callers must rebuild the folder from RepositoryPath, RenderPath and the return
        /// id. Any failure is rethrown after Excel is closed in finally.
        /// </summary>
        public string CRILCExcelRendering(int intReturnId, string strInstancePath)
        {
            // Each call starts its own Excel instance. It must be released on every path, which is
            // why both the success branch and finally release it.
            Application oApp = new Application();
            // Kept null until Open succeeds, so finally can tell whether there is a workbook to
            // close.
            Workbook oWB = null;
            // Receives only the render file name, set just before the return.
            string strRenderFilePath;

            try
            {

                // The template is read from RepositoryPath + BaseRenderer + return id +
                // "\RenderingTemp.xlsx". Positional Open arguments here: UpdateLinks 0, ReadOnly
                // false, Format 5, empty passwords, IgnoreReadOnlyRecommended true, tab delimiter,
                // Editable false, Notify false, AddToMru true. The workbook is later written with
                // SaveAs to another path and closed without saving, so the template file itself is
                // not overwritten.
                oWB = oApp.Workbooks.Open(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["BaseRenderer"] + intReturnId + @"\RenderingTemp.xlsx", 0, false, 5, "", "", true, XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);


                // One Range variable is reused for every write. Each assignment replaces the
                // previous reference.
                Range oRange = null;


                #region XBRL Instance Parsing

                #region Variable

                // Despite its name this is a flat list of contexts. lstContext further down is a
                // separate list of ID suffixes.
                List<ClsContext> lstlstContext;
                List<ClsContextRef> lstContextRef;


                #endregion


                #region Read XBRL

                // lstlstContext holds the contexts, with an ID and explicit (PropPubLstDimDom) and
                // typed (PropPubLstTypedDimDom) dimension lists. lstContextRef holds the facts,
                // with their context ref, element hash code and string value. Every section below
                // joins the two by context-ID suffix.
                lstlstContext = FunPubGetSegment(strInstancePath);
                // Both lists come from strInstancePath. The joins below assume a fact's context
                // ref ends with the same suffix as the ID of the context it belongs to.
                lstContextRef = FunPubXBRLRendererProcessar(strInstancePath);
                // Placeholder only: w1 is reassigned from oWB.Sheets before every use.
                Worksheet w1 = new Microsoft.Office.Interop.Excel.Worksheet();

                #endregion

                #endregion

                // Only facts with no dimension/domain pairs land in the fixed single cells. If two
                // such facts share a hash code, the later one overwrites the cell.
                foreach (ClsContextRef ContextRefCall in lstContextRef.Where(x => x.PropPubLstDimDom.Count() <= 0))
                {
                    // On General Information, codes 201–210 and 212 go to column B at row code −
                    // 197, e.g. 207 → B10 and 212 → B15. Codes 213–217 go to Authorised Signatory
                    // rows 4–8, with 216 and 217 swapped (217 → B7, 216 → B8).
                    switch (ContextRefCall.PropPubStrPrimaryElementHashCode)
                    {
                        // Each case looks the sheet up by its tab name, which must exist in the
                        // template. "as Worksheet" gives null for a sheet that is not a worksheet,
                        // so the next Activate would throw into the catch.
                        case constReturnName:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            // Activate only changes the visible sheet. The write goes through w1's
                            // own Range, so it lands on w1 whichever sheet is active.
                            w1.Activate();
                            // A range whose two corners are the same cell is that single cell,
                            // here B4.
                            oRange = w1.Range["B4", "B4"];
                            // The reported string is written as is, with no scaling, unlike the
                            // amount cells further down.
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // The return code goes to B5, directly under the return name in B4.
                        case constReturnCode:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B5", "B5"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // The institution name goes to B6, the third row of the block that starts
                        // at B4.
                        case constNameOfReportingInstitution:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B6", "B6"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Codes 4, 13, 14, 15, 16 and 211 are matched but write nothing. Code 12
                        // only activates the sheet.
                        case constValidationStatus:
                            break;
                        // The bank code goes to B7.
                        case constBankCode:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B7", "B7"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // The sheet's rows do not follow the order of the cases (report status
                        // goes to B10, but period ended to B8), so check each target against the
                        // template rather than inferring it from case order.
                        case constReportStatus:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B10", "B10"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // B15 is the last row written on General Information.
                        case constReportingPeriodStartDate:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B15", "B15"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Period-ended date to B8 and, in the next case, frequency to B9, the two
                        // rows after the bank code.
                        case constReportForThePeriodEnded:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B8", "B8"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        case constReportingFrequency:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B9", "B9"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Date of audit goes to B11, between report status (B10) and return
                        // version (B12).
                        case constDateOfAudit:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B11", "B11"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Return version to B12.
                        case constReturnVersion:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B12", "B12"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        case constDateOfReport:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            break;
                        // Nil-reporting flag to B13.
                        case constWhetherNilReporting:
                            w1 = oWB.Sheets["General Information"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B13", "B13"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Signatory details fill column B downward from B4 on the Authorised
                        // Signatory sheet, starting with the name.
                        case constNameOfSignatory:
                            w1 = oWB.Sheets["Authorised Signatory"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B4", "B4"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Designation goes to B5.
                        case constDesignationOfSignatory:
                            w1 = oWB.Sheets["Authorised Signatory"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B5", "B5"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        case constPlaceOfSignature:
                            break;
                        case constDateOfDocumentAuthorisation:
                            break;
                        // Mobile number goes to B6.
                        case constAuthorisedSignatoryMobileNumber:
                            w1 = oWB.Sheets["Authorised Signatory"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B6", "B6"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // E-mail goes to B7.
                        case constEMailIDOfAuthorisedReportingOfficial:
                            w1 = oWB.Sheets["Authorised Signatory"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B7", "B7"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        // Landline goes to B8, the last signatory cell.
                        case constAuthorisedSignatoryLandlineNumber:
                            w1 = oWB.Sheets["Authorised Signatory"] as Worksheet;
                            w1.Activate();
                            oRange = w1.Range["B8", "B8"];
                            oRange.Value2 = ContextRefCall.PropPubStrValue;
                            break;
                        case 13:
                            break;
                        case 14:
                            break;
                        case constGeneralRemarks:
                            break;


                    }
                }

                // Matching is by element-name suffix, not by hash code. Any element ending in
                // "RegulatoryCapital" or "CapitalInfusion" counts.
                List<ClsContextRef> lstLargeReg = lstContextRef.Where(x => x.PropPubStrPrimaryElement.EndsWith("RegulatoryCapital")).ToList();
                // Both lists take facts from any context, dimensioned or not. The split by
                // dimensions happens inside each loop.
                List<ClsContextRef> lstLargeCap = lstContextRef.Where(x => x.PropPubStrPrimaryElement.EndsWith("CapitalInfusion")).ToList();
                // No element name can end with both suffixes, so each fact feeds at most one of
                // these two loops.
                foreach (ClsContextRef ContextRefCall in lstLargeReg)
                {
                    // Undimensioned facts go to G7 (RegulatoryCapital) or G8 (CapitalInfusion).
                    // Any dimensioned fact goes to G9 or G10. If several facts fall in the same
                    // bucket, the last one in list order wins.
                    if (ContextRefCall.PropPubLstDimDom.Count == 0)
                    {
                        // The sheet is looked up by tab name again for every fact, as in the first
                        // loop.
                        w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        w1.Activate();
                        oRange = w1.Range["G7", "G7"];
                        // Amounts pass through ValueAfterDivision with divider before being
                        // written. The same applies to every scaled column below.
                        oRange.Value2 = ValueAfterDivision(ContextRefCall.PropPubStrValue, divider);
                    }
                    else
                    {
                        // Every dimensioned RegulatoryCapital fact shares G9, whatever its
                        // dimensions or members are.
                        w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        w1.Activate();
                        oRange = w1.Range["G9", "G9"];
                        oRange.Value2 = ValueAfterDivision(ContextRefCall.PropPubStrValue, divider);
                    }
                }

                foreach (ClsContextRef ContextRefCall in lstLargeCap)
                {
                    if (ContextRefCall.PropPubLstDimDom.Count == 0)
                    {
                        w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        w1.Activate();
                        oRange = w1.Range["G8", "G8"];
                        oRange.Value2 = ValueAfterDivision(ContextRefCall.PropPubStrValue, divider);
                    }
                    else
                    {
                        w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        w1.Activate();
                        oRange = w1.Range["G10", "G10"];
                        oRange.Value2 = ValueAfterDivision(ContextRefCall.PropPubStrValue, divider);
                    }
                }


                //ReportingOfLargeBorrowingLIST_
                int cnt4 = 0;
                // Detail rows of Sec-1 come from contexts with at least six typed dimensions and
                // exactly two explicit dimensions whose ID starts with "asof_". The count cnt4
                // must equal lstContext.Count, because it sizes the row array.
                List<string> lstContext = new List<string>();
                // Count() is called on the typed list whenever the explicit list is non-null.
                // Every such context must therefore carry a non-null typed list, or this query
                // throws.
                List<ClsContext> lstReportingLargeBorr = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() >= 6).ToList();
                if (lstReportingLargeBorr.Count() > 0)
                {
                    foreach (ClsContext ele in lstReportingLargeBorr.Where(x => x.PropPubLstDimDom.Count() == 2))
                    {
                        // Only "asof_" contexts are taken. Any other prefix is skipped even when
                        // the dimension counts match.
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            // Strips the 5-character "asof_" prefix. For example, "asof_ABC"
                            // becomes "ABC". The remaining suffix is the join key for the facts
                            // and the context below.
                            lstContext.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt4++;
                        }
                    }
                }

                // 76 columns match A..BX, since BX is column 2×26 + 24 = 76. Column index k holds
                // the value whose dimension or element hash code is 1000 + k. Index 0 is the
                // serial number.
                string[,] strLargeBorr = new string[cnt4, 76];
                // rowCnt is the row index into the current array. It is reset before each section
                // reuses it.
                int rowCnt = 0;
                // Each suffix gives exactly one row, so rows follow lstContext order and serial
                // numbers follow that order.
                foreach (string ctext in lstContext)
                {
                    // Facts are joined by EndsWith on the suffix, so any fact whose contextRef
                    // ends with it is included, whatever its prefix.
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(ctext));
                    // First() cannot find nothing here, because the "asof_" context that produced
                    // the suffix ends with it. It returns the earliest context ending with the
                    // suffix, which is that same context unless an earlier one shares the ending.
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(ctext)).First();
                    // Serial number starting at 1.
                    strLargeBorr[rowCnt, 0] = Convert.ToString(rowCnt + 1);
                    // Typed-dimension domains (1001, 1002, 1005–1008, 1011) fill the text columns
                    // at index code − 1000.
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        // Domains whose hash code has no case are ignored. The columns not listed
                        // here are left for facts.
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            // Index k is written to column k+1: PAN (1) lands in B, 5 and 6 in F
                            // and G, 7 and 8 in H and I, and the lead bank name (11) in L.
                            case constCustomerPermanentAccountNumberAxis:
                                strLargeBorr[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strLargeBorr[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                strLargeBorr[rowCnt, 5] = dom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                strLargeBorr[rowCnt, 6] = dom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                strLargeBorr[rowCnt, 7] = dom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                strLargeBorr[rowCnt, 8] = dom.PropPubStrDomain;
                                break;
                            case constLeadBankNameAxis:
                                strLargeBorr[rowCnt, 11] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    // If a context has two facts with the same hash code, the later one overwrites
                    // the cell.
                    foreach (ClsContextRef refCall in facts)
                    {
                        // Columns 3, 4, 9, 10, 12–29 and 72 are copied as reported. Columns 30–59,
                        // 61–64, 66–71 and 73–75 are scaled through ValueAfterDivision. Columns 60
                        // and 65 are multiplied by 100.
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Legal entity identifier goes to D (index 3) and corporate identity
                            // number to E (index 4), both as reported.
                            case constLegalEntityIdentifier:
                                strLargeBorr[rowCnt, 3] = refCall.PropPubStrValue;
                                break;
                            case constCorporateIdentityNumber:
                                strLargeBorr[rowCnt, 4] = refCall.PropPubStrValue;
                                break;
                            case constSectorCodeMaster:
                                strLargeBorr[rowCnt, 9] = refCall.PropPubStrValue;
                                break;
                            case constBankingArrangementMaster:
                                strLargeBorr[rowCnt, 10] = refCall.PropPubStrValue;
                                break;
                            // From M (index 12) the ratings, classifications and their dates are
                            // plain copies up to AD (index 29).
                            case constInternalRating:
                                strLargeBorr[rowCnt, 12] = refCall.PropPubStrValue;
                                break;
                            case constExternalRating:
                                strLargeBorr[rowCnt, 13] = refCall.PropPubStrValue;
                                break;
                            case constAssetClassificationRLCMaster:
                                strLargeBorr[rowCnt, 14] = refCall.PropPubStrValue;
                                break;
                            case constDateOfNPAClassifiaction:
                                strLargeBorr[rowCnt, 15] = refCall.PropPubStrValue;
                                break;
                            case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                                strLargeBorr[rowCnt, 16] = refCall.PropPubStrValue;
                                break;
                            case constBorrowerClassificationMaster:
                                strLargeBorr[rowCnt, 17] = refCall.PropPubStrValue;
                                break;
                            // In detail rows the wilful-default date sits at S (index 18), before
                            // the RFA/fraud pair at T and U. The summary row orders these
                            // differently.
                            case constDateOfClassificationAsWilfulDefault:
                                strLargeBorr[rowCnt, 18] = refCall.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                strLargeBorr[rowCnt, 19] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                strLargeBorr[rowCnt, 20] = refCall.PropPubStrValue;
                                break;
                            // Index 21 is column V, the last of the classification group before
                            // the SMA fields at W and X.
                            case constNPADueToForeignCountryRegulation:
                                strLargeBorr[rowCnt, 21] = refCall.PropPubStrValue;
                                break;
                            case constTypeOfSMAMaster:
                                strLargeBorr[rowCnt, 22] = refCall.PropPubStrValue;
                                break;
                            case constDateOfSMAClassifiaction:
                                strLargeBorr[rowCnt, 23] = refCall.PropPubStrValue;
                                break;
                            case constResolutionPlanStatusMaster:
                                strLargeBorr[rowCnt, 24] = refCall.PropPubStrValue;
                                break;
                            case constDateOfFilingWithNCLT:
                                strLargeBorr[rowCnt, 25] = refCall.PropPubStrValue;
                                break;
                            case constDateOfAdmissionInNCLT:
                                strLargeBorr[rowCnt, 26] = refCall.PropPubStrValue;
                                break;
                            case constLoanBuyoutOrTakeoverStatusMaster:
                                strLargeBorr[rowCnt, 27] = refCall.PropPubStrValue;
                                break;
                            case constDateOfBuyoutOrTakeover:
                                strLargeBorr[rowCnt, 28] = refCall.PropPubStrValue;
                                break;
                            // Index 29 (AD) is the last plain-copy column before the scaled
                            // amounts begin.
                            case constWhetherHavingCCOrODFacility:
                                strLargeBorr[rowCnt, 29] = refCall.PropPubStrValue;
                                break;
                            // Index 30 is column AE, the first amount column. Every case up to
                            // index 59 (BH) goes through ValueAfterDivision with divider.
                            case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                // ToString is needed because the row array is string[,]. The
                                // G7–G10 writes above assign the result to Value2 directly.
                                strLargeBorr[rowCnt, 30] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                strLargeBorr[rowCnt, 31] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForFundedExposure:
                                strLargeBorr[rowCnt, 32] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                                strLargeBorr[rowCnt, 33] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                                strLargeBorr[rowCnt, 34] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForInlandBills:
                                strLargeBorr[rowCnt, 35] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForPackingCredit:
                                strLargeBorr[rowCnt, 36] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForExportBills:
                                strLargeBorr[rowCnt, 37] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForTermLoan:
                                strLargeBorr[rowCnt, 38] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                                strLargeBorr[rowCnt, 39] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                                strLargeBorr[rowCnt, 40] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // Index 41 is column AP. The funded amounts sit between AE and AP, and
                            // the non-funded ones follow from AT.
                            case constAggregateAmountOutstandingForFundedExposure:
                                strLargeBorr[rowCnt, 41] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromFundedExposure:
                                strLargeBorr[rowCnt, 42] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constFundedCreditExposure:
                                strLargeBorr[rowCnt, 43] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForSecuredFundedExposure:
                                strLargeBorr[rowCnt, 44] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForNonFundedExposure:
                                strLargeBorr[rowCnt, 45] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                                strLargeBorr[rowCnt, 46] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForGuarantees:
                                strLargeBorr[rowCnt, 47] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForAcceptances:
                                strLargeBorr[rowCnt, 48] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfForeignExchangeContracts:
                                strLargeBorr[rowCnt, 49] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                                strLargeBorr[rowCnt, 50] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                                strLargeBorr[rowCnt, 51] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForNonFundedExposure:
                                strLargeBorr[rowCnt, 52] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromNonFundedExposure:
                                strLargeBorr[rowCnt, 53] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constNonFundedCreditExposure:
                                strLargeBorr[rowCnt, 54] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctioned:
                                strLargeBorr[rowCnt, 55] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstanding:
                                strLargeBorr[rowCnt, 56] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                                strLargeBorr[rowCnt, 57] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposure:
                                strLargeBorr[rowCnt, 58] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposurePostCRMAndPostCCF:
                                strLargeBorr[rowCnt, 59] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                                strLargeBorr[rowCnt, 60] = (Convert.ToDouble(refCall.PropPubStrValue) * 100).ToString();
                                break;
                            // Scaling resumes at index 61, column BJ.
                            case constAggregateInvestmentExposure:
                                strLargeBorr[rowCnt, 61] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposure:
                                strLargeBorr[rowCnt, 62] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOfTotalExposureForeignCurrencyExposure:
                                strLargeBorr[rowCnt, 63] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposurePostCRMAndPostCCF:
                                strLargeBorr[rowCnt, 64] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // Index 65 is column BN, the second percentage column, also multiplied
                            // by 100 rather than divided.
                            case constAggregateExposureAsPercentageOfCapitalFunds:
                                strLargeBorr[rowCnt, 65] = (Convert.ToDouble(refCall.PropPubStrValue) * 100).ToString();
                                break;
                            case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                                strLargeBorr[rowCnt, 66] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfAggregateProvisionsHeldForNPAs:
                                strLargeBorr[rowCnt, 67] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constDICGCAndOtherClaims:
                                strLargeBorr[rowCnt, 68] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                                strLargeBorr[rowCnt, 69] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                strLargeBorr[rowCnt, 70] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                strLargeBorr[rowCnt, 71] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // Index 72 (BU) is a date, copied unscaled between the scaled
                            // write-off amounts.
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                strLargeBorr[rowCnt, 72] = refCall.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                strLargeBorr[rowCnt, 73] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                strLargeBorr[rowCnt, 74] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // Index 75 is column BX, the last column of the target range.
                            case constAggregateWriteOffs:
                                strLargeBorr[rowCnt, 75] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                        }

                    }
                    // rowCnt ends equal to the number of detail rows and sets the height of the
                    // target range.
                    rowCnt++;
                }
                // The whole detail block is written at once, after every row is built, so nothing
                // reaches the Sec-1 detail cells before this point.
                w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                w1.Activate();
                // Detail rows start at row 20. For example, 3 rows give A20:BX22. Columns no case
                // filled stay null.
                oRange = w1.Range["A20", "BX" + (rowCnt + 19)];
                // With zero rows the end cell would be BX19, so the range would span rows 19–20
                // and take in the summary row. The guard skips the write in that case.
                if (rowCnt > 0)
                    oRange.Value2 = strLargeBorr;


                // The Sec-1 summary row comes from contexts with no typed dimensions and exactly
                // two explicit dimensions whose ID starts with "asof_".
                List<ClsContext> lstReportingLargeBorrNPASum = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0).ToList();
                // A new list for the summary suffixes, which replaces the detail suffixes that are
                // no longer needed.
                lstContext = new List<string>();
                // cnt2 counts summary contexts and sizes the summary array.
                int cnt2 = 0;
                if (lstReportingLargeBorrNPASum.Count() > 0)
                {
                    foreach (ClsContext ele in lstReportingLargeBorrNPASum.Where(x => x.PropPubLstDimDom.Count() == 2))
                    {
                        // The same "asof_" prefix rule as the detail rows. The suffix after the
                        // prefix is the join key.
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstContext.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt2++;
                        }
                    }
                }

                // One row for each matching context, and one empty row when none matches. The
                // range below holds one row, so only the first context's row is shown. This row has
                // no serial number, so column 0 stays empty.
                strLargeBorr = new string[Math.Max(cnt2, 1), 76];
                // Reset so the summary array is filled from its first row.
                rowCnt = 0;
                foreach (string ctext in lstContext)
                {
                    // Materialised with ToList, unlike the detail loop. The facts selected are the
                    // same.
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(ctext)).ToList();
                    // Same earliest-match lookup as the detail rows.
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(ctext)).First();
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        // Same domain-to-index map as the detail rows, so the summary columns line
                        // up under the same headings.
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                strLargeBorr[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strLargeBorr[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                strLargeBorr[rowCnt, 5] = dom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                strLargeBorr[rowCnt, 6] = dom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                strLargeBorr[rowCnt, 7] = dom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                strLargeBorr[rowCnt, 8] = dom.PropPubStrDomain;
                                break;
                            case constLeadBankNameAxis:
                                strLargeBorr[rowCnt, 11] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Facts up to index 17 use the same indexes as the detail rows.
                            case constLegalEntityIdentifier:
                                strLargeBorr[rowCnt, 3] = refCall.PropPubStrValue;
                                break;
                            case constCorporateIdentityNumber:
                                strLargeBorr[rowCnt, 4] = refCall.PropPubStrValue;
                                break;
                            case constSectorCodeMaster:
                                strLargeBorr[rowCnt, 9] = refCall.PropPubStrValue;
                                break;
                            case constBankingArrangementMaster:
                                strLargeBorr[rowCnt, 10] = refCall.PropPubStrValue;
                                break;
                            case constInternalRating:
                                strLargeBorr[rowCnt, 12] = refCall.PropPubStrValue;
                                break;
                            case constExternalRating:
                                strLargeBorr[rowCnt, 13] = refCall.PropPubStrValue;
                                break;
                            case constAssetClassificationRLCMaster:
                                strLargeBorr[rowCnt, 14] = refCall.PropPubStrValue;
                                break;
                            case constDateOfNPAClassifiaction:
                                strLargeBorr[rowCnt, 15] = refCall.PropPubStrValue;
                                break;
                            case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                                strLargeBorr[rowCnt, 16] = refCall.PropPubStrValue;
                                break;
                            case constBorrowerClassificationMaster:
                                strLargeBorr[rowCnt, 17] = refCall.PropPubStrValue;
                                break;
                            // Unlike the detail rows, 1021 goes to column 18 and 1018–1020 shift
                            // one place right to columns 19–21.
                            case constNPADueToForeignCountryRegulation:
                                // Index 18 is column S, which holds the wilful-default date in the
                                // detail rows.
                                strLargeBorr[rowCnt, 18] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsWilfulDefault:
                                strLargeBorr[rowCnt, 19] = refCall.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                strLargeBorr[rowCnt, 20] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                strLargeBorr[rowCnt, 21] = refCall.PropPubStrValue;
                                break;
                            // From index 22 (W) on, the summary uses the same indexes as the
                            // detail rows again.
                            case constTypeOfSMAMaster:
                                strLargeBorr[rowCnt, 22] = refCall.PropPubStrValue;
                                break;
                            case constDateOfSMAClassifiaction:
                                strLargeBorr[rowCnt, 23] = refCall.PropPubStrValue;
                                break;
                            case constResolutionPlanStatusMaster:
                                strLargeBorr[rowCnt, 24] = refCall.PropPubStrValue;
                                break;
                            case constDateOfFilingWithNCLT:
                                strLargeBorr[rowCnt, 25] = refCall.PropPubStrValue;
                                break;
                            case constDateOfAdmissionInNCLT:
                                strLargeBorr[rowCnt, 26] = refCall.PropPubStrValue;
                                break;
                            case constLoanBuyoutOrTakeoverStatusMaster:
                                strLargeBorr[rowCnt, 27] = refCall.PropPubStrValue;
                                break;
                            case constDateOfBuyoutOrTakeover:
                                strLargeBorr[rowCnt, 28] = refCall.PropPubStrValue;
                                break;
                            case constWhetherHavingCCOrODFacility:
                                strLargeBorr[rowCnt, 29] = refCall.PropPubStrValue;
                                break;
                            case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                strLargeBorr[rowCnt, 30] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                strLargeBorr[rowCnt, 31] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForFundedExposure:
                                strLargeBorr[rowCnt, 32] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                                strLargeBorr[rowCnt, 33] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                                strLargeBorr[rowCnt, 34] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForInlandBills:
                                strLargeBorr[rowCnt, 35] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForPackingCredit:
                                strLargeBorr[rowCnt, 36] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForExportBills:
                                strLargeBorr[rowCnt, 37] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForTermLoan:
                                strLargeBorr[rowCnt, 38] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                                strLargeBorr[rowCnt, 39] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                                strLargeBorr[rowCnt, 40] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForFundedExposure:
                                strLargeBorr[rowCnt, 41] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromFundedExposure:
                                strLargeBorr[rowCnt, 42] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constFundedCreditExposure:
                                strLargeBorr[rowCnt, 43] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForSecuredFundedExposure:
                                strLargeBorr[rowCnt, 44] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForNonFundedExposure:
                                strLargeBorr[rowCnt, 45] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                                strLargeBorr[rowCnt, 46] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForGuarantees:
                                strLargeBorr[rowCnt, 47] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForAcceptances:
                                strLargeBorr[rowCnt, 48] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfForeignExchangeContracts:
                                strLargeBorr[rowCnt, 49] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                                strLargeBorr[rowCnt, 50] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                                strLargeBorr[rowCnt, 51] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForNonFundedExposure:
                                strLargeBorr[rowCnt, 52] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromNonFundedExposure:
                                strLargeBorr[rowCnt, 53] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constNonFundedCreditExposure:
                                strLargeBorr[rowCnt, 54] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctioned:
                                strLargeBorr[rowCnt, 55] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstanding:
                                strLargeBorr[rowCnt, 56] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                                strLargeBorr[rowCnt, 57] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposure:
                                strLargeBorr[rowCnt, 58] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposurePostCRMAndPostCCF:
                                strLargeBorr[rowCnt, 59] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // Same ×100 conversion as the detail rows, at BI and BN, with the same
                            // parsing rules.
                            case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                                strLargeBorr[rowCnt, 60] = (Convert.ToDouble(refCall.PropPubStrValue) * 100).ToString();
                                break;
                            case constAggregateInvestmentExposure:
                                strLargeBorr[rowCnt, 61] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposure:
                                strLargeBorr[rowCnt, 62] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOfTotalExposureForeignCurrencyExposure:
                                strLargeBorr[rowCnt, 63] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposurePostCRMAndPostCCF:
                                strLargeBorr[rowCnt, 64] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposureAsPercentageOfCapitalFunds:
                                strLargeBorr[rowCnt, 65] = (Convert.ToDouble(refCall.PropPubStrValue) * 100).ToString();
                                break;
                            case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                                strLargeBorr[rowCnt, 66] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfAggregateProvisionsHeldForNPAs:
                                strLargeBorr[rowCnt, 67] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constDICGCAndOtherClaims:
                                strLargeBorr[rowCnt, 68] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                                strLargeBorr[rowCnt, 69] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                strLargeBorr[rowCnt, 70] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                strLargeBorr[rowCnt, 71] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                strLargeBorr[rowCnt, 72] = refCall.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                strLargeBorr[rowCnt, 73] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                strLargeBorr[rowCnt, 74] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateWriteOffs:
                                strLargeBorr[rowCnt, 75] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                        }

                    }
                    // Counts every summary context, even though only the first row reaches the
                    // sheet.
                    rowCnt++;
                }
                w1 = oWB.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                w1.Activate();
                // The summary row goes to row 19, directly above the detail rows written from row
                // 20.
                oRange = w1.Range["A19", "BX19"];
                // There is no rowCnt guard because the array always has at least one row. Row 19
                // is written even when no summary context was found, with all-null cells.
                oRange.Value2 = strLargeBorr;


                //ReportingOfLargeBorrowingWrittenOffLIST
                lstContext = new List<string>();
                // cnt counts the Sec-2 detail rows.
                int cnt = 0;
                // Sec-2 detail rows use the same typed-dimension rule as Sec-1 (at least six) but
                // need exactly one explicit dimension. That single explicit dimension is what
                // separates write-offs from the large-borrower rows.
                List<ClsContext> lstReportingBorrWrittenOffLargeReport = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() >= 6).ToList();
                if (lstReportingBorrWrittenOffLargeReport.Count() > 0)
                {
                    foreach (ClsContext ele in lstReportingBorrWrittenOffLargeReport.Where(x => x.PropPubLstDimDom.Count() == 1))
                    {
                        // Only "asof_" contexts are taken, and the suffix after the prefix is the
                        // join key for the facts.
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstContext.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt++;
                        }
                    }
                }

                // 16 columns match A..P. Index 0 is the serial number. Domains 1001, 1002 and
                // 1005–1008 go to indexes 1–6. Facts 1017–1020 go to 7–10 and 1071–1075 go to
                // 11–15.
                strLargeBorr = new string[cnt, 16];
                rowCnt = 0;
                foreach (string ctext in lstContext)
                {
                    // Serial number in column A, starting at 1.
                    strLargeBorr[rowCnt, 0] = Convert.ToString(rowCnt + 1);
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(ctext));
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(ctext)).First();
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        // Sec-2 packs the domains into B–G (indexes 1–6). The lead bank name has
                        // no case here, so it is not shown on this sheet.
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                strLargeBorr[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strLargeBorr[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                strLargeBorr[rowCnt, 3] = dom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                strLargeBorr[rowCnt, 4] = dom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                strLargeBorr[rowCnt, 5] = dom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                strLargeBorr[rowCnt, 6] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Codes 1017–1020 and 1072 are copied as reported. Codes 1071 and
                            // 1073–1075 are scaled through ValueAfterDivision.
                            case constBorrowerClassificationMaster:
                                // Classification fields fill H–K (indexes 7–10), as reported.
                                strLargeBorr[rowCnt, 7] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsWilfulDefault:
                                strLargeBorr[rowCnt, 8] = refCall.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                strLargeBorr[rowCnt, 9] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                strLargeBorr[rowCnt, 10] = refCall.PropPubStrValue;
                                break;
                            // Index 11 is column L, holding the scaled written-off amount.
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                strLargeBorr[rowCnt, 11] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // M (index 12) holds the write-off date as reported.
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                strLargeBorr[rowCnt, 12] = refCall.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                strLargeBorr[rowCnt, 13] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                strLargeBorr[rowCnt, 14] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // P (index 15) ends the row, matching the A..P range.
                            case constAggregateWriteOffs:
                                strLargeBorr[rowCnt, 15] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                        }

                    }
                    rowCnt++;
                }
                w1 = oWB.Sheets["Sec-2 WriteOff"] as Worksheet;
                w1.Activate();
                // Write-off rows start at row 12. For example, 2 rows give A12:P13.
                oRange = w1.Range["A12", "P" + (rowCnt + 11)];
                // With zero rows the end cell would be P11, so the range would span rows 11–12.
                // The guard skips the write.
                if (rowCnt > 0)
                    oRange.Value2 = strLargeBorr;

                //ReportingOfLargeBorrowingWrittenOffLIST 
                lstContext = new List<string>();
                // cnt is reset and counts summary contexts, although the summary array below
                // always has one row.
                cnt = 0;
                // The Sec-2 summary uses contexts with no typed dimensions and exactly one
                // explicit dimension whose ID starts with "asof_".
                lstReportingBorrWrittenOffLargeReport = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0).ToList();
                if (lstReportingBorrWrittenOffLargeReport.Count() > 0)
                {
                    // Exactly one explicit dimension, as in the Sec-2 detail rows.
                    foreach (ClsContext ele in lstReportingBorrWrittenOffLargeReport.Where(x => x.PropPubLstDimDom.Count() == 1))
                    {
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstContext.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt++;
                        }
                    }
                }

                // One fixed summary row with no serial number. Domains shift one place left
                // (indexes 0–5), so index 6 stays empty while facts keep indexes 7–15.
                strLargeBorr = new string[1, 16];
                // Stays 0 for the whole loop, so every context writes into the same row.
                rowCnt = 0;
                // rowCnt is not advanced in this loop. Every matching context writes into the
                // single row, and the last value for each column wins.
                foreach (string ctext in lstContext)
                {
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(ctext)).ToList();
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(ctext)).First();
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                // PAN goes to A (index 0) here, one column left of the detail
                                // rows, which keep A for the serial number.
                                strLargeBorr[rowCnt, 0] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strLargeBorr[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                strLargeBorr[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                strLargeBorr[rowCnt, 3] = dom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                strLargeBorr[rowCnt, 4] = dom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                strLargeBorr[rowCnt, 5] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Facts use the same H–P columns as the detail rows.
                            case constBorrowerClassificationMaster:
                                strLargeBorr[rowCnt, 7] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsWilfulDefault:
                                strLargeBorr[rowCnt, 8] = refCall.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                strLargeBorr[rowCnt, 9] = refCall.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                strLargeBorr[rowCnt, 10] = refCall.PropPubStrValue;
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                strLargeBorr[rowCnt, 11] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                strLargeBorr[rowCnt, 12] = refCall.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                strLargeBorr[rowCnt, 13] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                strLargeBorr[rowCnt, 14] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateWriteOffs:
                                strLargeBorr[rowCnt, 15] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                        }
                    }
                }
                w1 = oWB.Sheets["Sec-2 WriteOff"] as Worksheet;
                w1.Activate();
                // Summary row of Sec-2, written to row 10.
                oRange = w1.Range["A10", "P10"];
                // Always written, so row 10 gets an all-null row when no summary context exists.
                oRange.Value2 = strLargeBorr;

                // Holds the Sec-3 suffixes, separate from lstContext.
                List<string> lstContextID = new List<string>();
                // Sec-3 detail rows need exactly two typed dimensions and one explicit dimension,
                // and the context ID must contain "ReportingOfBalanceInCurrentAccountMember". The
                // member is recognised by that substring of the ID, not by the dimension list.
                List<ClsContext> lstReportingSelfHelp = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 2).ToList();
                // cnt5 sizes the Sec-3 detail array.
                int cnt5 = 0;
                if (lstReportingSelfHelp.Count() > 0)
                {
                    // Contains is ordinal and case-sensitive, so the member name must appear in
                    // the ID exactly as written.
                    foreach (ClsContext ele in lstReportingSelfHelp.Where(x => (x.PropPubLstDimDom.Count() == 1) && (x.PropPubStrContextID.Contains("ReportingOfBalanceInCurrentAccountMember"))))
                    {
                        // As in the other sections, only "asof_" contexts contribute rows.
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstContextID.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt5++;
                        }
                    }
                }

                // 8 columns match A..H. Index 0 is the serial number, and indexes 1–2 are domains
                // 1001 and 1002.
                string[,] strSec3 = new string[cnt5, 8];
                rowCnt = 0;
                foreach (string cText in lstContextID)
                {
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(cText));
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                    // Serial number in column A, starting at 1.
                    strSec3[rowCnt, 0] = Convert.ToString(rowCnt + 1);
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            // PAN goes to B and customer name to C. Other typed dimensions are
                            // ignored.
                            case constCustomerPermanentAccountNumberAxis:
                                strSec3[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strSec3[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Codes 83, 84 and 1070 are scaled through ValueAfterDivision. Codes
                            // 1029 and 110 are copied as reported.
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                // Credit and debit summations go to D and E and the balance to F,
                                // all scaled.
                                strSec3[rowCnt, 3] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                strSec3[rowCnt, 4] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                strSec3[rowCnt, 5] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            // The CC/OD flag and the only-current-account flag go to G and H as
                            // reported.
                            case constWhetherHavingCCOrODFacility:
                                strSec3[rowCnt, 6] = refCall.PropPubStrValue;
                                break;
                            case constOnlyCurrentAccount:
                                strSec3[rowCnt, 7] = refCall.PropPubStrValue;
                                break;
                        }
                    }
                    rowCnt++;
                }

                w1 = oWB.Sheets["Sec-3_CurrAcc"] as Worksheet;
                w1.Activate();
                // Current-account rows start at row 29. For example, 3 rows give A29:H31.
                oRange = w1.Range["A29", "H" + (rowCnt + 28)];
                // With zero rows the end cell would be H28, so the range would span rows 28–29.
                // The guard skips the write.
                if (rowCnt > 0)
                    oRange.Value2 = strSec3;

                // A fresh list for the summary suffixes.
                lstContextID = new List<string>();
                // The Sec-3 summary uses contexts with no typed dimensions but the same member and
                // "asof_" rules.
                lstReportingSelfHelp = lstlstContext.Where(x => x.PropPubLstDimDom != null && x.PropPubLstTypedDimDom.Count() == 0).ToList();
                int cnt3 = 0;
                if (lstReportingSelfHelp.Count() > 0)
                {
                    // The member-name and explicit-count filter matches the detail rows. Only the
                    // typed count differs.
                    foreach (ClsContext ele in lstReportingSelfHelp.Where(x => (x.PropPubLstDimDom.Count() == 1) && (x.PropPubStrContextID.Contains("ReportingOfBalanceInCurrentAccountMember"))))
                    {
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstContextID.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt3++;
                        }
                    }
                }

                // One row for each matching context, and one empty row when none matches, with
                // index 0 left empty. The range below holds one row, so only the first is shown.
                strSec3 = new string[Math.Max(cnt3, 1), 8];
                rowCnt = 0;
                foreach (string cText in lstContextID)
                {
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(cText)).ToList();
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                // Same B–H layout as the detail rows.
                                strSec3[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strSec3[rowCnt, 2] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                strSec3[rowCnt, 3] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                strSec3[rowCnt, 4] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                strSec3[rowCnt, 5] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;
                            case constWhetherHavingCCOrODFacility:
                                strSec3[rowCnt, 6] = refCall.PropPubStrValue;
                                break;
                            case constOnlyCurrentAccount:
                                strSec3[rowCnt, 7] = refCall.PropPubStrValue;
                                break;
                        }
                    }
                    rowCnt++;
                }


                w1 = oWB.Sheets["Sec-3_CurrAcc"] as Worksheet;
                w1.Activate();
                // Summary row of Sec-3, written to row 27.
                oRange = w1.Range["A27", "H27"];
                // Always written, so row 27 gets an all-null row when nothing matched.
                oRange.Value2 = strSec3;


                //ReportingOfNonCooperativeBorrowersLIST
                List<string> lstsec4Contextid = new List<string>();
                // Sec-4 accepts two or three typed dimensions with one explicit dimension, and the
                // ID must contain "ReportingOfNonCooperativeBorrowersMember".
                List<ClsContext> lstReportingSelfHelpNonCoop = lstlstContext.Where(x => x.PropPubLstDimDom != null && (x.PropPubLstTypedDimDom.Count() == 2 || x.PropPubLstTypedDimDom.Count() == 3)).ToList();
                // cnt6 counts both prefixes and sizes the Sec-4 array.
                int cnt6 = 0;
                if (lstReportingSelfHelpNonCoop.Count() > 0)
                {
                    // The typed count of two or three comes from the list above. The three-only
                    // rule for "fromto_" is checked inside the loop.
                    foreach (ClsContext ele in lstReportingSelfHelpNonCoop.Where(x => (x.PropPubLstDimDom.Count() == 1) && (x.PropPubStrContextID.Contains("ReportingOfNonCooperativeBorrowersMember"))))
                    {
                        // "asof_" contexts qualify with either two or three typed dimensions.
                        // "fromto_" contexts qualify only with three.
                        if (ele.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstsec4Contextid.Add(ele.PropPubStrContextID.Remove(0, 5));
                            cnt6++;
                        }
                        else if (ele.PropPubStrContextID.StartsWith("fromto_") && ele.PropPubLstTypedDimDom.Count() == 3)
                        {
                            // Strips the 7-character "fromto_" prefix. For example, "fromto_ABC"
                            // becomes "ABC".
                            lstsec4Contextid.Add(ele.PropPubStrContextID.Remove(0, 7));
                            cnt6++;
                        }
                    }
                }

                // 8 columns A..H with no serial number. Domains 1001 and 1002 go to indexes 0–1
                // and dimension 95 to index 5. Facts 1062 and 1056 (scaled) go to 2–3, and 85, 86
                // and 87 go to 4, 6 and 7.
                string[,] strSec4 = new string[cnt6, 8];
                rowCnt = 0;
                foreach (string cText in lstsec4Contextid)
                {
                    // Because the join is by suffix, an "asof_" context and a "fromto_" context
                    // with the same suffix each add a row. Each of those rows gathers the facts of
                    // both contexts.
                    var facts = lstContextRef.Where(x => x.PropPubStrContextRef.EndsWith(cText)).ToList();
                    // For a suffix shared by an "asof_" and a "fromto_" context, both rows take
                    // their domains from whichever of the two comes first in lstlstContext.
                    ClsContext con = lstlstContext.Where(x => x.PropPubStrContextID.EndsWith(cText)).First();
                    foreach (ClsDimDom dom in con.PropPubLstTypedDimDom)
                    {
                        switch (dom.PropPubStrDimensionHashCode)
                        {
                            // There is no serial column: PAN goes to A and customer name to B.
                            case constCustomerPermanentAccountNumberAxis:
                                strSec4[rowCnt, 0] = dom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                strSec4[rowCnt, 1] = dom.PropPubStrDomain;
                                break;
                            // The director-name domain goes to F (index 5), between the reason in
                            // E and the director identification number in G.
                            case constNameOfDirectorAxis:
                                strSec4[rowCnt, 5] = dom.PropPubStrDomain;
                                break;
                        }
                    }
                    foreach (ClsContextRef refCall in facts)
                    {
                        switch (refCall.PropPubStrPrimaryElementHashCode)
                        {
                            // Aggregate exposure goes to C and aggregate outstanding to D, both
                            // scaled. These reuse the element codes that Sec-1 uses.
                            case constAggregateExposure:  
                                strSec4[rowCnt, 2] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;

                            case constAggregateAmountOutstanding:
                                strSec4[rowCnt, 3] = ValueAfterDivision(refCall.PropPubStrValue, divider).ToString();
                                break;

                            // The reason text goes to E as reported.
                            case constReasonsForCategorisingAsNonCooperativeBorrower:
                                strSec4[rowCnt, 4] = refCall.PropPubStrValue;
                                break;

                            // Director identification number goes to G and director status to H,
                            // as reported.
                            case constDirectorIdentificationNumber:
                                strSec4[rowCnt, 6] = refCall.PropPubStrValue;
                                break;
                            case constStatusOfDirectorMaster:
                                strSec4[rowCnt, 7] = refCall.PropPubStrValue;
                                break;
                                
                        }
                    }
                    rowCnt++;
                }

                w1 = oWB.Sheets["Sec-4 NonCo-op Borr"] as Worksheet;
                w1.Activate();
                // Non-cooperative rows start at row 7. For example, 4 rows give A7:H10.
                oRange = w1.Range["A7", "H" + (rowCnt + 6)];
                // With zero rows the end cell would be H6, so the range would span rows 6–7. The
                // guard skips the write.
                if (rowCnt > 0)
                    oRange.Value2 = strSec4;

                #region For Render File Save

                // The output name is the instance file name with its extension removed and
                // "_Instance" replaced by "_Render", plus ".xlsx". For example, "R1_Instance.xml"
                // becomes "R1_Render.xlsx".
                string strRenderFilename = (Path.GetFileNameWithoutExtension(strInstancePath).Replace("_Instance", "_Render")) + ".xlsx";
                // Output goes to RepositoryPath + RenderPath + return id. The folder is created on
                // first use.
                if (!Directory.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId))
                {
                    // CreateDirectory also creates any missing parent folders in the path.
                    Directory.CreateDirectory(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId);
                }
                // Positional SaveAs arguments: access mode xlNoChange and AddToMru false. The file
                // format is left to Excel.
                oWB.SaveAs(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId + @"\" + strRenderFilename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);

                // Closing and nulling here makes finally skip the workbook, so it is not closed
                // twice.
                if (oWB != null)
                {
                    // Close(false) closes without saving; the content is already in the render
                    // file written by SaveAs.
                    oWB.Close(false);
                    // Drops this process's reference to the workbook's COM object.
                    Marshal.ReleaseComObject(oWB); // kill
                    oWB = null; // remove pointer
                }

                // Excel is quit before it is released. Once oApp is null, finally skips both
                // ExcelKiller and the second release. ExcelKiller therefore runs only when an
                // exception left oApp set.
                if (oApp != null)
                {
                    // Quit ends the Excel instance started at the top of the method.
                    oApp.Quit();
                    Marshal.ReleaseComObject(oApp); // kill
                    oApp = null; // remove pointer
                }
                // Forces collection so the released COM wrappers are finalised before returning.
                GC.Collect(); // call GC

                strRenderFilePath = strRenderFilename;
                #endregion

                return strRenderFilePath;



            }
            catch (Exception ex)
            {

                // throw ex rethrows the same exception, with its stack trace restarting at this
                // line.
                throw ex;
            }
            finally
            {


                // On failure the workbook is closed without saving, so no partial render file is
                // written by this path. On success both references are already null and nothing
                // here runs except GC.Collect.
                if (oWB != null)
                {
                    // Reached only after a failure between Open and the success-path cleanup.
                    oWB.Close(false);
                    Marshal.ReleaseComObject(oWB);
                    oWB = null;
                }

                if (oApp != null)
                {
                    // ExcelKiller is called only when oApp is still set, which means the
                    // success-path Quit did not run.
                    ExcelKiller(oApp);
                }

                if (oApp != null)
                {
                    // This release runs after ExcelKiller, so oApp is still a live reference when
                    // it is passed there.
                    Marshal.ReleaseComObject(oApp);
                    oApp = null;
                }
                GC.Collect(); // call GC

            }

        }
    }
}
