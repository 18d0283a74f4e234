/*
 * Renders CRILC and NRDC XBRL instances to HTML through ClsCustomRendering and checks the table
 * rows written under Render/<return id>. It also checks the context and fact parsing those
 * renderers rely on, and the context renaming done by ClsInstanceContextNameChange. Small
 * instances are built in memory from Context, Explicit, Typed and Fact, written by Instance, and
 * read back after rendering by Rendered. An instance named X_Instance.xml renders to
 * X_Render.html. Several tests compare two renderings of the same data, so output must be
 * deterministic and must not carry over between calls on one object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using WelmeTro;
using XBRLRenderer;
using Xunit;

namespace Tests
{
    /// <summary>HTML rendering of XBRL instances, and the parsing of contexts and facts beneath it.</summary>
    public class RenderingTests
    {
        private static readonly XNamespace Xbrli = "http://www.xbrl.org/2003/instance";
        private static readonly XNamespace Xbrldi = "http://xbrl.org/2006/xbrldi";
        private static readonly XNamespace Rbi = "http://www.rbi.org.in/xbrl/rbi";

        /// <summary>The example's instance, with facts for every table of the CRILC report.</summary>
        private static readonly string Sample = Path.GetFullPath("CRILC_Instance.xml");

        /// <summary>
        /// The segment is added only when members are given; otherwise the null child is skipped
        /// and the context is a plain reporting-date context with just its identifier.
        /// </summary>
        private static XElement Context(string id, params XElement[] members)
        {
            return new XElement(Xbrli + "context", new XAttribute("id", id),
                new XElement(Xbrli + "entity", new XElement(Xbrli + "identifier", new XAttribute("scheme", "http://www.rbi.org.in"), "BANK01"),
                    members.Length > 0 ? new XElement(Xbrli + "segment", members) : null),
                new XElement(Xbrli + "period", new XElement(Xbrli + "instant", "2026-03-31")));
        }

        /// <summary>
        /// Dimension and member values carry the rbi: prefix that Instance declares on the root, as
        /// QName text.
        /// </summary>
        private static XElement Explicit(string axis, string member)
        {
            return new XElement(Xbrldi + "explicitMember", new XAttribute("dimension", "rbi:" + axis), "rbi:" + member);
        }

        /// <summary>
        /// A typed member holds its value inside a domain element instead of as a QName, which is
        /// how PAN, name and group values reach the rows.
        /// </summary>
        private static XElement Typed(string axis, string domain, string value)
        {
            return new XElement(Xbrldi + "typedMember", new XAttribute("dimension", "rbi:" + axis), new XElement(Rbi + domain, value));
        }

        private static XElement Fact(string name, string contextRef, string value)
        {
            return new XElement(Rbi + name, new XAttribute("contextRef", contextRef), value);
        }

        /// <summary>
        /// Declares the three prefixes on the root so the rbi: QNames inside members resolve.
        /// </summary>
        private static string Instance(string name, params XElement[] items)
        {
            return Repository.Write(Path.Combine("Instance", name), new XElement(Xbrli + "xbrl",
                new XAttribute(XNamespace.Xmlns + "xbrli", Xbrli), new XAttribute(XNamespace.Xmlns + "xbrldi", Xbrldi), new XAttribute(XNamespace.Xmlns + "rbi", Rbi), items));
        }

        /// <summary>
        /// Output goes to a folder per return id, so CRILC (1039) and NRDC (1130) renders don't
        /// overwrite each other.
        /// </summary>
        private static string Rendered(int returnId, string name)
        {
            return File.ReadAllText(Path.Combine(Repository.Root, "Render", returnId.ToString(), name));
        }

        [Fact]
        public void CRILCRenderingWritesEveryTableOfTheNewReport()
        {
            // The returned name is derived from the instance name: CRILC_Instance.xml gives
            // CRILC_Render.html.
            Assert.Equal("CRILC_Render.html", new ClsCustomRendering().CRILCRendering(1039, Sample));

            string html = Rendered(1039, "CRILC_Render.html");
            Assert.Contains("<tr><th>Bank Code</th><td>BANK01</td></tr>", html);
            Assert.Contains("<tr><th>Regulatory Tier-I Capital of previous March</th><td>250000000</td></tr>", html);
            Assert.Contains("<tr><th>Tier-II Capital Infusion during the period (April to date)</th><td>1000000</td></tr>", html);
            Assert.Contains("<tr><td>1</td><td>AAACS1234K</td>", html);
            foreach (string value in new[] { "Steel Works Ltd", "120000000", "Textile Mills Ltd", "30000000", "Power Gen Ltd", "40000000", "Realty Builders Ltd", "Wilful non-disclosure", "A. Sharma", "gm@samplebank.example" })
            {
                Assert.Contains("<td>" + value + "</td>", html);
            }

            // The overload taking a RenderingType returns a list of written files, and rendering
            // the same instance again must write exactly the same HTML.
            Assert.Equal(new List<string> { "CRILC_Render.html" }, new ClsCustomRendering().CRILCRendering(1039, Sample, RenderingType.HtmlRendering));
            Assert.Equal(html, Rendered(1039, "CRILC_Render.html"));
        }

        [Fact]
        public void CRILCHtmlRenderingWritesTheOlderReport()
        {
            string sample = Repository.SampleInstance("Old");

            // CRILCHtmlRendering renders the older report layout, whose header rows use labels
            // such as the period ended and the signatory name.
            Assert.Equal("Old_Render.html", new ClsCustomRendering().CRILCHtmlRendering(1039, sample));

            string html = Rendered(1039, "Old_Render.html");
            Assert.Contains("<tr><th>Report For The Period Ended</th><td>2026-03-31</td></tr>", html);
            Assert.Contains("<tr><th>Regulatory Tier-I Capital of previous March</th><td>250000000</td></tr>", html);
            Assert.Contains("<tr><th>Name Of Signatory</th><td>A. Sharma</td></tr>", html);
            foreach (string value in new[] { "AAACS1234K", "Steel Works Ltd", "120000000", "Textile Mills Ltd", "30000000", "Power Gen Ltd", "40000000", "Realty Builders Ltd", "Wilful non-disclosure" })
            {
                Assert.Contains("<td>" + value + "</td>", html);
            }
        }

        [Fact]
        public void TheOlderReportPrintsATotalLineForEachCurrentAccountTotal()
        {
            // Two identical total rows are expected, each with 5000000 in the sixth cell and the
            // cells before it empty.
            string instance = Repository.SampleInstance("Totals", "asof_2026-03-31_ReportingOfBalanceInCurrentAccountMember_TotalMember");

            new ClsCustomRendering().CRILCHtmlRendering(1039, instance);

            string html = Rendered(1039, "Totals_Render.html");
            Assert.Equal(2, Regex.Matches(html, "<tr><td>Total</td><td></td><td></td><td></td><td></td><td>5000000</td>").Count);
        }

        [Fact]
        public void AnUnindentedInstanceRendersAsTheIndentedOne()
        {
            // Renders the indented sample first so CRILC_Render.html exists even when this test
            // runs alone.
            new ClsCustomRendering().CRILCRendering(1039, Sample);
            string flat = Path.Combine(Repository.Root, "Instance", "Flat_Instance.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(flat));
            // DisableFormatting drops all whitespace between elements, so the renderer must not
            // depend on text nodes or line layout.
            XDocument.Load(Sample).Save(flat, SaveOptions.DisableFormatting);

            new ClsCustomRendering().CRILCRendering(1039, flat);

            Assert.Equal(Rendered(1039, "CRILC_Render.html"), Rendered(1039, "Flat_Render.html"));
        }

        [Fact]
        public void OneObjectRendersASecondInstanceAsANewObjectWould()
        {
            string again = Repository.SampleInstance("Again");
            // Removing any earlier output ensures the comparison reads a file written by this run.
            File.Delete(Path.Combine(Repository.Root, "Render", "1039", "Again_Render.html"));
            var rendering = new ClsCustomRendering();

            // The same object renders twice. Any list or counter left over from the first instance
            // would show up as extra or shifted rows in the second file, which must match the
            // first exactly.
            rendering.CRILCRendering(1039, Sample);
            rendering.CRILCHtmlRenderingNew(1039, again);

            Assert.Equal(Rendered(1039, "CRILC_Render.html"), Rendered(1039, "Again_Render.html"));
        }

        [Fact]
        public void EachRowShowsOnlyTheFactsOfItsOwnContexts()
        {
            // Borrowers B1 and B11 in Section 1, B2 and B21 in Section 2, B3 and B31 in Section 3; only the
            // second of each pair reports a fact, so B2's wilful-default cells stay empty.
            var items = new List<XElement> { Context("asof_2026-03-31") };
            // Each tuple gives the section member, the borrower digit and the fact that section
            // reports. B1 is a prefix of B11, B2 of B21 and B3 of B31, so matching contexts by
            // substring would attach a neighbour's fact.
            foreach (var (section, id, fact) in new[] { ("LargeBorrowalAccountsMember", "1", "LegalEntityIdentifier"), ("ReportingOfTechnicallyOrPrudentiallyWrittenOffAccountsMember", "2", "BorrowerClassificationMaster"), ("ReportingOfBalanceInCurrentAccountMember", "3", "OnlyCurrentAccount") })
            {
                foreach (string borrower in new[] { "B" + id, "B" + id + "1" })
                {
                    var members = new List<XElement> { Explicit("SectionAxis", section), Typed("CustomerPermanentAccountNumberAxis", "CustomerPermanentAccountNumberDomain", "PAN-" + borrower), Typed("CustomerNameAxis", "CustomerNameDomain", "Name-" + borrower) };
                    // Section 3 carries only PAN and name; sections 1 and 2 add group and industry
                    // members.
                    if (id != "3")
                        members.AddRange(new[] { Typed("GroupBorrowerCode", "GroupBorrowerCodeDomain", "G"), Typed("GroupAxis", "GroupDomain", "Group"), Typed("IndustryCodeAxis", "IndustryCodeDomain", "IC"), Typed("IndustryNameAxis", "IndustryNameDomain", "Industry") });
                    if (id == "1")
                        members.Add(Explicit("OperationsAxis", "GlobalOperationsMember"));
                    // For example, borrower B11 gets the id
                    // asof_2026-03-31_LargeBorrowalAccountsMember_GlobalOperationsMember_B11,
                    // while sections 2 and 3 have no operations part.
                    string context = "asof_2026-03-31_" + section + (id == "1" ? "_GlobalOperationsMember_" : "_") + borrower;
                    items.Add(Context(context, members.ToArray()));
                    // A length of 3 selects the second borrower of each pair (B11, B21, B31), and
                    // only these get a fact.
                    if (borrower.Length == 3)
                        items.Add(Fact(fact, context, "Fact-" + borrower));
                }
            }

            new ClsCustomRendering().CRILCRendering(1039, Instance("Pair_Instance.xml", items.ToArray()));

            string html = Rendered(1039, "Pair_Render.html");
            foreach (string borrower in new[] { "B11", "B21", "B31" })
            {
                // Single fails if a fact shows both in its own row and in the row of the borrower
                // whose id is its prefix.
                Assert.Single(Regex.Matches(html, "<td>Fact-" + borrower + "</td>"));
            }
            // B2 is row 1 of its table, showing its member values followed by empty cells for the
            // facts it doesn't report.
            Assert.Contains("<tr><td>1</td><td>PAN-B2</td><td>Name-B2</td><td>G</td><td>Group</td><td>IC</td><td>Industry</td><td></td><td></td>", html);
        }

        [Fact]
        public void IsCRILCValueActualTrueShowsAmountsInLakh()
        {
            // WithSetting runs the lambda with IsCRILCValueActual set and returns what the lambda
            // stored under result, here the HTML.
            var html = (string)Repository.WithSetting("IsCRILCValueActual", "True", () =>
            {
                string name = new ClsCustomRendering().CRILCRendering(1039, Sample);
                AppDomain.CurrentDomain.SetData("result", Rendered(1039, name));
            });

            // Amounts are shown in lakh: 250000000 / 100000 = 2500 and 120000000 / 100000 = 1200,
            // and the raw amount must no longer appear.
            Assert.Contains("<tr><th>Regulatory Tier-I Capital of previous March</th><td>2500</td></tr>", html);
            Assert.Contains("<td>1200</td>", html);
            Assert.DoesNotContain("<td>120000000</td>", html);
        }

        [Fact]
        public void NRDCSRRenderingWritesGeneralDepositAndSignTables()
        {
            // Facts of the plain context feed the General Info and Sign Info tables, and each
            // other context becomes one numbered deposit row.
            string instance = Instance("NRDC_Instance.xml",
                Context("asof_2026-03-31"), Context("asof_2026-03-31_NRE_M1"), Context("asof_2026-03-31_FCNR_M2"),
                Fact("ReturnName", "asof_2026-03-31", "Non Resident Deposits"), Fact("BankCode", "asof_2026-03-31", "BANK01"),
                Fact("NameOfSignatory", "asof_2026-03-31", "A. Sharma"), Fact("PlaceOfSignature", "asof_2026-03-31", "Mumbai"),
                Fact("NonResidentDepositCodeScheme", "asof_2026-03-31_NRE_M1", "NRE"), Fact("AccountType", "asof_2026-03-31_NRE_M1", "Savings"),
                Fact("OriginalMaturity", "asof_2026-03-31_NRE_M1", "1Y"), Fact("RemainingMaturity", "asof_2026-03-31_NRE_M1", "6M"),
                Fact("CountrySWIFTCode", "asof_2026-03-31_NRE_M1", "AE"), Fact("AccountCurrencySWIFTCode", "asof_2026-03-31_NRE_M1", "AED"),
                Fact("RecordTypeCode", "asof_2026-03-31_NRE_M1", "BAL"), Fact("RecordAmount", "asof_2026-03-31_NRE_M1", "1500"),
                Fact("NonResidentDepositCodeScheme", "asof_2026-03-31_FCNR_M2", "FCNR"), Fact("RecordAmount", "asof_2026-03-31_FCNR_M2", "700"));

            Assert.Equal("NRDC_Render.html", new ClsCustomRendering().NRDCSRRendering(1130, instance));

            string html = Rendered(1130, "NRDC_Render.html");
            Assert.Contains("<Table><tr><th colspan='2'>General Info</th></tr><tr><th>Return Name</th><td>Non Resident Deposits</td></tr><tr><th>Bank Code</th><td>BANK01</td></tr></Table>", html);
            // Rows hold cells only for the facts their context reports, so the FCNR row has just
            // the scheme and the amount with no empty cells between them.
            Assert.Contains("<tr><td>1</td><td>NRE</td><td>Savings</td><td>1Y</td><td>6M</td><td>AE</td><td>AED</td><td>BAL</td><td>1500</td></tr><tr><td>2</td><td>FCNR</td><td>700</td></tr></table>", html);
            Assert.Contains("<th colspan='2'>Sign Info</th></tr><tr><th>Name Of Signatory</th><td>A. Sharma</td></tr><tr><th>Place Of Signature</th><td>Mumbai</td></tr></Table>", html);
        }

        [Fact]
        public void FunPubGetSegmentAndFunPubXBRLRendererProcessarReadContextsAndFacts()
        {
            string instance = Instance("Parse_Instance.xml",
                Context("asof_2026-03-31"),
                Context("asof_2026-03-31_LargeBorrowalAccountsMember_OOOOOOOOX_B1", Explicit("SectionAxis", "LargeBorrowalAccountsMember"), Explicit("CustomerNameAxis", "SomeMember"),
                    Typed("CustomerPermanentAccountNumberAxis", "CustomerPermanentAccountNumberDomain", "AAACS1234K"), Typed("UnknownAxis", "UnknownDomain", "x")),
                new XElement(Rbi + "AggregateExposure", new XAttribute("contextRef", "asof_2026-03-31_LargeBorrowalAccountsMember_OOOOOOOOX_B1"), new XAttribute("unitRef", "INR"), new XAttribute("decimals", "0"), new XAttribute("id", "F1"), "200"),
                Fact("NotInTheDictionary", "fromto_2026-03-31_2026-03-01_B1", "x"));
            var rendering = new ClsCustomRendering();

            // Contexts come back in document order, and the plain context has no explicit members.
            List<ClsContext> contexts = rendering.FunPubGetSegment(instance);
            Assert.Equal(new[] { "asof_2026-03-31", "asof_2026-03-31_LargeBorrowalAccountsMember_OOOOOOOOX_B1" }, contexts.Select(c => c.PropPubStrContextID));
            Assert.Empty(contexts[0].PropPubLstDimDom);
            // Explicit members keep their local names without the rbi: prefix and carry a
            // looked-up hash code, which is 0 for SectionAxis.
            Assert.Equal(new[] { ("SectionAxis", 0, "LargeBorrowalAccountsMember"), ("CustomerNameAxis", 1002, "SomeMember") },
                contexts[1].PropPubLstDimDom.Select(d => (d.PropPubStrDimension, (int)d.PropPubStrDimensionHashCode, d.PropPubStrDomain)));
            // Only the PAN typed member is kept; the member on UnknownAxis is dropped.
            ClsDimDom typed = contexts[1].PropPubLstTypedDimDom.Single();
            Assert.Equal(("CustomerPermanentAccountNumberAxis", 1001, "AAACS1234K", "CustomerPermanentAccountNumberDomain"),
                (typed.PropPubStrDimension, (int)typed.PropPubStrDimensionHashCode, typed.PropPubStrDomain, typed.PropPubStrDomainMember));

            // Both facts come back, including the one whose context doesn't exist, so facts are
            // parsed without checking for a context element.
            List<ClsContextRef> facts = rendering.FunPubXBRLRendererProcessar(instance);
            Assert.Equal(2, facts.Count);
            // Unit, decimals and id come from the fact's attributes, and the date comes from the
            // contextRef.
            Assert.Equal(("AggregateExposure", 1062, "200", "INR", "0", "F1", "2026-03-31"),
                (facts[0].PropPubStrPrimaryElement, (int)facts[0].PropPubStrPrimaryElementHashCode, facts[0].PropPubStrValue, facts[0].PropPubUnit, facts[0].PropPubDecimals, facts[0].PropPubStrFootNoteId, facts[0].PropPubStrToDate));
            // The domains come from the contextRef's own parts, not from the context element: B1
            // appears only in the id, and the period parts and OOOOOOOOX are left out.
            Assert.Equal(new[] { "LargeBorrowalAccountsMember", "B1" }, facts[0].PropPubLstDimDom.Select(d => d.PropPubStrDomain));
            // For a fromto ref the second date, 2026-03-01, becomes the from date. An unknown
            // element gets hash code 0, a missing unit becomes an empty string and a missing id
            // stays null.
            Assert.Equal(("NotInTheDictionary", 0, "2026-03-01", "", null), (facts[1].PropPubStrPrimaryElement, (int)facts[1].PropPubStrPrimaryElementHashCode, facts[1].PropPubStrFromDate, facts[1].PropPubUnit, facts[1].PropPubStrFootNoteId));
            Assert.Equal("B1", facts[1].PropPubLstDimDom.Single().PropPubStrDomain);
        }

        [Fact]
        public void UnknownElementsAndFactsBeforeTheirContextAreLeftOut()
        {
            // The first fact comes before any context, so it must be left out even though its
            // context is declared later.
            string instance = Instance("Skip_Instance.xml",
                Fact("RegulatoryCapital", "asof_2026-03-31_TierIMember", "111"),
                Context("asof_2026-03-31"), Context("asof_2026-03-31_TierIMember", Explicit("TierAxis", "TierIMember")),
                Fact("BankCode", "asof_2026-03-31", "BANK01"), Fact("NotInTheDictionary", "asof_2026-03-31", "Hidden"),
                Fact("CapitalInfusion", "asof_2026-03-31_TierIMember", "222"));

            new ClsCustomRendering().CRILCRendering(1039, instance);

            string html = Rendered(1039, "Skip_Render.html");
            Assert.Contains("<td>BANK01</td>", html);
            Assert.Contains("<td>222</td>", html);
            // An element the renderer doesn't know is left out of the HTML.
            Assert.DoesNotContain("Hidden", html);
            Assert.DoesNotContain("111", html);
        }

        [Fact]
        public void AMissingInstanceIsLoggedAndTheNameStillReturned()
        {
            string missing = Path.Combine(Repository.Root, "Instance", "Missing_Instance.xml");
            var rendering = new ClsCustomRendering();

            // A missing instance makes the fact parser return null, and CRILCRendering still
            // returns the derived name but writes no file.
            Assert.Null(rendering.FunPubXBRLRendererProcessar(missing));
            Assert.Equal("Missing_Render.html", rendering.CRILCRendering(1039, missing));
            Assert.False(File.Exists(Path.Combine(Repository.Root, "Render", "1039", "Missing_Render.html")));
        }

        [Fact]
        public void ChangeContextNameRenumbersContextsAndTheirFacts()
        {
            string instance = Instance("Named_Instance.xml",
                Context("asof_2026-03-31"), Fact("BankCode", "asof_2026-03-31", "BANK01"),
                Context("asof_2026-03-31_TierIMember", Explicit("TierAxis", "TierIMember")), Fact("CapitalInfusion", "asof_2026-03-31_TierIMember", "222"));
            // ChangeContextName joins the folder and file name directly, so the folder needs its
            // trailing separator.
            string folder = Path.GetDirectoryName(instance) + Path.DirectorySeparatorChar;
            string original = File.ReadAllText(instance);

            // Contexts are renamed Ctx_1, Ctx_2 in document order and every contextRef follows.
            // The result goes to a new file and the source must stay byte for byte the same.
            new ClsInstanceContextNameChange().ChangeContextName(folder, "Named_Instance.xml", "Renamed_Instance.xml", out bool isSuccess);

            Assert.True(isSuccess);
            XElement renamed = XDocument.Load(folder + "Renamed_Instance.xml").Root;
            Assert.Equal(new[] { "Ctx_1", "Ctx_2" }, renamed.Elements(Xbrli + "context").Select(c => c.Attribute("id").Value));
            Assert.Equal(new[] { "Ctx_1", "Ctx_2" }, renamed.Elements().Where(e => e.Name.Namespace == Rbi).Select(f => f.Attribute("contextRef").Value));
            Assert.Equal(original, File.ReadAllText(instance));

            // These ids already use the Ctx_ form but are out of order, so Ctx_2 must become Ctx_1
            // and Ctx_1 must become Ctx_2. Renaming one id after the other would send both refs to
            // Ctx_2; the expected Ctx_1, Ctx_2 shows that the mapping is applied in one pass.
            Instance("Named_Instance.xml", Context("Ctx_2"), Context("Ctx_1"), Fact("BankCode", "Ctx_2", "BANK01"), Fact("ReturnName", "Ctx_1", "CRILC"));
            new ClsInstanceContextNameChange().ChangeContextName(folder, "Named_Instance.xml", "Renamed_Instance.xml", out isSuccess);
            renamed = XDocument.Load(folder + "Renamed_Instance.xml").Root;
            Assert.Equal(new[] { "Ctx_1", "Ctx_2" }, renamed.Elements(Xbrli + "context").Select(c => c.Attribute("id").Value));
            Assert.Equal(new[] { "Ctx_1", "Ctx_2" }, renamed.Elements().Where(e => e.Name.Namespace == Rbi).Select(f => f.Attribute("contextRef").Value));
        }
    }
}
