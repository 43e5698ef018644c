// Stand-in for Aspose.Cells, written to what the program calls (src/CMyExcel.cs), on NPOI.
// A worksheet keeps its cells, column widths and frozen panes in memory; Workbook.Save writes
// them out in the format the file name asks for.

using System;
using System.Collections.Generic;
using System.Globalization;
using NPOI.SS.Util;

namespace Aspose.Cells
{
    /// <summary>One cell: an int or a string value and a copy of the style applied to it.</summary>
    public class Cell
    {
        internal object Value { get; private set; }
        internal Style AppliedStyle { get; private set; }

        internal Cell()
        {
        }

        public void PutValue(int value)
        {
            Value = value;
        }

        public void PutValue(string value)
        {
            Value = value;
        }

        /// <summary>Applies the style's current values; later changes to it do not reach this cell.</summary>
        public void SetStyle(Style style)
        {
            AppliedStyle = (null == style) ? null : style.Copy();
        }

        internal string Text
        {
            get
            {
                if (Value is int)
                {
                    return ((int)Value).ToString(CultureInfo.InvariantCulture);
                }
                return (Value as string) ?? string.Empty;
            }
        }
    }

    /// <summary>The cells of a worksheet, addressed by zero-based row and column.</summary>
    public class Cells
    {
        // The largest sheet the .xlsx format holds; Save checks the smaller .xls limits.
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        private readonly SortedDictionary<long, Cell> _cells = new SortedDictionary<long, Cell>();

        internal Cells()
        {
        }

        /// <summary>The cell at the position, made empty on first use.</summary>
        public Cell this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= MaxRows)
                {
                    throw new ArgumentOutOfRangeException("row");
                }
                if (column < 0 || column >= MaxColumns)
                {
                    throw new ArgumentOutOfRangeException("column");
                }
                long key = (long)row * MaxColumns + column;
                Cell cell;
                if (!_cells.TryGetValue(key, out cell))
                {
                    cell = new Cell();
                    _cells.Add(key, cell);
                }
                return cell;
            }
        }

        /// <summary>Every cell made so far with its position, row by row.</summary>
        internal IEnumerable<KeyValuePair<CellAddress, Cell>> All()
        {
            foreach (KeyValuePair<long, Cell> pair in _cells)
            {
                int row = (int)(pair.Key / MaxColumns);
                int column = (int)(pair.Key % MaxColumns);
                yield return new KeyValuePair<CellAddress, Cell>(new CellAddress(row, column), pair.Value);
            }
        }
    }

    /// <summary>One sheet of a Workbook.</summary>
    public class Worksheet
    {
        // Font size taken for a cell that has no style of its own.
        private const int UnstyledFontSize = 11;

        private readonly Cells _cells = new Cells();
        private readonly Dictionary<int, double> _fittedWidths = new Dictionary<int, double>();

        internal Worksheet(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public Cells Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Column widths set by AutoFitColumns, in points of font size times characters: Save
        /// divides by the file's default font size to get the width in characters.
        /// </summary>
        internal IDictionary<int, double> FittedWidths
        {
            get { return _fittedWidths; }
        }

        internal int FrozenRows { get; private set; }
        internal int FrozenColumns { get; private set; }
        internal int FirstScrollRow { get; private set; }
        internal int FirstScrollColumn { get; private set; }

        /// <summary>
        /// Widens or narrows every column that holds a cell to fit its longest text as the cells
        /// are now. Widths are estimated from the text and the cell's font size: a full-width
        /// (CJK) character counts two characters, any other one.
        /// </summary>
        public void AutoFitColumns()
        {
            _fittedWidths.Clear();
            foreach (KeyValuePair<CellAddress, Cell> pair in _cells.All())
            {
                Cell cell = pair.Value;
                int size = (null != cell.AppliedStyle && cell.AppliedStyle.Font.Size > 0)
                    ? cell.AppliedStyle.Font.Size : UnstyledFontSize;
                double chars = 0;
                foreach (char ch in cell.Text)
                {
                    chars += IsFullWidth(ch) ? 2 : 1;
                }
                double width = chars * size;
                double known;
                if (!_fittedWidths.TryGetValue(pair.Key.Column, out known) || width > known)
                {
                    _fittedWidths[pair.Key.Column] = width;
                }
            }
        }

        /// <summary>
        /// Freezes the rows above and the columns left of the named cell (for example "A2"), so
        /// they stay in view while the rest scrolls. The counts say how many of those rows and
        /// columns the frozen panes show; they cannot exceed what lies above and left of the cell.
        /// </summary>
        public void FreezePanes(string cellName, int freezedRows, int freezedColumns)
        {
            if (string.IsNullOrEmpty(cellName))
            {
                throw new ArgumentException("A cell name such as \"A2\" is required.", "cellName");
            }
            if (freezedRows < 0 || freezedColumns < 0)
            {
                throw new ArgumentOutOfRangeException(freezedRows < 0 ? "freezedRows" : "freezedColumns");
            }
            CellReference reference = new CellReference(cellName);
            if (reference.Row < 0 || reference.Col < 0)
            {
                throw new ArgumentException("Not a cell name: " + cellName, "cellName");
            }
            FirstScrollRow = reference.Row;
            FirstScrollColumn = reference.Col;
            FrozenRows = Math.Min(freezedRows, reference.Row);
            FrozenColumns = Math.Min(freezedColumns, (int)reference.Col);
        }

        private static bool IsFullWidth(char ch)
        {
            return (ch >= '\u1100' && ch <= '\u115F')
                || (ch >= '\u2E80' && ch <= '\uA4CF')
                || (ch >= '\uAC00' && ch <= '\uD7A3')
                || (ch >= '\uF900' && ch <= '\uFAFF')
                || (ch >= '\uFE30' && ch <= '\uFE4F')
                || (ch >= '\uFF00' && ch <= '\uFF60')
                || (ch >= '\uFFE0' && ch <= '\uFFE6');
        }
    }
}
