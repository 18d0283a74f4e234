/*
 * Turns an instance document of context elements, and facts that point to them through contextRef,
 * into one HTML report file. CRILCHtmlRenderingNew sets the output path and then calls two steps
 * in order. FunPubGetContext streams the instance into contextCollection, and
 * ParallelHtmlRendering filters those contexts into tables and appends them after a style block.
 * Cells and rows are placed by the numeric codes PubPropDictionary gives to element and dimension
 * names. The steps share the renderedFileWithPath and contextCollection fields, so they must run
 * in this order.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace WelmeTro
{
   public partial class ClsCustomRendering
   {
      /// <summary>
      /// Appends the text to the file, creating the file if it is absent. ASCII encoding writes any
      /// character outside ASCII as '?'. Errors from opening or writing are rethrown to the caller.
      /// </summary>
      private void SaveLargeRenderData(string strForWrite, string FilePath)
      {
         try
         {
            byte[] intextBytes = System.Text.Encoding.ASCII.GetBytes(strForWrite);
            MemoryStream stream = new MemoryStream(intextBytes);
            FileStream file = new FileStream(FilePath, FileMode.Append, FileAccess.Write);
            stream.WriteTo(file);
            file.Close();
            stream.Close();
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }
      /// <summary>
      /// Renders the instance at strInstancePath into
      /// RepositoryPath/RenderPath/&lt;intReturnId&gt;/ and returns only the file name, not the
      /// full path. Any failure is logged here rather than thrown, and renderedFileWithPath is left
      /// empty. An empty renderedFileWithPath therefore marks a failed render, even when a name is
      /// returned.
      /// </summary>
      public string CRILCHtmlRenderingNew(int intReturnId, string strInstancePath)
      {
         string instanceFileName = string.Empty;

         string renderDirPath = string.Empty;
         try
         {
            string instanceFileNameWithExtention = new FileInfo(strInstancePath).Name;
            string instanceFileExtention = new FileInfo(strInstancePath).Extension;
            // Worked example: "R1_Instance.xml" loses ".xml" and becomes "R1_Render.html". Replace
            // removes every occurrence of the extension text in the name, not only the trailing
            // one.
            instanceFileName = instanceFileNameWithExtention.Replace(instanceFileExtention, "").Replace("_Instance", "_Render") + ".html";
            // Each return id gets its own folder, built from two appSettings keys. A missing key
            // makes Path.Combine fail, which lands in the catch below.
            renderDirPath = Path.Combine(ConfigurationManager.AppSettings["RepositoryPath"], ConfigurationManager.AppSettings["RenderPath"], intReturnId.ToString());
            if (!Directory.Exists(renderDirPath))
            {
               Directory.CreateDirectory(renderDirPath);
            }
            // Shared field: ParallelHtmlRendering appends to this path, so it must be set before
            // that call.
            renderedFileWithPath = Path.Combine(renderDirPath, instanceFileName);
            string divCrilcCustomReport = "<style type='text/css'>\r\n" +
            "        table {\r\n" +
            "    border:1px;\r\n" +
            "    }\r\n" +
            "    th {\r\n" +
            "    background-color:  #C0C0C0;\r\n" +
            "      padding: 5px 8px;\r\n" +
            "    }\r\n" +
            "    td {\r\n" +
            "    background-color: #ffffff;\r\n" +
            "      padding: 5px 8px;\r\n" +
            "    }\r\n" +
            "    thead {\r\n" +
            " \r\n" +
            "      color: #fff;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    td {\r\n" +
            "      border-bottom: 1px solid #cecfd5;\r\n" +
            "      border-right: 1px solid #cecfd5;\r\n" +
            "    }\r\n" +
            "    td:first-child {\r\n" +
            "      border-left: 1px solid #cecfd5;\r\n" +
            "    }\r\n" +
            "    </style>\r\n" +
            "    ";
            // Parsing runs before the file is written. An instance that fails to parse therefore
            // leaves no new or overwritten HTML file, although the folder may already exist.
            FunPubGetContext(strInstancePath);

            // WriteAllText replaces any earlier render with the same name. Everything written
            // after the style block is appended.
            File.WriteAllText(renderedFileWithPath, divCrilcCustomReport);
            ParallelHtmlRendering();
         }
         catch (Exception ex)
         {
            logger.Error(ex, "Error while generating html rendering");

            // Clearing the path here is how a failure shows outside this method, since the
            // exception is not rethrown.
            renderedFileWithPath = string.Empty;
         }
         return instanceFileName;
      }
      /// <summary>
      /// Fills contextCollection in one forward pass over the XML. A fact is resolved against
      /// contextCollection at the moment it is read. Its context element must therefore come
      /// earlier in the document, or the fact is logged and dropped.
      /// </summary>
      private void FunPubGetContext(string filePath)
      {
         string contextId;
         var xmlFile = XmlReader.Create(filePath);
         // ReadOuterXml leaves the reader on the next node already, so no Read follows it.
         bool positioned = false;
         // Clearing first keeps contexts from an earlier instance out of this render.
         contextCollection.Clear();

         try
         {
            while (positioned || xmlFile.Read())
            {
               positioned = false;
               if (xmlFile.IsStartElement())
               {
                  // A context element is read whole into an XElement. A context without an "id"
                  // attribute fails on .Value below.
                  if (xmlFile.LocalName.Equals("context"))
                  {
                     var ins = XElement.Parse(xmlFile.ReadOuterXml());
                     positioned = true;
                     ClsContext ctx;
                     ClsCollection collection = new ClsCollection();
                     collection.Context = new ClsContext();
                     ctx = collection.Context;
                     contextId = ctx.PropPubStrContextID = ins.Attribute("id").Value;
                     // Grandchildren are searched so that the segment inside the entity element is
                     // found.
                     foreach (XElement e in ins.Elements().Elements())
                     {
                        if (e.Name.LocalName == "segment")
                        {
                           foreach (XElement ele in e.Elements())
                           {
                              if (ele.Name.LocalName == "typedMember")
                              {
                                 // Typed member: the dimension attribute is "prefix:name", and
                                 // Split(':')[1] keeps the name, so "ns:Dim" gives "Dim". The
                                 // domain keeps the element's full text. Unlike the explicit
                                 // branch below, there is no warning-and-zero fallback for an
                                 // unknown dimension name.
                                 ctx.PropPubLstTypedDimDom.Add(new ClsDimDom
                                 {
                                    PropPubStrDimension = ele.Attribute("dimension").Value.Split(':')[1],
                                    PropPubStrDimensionHashCode = PubPropDictionary[ele.Attribute("dimension").Value.Split(':')[1]],
                                    PropPubStrDomain = ele.Value,
                                    PropPubStrDomainMember = ele.HasElements ? ele.Elements().First().Name.LocalName : null,
                                 });

                              }
                              else
                              {
                                 // Explicit member: an unknown dimension name is only logged and
                                 // keeps hash 0. The domain is the member text after its prefix,
                                 // so "ns:TierIMember" gives "TierIMember". Both the dimension and
                                 // the member text need a ':', or index [1] fails.
                                 ushort hash = 0;
                                 if (!PubPropDictionary.TryGetValue(ele.Attribute("dimension").Value.Split(':')[1], out hash))
                                 {
                                    logger.Warning("Not present in Dictionary:{value}", ele.Attribute("dimension").Value.Split(':')[1]);
                                 } 
                                 ctx.PropPubLstDimDom.Add(new ClsDimDom
                                 {
                                    PropPubStrDimension = ele.Attribute("dimension").Value.Split(':')[1],
                                    PropPubStrDimensionHashCode = hash,
                                    PropPubStrDomain = ele.Value.Split(':')[1],
                                    PropPubStrDomainMember = ele.HasElements ? ele.Elements().First().Name.LocalName : null,
                                 });
                              }
                           }
                        }
                     }
                     // The context is keyed by its id, which is the same string that facts carry
                     // in contextRef.
                     contextCollection.Add(contextId, collection);
                  }
                  else if (!string.IsNullOrEmpty(contextId = xmlFile.GetAttribute("contextRef")))
                  {
                     // A fact is any other start element with a non-empty contextRef. ReadOuterXml
                     // consumes the whole element, so nested elements are not visited on their
                     // own.
                     var ins = XElement.Parse(xmlFile.ReadOuterXml());
                     positioned = true;
                     if (!contextCollection.TryGetValue(ins.Attribute("contextRef").Value, out ClsCollection collection))
                     {
                        logger.Warning("Unable to find key in Dictionary, key = '{keyname}'", ins.Attribute("contextRef").Value);
                     }
                     else
                     {
                        List<ClsDimDom> dimDomList = new List<ClsDimDom>();
                        ClsContextRef clsContextRef = new ClsContextRef();
                        // The contextRef text itself is split on '_' to get dates and dimension
                        // tokens, separately from the context's segment. Example: "fromto_A_B_X_Y"
                        // gives to-date A, from-date B, and domain tokens X and Y. "asof_A_X"
                        // gives to-date A and token X. Any token containing "OOOOOOOO" is skipped.
                        // Other prefixes produce no dates and no tokens.
                        string[] contextRefValue = ins.Attribute("contextRef").Value.Split('_');
                        if (contextRefValue[0] == "asof")
                        {
                           clsContextRef.PropPubStrToDate = contextRefValue[1];
                           for (int i = 2; i < contextRefValue.Length; i++)
                           {
                              if (!contextRefValue[i].Contains("OOOOOOOO"))
                                 dimDomList.Add(new ClsDimDom { PropPubStrDimension = "", PropPubStrDimensionHashCode = 0, PropPubStrDomain = contextRefValue[i], PropPubStrDomainMember = "" });
                           }
                        }
                        else
                        if (contextRefValue[0] == "fromto")
                        {
                           clsContextRef.PropPubStrToDate = contextRefValue[1];
                           clsContextRef.PropPubStrFromDate = contextRefValue[2];
                           for (int i = 3; i < contextRefValue.Length; i++)
                           {
                              if (!ins.Attribute("contextRef").Value.Split('_')[i].Contains("OOOOOOOO"))
                                 dimDomList.Add(new ClsDimDom { PropPubStrDimension = "", PropPubStrDimensionHashCode = 0, PropPubStrDomain = ins.Attribute("contextRef").Value.Split('_')[i], PropPubStrDomainMember = "" });
                           }
                        }
                        // A missing unitRef or decimals attribute is stored as an empty string,
                        // not null.
                        clsContextRef.PropPubUnit = ins.Attribute("unitRef") != null ? ins.Attribute("unitRef").Value : "";
                        clsContextRef.PropPubDecimals = ins.Attribute("decimals") != null ? ins.Attribute("decimals").Value : "";
                        clsContextRef.PropPubStrPrimaryElement = ins.Name.LocalName;
                        ushort hash = 0;
                        // A fact whose element name has no code is dropped after the warning. Only
                        // facts with a known code reach the context's ContextRefList.
                        if (!PubPropDictionary.TryGetValue(ins.Name.LocalName, out hash))
                        {
                           logger.Warning("Not present in Dictionary: {name}", ins.Name.LocalName);
                        }
                        else
                        {
                           clsContextRef.PropPubStrPrimaryElementHashCode = hash;
                           clsContextRef.PropPubStrContextRef = ins.Attribute("contextRef").Value;
                           clsContextRef.PropPubStrValue = ins.Value;
                           clsContextRef.PropPubStrFootNoteId = ins.Attribute("id") != null ? ins.Attribute("id").Value : null;
                           clsContextRef.PropPubLstDimDom = dimDomList;

                           // Facts are kept in document order. The table renderers rely on that
                           // order when a cell is filled more than once.
                           collection.ContextRefList.Add(clsContextRef);
                        }
                     }
                  }
               }
            }
         }
         finally
         {
            // The reader is disposed even when parsing throws, so the instance file is not left
            // open.
            if (xmlFile != null)
               ((IDisposable)xmlFile).Dispose();
         }
      }
      /// <summary>
      /// Splits contextCollection into the report's tables and appends them to
      /// renderedFileWithPath. Sections 1 to 4 are built on worker tasks, while the general-info,
      /// signatory and capital HTML is built on the calling thread.
      /// </summary>
      private void ParallelHtmlRendering()
      {
         string strGeneralHtml, strSignHtml, strBankCapital;
         List<Task<StringBuilder>> tasks = new List<Task<StringBuilder>>();

         // Section lists are chosen by the number of explicit dimensions and a substring of the
         // context id: Section 1 needs exactly two, and Sections 2 to 4 need exactly one. ToList
         // materializes each list before its task starts, but the ClsCollection objects are still
         // shared with contextCollection.
         var sec1Collection = contextCollection.Where(e => 2 == e.Value.Context.PropPubLstDimDom.Count && e.Key.Contains("_LargeBorrowalAccountsMember")).ToList();
         Task<StringBuilder> task1 = Task.Run(() => CRILCHtmlRenderingSection1(sec1Collection));
         tasks.Add(task1);

         var sec2Collection = contextCollection.Where(e => 1 == e.Value.Context.PropPubLstDimDom.Count && e.Key.Contains("_ReportingOfTechnicallyOr")).ToList();
         Task<StringBuilder> task2 = Task.Run(() => CRILCHtmlRenderingSection2(sec2Collection));
         tasks.Add(task2);
         var sec3Collection = contextCollection.Where(e => 1 == e.Value.Context.PropPubLstDimDom.Count && e.Key.Contains("_ReportingOfBalanceInCurrentAccountMember")).ToList();

         Task<StringBuilder> task3 = Task.Run(() => CRILCHtmlRenderingSection3(sec3Collection));

         tasks.Add(task3);
         var sec4Collection = contextCollection.Where(e => 1 == e.Value.Context.PropPubLstDimDom.Count && e.Key.Contains("ReportingOfNonCooperativeBorrowersMember")).ToList();

         Task<StringBuilder> task4 = Task.Run(() => CRILCHtmlRenderingSection4(sec4Collection));
         tasks.Add(task4);
         // General information and signatory facts come only from contexts with no explicit and no
         // typed dimensions.
         var relevantCollection = contextCollection.Select(ele => ele.Value).Where(e => e.Context.PropPubLstDimDom.Count == 0 && e.Context.PropPubLstTypedDimDom.Count == 0).ToList();
         CRILCHtmlRenderingGeneralInfo(relevantCollection, out strGeneralHtml, out strSignHtml);

         // Capital contexts have no typed dimension, exactly one explicit dimension, and an id
         // containing TierIMember or TierIIMember.
         var desiredList = contextCollection.Select(e => e.Value).Where(ee => ee.Context.PropPubLstTypedDimDom.Count == 0 && 1 == ee.Context.PropPubLstDimDom.Count && (ee.Context.PropPubStrContextID.Contains("TierIMember") || ee.Context.PropPubStrContextID.Contains("TierIIMember"))).ToList();

         strBankCapital = CRILCHtmlRenderingBankCapitalFunds(desiredList);

         // If a section task throws, Wait raises an AggregateException. CRILCHtmlRenderingNew then
         // logs it, and the file keeps only the style block.
         Task.WhenAll(tasks).Wait();

         Task.Delay(50).Wait();
         // The file is opened in append mode, after the style block. Tables are written in this
         // fixed order no matter which task finished first.
         using (StreamWriter sw = new StreamWriter(renderedFileWithPath, true))
         {
            sw.WriteLine(strGeneralHtml);
            sw.WriteLine(strBankCapital);
            sw.WriteLine(task1.Result.ToString());
            sw.WriteLine(task2.Result.ToString());
            sw.WriteLine(task3.Result.ToString());
            sw.WriteLine(task4.Result.ToString());
            sw.WriteLine(strSignHtml);
         }
      }
      //Html Rendering of General information and Authorized signatories
      private void CRILCHtmlRenderingGeneralInfo(List<ClsCollection> relevantCollection, out string sGeneralInfo, out string sSignInfo)
      {
         // One row template per code from 201 to 217, at index code - 201. For example, code 205
         // fills index 4, "Report for the period ended".
         string[] AllKeys = {
            "<tr><th>Return Name</th><td></td></tr>",//201
          "<tr><th>Return Code</th><td></td></tr>",//202
          "<tr><th>Name of the Reporting Institution</th><td></td></tr>",//203
          "<tr><th>Bank Code</th><td></td></tr>",//204
          "<tr><th>Report for the period ended</th><td></td></tr>",//205
          "<tr><th>Reporting Frequency</th><td></td></tr>",//206
          "<tr><th>Report Status</th><td></td></tr>",//207
          "<tr><th>Date of Audit</th><td></td></tr>",//208
          "<tr><th>Return Version</th><td></td></tr>",//209
          "<tr><th>Nil Reporting</th><td></td></tr>",//210
          "<tr><th>General Remarks</th><td></td></tr>",//211
          "<tr><th>Start Date</th><td></td></tr>",//212
          "<tr><th>Name</th><td></td></tr>",//213
          "<tr><th>Designation</th><td></td></tr>",//214
          "<tr><th>Mobile No.</th><td></td></tr>",//215
          "<tr><th>Landline No.</th><td></td></tr>",//216
          "<tr><th>E-mail Id</th><td></td></tr>"//217
         };
         foreach (var clsCollection in relevantCollection)
         {
            foreach (var contextRef in clsCollection.ContextRefList)
            {
               // Codes outside 201 to 217 are ignored. The value replaces the empty "<td></td>",
               // so if two facts share a code, the first one read fills the cell and later ones
               // find nothing to replace.
               if (contextRef.PropPubStrPrimaryElementHashCode > 200 && contextRef.PropPubStrPrimaryElementHashCode < 218)
               {
                  //containing sign info or general info 
                  AllKeys[contextRef.PropPubStrPrimaryElementHashCode - 201] = AllKeys[contextRef.PropPubStrPrimaryElementHashCode - 201].Replace("<td></td>", "<td>" + WebUtility.HtmlEncode(contextRef.PropPubStrValue) + "</td>");
               }
            }
         }
         // The first 12 rows form the General Information table, and the last 5 rows, from index
         // 12, form the signatory table.
         sGeneralInfo = "<Table><tr><th colspan='2'>General Information</th></tr>" + string.Join("", AllKeys, 0, 12) + "</Table></br></br>";
         sSignInfo = "<Table><tr><th colspan='2'>Authorised Signatory</th></tr>" + string.Join("", AllKeys, 12, 5) + "</Table></br></br>";
      }
      private string CRILCHtmlRenderingBankCapitalFunds(List<ClsCollection> desiredList)
      {
         String strBankCapital = "<Table><tr><th colspan='2'>Capital Funds of the Bank</th></tr>";

         foreach (var clsCollection in desiredList)
         {
            foreach (var contextRef in clsCollection.ContextRefList)
            {
               // The tier is read from the fact's own token list, parsed from its contextRef text,
               // not from the context's segment. An empty token list makes [0] throw. Any domain
               // other than exactly "TierIMember" is treated as Tier II.
               if (contextRef.PropPubLstDimDom[0].PropPubStrDomain.Equals("TierIMember"))
               {
                  // The two name checks are independent, so an element name containing both
                  // substrings adds two rows.
                  if (contextRef.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                  {
                     strBankCapital += "<tr><th>Tier-I Capital Infusion during the period (April to date)</th>";
                     // Amounts are scaled by ValueAfterDivision with the shared divider, the same
                     // as the Section 1 amount columns.
                     strBankCapital = strBankCapital + "<td>" + WebUtility.HtmlEncode(ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString()) + "</td></tr>";
                  }
                  if (contextRef.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                  {
                     strBankCapital += "<tr><th>Regulatory Tier-I Capital of previous March</th>";
                     strBankCapital = strBankCapital + "<td>" + WebUtility.HtmlEncode(ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString()) + "</td></tr>";
                  }
               }
               else
               {
                  if (contextRef.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                  {
                     strBankCapital += "<tr><th>Tier-II Capital Infusion during the period (April to date)</th>";
                     strBankCapital = strBankCapital + "<td>" + WebUtility.HtmlEncode(ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString()) + "</td></tr>";
                  }
                  if (contextRef.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                  {
                     strBankCapital += "<tr><th>Regulatory Tier-II Capital of previous March</th>";
                     strBankCapital = strBankCapital + "<td>" + WebUtility.HtmlEncode(ValueAfterDivision(contextRef.PropPubStrValue, divider).ToString()) + "</td></tr>";
                  }
               }
            }
         }
         // The note row and closing tags are added even when no capital fact matched, so the table
         // always appears.
         strBankCapital += "<tr><td colspan='2'>Note: The regulatory capital as per extant guidelines on capital adequacy</td></tr> ";
         strBankCapital += "</Table></br></br>";
         return strBankCapital;
      }
      /// <summary>
      /// Builds the Section 1 table. The table has one row per "asof_" borrower context with more
      /// than five typed members, plus "Total" rows for "asof_" contexts with no typed members.
      /// </summary>
      private StringBuilder CRILCHtmlRenderingSection1(List<KeyValuePair<string, ClsCollection>> sec1Collection)
      {
         StringBuilder stringBuilder = new StringBuilder();
         stringBuilder.Append("<Table><tr><th colspan='76'><div style='float:left;display:inline-block;'>Section 1 - Exposure to Large Borrowers (Global Operations, i.e., Domestic Operations and/or Overseas Operations of Indian Banks, if any)</div><div style='float:right;display:inline-block;'>(Amount in Rs. Lakh)</div></th></tr>");
         stringBuilder.Append("<tr><th rowspan='2'>Sr No</th>");
         stringBuilder.Append("<th rowspan='2'>PAN Number*</th>");
         stringBuilder.Append("<th rowspan='2'>Customer Name*</th>");
         stringBuilder.Append("<th rowspan='2'>LEI</th>");
         stringBuilder.Append("<th rowspan='2'>CIN</th>");
         stringBuilder.Append("<th rowspan='2'>Group Code*</th><th rowspan='2'>Group Name*</th>");
         stringBuilder.Append("<th rowspan='2'>Industry Code*</th><th rowspan='2'>Industry Name*</th>");
         stringBuilder.Append("<th rowspan='2'>Sector Code</th>");
         stringBuilder.Append("<th rowspan='2'>Banking Arrangement*</th>");
         stringBuilder.Append("<th rowspan='2'>Lead Bank Name*</th>");
         stringBuilder.Append("<th rowspan='2'>Internal Rating</th>");
         stringBuilder.Append("<th rowspan='2'>External Rating</th>");
         stringBuilder.Append("<th rowspan='2'>Assets Classification*</th>");
         stringBuilder.Append("<th rowspan='2'>Date of NPA Classification</th>");
         stringBuilder.Append("<th rowspan='2'>Date from which Restructuring Scheme became effective, if any of the facility is restructured</th>");
         stringBuilder.Append("<th rowspan='2'>Borrower Classified as Wilful Default*</th>");
         stringBuilder.Append("<th rowspan='2'>Date of Classification as Wilful Default </th>");
         stringBuilder.Append("<th rowspan='2'>Whether classified as Fraud</th>");
         stringBuilder.Append("<th rowspan='2'>Date of classification as Fraud</th>");
         stringBuilder.Append("<th rowspan='2'>NPA due to foreign country regulation (Yes/No)</th>");
         stringBuilder.Append("<th rowspan='2'>Special Mention Accounts(SMA)*</th>");
         stringBuilder.Append("<th rowspan='2'>Date of SMA Classification</th>");
         stringBuilder.Append("<th rowspan='2'>Resolution Plan Status*</th>");
         stringBuilder.Append("<th rowspan='2'>Date of filing with NCLT</th>");
         stringBuilder.Append("<th rowspan='2'>Date of addmission in NCLT</th>");
         stringBuilder.Append("<th rowspan='2'>Loan Buyout/Takeover Status</th>");
         stringBuilder.Append("<th rowspan='2'>Date of Buyout/Takeover</th>");
         stringBuilder.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
         stringBuilder.Append("<th rowspan='2'>Aggregate Fund based Working Capital Limit</th>");
         stringBuilder.Append("<th rowspan='2'>of which, intra-day credit limit</th>");
         stringBuilder.Append("<th rowspan='2'>Limit Sanctioned - Funded</th>");
         stringBuilder.Append("<th colspan='9'>Amount Outstanding - Funded</th>");
         stringBuilder.Append("<th rowspan='2'>Amount Eligible for netting from Funded Exposure</th>");
         stringBuilder.Append("<th rowspan='2'>Funded Credit Exposure</th>");
         stringBuilder.Append("<th rowspan='2'>Secured Funded Amount</th>");
         stringBuilder.Append("<th rowspan='2'>Limit Sanctioned - Non Funded</th>");

         stringBuilder.Append("<th colspan='7'>Amount Outstanding - Non Funded</th>");
         stringBuilder.Append("<th rowspan='2'>Amount Eligible for netting from Non Funded Exposure</th>");
         stringBuilder.Append("<th rowspan='2'>Non Funded Credit Exposure</th>");
         stringBuilder.Append("<th rowspan='2'>Total Limit Sanctioned to the Borrower</th>");
         stringBuilder.Append("<th rowspan='2'>Total Amount Outstanding (Funded + Non Funded)</th>");
         stringBuilder.Append("<th rowspan='2'>Of Which Additional Finance Which are Classified as Standard</th>");
         stringBuilder.Append("<th rowspan='2'>Total Credit Exposure (TCE)</th>");
         stringBuilder.Append("<th rowspan='2'>Total Credit Exposures (Post CRM and post CCF)</th>");
         stringBuilder.Append("<th rowspan='2'>TCE as % of Capital Funds</th>");
         stringBuilder.Append("<th rowspan='2'>Total Investment Exposure</th>");
         stringBuilder.Append("<th rowspan='2'>Total Exposure (TE)</th>");
         stringBuilder.Append("<th rowspan='2'>of TE, Foreign currency Exposure (in INR)</th>");
         stringBuilder.Append("<th rowspan='2'>Total Exposure (Post CRM and post CCF)</th>");
         stringBuilder.Append("<th rowspan='2'>TE as % of Capital Funds</th>");
         stringBuilder.Append("<th rowspan='2'>Of TE, Exposure through Overseas' Branches of Indian Banks</th>");

         stringBuilder.Append("<th rowspan='2'>Total Provisions Held For NPAs</th>");
         stringBuilder.Append("<th rowspan='2'>DICGC / ECGC / CGMTMSE / Other claims</th>");
         stringBuilder.Append("<th rowspan='2'>Of the Total Amount Outstanding (Funded and Non-Funded), Unsecured Amount Outstanding</th>");
         stringBuilder.Append("<th rowspan='2'>Balance in Current Account</th>");
         stringBuilder.Append("<th rowspan='2'>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
         stringBuilder.Append("<th rowspan='2'>Date When Prudentially / Technically Written Off</th>");
         stringBuilder.Append("<th rowspan='2'>Write offs through settlement12</th>");
         stringBuilder.Append("<th rowspan='2'>Other Write offs13</th>");
         stringBuilder.Append("<th rowspan='2'>Total Written off </th></tr>");
         stringBuilder.Append("<tr>");
         stringBuilder.Append("<th>Cash Credit/ Overdraft</th><th>Working Capital Demand Loan (including CPs)</th><th>Inland Bills</th><th>Packing Credit</th><th>Export Bills</th><th>Term Loan</th><th>Bills discounted in respect of sales on deferred payment basis</th><th>Other Funded Outstanding</th><th>Total Funded - Outstanding</th>");
         stringBuilder.Append("<th>Letter of Credit</th><th>Guarantees</th><th>Acceptances</th><th>Foreign Exchange Contracts</th><th>Interest Rate Derivatives (incl FX Interest Rate Derivatives)</th><th>Other Non-Funded Outstanding</th>");
         stringBuilder.AppendLine("<th>Total Non Funded - Outstanding</th></tr>");
         int sr_no = 0;
         // There are 75 data cells for codes 1001 to 1075, at index code - 1001. Together with the
         // leading serial or "Total" cell, this makes the 76 columns of the header colspan.
         int total = 75;
         // The same array is reused for every row, which is why each row resets all cells first.
         String[] tdstring = new string[total];

         string rowTypedDimensionData = string.Empty;
         // Only "asof_" contexts start a row. Other Section 1 contexts contribute only through the
         // id-suffix match below.
         var asof = sec1Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_"));
         foreach (var clsCollection in asof)
         {
            var desiredContext = clsCollection.Context.PropPubStrContextID.Replace("asof_", "");
            //Initializing every cell of the row to "<td></td>"
            for (int column = 0; column < total; column++)
            {
               tdstring[column] = "<td></td>";
            }

            rowTypedDimensionData = string.Empty;
            // The serial number advances only for borrower rows, not for Total rows.
            if (clsCollection.Context.PropPubLstTypedDimDom.Count > 5)
            {
               rowTypedDimensionData = "<tr><td>" + (++sr_no).ToString() + "</td>";
               foreach (var dimDom in clsCollection.Context.PropPubLstTypedDimDom)
               {
                  // The first typed member with a code outside 1001 to 1075 ends the loop. Members
                  // after it in that context are not placed.
                  if (dimDom.PropPubStrDimensionHashCode < 1001 || dimDom.PropPubStrDimensionHashCode > 1075)
                     break;
                  tdstring[dimDom.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dimDom.PropPubStrDomain) + "</td>";
               }
            }


            // Contexts with one to five typed members produce no row at all, through the continue
            // below.
            IEnumerable<ClsCollection> pickedCollection;
            if (clsCollection.Context.PropPubLstTypedDimDom.Count > 5)
            {
               // Every section-1 context of the same kind whose id ends with the row id without
               // "asof_" adds its facts to this row. Example: row "asof_D_X" looks for ids
               // ending in "D_X", which includes itself but not "asof_D_X1".
               pickedCollection = sec1Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubLstTypedDimDom.Count > 5 && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
            }
            else if (clsCollection.Context.PropPubLstTypedDimDom.Count == 0)
            {
               rowTypedDimensionData = "<tr><td> Total </td>";
               pickedCollection = sec1Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubLstTypedDimDom.Count == 0 && ee.Context.PropPubStrContextID.EndsWith(desiredContext));
            }
            else
               continue;

            foreach (var prevClsCollection in pickedCollection)
            {
               foreach (var clsContextRef in prevClsCollection.ContextRefList)


               {
                  // Codes not listed in the switch are ignored. A later fact with the same code
                  // overwrites the earlier one, so the last fact read wins.
                  switch (clsContextRef.PropPubStrPrimaryElementHashCode)
                  {
                     case constLegalEntityIdentifier: tdstring[clsContextRef.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(clsContextRef.PropPubStrValue) + "</td>";
                        break;

                     case constCorporateIdentityNumber:
                     case constSectorCodeMaster:
                     case constBankingArrangementMaster:
                     case constInternalRating:
                     case constExternalRating:
                     case constAssetClassificationRLCMaster:
                     case constDateOfNPAClassifiaction:
                     case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                     case constBorrowerClassificationMaster:
                     case constDateOfClassificationAsWilfulDefault:
                     case constWhetherClassifiedAsRFAOrFraud:
                     case constDateOfClassificationAsRFAOrFraud:
                     case constNPADueToForeignCountryRegulation:
                     case constTypeOfSMAMaster:
                     case constDateOfSMAClassifiaction:
                     case constResolutionPlanStatusMaster:
                     case constDateOfFilingWithNCLT:
                     case constDateOfAdmissionInNCLT:
                     case constLoanBuyoutOrTakeoverStatusMaster:
                     case constDateOfBuyoutOrTakeover:
                     case constWhetherHavingCCOrODFacility:
                     case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                        // Text and date columns are HTML-encoded as stored, with no scaling.
                        tdstring[clsContextRef.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(clsContextRef.PropPubStrValue) + "</td>";
                        break;

                     case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                     case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                     case constAggregateLimitSanctionedForFundedExposure:
                     case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                     case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                     case constAmountOutstandingForFundedExposureForInlandBills:
                     case constAmountOutstandingForFundedExposureForPackingCredit:
                     case constAmountOutstandingForFundedExposureForExportBills:
                     case constAmountOutstandingForFundedExposureForTermLoan:
                     case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                     case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                     case constAggregateAmountOutstandingForFundedExposure:
                     case constAmountEligibleForNettingFromFundedExposure:
                     case constFundedCreditExposure:
                     case constAggregateAmountOutstandingForSecuredFundedExposure:
                     case constAggregateLimitSanctionedForNonFundedExposure:
                     case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                     case constAmountOutstandingForNonFundedExposureForGuarantees:
                     case constAmountOutstandingForNonFundedExposureForAcceptances:
                     case constAmountOfForeignExchangeContracts:
                     case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                     case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                     case constAggregateAmountOutstandingForNonFundedExposure:
                     case constAmountEligibleForNettingFromNonFundedExposure:
                     case constNonFundedCreditExposure:
                     case constAggregateLimitSanctioned:
                     case constAggregateAmountOutstanding:
                     case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                     case constAggregateCreditExposure:
                     case constAggregateCreditExposurePostCRMAndPostCCF:
                     case constAggregateInvestmentExposure:
                     case constAggregateExposure:
                     case constOfTotalExposureForeignCurrencyExposure:
                     case constAggregateExposurePostCRMAndPostCCF:
                     case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                     case constAmountOfAggregateProvisionsHeldForNPAs:
                     case constDICGCAndOtherClaims:
                     case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                     case constBalanceInCurrentAccounts:
                     case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                     case constWriteOffThroughSettlement:
                     case constOtherWriteOffs: 
                     case constAggregateWriteOffs:
                        // Amount columns are scaled by ValueAfterDivision with divider and then
                        // HTML-encoded.
                        tdstring[clsContextRef.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(Convert.ToString(ValueAfterDivision(clsContextRef.PropPubStrValue, divider))) + "</td>";
                        break;
                     case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                     case constAggregateExposureAsPercentageOfCapitalFunds:
                        tdstring[clsContextRef.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + (Convert.ToDouble(clsContextRef.PropPubStrValue) * 100).ToString() + "</td>";
                        break;

                  }
               }
            }
            // The row is written as its opening cell, then all 75 cells joined by newlines, then
            // "</tr>".
            stringBuilder.Append(rowTypedDimensionData);

            stringBuilder.Append(string.Join(Environment.NewLine, tdstring));
            stringBuilder.AppendLine("</tr>");
         }
         // The table is closed even when no row was written, so Section 1 shows only its header
         // then.
         stringBuilder.AppendLine("</table></br></br>");
         return stringBuilder;
      }
   }
}
