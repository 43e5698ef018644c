// Stand-in for Aspose.Cells, written to what the program calls (src/CMyExcel.cs), on NPOI.
// Save writes the in-memory sheets through NPOI: HSSF for .xls, XSSF for .xlsx.

using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>How Workbook.Save writes the file.</summary>
    public enum SaveFormat
    {
        /// <summary>By the file name's extension: .xlsx, otherwise .xls (Excel 97-2003).</summary>
        Auto
    }

    /// <summary>The sheets of a workbook, by zero-based index.</summary>
    public class WorksheetCollection
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal WorksheetCollection()
        {
        }

        public Worksheet this[int index]
        {
            get { return _sheets[index]; }
        }

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }

        internal IEnumerable<Worksheet> All
        {
            get { return _sheets; }
        }
    }

    /// <summary>A workbook, made with one empty sheet.</summary>
    public class Workbook
    {
        // Excel columns are at most 255 characters wide.
        private const int MaxColumnChars = 255;

        private readonly WorksheetCollection _worksheets = new WorksheetCollection();

        public Workbook()
        {
            _worksheets.Add(new Worksheet("Sheet1"));
        }

        public WorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }

        /// <summary>Writes the workbook to the file, replacing it if it exists.</summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("A file name is required.", "fileName");
            }
            if (saveFormat != SaveFormat.Auto)
            {
                throw new ArgumentOutOfRangeException("saveFormat");
            }
            // .xlsx is written as Excel 2007; any other name as .xls (Excel 97-2003), the format the
            // program's export dialog offers.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            IWorkbook book;
            if (extension == ".xlsx")
            {
                book = new XSSFWorkbook();
            }
            else
            {
                book = new HSSFWorkbook();
            }

            try
            {
                foreach (Worksheet sheet in _worksheets.All)
                {
                    WriteSheet(book, sheet);
                }
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    book.Write(stream);
                }
            }
            finally
            {
                book.Close();
            }
        }

        private static void WriteSheet(IWorkbook book, Worksheet sheet)
        {
            SpreadsheetVersion version = (book is HSSFWorkbook) ? SpreadsheetVersion.EXCEL97 : SpreadsheetVersion.EXCEL2007;
            ISheet target = book.CreateSheet(sheet.Name);
            // NPOI's new .xls sheets carry "fit to one page" for printing; a sheet prints at 100 %.
            target.FitToPage = false;
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

            foreach (KeyValuePair<CellAddress, Cell> pair in sheet.Cells.All())
            {
                int rowIndex = pair.Key.Row;
                int columnIndex = pair.Key.Column;
                if (rowIndex > version.LastRowIndex || columnIndex > version.LastColumnIndex)
                {
                    throw new InvalidOperationException("Cell " + pair.Key.FormatAsString()
                        + " lies outside what the file format holds.");
                }
                IRow row = target.GetRow(rowIndex) ?? target.CreateRow(rowIndex);
                ICell cell = row.CreateCell(columnIndex);
                object value = pair.Value.Value;
                if (value is int)
                {
                    cell.SetCellValue((int)value);
                }
                else if (value is string)
                {
                    cell.SetCellValue((string)value);
                }

                Style style = pair.Value.AppliedStyle;
                if (null != style)
                {
                    ICellStyle cellStyle;
                    if (!styles.TryGetValue(style.Key, out cellStyle))
                    {
                        cellStyle = CreateCellStyle(book, style);
                        styles.Add(style.Key, cellStyle);
                    }
                    cell.CellStyle = cellStyle;
                }
            }

            // A column's width is counted in characters of the file's default font.
            double defaultFontSize = book.GetFontAt(0).FontHeightInPoints;
            foreach (KeyValuePair<int, double> pair in sheet.FittedWidths)
            {
                if (pair.Key <= version.LastColumnIndex)
                {
                    // One character of margin, as a spreadsheet leaves around the text.
                    int chars = (int)Math.Ceiling(pair.Value / defaultFontSize) + 1;
                    target.SetColumnWidth(pair.Key, Math.Min(MaxColumnChars, chars) * 256);
                }
            }

            if (sheet.FrozenRows > 0 || sheet.FrozenColumns > 0)
            {
                target.CreateFreezePane(sheet.FrozenColumns, sheet.FrozenRows,
                    sheet.FirstScrollColumn, sheet.FirstScrollRow);
            }
        }

        private static ICellStyle CreateCellStyle(IWorkbook book, Style style)
        {
            ICellStyle cellStyle = book.CreateCellStyle();
            cellStyle.Alignment = (style.HorizontalAlignment == TextAlignmentType.Center)
                ? HorizontalAlignment.Center : HorizontalAlignment.General;
            if (!string.IsNullOrEmpty(style.Font.Name) || style.Font.Size > 0)
            {
                IFont font = book.CreateFont();
                if (!string.IsNullOrEmpty(style.Font.Name))
                {
                    font.FontName = style.Font.Name;
                }
                if (style.Font.Size > 0)
                {
                    font.FontHeightInPoints = style.Font.Size;
                }
                cellStyle.SetFont(font);
            }
            return cellStyle;
        }
    }
}
