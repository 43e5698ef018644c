// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: fonts, paragraph formats, borders, page
// setup and styles. Only the properties that were set are written; the rest come from the style.

using System.Collections;
using System.Collections.Generic;

namespace Aspose.Words
{
    public class Font
    {
        internal string name;       // every script
        internal string nameAscii;  // Latin text; overrides name there
        internal double? size;
        internal bool? bold;
        internal Underline? underline;

        internal Font() { }

        /// <summary>Sets the font of every script (Latin, East Asian, complex).</summary>
        public string Name
        {
            get { return name ?? "Times New Roman"; }
            set { name = value; nameAscii = null; }
        }

        /// <summary>Sets the font of Latin text only.</summary>
        public string NameAscii
        {
            get { return nameAscii ?? Name; }
            set { nameAscii = value; }
        }

        /// <summary>In points.</summary>
        public double Size
        {
            get { return size ?? 10.0; }
            set { size = value; }
        }

        public bool Bold
        {
            get { return bold ?? false; }
            set { bold = value; }
        }

        public Underline Underline
        {
            get { return underline ?? Underline.None; }
            set { underline = value; }
        }

        internal Font Clone()
        {
            return (Font)MemberwiseClone();
        }
    }

    public class ParagraphFormat
    {
        internal ParagraphAlignment? alignment;
        internal LineSpacingRule? lineSpacingRule;
        internal double? lineSpacing;

        internal ParagraphFormat() { }

        public ParagraphAlignment Alignment
        {
            get { return alignment ?? ParagraphAlignment.Left; }
            set { alignment = value; }
        }

        public LineSpacingRule LineSpacingRule
        {
            get { return lineSpacingRule ?? LineSpacingRule.Multiple; }
            set { lineSpacingRule = value; }
        }

        /// <summary>In points; with Multiple, 12 points is one line.</summary>
        public double LineSpacing
        {
            get { return lineSpacing ?? 12.0; }
            set { lineSpacing = value; }
        }

        internal ParagraphFormat Clone()
        {
            return (ParagraphFormat)MemberwiseClone();
        }
    }

    public class Border
    {
        /// <summary>null: not set (inherits); true: a single line; false: no line.</summary>
        internal bool? line;
        internal double width = 0.5;
        internal System.Drawing.Color color = System.Drawing.Color.Black;

        internal Border() { }

        public LineStyle LineStyle
        {
            set { line = true; }
        }

        /// <summary>In points.</summary>
        public double LineWidth
        {
            get { return width; }
            set { width = value; }
        }

        public System.Drawing.Color Color
        {
            get { return color; }
            set { color = value; }
        }

        internal void CopyFrom(Border other)
        {
            line = other.line;
            width = other.width;
            color = other.color;
        }
    }

    /// <summary>The four sides of a cell or a table.</summary>
    public class BorderCollection
    {
        internal readonly Border Top = new Border();
        internal readonly Border Left = new Border();
        internal readonly Border Right = new Border();
        private readonly Border _bottom = new Border();

        internal BorderCollection() { }

        public Border Bottom
        {
            get { return _bottom; }
        }

        /// <summary>Sets the line of all four sides.</summary>
        public LineStyle LineStyle
        {
            set
            {
                foreach (Border b in All())
                {
                    b.LineStyle = value;
                }
            }
        }

        /// <summary>Sets the colour of all four sides.</summary>
        public System.Drawing.Color Color
        {
            get { return _bottom.Color; }
            set
            {
                foreach (Border b in All())
                {
                    b.Color = value;
                }
            }
        }

        internal Border this[BorderType type]
        {
            get
            {
                switch (type)
                {
                    case BorderType.Top: return Top;
                    case BorderType.Left: return Left;
                    case BorderType.Right: return Right;
                    default: return _bottom;
                }
            }
        }

        internal Border[] All()
        {
            return new Border[] { Top, Left, _bottom, Right };
        }
    }

    /// <summary>Page size, margins and numbering of one section. Lengths are in points.</summary>
    public class PageSetup
    {
        internal bool lineGrid;

        internal PageSetup()
        {
            PaperSize = PaperSize.A4;
            TopMargin = 72;
            BottomMargin = 72;
            LeftMargin = 90;
            RightMargin = 90;
            HeaderDistance = 36;
            FooterDistance = 36;
            PageNumberStyle = NumberStyle.Arabic;
            PageStartingNumber = 1;
        }

        public PaperSize PaperSize { get; set; }
        public double TopMargin { get; set; }
        public double BottomMargin { get; set; }
        public double LeftMargin { get; set; }
        public double RightMargin { get; set; }
        public double HeaderDistance { get; set; }
        public double FooterDistance { get; set; }
        public NumberStyle PageNumberStyle { get; set; }
        public int PageStartingNumber { get; set; }
        public bool RestartPageNumbering { get; set; }

        /// <summary>LineGrid lays the body text on LinesPerPage grid lines.</summary>
        public SectionLayoutMode LayoutMode
        {
            set { lineGrid = true; }
        }

        public int LinesPerPage { get; set; }

        // A4 in points.
        internal double PageWidth { get { return 595.3; } }
        internal double PageHeight { get { return 841.9; } }

        internal PageSetup Clone()
        {
            return (PageSetup)MemberwiseClone();
        }
    }

    public class Style
    {
        internal readonly bool isTable;
        internal StyleIdentifier? identifier;
        private Font _font = new Font();
        private ParagraphFormat _paragraphFormat = new ParagraphFormat();

        internal Style(string name, bool table)
        {
            Name = name;
            isTable = table;
        }

        public string Name { get; set; }

        public Font Font
        {
            get { return _font; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return _paragraphFormat; }
        }

        internal Style Copy(string name)
        {
            Style copy = new Style(name, isTable);
            copy._font = _font.Clone();
            copy._paragraphFormat = _paragraphFormat.Clone();
            return copy;
        }
    }

    /// <summary>A new document holds the paragraph style Normal and the table style Table Normal.</summary>
    public class StyleCollection : IEnumerable<Style>
    {
        private readonly List<Style> _styles = new List<Style>();

        internal StyleCollection()
        {
            Style normal = new Style("Normal", false);
            normal.identifier = StyleIdentifier.Normal;
            _styles.Add(normal);
            Style tableNormal = new Style("Normal Table", true);
            tableNormal.identifier = StyleIdentifier.TableNormal;
            _styles.Add(tableNormal);
        }

        public int Count
        {
            get { return _styles.Count; }
        }

        public Style this[StyleIdentifier identifier]
        {
            get { return _styles.Find(s => s.identifier == identifier); }
        }

        /// <summary>Adds a copy of the style, with fonts and paragraph format, under a new name.</summary>
        public Style AddCopy(Style source)
        {
            Style copy = source.Copy(UniqueName(source.Name + " Copy"));
            _styles.Add(copy);
            return copy;
        }

        public Style Add(StyleType type, string name)
        {
            Style style = new Style(UniqueName(name), type == StyleType.Table);
            _styles.Add(style);
            return style;
        }

        public IEnumerator<Style> GetEnumerator()
        {
            return _styles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private string UniqueName(string name)
        {
            string result = name;
            for (int i = 1; _styles.Exists(s => s.Name == result); i++)
            {
                result = name + " " + i;
            }
            return result;
        }
    }
}
