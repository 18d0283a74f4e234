/*
 * Turns an XBRL instance document into HTML or Excel reports for regulatory returns. The
 * constructor fills PubPropDictionary, which maps element and dimension local names to the numeric
 * codes declared as protected constants. The rendering code then switches on those codes to decide
 * which table and column each fact goes into. NRDCSRRendering reads contexts with FunPubGetSegment
 * and facts with FunPubXBRLRendererProcessar, builds a general table, a deposit table and a
 * signatory table, and writes all three into one HTML file in a per-return folder. CRILCRendering
 * chooses HTML, Excel or both outputs from a RenderingType. The divider field, set once from
 * configuration, holds a scale factor that ValueAfterDivision can apply to numeric strings.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Data;
using System.Collections.Generic;
//XBRL Renderer
using XBRLRenderer;
using System.Configuration;
using System.Data.OleDb;
using System.Text;
using Serilog;
using System.Runtime.InteropServices;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        //$$$$$$$$$$$$$ Private Section $$$$$$$$$$$$$$$$$//

        private readonly Serilog.ILogger logger = Serilog.Log.ForContext<ClsCustomRendering>();
        Dictionary<string, ClsCollection> contextCollection = new Dictionary<string, ClsCollection>();
        private string renderedFileWithPath = string.Empty;

        //Return Info
        protected const ushort constReturnName = 201;
        /// <summary>
        /// The codes in this group run from 201 to 217 and sit apart from the Common and Axis
        /// ranges. Each code must stay distinct from every other constant. NRDCSRRendering's switch
        /// statements use these codes as case labels, so a duplicate would not compile. A shared
        /// code would also make two elements impossible to tell apart.
        /// </summary>
        protected const ushort constReturnCode = 202;
        protected const ushort constNameOfReportingInstitution = 203;
        protected const ushort constBankCode = 204;
        protected const ushort constReportForThePeriodEnded = 205;
        protected const ushort constReportingFrequency = 206;
        protected const ushort constReportStatus = 207;
        protected const ushort constDateOfAudit = 208;
        protected const ushort constReturnVersion = 209;
        protected const ushort constWhetherNilReporting = 210;
        protected const ushort constGeneralRemarks = 211;
        protected const ushort constReportingPeriodStartDate = 212;

        //Nrdc information Sr 130
        protected const ushort constNameOfSignatory = 213;
        protected const ushort constDesignationOfSignatory = 214;
        protected const ushort constAuthorisedSignatoryMobileNumber = 215;
        protected const ushort constAuthorisedSignatoryLandlineNumber = 216;
        protected const ushort constEMailIDOfAuthorisedReportingOfficial = 217;

        //Common
        protected const ushort constValidationStatus = 4;
        /// <summary>
        /// These Common codes are small numbers that do not overlap the 2xx return-info block or
        /// the 1001+ axis block. NRDCSRRendering uses 4, 12, 15 and 16 for general and sign rows,
        /// and 17 to 24 for the deposit columns.
        /// </summary>
        protected const ushort constDateOfReport = 12;
        protected const ushort constPlaceOfSignature = 15;
        protected const ushort constDateOfDocumentAuthorisation = 16;
        protected const ushort constNonResidentDepositCodeScheme = 17;
        protected const ushort constAccountType = 18;
        protected const ushort constOriginalMaturity = 19;
        protected const ushort constRemainingMaturity = 20;
        protected const ushort constCountrySWIFTCode = 21;
        protected const ushort constAccountCurrencySWIFTCode = 22;
        protected const ushort constRecordTypeCode = 23;
        protected const ushort constRecordAmount = 24;
        protected const ushort constTotalCreditSummationDuringTheReportingPeriod = 83;
        protected const ushort constTotalDebitSummationDuringTheReportingPeriod = 84;
        protected const ushort constReasonsForCategorisingAsNonCooperativeBorrower = 85;
        protected const ushort constDirectorIdentificationNumber = 86;
        protected const ushort constStatusOfDirectorMaster = 87;


        //Axis
        protected const ushort constCustomerPermanentAccountNumberAxis = 1001;
        /// <summary>
        /// The Axis group uses the consecutive range 1001 to 1076. Any new constant added here
        /// should take an unused value in ushort range, which is 0 to 65535.
        /// </summary>
        protected const ushort constCustomerNameAxis = 1002;
        protected const ushort constLegalEntityIdentifier = 1003;
        protected const ushort constCorporateIdentityNumber = 1004;
        protected const ushort constGroupBorrowerCode = 1005;
        protected const ushort constGroupAxis = 1006;
        protected const ushort constIndustryCodeAxis = 1007;
        protected const ushort constIndustryNameAxis = 1008;
        protected const ushort constSectorCodeMaster = 1009;
        protected const ushort constBankingArrangementMaster = 1010;
        protected const ushort constLeadBankNameAxis = 1011;
        protected const ushort constInternalRating = 1012;
        protected const ushort constExternalRating = 1013;
        protected const ushort constAssetClassificationRLCMaster = 1014;
        protected const ushort constDateOfNPAClassifiaction = 1015;
        protected const ushort constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured = 1016;
        protected const ushort constBorrowerClassificationMaster = 1017;
        protected const ushort constDateOfClassificationAsWilfulDefault = 1018;
        protected const ushort constWhetherClassifiedAsRFAOrFraud = 1019;
        protected const ushort constDateOfClassificationAsRFAOrFraud = 1020;
        protected const ushort constNPADueToForeignCountryRegulation = 1021;
        protected const ushort constTypeOfSMAMaster = 1022;
        protected const ushort constDateOfSMAClassifiaction = 1023;
        protected const ushort constResolutionPlanStatusMaster = 1024;
        protected const ushort constDateOfFilingWithNCLT = 1025;
        protected const ushort constDateOfAdmissionInNCLT = 1026;
        protected const ushort constLoanBuyoutOrTakeoverStatusMaster = 1027;
        protected const ushort constDateOfBuyoutOrTakeover = 1028;
        protected const ushort constWhetherHavingCCOrODFacility = 1029;
        protected const ushort constAggregateWorkingCapitalLimitSanctionedForFundedExposure = 1030;
        protected const ushort constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure = 1031;
        protected const ushort constAggregateLimitSanctionedForFundedExposure = 1032;
        protected const ushort constAmountOutstandingForFundedExposureForCashAndCreditOverdraft = 1033;
        protected const ushort constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan = 1034;
        protected const ushort constAmountOutstandingForFundedExposureForInlandBills = 1035;
        protected const ushort constAmountOutstandingForFundedExposureForPackingCredit = 1036;
        protected const ushort constAmountOutstandingForFundedExposureForExportBills = 1037;
        protected const ushort constAmountOutstandingForFundedExposureForTermLoan = 1038;
        protected const ushort constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis = 1039;
        protected const ushort constAmountOutstandingForFundedExposureForOtherFundedExposures = 1040;
        protected const ushort constAggregateAmountOutstandingForFundedExposure = 1041;
        protected const ushort constAmountEligibleForNettingFromFundedExposure = 1042;
        protected const ushort constFundedCreditExposure = 1043;
        protected const ushort constAggregateAmountOutstandingForSecuredFundedExposure = 1044;
        protected const ushort constAggregateLimitSanctionedForNonFundedExposure = 1045;
        protected const ushort constAmountOutstandingForNonFundedExposureForLetterOfCredit = 1046;
        protected const ushort constAmountOutstandingForNonFundedExposureForGuarantees = 1047;
        protected const ushort constAmountOutstandingForNonFundedExposureForAcceptances = 1048;
        protected const ushort constAmountOfForeignExchangeContracts = 1049;
        protected const ushort constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives = 1050;
        protected const ushort constAmountOutstandingForFundedExposureForOtherNonFundedExposures = 1051;
        protected const ushort constAggregateAmountOutstandingForNonFundedExposure = 1052;
        protected const ushort constAmountEligibleForNettingFromNonFundedExposure = 1053;
        protected const ushort constNonFundedCreditExposure = 1054;
        protected const ushort constAggregateLimitSanctioned = 1055;
        protected const ushort constAggregateAmountOutstanding = 1056;
        protected const ushort constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard = 1057;
        protected const ushort constAggregateCreditExposure = 1058;
        protected const ushort constAggregateCreditExposurePostCRMAndPostCCF = 1059;
        protected const ushort constAggregateCreditExposureAsPercentageOfCapitalFunds = 1060;
        protected const ushort constAggregateInvestmentExposure = 1061;
        protected const ushort constAggregateExposure = 1062;
        protected const ushort constOfTotalExposureForeignCurrencyExposure = 1063;
        protected const ushort constAggregateExposurePostCRMAndPostCCF = 1064;
        protected const ushort constAggregateExposureAsPercentageOfCapitalFunds = 1065;
        protected const ushort constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure = 1066;
        protected const ushort constAmountOfAggregateProvisionsHeldForNPAs = 1067;
        protected const ushort constDICGCAndOtherClaims = 1068;
        protected const ushort constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding = 1069;
        protected const ushort constBalanceInCurrentAccounts = 1070;
        protected const ushort constAmountWrittenOffOutstandingInTheBooksOfTheBank = 1071;
        protected const ushort constDateWhenPrudentiallyOrTechnicallyWrittenOff = 1072;
        protected const ushort constWriteOffThroughSettlement = 1073;
        protected const ushort constOtherWriteOffs = 1074;
        protected const ushort constAggregateWriteOffs = 1075;
        protected const ushort constUniqueTransactionCodeAxis = 1076;

        //NRDCAxis
        protected const ushort constNameOfDirectorAxis = 95; 
        /// <summary>
        /// These three codes share the NRDCAxis heading with 95 but are numbered separately, so any
        /// new code in this area must avoid both 95 and 110 to 112.
        /// </summary>
        protected const ushort constOnlyCurrentAccount = 110;
        protected const ushort constRegulatoryCapital = 111;
        protected const ushort constCapitalInfusion = 112;

        /// <summary>
        /// This property is the lookup from an XBRL local name, the part after the prefix colon, to
        /// its numeric code. FunPubGetSegment reads it to stamp a code onto each dimension it
        /// parses. Keys use the default comparer, so case matters: "customernameaxis" would not
        /// match "CustomerNameAxis".
        /// </summary>
        protected Dictionary<string, ushort> PubPropDictionary { get; set; }

        //$$$$$$$$$$$$$ Public Section $$$$$$$$$$$$$$$$$$$//

        public ClsCustomRendering()
        {
            // The collection initializer calls Add for each pair, so listing the same name twice
            // throws ArgumentException when the object is constructed. Different names may share a
            // code, which would make their facts render the same way. Every element or dimension
            // the renderers must recognise needs an entry here. Otherwise FunPubGetSegment either
            // logs and drops a typed member or records an explicit member with code 0.
            PubPropDictionary = new Dictionary<string, ushort>
            {
                { "ReturnName",constReturnName},

                {"ReturnCode",constReturnCode},
                {"NameOfReportingInstitution",constNameOfReportingInstitution},
                {"ValidationStatus",constValidationStatus},
                {"BankCode",constBankCode},
                {"ReportStatus",constReportStatus},
                {"ReportingPeriodStartDate",constReportingPeriodStartDate},
                {"ReportForThePeriodEnded",constReportForThePeriodEnded},
                {"ReportingFrequency",constReportingFrequency},
                {"DateOfAudit",constDateOfAudit},
                {"ReturnVersion",constReturnVersion},
                {"DateOfReport",constDateOfReport},
                {"NameOfSignatory",constNameOfSignatory},
                {"DesignationOfSignatory",constDesignationOfSignatory},
                {"PlaceOfSignature",constPlaceOfSignature},
                {"DateOfDocumentAuthorisation",constDateOfDocumentAuthorisation},
                {"NonResidentDepositCodeScheme",constNonResidentDepositCodeScheme},
                {"AccountType",constAccountType},
                {"OriginalMaturity",constOriginalMaturity},
                {"RemainingMaturity",constRemainingMaturity},
                {"CountrySWIFTCode",constCountrySWIFTCode},
                {"AccountCurrencySWIFTCode",constAccountCurrencySWIFTCode},
                {"RecordTypeCode",constRecordTypeCode},
                {"RecordAmount",constRecordAmount},
                {"LegalEntityIdentifier", constLegalEntityIdentifier},
                {"CorporateIdentityNumber", constCorporateIdentityNumber},
                {"SectorCodeMaster",constSectorCodeMaster},
                {"BankingArrangementMaster",constBankingArrangementMaster},
                {"InternalRating",constInternalRating},
                {"ExternalRating",constExternalRating},
                {"AssetClassificationRLCMaster",constAssetClassificationRLCMaster},
                {"DateOfNPAClassifiaction",constDateOfNPAClassifiaction},
                {"DateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured", constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured},
                {"BorrowerClassificationMaster",constBorrowerClassificationMaster},
                {"NPADueToForeignCountryRegulation",constNPADueToForeignCountryRegulation},
                {"TypeOfSMAMaster",constTypeOfSMAMaster},
                {"DateOfSMAClassifiaction",constDateOfSMAClassifiaction},
                {"ResolutionPlanStatusMaster",constResolutionPlanStatusMaster},
                {"DateOfFilingWithNCLT",constDateOfFilingWithNCLT},
                {"DateOfAdmissionInNCLT",constDateOfAdmissionInNCLT},
                {"LoanBuyoutOrTakeoverStatusMaster",constLoanBuyoutOrTakeoverStatusMaster},
                {"DateOfBuyoutOrTakeover",constDateOfBuyoutOrTakeover},
                {"AggregateWorkingCapitalLimitSanctionedForFundedExposure",constAggregateWorkingCapitalLimitSanctionedForFundedExposure},
                {"AggregateLimitSanctionedForFundedExposure",constAggregateLimitSanctionedForFundedExposure},
                {"AmountOutstandingForFundedExposureForCashAndCreditOverdraft",constAmountOutstandingForFundedExposureForCashAndCreditOverdraft},
                {"AmountOutstandingForFundedExposureForWorkingCapitalDemandLoan",constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan},
                {"AmountOutstandingForFundedExposureForInlandBills",constAmountOutstandingForFundedExposureForInlandBills},
                {"AmountOutstandingForFundedExposureForPackingCredit",constAmountOutstandingForFundedExposureForPackingCredit},
                {"AmountOutstandingForFundedExposureForExportBills",constAmountOutstandingForFundedExposureForExportBills},
                {"AmountOutstandingForFundedExposureForTermLoan",constAmountOutstandingForFundedExposureForTermLoan},
                {"AmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis",constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis},
                {"AmountOutstandingForFundedExposureForOtherFundedExposures",constAmountOutstandingForFundedExposureForOtherFundedExposures},
                {"AggregateAmountOutstandingForFundedExposure",constAggregateAmountOutstandingForFundedExposure},
                {"AmountEligibleForNettingFromFundedExposure",constAmountEligibleForNettingFromFundedExposure},
                {"FundedCreditExposure",constFundedCreditExposure},
                {"AggregateAmountOutstandingForSecuredFundedExposure", constAggregateAmountOutstandingForSecuredFundedExposure},
                {"AggregateLimitSanctionedForNonFundedExposure",constAggregateLimitSanctionedForNonFundedExposure},
                {"AmountOutstandingForNonFundedExposureForLetterOfCredit",constAmountOutstandingForNonFundedExposureForLetterOfCredit},
                {"AmountOutstandingForNonFundedExposureForGuarantees",constAmountOutstandingForNonFundedExposureForGuarantees},
                {"AmountOutstandingForNonFundedExposureForAcceptances",constAmountOutstandingForNonFundedExposureForAcceptances},
                {"AmountOfForeignExchangeContracts",constAmountOfForeignExchangeContracts},
                {"AmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives",constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives},
                {"AmountOutstandingForFundedExposureForOtherNonFundedExposures",constAmountOutstandingForFundedExposureForOtherNonFundedExposures},
                {"AggregateAmountOutstandingForNonFundedExposure",constAggregateAmountOutstandingForNonFundedExposure},
                {"AmountEligibleForNettingFromNonFundedExposure",constAmountEligibleForNettingFromNonFundedExposure},
                {"NonFundedCreditExposure",constNonFundedCreditExposure},
                {"AggregateLimitSanctioned",constAggregateLimitSanctioned},
                {"AggregateAmountOutstanding",constAggregateAmountOutstanding},
                {"TotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard",constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard},
                {"AggregateCreditExposure",constAggregateCreditExposure},
                {"AggregateCreditExposureAsPercentageOfCapitalFunds",constAggregateCreditExposureAsPercentageOfCapitalFunds},
                {"AggregateInvestmentExposure",constAggregateInvestmentExposure},
                {"AggregateExposure",constAggregateExposure},
                {"OfTotalExposureForeignCurrencyExposure",constOfTotalExposureForeignCurrencyExposure},
                {"AggregateExposureAsPercentageOfCapitalFunds",constAggregateExposureAsPercentageOfCapitalFunds},
                {"ExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure",constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure},
                {"AmountOfAggregateProvisionsHeldForNPAs",constAmountOfAggregateProvisionsHeldForNPAs},
                {"DICGCAndOtherClaims",constDICGCAndOtherClaims},
                {"AmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding",constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding},
                {"BalanceInCurrentAccounts",constBalanceInCurrentAccounts},
                {"AmountWrittenOffOutstandingInTheBooksOfTheBank",constAmountWrittenOffOutstandingInTheBooksOfTheBank},
                {"DateWhenPrudentiallyOrTechnicallyWrittenOff",constDateWhenPrudentiallyOrTechnicallyWrittenOff},
                
                {"TotalCreditSummationDuringTheReportingPeriod",constTotalCreditSummationDuringTheReportingPeriod},
                {"TotalDebitSummationDuringTheReportingPeriod",constTotalDebitSummationDuringTheReportingPeriod},
                {"ReasonsForCategorisingAsNonCooperativeBorrower", constReasonsForCategorisingAsNonCooperativeBorrower},
                {"DirectorIdentificationNumber",constDirectorIdentificationNumber},
                {"StatusOfDirectorMaster", constStatusOfDirectorMaster},
                {"CustomerPermanentAccountNumberAxis",constCustomerPermanentAccountNumberAxis},
                {"CustomerNameAxis",constCustomerNameAxis},
                {"GroupBorrowerCode",constGroupBorrowerCode},
                {"GroupAxis",constGroupAxis},
                {"IndustryCodeAxis",constIndustryCodeAxis},
                {"IndustryNameAxis",constIndustryNameAxis},
                {"LeadBankNameAxis",constLeadBankNameAxis},
                {"NameOfDirectorAxis",constNameOfDirectorAxis},
                {"WhetherNilReporting",constWhetherNilReporting},
                {"AuthorisedSignatoryMobileNumber",constAuthorisedSignatoryMobileNumber},
                {"EMailIDOfAuthorisedReportingOfficial",constEMailIDOfAuthorisedReportingOfficial},
                {"AuthorisedSignatoryLandlineNumber",constAuthorisedSignatoryLandlineNumber},
                {"DateOfClassificationAsWilfulDefault",constDateOfClassificationAsWilfulDefault},
                {"WhetherClassifiedAsRFAOrFraud",constWhetherClassifiedAsRFAOrFraud},
                {"DateOfClassificationAsRFAOrFraud",constDateOfClassificationAsRFAOrFraud},
                {"WhetherHavingCCOrODFacility",constWhetherHavingCCOrODFacility},
                {"AggregateCreditExposurePostCRMAndPostCCF",constAggregateCreditExposurePostCRMAndPostCCF},
                {"IntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure",constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure},
                {"AggregateExposurePostCRMAndPostCCF",constAggregateExposurePostCRMAndPostCCF},
                {"WriteOffThroughSettlement",constWriteOffThroughSettlement},
                {"OtherWriteOffs",constOtherWriteOffs},
                {"AggregateWriteOffs",constAggregateWriteOffs},
                {"OnlyCurrentAccount",constOnlyCurrentAccount},
                {"RegulatoryCapital", constRegulatoryCapital},
                {"CapitalInfusion",constCapitalInfusion},
                {"GeneralRemarks",constGeneralRemarks},
                {"UniqueTransactionCodeAxis",constUniqueTransactionCodeAxis},

            };
            // The field initializer already sets divider to 1, so this line only restates the
            // default before configuration is read. When the setting is absent or empty, the value
            // stays 1.
            divider = 1;
            // The IsCRILCValueActual app setting is optional, so it is parsed only when it holds
            // text.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
            {
                // Convert.ToBoolean accepts only "True" or "False", in any case and with
                // surrounding spaces. Any other text, such as "yes" or "1", throws FormatException
                // and the constructor fails.
                bool IsCRILCValueActual = Convert.ToBoolean(ConfigurationManager.AppSettings["IsCRILCValueActual"]);
                if (IsCRILCValueActual)
                {
                    // When the setting is true, amounts are treated as actual values and divided
                    // by 100000 when scaled. For example, ValueAfterDivision("2500000", divider)
                    // gives 25. When the setting is false or missing, dividing by 1 leaves values
                    // unchanged.
                    divider = 100000;
                }
            }
        }

        /// <summary>
        /// This field holds the scale factor that the constructor chooses: 1 by default, or 100000
        /// when IsCRILCValueActual is true. It is protected so that other renderers in the class
        /// can pass it to ValueAfterDivision.
        /// </summary>
        protected int divider = 1;
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        /// <summary>
        /// This method builds the HTML report for one instance and returns only the generated file
        /// name, not the full path. It renders facts without dimensions as key/value rows in a
        /// General Info table or a Sign Info table, depending on their code. It renders facts with
        /// dimensions as rows of the nine-column deposit table. The finished file is written under
        /// RepositoryPath + RenderPath + IntReturnId, and any failure propagates to the caller.
        /// </summary>
        public string NRDCSRRendering(int IntReturnId, string StrInstancePath)
        {

           string StrRenderFileName = string.Empty;
            string StrHTML = string.Empty;
            string FooterHTML = string.Empty;
            List<ClsContext> lstContext;
            List<ClsContextRef> lstContextRef;
            StringBuilder sb = new StringBuilder();
            try
            {
                // This inline stylesheet is written first so that it applies to every table that
                // follows: a grey table background, white cells and light cell borders.
                sb.Append("<style type='text/css'>\r\n    table {\r\nbackground-color: #C0C0C0;\r\n}\r\nth {\r\nbackground-color: #fcfcfc;\r\n  padding: 5px 8px;\r\n}\r\ntd {\r\nbackground-color: #ffffff;\r\n  padding: 5px 8px;\r\n}\r\nthead {\r\n \r\n  color: #fff;\r\n}\r\n\r\ntd {\r\n  border-bottom: 1px solid #cecfd5;\r\n  border-right: 1px solid #cecfd5;\r\n}\r\ntd:first-child {\r\n  border-left: 1px solid #cecfd5;\r\n}\r\n</style>\r\n");

                //Generate Report
                lstContext = FunPubGetSegment(StrInstancePath);
                // Every fact reference comes from this list. The two loops below split it by
                // whether the reference has explicit dimension members, and they process it in
                // list order. That order therefore decides the order of rows in all three tables.
                lstContextRef = FunPubXBRLRendererProcessar(StrInstancePath);
                // Start of General Info
                StrHTML = "<Table><tr><th colspan='2'>General Info</th></tr>";
                // Signatory rows are collected in a separate string so they can be appended after
                // the deposit table, even though they arrive in the same loop as the general rows.
                FooterHTML = "<Table><tr><th colspan='2'>Sign Info</th></tr>";

                

    
                    // Only references with no explicit dimension members count as single-valued
                    // return or signatory facts. Dimensional references are left for the deposit
                    // loop further down.
                    foreach (ClsContextRef PropPubContextRef in lstContextRef.Where(x => x.PropPubLstDimDom.Count <= 0))
                    {
                        // Each code selects a target table and a fixed header label. A value can
                        // appear more than once if the list holds several references with the same
                        // code, because each match appends its own row.
                        switch (PropPubContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            #region Row #1
                            //Row #1
                            case constReturnName:
                                StrHTML += "<tr><th>Return Name</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #2
                            //Row #2
                            case constReturnCode:
                                StrHTML += "<tr><th>Return Code</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #3
                            //Row #3
                            case constNameOfReportingInstitution:
                                StrHTML += "<tr><th>Name Of Reporting Institution</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #4
                            //Row #4
                            case constValidationStatus:
                                StrHTML += "<tr><th>Validation Status</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #5
                            //Row #5
                            case constBankCode:
                                StrHTML += "<tr><th>Bank Code</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #6
                            case constReportStatus:
                                StrHTML += "<tr><th>Report Status</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #7
                            case constReportingPeriodStartDate:
                                StrHTML += "<tr><th>Reporting Period Start Date</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #8
                            case constReportForThePeriodEnded:
                                StrHTML += "<tr><th>Report For The Year Ended</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #9
                            case constReportingFrequency:
                                StrHTML += "<tr><th>Reporting Frequency</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #10
                            case constDateOfAudit:
                                StrHTML += "<tr><th>Date Of Audit</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #11
                            case constReturnVersion:
                                StrHTML += "<tr><th>Return Version</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #12
                            //Row #12                           
                            case constDateOfReport:
                                StrHTML += "<tr><th>Date Of Report</th>";
                                StrHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion

                            #region Row #13
                            //Row #13
                            case constNameOfSignatory:
                                // Codes 213 to 216 build the Sign Info table instead of General
                                // Info, so they appear at the bottom of the report.
                                FooterHTML += "<tr><th>Name Of Signatory</th>";
                                FooterHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #14
                            //Row #14
                            case constDesignationOfSignatory:
                                FooterHTML += "<tr><th>Designation Of Signatory</th>";
                                FooterHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #15
                            //Row #15
                            case constPlaceOfSignature:
                                FooterHTML += "<tr><th>Place Of Signature</th>";
                                FooterHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            #region Row #16
                            //Row #16
                            case constDateOfDocumentAuthorisation:

                                FooterHTML += "<tr><th>Date Of Document Authorisation</th>";
                                FooterHTML += "<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>";
                                break;
                            #endregion
                            // These four codes are matched on purpose so they produce nothing.
                            // Contact numbers, e-mail and general remarks are left out of the
                            // HTML. The default case likewise ignores any code this report does
                            // not list.
                            case constAuthorisedSignatoryMobileNumber:
                                break;
                            case constAuthorisedSignatoryLandlineNumber:
                                break;
                            case constEMailIDOfAuthorisedReportingOfficial:
                                break;
                            case constGeneralRemarks:
                                break;
                            default:
                                break;
                        }/* switch Close */
                    }/* Generating Row - Close */
               

                // Both tables are closed only after the loop. A report with no matching facts
                // still gets a table that holds just its caption row.
                StrHTML += "</Table>";
                FooterHTML += "</Table>";
                //End of General Info

                //Start of Deposit Info
                StringBuilder sbDepositHTML = new StringBuilder();
                // The colspan of 9 has to match the nine header cells below. If a deposit column
                // is added or removed, both the colspan and the switch must change together.
                sbDepositHTML.Append("<Table><tr><th colspan='9'>Non Resident  Deposit</th></tr>");

                sbDepositHTML.Append("<tr><th>Sr No</th>");
                sbDepositHTML.Append("<th>NRD Code Scheme</th>");
                sbDepositHTML.Append("<th>Account Type</th>");
                sbDepositHTML.Append("<th>Original Maturity</th>");
                sbDepositHTML.Append("<th>Remaining Maturity</th>");
                sbDepositHTML.Append("<th>Country  Code</th>");
                sbDepositHTML.Append("<th>Currency Code</th>");
                sbDepositHTML.Append("<th>Record Type</th>");
                sbDepositHTML.Append("<th>Record Amount</td></th>");
                // This is the serial number for the Sr No column. It is pre-incremented when a row
                // opens, so the first deposit row shows 1.
                int rowNo = 0;

                // The deposit table is built as a stream of cells, not grouped by context. For
                // each deposit, the references must arrive in order: scheme code first, record
                // amount last, and the other columns in header order between them. If a reference
                // is missing or out of order, its cells shift into the wrong columns.
                foreach (ClsContextRef PropPubContextRef in lstContextRef.Where(x => x.PropPubLstDimDom.Count > 0))
                {

                    switch (PropPubContextRef.PropPubStrPrimaryElementHashCode)
                    {
                        #region Row # Deposit
                        //Row # Deposit

                        case constNonResidentDepositCodeScheme:
                            // A new table row opens only when a scheme code arrives. Any other
                            // column value that comes before the first scheme code is appended
                            // outside a row.
                            sbDepositHTML.Append("<tr><td>" + ++rowNo + "</td>");
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        #endregion
                        case constAccountType:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        case constOriginalMaturity:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        case constRemainingMaturity:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        case constCountrySWIFTCode:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        case constAccountCurrencySWIFTCode:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        case constRecordTypeCode:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td>");
                            break;
                        // The record amount closes the row with </tr>. If a deposit has no amount,
                        // its next scheme code opens a new row while the previous one is still
                        // open.
                        case constRecordAmount:
                            sbDepositHTML.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropPubContextRef.PropPubStrValue) + "</td></tr>");
                            break;
                        default:
                            break;
                    }/* switch Close */
                }/* Generating Row - Close */

                // Every value in this table went through HtmlEncode, so a value that contains < or
                // & cannot break the surrounding markup.
                sbDepositHTML.Append("</table>");

                //End of Deposit Info

                sb.Append(StrHTML + "<br><br>");
                // Sections are written in a fixed order: general info, then deposits, then
                // signatory info, separated by blank lines.
                sb.Append(sbDepositHTML + "<br><br>");
                sb.Append(FooterHTML); 


                // The extension is dropped and "_Instance" becomes "_Render", so "R42_Instance.xml"
                // gives "R42_Render.html". A name without "_Instance" only gets ".html" appended.
                string StrReportName = Path.GetFileNameWithoutExtension(StrInstancePath);
                // Replace swaps every occurrence of "_Instance", not only the last one, so
                // "A_Instance_Instance.xml" becomes "A_Render_Render.html".
                StrReportName = StrReportName.Replace("_Instance", "_Render") + ".html";


                // The folder path is joined by plain string concatenation. RepositoryPath and
                // RenderPath must therefore end with a separator, or the segments run together.
                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString()))
                {
                    Directory.CreateDirectory(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString());
                }

                // File.Create overwrites an existing report with the same name. The file name is
                // joined with a backslash, which is the Windows separator.
                FileStream sw = File.Create(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString()
                    + "\\" + StrReportName);
                // Disposing the StreamWriter also closes the FileStream it wraps, so this using
                // block releases the file handle. The writer's default encoding is UTF-8 without a
                // byte-order mark.
                using (StreamWriter writer = new StreamWriter(sw))
                {
                    // WriteLine adds a trailing line break after the closing markup.
                    writer.WriteLine(sb.ToString());
                }



                // Callers receive only the file name, for example "R42_Render.html". To find the
                // file they must rebuild the folder from the same settings and return id.
                StrRenderFileName = StrReportName;

            }
            catch
            {
                // This bare throw rethrows the exception unchanged with its original stack trace,
                // so configuration, I/O and parsing errors all reach the caller. No partial file
                // name is returned.
                throw;
            }

            return StrRenderFileName;
        }

        /// <summary>
        /// This overload always produces the HTML output and returns its result directly. To get
        /// Excel output, use the overload that takes a RenderingType.
        /// </summary>
        public string CRILCRendering(int intReturnId, string strInstancePath)
        {
            return CRILCHtmlRenderingNew(intReturnId, strInstancePath);
        }

        /// <summary>
        /// This overload returns one entry per output produced, in the order produced. If one
        /// renderer throws, the exception propagates and no list is returned, even if an earlier
        /// output was already written.
        /// </summary>
        public List<string> CRILCRendering(int intReturnId, string strInstancePath, RenderingType renderingType)
        {
            var outputFiles = new List<string>();
            if (renderingType == RenderingType.ExcelRendering)
            {
                outputFiles.Add(CRILCExcelRendering(intReturnId, strInstancePath));
            }
            else if (renderingType == RenderingType.HtmlRendering)
            {
                outputFiles.Add(CRILCHtmlRenderingNew(intReturnId, strInstancePath));
            }
            else if (renderingType == RenderingType.Both)
            {
                // In Both mode the Excel output is produced first, so the list holds the Excel
                // result at index 0 and the HTML result at index 1.
                outputFiles.Add(CRILCExcelRendering(intReturnId, strInstancePath));
                outputFiles.Add(CRILCHtmlRenderingNew(intReturnId, strInstancePath));
            }

            // A RenderingType value that matches none of the three branches produces nothing and
            // returns an empty list.
            return outputFiles;
        }


        public double ValueAfterDivision(string PropPubStrValue, int divider)
        {
            return Convert.ToDouble(PropPubStrValue) / divider;
        }
        /// <summary>
        /// This method builds one ClsContext for each context element in the instance. Each one
        /// records the context id and the dimension members from its segment. Typed members go to
        /// PropPubLstTypedDimDom and explicit members go to PropPubLstDimDom, and each member is
        /// tagged with the code from PubPropDictionary.
        /// </summary>
        public List<ClsContext> FunPubGetSegment(string StrInstancePath)
        {

            XDocument xDoc = null;

            try
            {
                // Only FileNotFoundException is caught and logged here. Any other load failure,
                // such as malformed XML or a missing directory, propagates to the caller.
                xDoc = XDocument.Load(StrInstancePath);
            }
            catch (FileNotFoundException ex)
            {
                logger.Error(ex, "Error in FunPubGetSegment().");
            }

            // This query reads only children of the root element. It matches them by local name,
            // whatever their namespace prefix, and skips any context element without an id
            // attribute.
            IEnumerable<XElement> contextTags = from p in xDoc.Elements().Elements()
                                                where (p.Attribute("id") != null && p.Name.LocalName == "context")
                                                select p;

            // Contexts keep document order, because the list is filled in the order the query
            // yields them.
            List<ClsContext> lstClsContext = new List<ClsContext>();
            foreach (XElement c in contextTags)
            {
                ClsContext ClsContext = new ClsContext();
                ClsContext.PropPubStrContextID = c.Attribute("id").Value;
                // The loop goes two levels down from the context, into the children of the
                // context's child elements such as entity. That is where a segment element is
                // found.
                foreach (XElement node in c.Elements().Elements())
                {
                    if (node.Name.LocalName == "segment")
                    {
                        foreach (XElement SegmentTag in node.Elements())
                        {
                            // Any segment child that is not named typedMember is handled as an
                            // explicit member by the else branch.
                            if (SegmentTag.Name.LocalName == "typedMember")
                            {
                                try
                                {
                                    // The indexer throws KeyNotFoundException for a dimension name
                                    // missing from PubPropDictionary. The catch below then logs
                                    // it, and the typed member is left out of the context.
                                    ClsContext.PropPubLstTypedDimDom.Add(
                                            new ClsDimDom
                                            {
                                                PropPubStrDimension = SegmentTag.Attribute("dimension").Value.Split(':')[1],
                                                PropPubStrDimensionHashCode = PubPropDictionary[SegmentTag.Attribute("dimension").Value.Split(':')[1]],
                                                PropPubStrDomain = SegmentTag.Value,
                                                PropPubStrDomainMember = (SegmentTag.HasElements) ? SegmentTag.Elements().First().Name.LocalName : null,

                                            });
                                }
                                catch (Exception ex)
                                {
                                    // The log records the dimension's local name so that missing
                                    // dictionary entries can be traced.
                                    logger.Error(ex, "ClsCustomRendrening: Element name = {name}", SegmentTag.Attribute("dimension").Value.Split(':')[1]);
                                }
                            }
                            else
                            {
                                // TryGetValue sets this to 0 when the lookup fails, so an unknown
                                // explicit dimension is still recorded with code 0 and does not
                                // stop parsing.
                                ushort dimHashCode = 0;
                                // A dimension value such as "prefix:CustomerNameAxis" splits into
                                // "CustomerNameAxis", which maps to 1002. A value without a colon
                                // makes Split(':')[1] throw IndexOutOfRangeException. Nothing in
                                // this branch catches it, so it ends the whole call.
                                if (!PubPropDictionary.TryGetValue(SegmentTag.Attribute("dimension").Value.Split(':')[1], out dimHashCode))
                                {
                                    logger.Error("ClsCustomRendrening: Element not found in dictionary, element name = {name}", SegmentTag.Attribute("dimension").Value.Split(':')[1]);
                                }

                                // Explicit members are added even when their code is 0. Code that
                                // switches on the dimension code will then fall through to its
                                // default case.
                                ClsContext.PropPubLstDimDom.Add(
                                        new ClsDimDom
                                        {
                                            PropPubStrDimension = SegmentTag.Attribute("dimension").Value.Split(':')[1],
                                            PropPubStrDimensionHashCode = dimHashCode,
                                            PropPubStrDomain = SegmentTag.Value.Split(':')[1],
                                            PropPubStrDomainMember = (SegmentTag.HasElements) ? SegmentTag.Elements().First().Name.LocalName : null,

                                        });
                            }
                        }

                    }
                }
                // Every context with an id is added, including ones with no segment, so the result
                // may hold contexts whose dimension lists are empty.
                lstClsContext.Add(ClsContext);

            }

            return lstClsContext;

        }

    }
}
