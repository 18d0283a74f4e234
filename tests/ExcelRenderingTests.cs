/*
 * Renders sample CRILC instances for form 1039 to workbooks and reads chosen cells back with
 * ClosedXML. Each test copies the sample instance under its own name and deletes that name's old
 * output first, so a render that writes nothing can't pass on an earlier file. Every render is
 * expected to throw ArgumentException, and the cells are checked afterwards, since the workbook is
 * saved by then. One test renders with a setting changed through Repository.WithSetting and gets
 * the exception's type name back through AppDomain data.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using WelmeTro;
using XBRLRenderer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CRILC rendered to a workbook through the Excel stand-in. Each render ends in the
    /// ArgumentException that Mono's Marshal.ReleaseComObject throws after the workbook is saved.
    /// </summary>
    public class ExcelRenderingTests
    {
        /// <summary>A copy of the example's instance under a name of the test's own, so that each test reads its own workbook.</summary>
        private static string Instance(string name, params string[] copied)
        {
            string path = Repository.SampleInstance(name, copied);
            // Without this delete, a render that wrote no workbook would leave an older file for
            // Rendered to read.
            File.Delete(Path.Combine(Repository.Root, "Render", "1039", name + "_Render.xlsx"));
            return path;
        }

        private static XLWorkbook Rendered(string name)
        {
            // The output is Render/1039/name_Render.xlsx under the repository root; the caller
            // disposes the workbook.
            return new XLWorkbook(Path.Combine(Repository.Root, "Render", "1039", name + "_Render.xlsx"));
        }

        private static string Cell(XLWorkbook book, string sheet, string cell)
        {
            // GetString gives the value as text, so numbers are compared as strings such as
            // 80000000.
            return book.Worksheet(sheet).Cell(cell).GetString();
        }

        [Fact]
        public void CRILCExcelRenderingFillsTheTemplatesCells()
        {
            string instance = Instance("Excel");

            // The render must throw, and only then are the cells read.
            Assert.Throws<ArgumentException>(() => new ClsCustomRendering().CRILCExcelRendering(1039, instance));

            using (XLWorkbook book = Rendered("Excel"))
            {
                Assert.Equal(new[] { "Central Repository of Information on Large Credits", "BANK01", "Audited", "No" },
                    new[] { "B4", "B7", "B10", "B13" }.Select(c => Cell(book, "General Information", c)));
                Assert.Equal(new[] { "A. Sharma", "General Manager", "gm@samplebank.example" },
                    new[] { "B4", "B5", "B7" }.Select(c => Cell(book, "Authorised Signatory", c)));
                Assert.Equal(new[] { "80000000", "1000000" }, new[] { "G9", "G10" }.Select(c => Cell(book, "Sec-1 Exp_LargeBorr", c)));
                Assert.Equal(new[] { "1", "AAACS1234K", "Steel Works Ltd", "Standard", "150000000", "120000000", "200000000" },
                    new[] { "A20", "B20", "C20", "O20", "AG20", "AM20", "BK20" }.Select(c => Cell(book, "Sec-1 Exp_LargeBorr", c)));
                // BK19 holds the summary total, on the row above the first borrower row, 20.
                Assert.Equal("200000000", Cell(book, "Sec-1 Exp_LargeBorr", "BK19"));
                Assert.Equal(new[] { "1", "AABCT5678L", "Textile Mills Ltd", "30000000", "7500000" },
                    new[] { "A12", "B12", "C12", "L12", "P12" }.Select(c => Cell(book, "Sec-2 WriteOff", c)));
                Assert.Equal(new[] { "1", "AADCP9012M", "Power Gen Ltd", "40000000", "5000000" },
                    new[] { "A29", "B29", "C29", "D29", "F27" }.Select(c => Cell(book, "Sec-3_CurrAcc", c)));
                Assert.Equal(new[] { "AAECR3456N", "Realty Builders Ltd", "90000000", "Wilful non-disclosure", "Active" },
                    new[] { "A7", "B7", "C7", "E7", "H7" }.Select(c => Cell(book, "Sec-4 NonCo-op Borr", c)));
            }
        }

        [Fact]
        public void ASecondSummaryContextLeavesTheFirstInTheSummaryRow()
        {
            // Two extra contexts are named for the copy; each sheet's summary cells are expected
            // to keep the first context's values.
            string instance = Instance("Summaries", "asof_2026-03-31_LargeBorrowalAccountsMember_TotalMember", "asof_2026-03-31_ReportingOfBalanceInCurrentAccountMember_TotalMember");

            Assert.Throws<ArgumentException>(() => new ClsCustomRendering().CRILCExcelRendering(1039, instance));

            using (XLWorkbook book = Rendered("Summaries"))
            {
                // BK19 and A20 match the single-context render, so the second context neither
                // replaces the total nor shifts the first row.
                Assert.Equal(new[] { "200000000", "1" }, new[] { "BK19", "A20" }.Select(c => Cell(book, "Sec-1 Exp_LargeBorr", c)));
                Assert.Equal("5000000", Cell(book, "Sec-3_CurrAcc", "F27"));
            }
        }

        [Fact]
        public void CRILCRenderingToExcelDividesAmountsWhenIsCRILCValueActualIsTrue()
        {
            Instance("Lakh");

            // The lambda catches the exception itself and stores its type name as result, which
            // WithSetting hands back as thrown; Assert.Throws is not used here.
            object thrown = Repository.WithSetting("IsCRILCValueActual", "True", () =>
            {
                try
                {
                    new ClsCustomRendering().CRILCRendering(1039, Path.GetFullPath(Path.Combine("Repository", "Instance", "Lakh_Instance.xml")), RenderingType.ExcelRendering);
                }
                catch (Exception ex)
                {
                    AppDomain.CurrentDomain.SetData("result", ex.GetType().Name);
                }
            });

            Assert.Equal(nameof(ArgumentException), thrown);
            using (XLWorkbook book = Rendered("Lakh"))
            {
                // With IsCRILCValueActual True, amounts are divided by 100000: G9's 80000000
                // becomes 800 and AG20's 150000000 becomes 1500, while text cells such as B7's
                // BANK01 are unchanged.
                Assert.Equal(new[] { "800", "1500", "1200" }, new[] { "G9", "AG20", "AM20" }.Select(c => Cell(book, "Sec-1 Exp_LargeBorr", c)));
                Assert.Equal("300", Cell(book, "Sec-2 WriteOff", "L12"));
                Assert.Equal("400", Cell(book, "Sec-3_CurrAcc", "D29"));
                Assert.Equal("900", Cell(book, "Sec-4 NonCo-op Borr", "C7"));
                Assert.Equal("BANK01", Cell(book, "General Information", "B7"));
            }
        }

        [Fact]
        public void CRILCRenderingWithBothStopsAfterTheWorkbook()
        {
            string instance = Instance("Both");
            // Deleted first so the check at the end proves this render did not write it.
            File.Delete(Path.Combine(Repository.Root, "Render", "1039", "Both_Render.html"));

            Assert.Throws<ArgumentException>(() => new ClsCustomRendering().CRILCRendering(1039, instance, RenderingType.Both));

            using (XLWorkbook book = Rendered("Both"))
            {
                Assert.Equal("AAACS1234K", Cell(book, "Sec-1 Exp_LargeBorr", "B20"));
            }
            // No HTML output means the exception from the Excel step ends RenderingType.Both
            // before its HTML part.
            Assert.False(File.Exists(Path.Combine(Repository.Root, "Render", "1039", "Both_Render.html")));
        }
    }
}
