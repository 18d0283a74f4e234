// Stand-in for Microsoft.Office.Interop.Excel (Excel, a host program that cannot be had here):
// opens, fills and saves .xlsx files by handing on to ClosedXML.
using System;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows = 2 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public abstract class _Application
    {
        public Application Application => (Application)this;
        public int Hwnd => 0;
    }

    public class Application : _Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>No Excel process runs here, so there is nothing to quit.</summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            // Read through a stream: MONO_IOMAP maps the code's backslashes when a file is opened,
            // but not in the existence check that ClosedXML makes on a path.
            return new Workbook(new XLWorkbook(new MemoryStream(File.ReadAllBytes(Filename))));
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook book;

        internal Workbook(XLWorkbook book)
        {
            this.book = book;
            Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            using (FileStream file = File.Create((string)Filename))
            {
                book.SaveAs(file);
            }
        }

        public void Close(object SaveChanges)
        {
            book.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        public object this[object name] => new Worksheet(book.Worksheet((string)name));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        public Worksheet()
        {
        }

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public void Activate()
        {
            sheet.SetTabActive();
        }

        public RangeIndexer Range => new RangeIndexer(sheet);
    }

    public class RangeIndexer
    {
        private readonly IXLWorksheet sheet;

        internal RangeIndexer(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object cell1, object cell2] => new Range(sheet.Range((string)cell1 + ":" + (string)cell2));
    }

    public class Range
    {
        private readonly IXLRange range;

        internal Range(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>One value fills every cell; a 2-D array fills the range from its top-left cell, as far as the range reaches.</summary>
        public object Value2
        {
            set
            {
                if (value is Array array && array.Rank == 2)
                {
                    for (int r = 0; r < Math.Min(array.GetLength(0), range.RowCount()); r++)
                        for (int c = 0; c < Math.Min(array.GetLength(1), range.ColumnCount()); c++)
                            range.Cell(r + 1, c + 1).Value = array.GetValue(r, c);
                }
                else
                {
                    range.Value = value;
                }
            }
        }
    }
}
