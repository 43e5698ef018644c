// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: tables. Every row keeps all the cells it was
// built with, so a cell is found by its grid position; merges are only flags here and are
// collapsed into spanning cells when the document is saved.

using System.Collections.Generic;

namespace Aspose.Words.Tables
{
    public class Table : Node
    {
        internal readonly List<Row> rows = new List<Row>();
        internal readonly BorderCollection borders = new BorderCollection();
        internal bool centered;
        internal bool bordersCleared;
        private readonly RowCollection _rows;

        internal Table()
        {
            _rows = new RowCollection(rows);
            AllowAutoFit = true;
            LeftPadding = 5.4;
            RightPadding = 5.4;
        }

        public RowCollection Rows
        {
            get { return _rows; }
        }

        /// <summary>Default cell paddings of the table, in points.</summary>
        public double LeftPadding { get; set; }
        public double TopPadding { get; set; }
        public double RightPadding { get; set; }
        public double BottomPadding { get; set; }

        /// <summary>False keeps the column widths as given.</summary>
        public bool AllowAutoFit { get; set; }

        public Style Style { get; set; }

        public TableAlignment Alignment
        {
            set { centered = true; }
        }

        public void AutoFit(AutoFitBehavior behavior)
        {
            AllowAutoFit = false;
        }

        /// <summary>Removes the borders of the table and of all its cells.</summary>
        public void ClearBorders()
        {
            bordersCleared = true;
            foreach (Border b in borders.All())
            {
                b.line = false;
            }
            foreach (Row row in rows)
            {
                foreach (Cell cell in row.cells)
                {
                    foreach (Border b in cell.CellFormat.Borders.All())
                    {
                        b.line = null;
                    }
                }
            }
        }

        /// <summary>Sets one outer side of the table, width in points. With
        /// isOverrideCellBorders the cells along that side take the same line.</summary>
        public void SetBorder(BorderType type, LineStyle style, double width, System.Drawing.Color color, bool isOverrideCellBorders)
        {
            Border border = borders[type];
            border.LineStyle = style;
            border.LineWidth = width;
            border.Color = color;
            if (!isOverrideCellBorders)
            {
                return;
            }
            for (int r = 0; r < rows.Count; r++)
            {
                List<Cell> cells = rows[r].cells;
                for (int c = 0; c < cells.Count; c++)
                {
                    bool onEdge = (type == BorderType.Top && r == 0)
                        || (type == BorderType.Bottom && r == rows.Count - 1)
                        || (type == BorderType.Left && c == 0)
                        || (type == BorderType.Right && c == cells.Count - 1);
                    if (onEdge)
                    {
                        cells[c].CellFormat.Borders[type].CopyFrom(border);
                    }
                }
            }
        }
    }

    public class Row
    {
        internal readonly List<Cell> cells = new List<Cell>();
        private readonly RowFormat _rowFormat = new RowFormat();
        private readonly CellCollection _cells;

        internal Row()
        {
            _cells = new CellCollection(cells);
        }

        public RowFormat RowFormat
        {
            get { return _rowFormat; }
        }

        public CellCollection Cells
        {
            get { return _cells; }
        }
    }

    public class Cell
    {
        internal readonly List<Node> blocks = new List<Node>();
        private readonly CellFormat _cellFormat = new CellFormat();
        private readonly ParagraphCollection _paragraphs;

        internal Cell(Document doc)
        {
            _paragraphs = new ParagraphCollection(blocks);
            _paragraphs.Add(new Paragraph(doc));
        }

        public CellFormat CellFormat
        {
            get { return _cellFormat; }
        }

        public ParagraphCollection Paragraphs
        {
            get { return _paragraphs; }
        }
    }

    public class RowCollection
    {
        private readonly List<Row> _rows;

        internal RowCollection(List<Row> rows)
        {
            _rows = rows;
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        public Row this[int index]
        {
            get { return _rows[index]; }
        }
    }

    public class CellCollection
    {
        private readonly List<Cell> _cells;

        internal CellCollection(List<Cell> cells)
        {
            _cells = cells;
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public Cell this[int index]
        {
            get { return _cells[index]; }
        }
    }

    /// <summary>Lengths in points.</summary>
    public class CellFormat
    {
        private readonly BorderCollection _borders = new BorderCollection();
        internal double? preferredWidth;
        internal bool centered;

        private double _width = 72;

        internal CellFormat() { }

        public BorderCollection Borders
        {
            get { return _borders; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; preferredWidth = null; }
        }

        /// <summary>When set, it is the width the cell is written with.</summary>
        public PreferredWidth PreferredWidth
        {
            get { return Tables.PreferredWidth.FromPoints(preferredWidth ?? _width); }
            set { preferredWidth = value.points; }
        }

        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }

        public CellVerticalAlignment VerticalAlignment
        {
            set { centered = true; }
        }

        internal double? leftPadding, topPadding, rightPadding, bottomPadding;

        public double LeftPadding { get { return leftPadding ?? 0; } set { leftPadding = value; } }
        public double TopPadding { get { return topPadding ?? 0; } set { topPadding = value; } }
        public double RightPadding { get { return rightPadding ?? 0; } set { rightPadding = value; } }
        public double BottomPadding { get { return bottomPadding ?? 0; } set { bottomPadding = value; } }

        internal double EffectiveWidth
        {
            get { return preferredWidth ?? _width; }
        }
    }

    public class RowFormat
    {
        internal RowFormat() { }

        /// <summary>AtLeast: the row grows with its content but not below Height.</summary>
        public HeightRule HeightRule { get; set; }

        /// <summary>In points; 0 leaves the height to the content.</summary>
        public double Height { get; set; }
    }

    public class PreferredWidth
    {
        internal readonly double points;

        private PreferredWidth(double points)
        {
            this.points = points;
        }

        public static PreferredWidth FromPoints(double points)
        {
            return new PreferredWidth(points);
        }
    }
}
