// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: the enumerations, holding the values called.

namespace Aspose.Words
{
    /// <summary>Every format is written as a Word XML package (.docx content) to the path given.</summary>
    public enum SaveFormat { Doc }

    public enum HeaderFooterType { HeaderPrimary, FooterPrimary }

    public enum ParagraphAlignment { Left, Center, Right }

    /// <summary>Exactly: LineSpacing is the line height in points. Multiple: LineSpacing / 12 lines.</summary>
    public enum LineSpacingRule { Exactly, Multiple }

    public enum NumberStyle { Arabic }

    public enum BreakType { PageBreak, SectionBreakNewPage }

    public enum LineStyle { Single }

    public enum BorderType { Top, Bottom, Left, Right }

    public enum HeightRule { AtLeast }

    public enum Underline { None, Single }

    public enum PaperSize { A4 }

    public enum SectionLayoutMode { LineGrid }

    public enum StyleIdentifier { Normal, TableNormal }

    public enum StyleType { Table }
}

namespace Aspose.Words.Tables
{
    /// <summary>First starts a merged range; Previous joins the cell to the one before it
    /// (left for horizontal, above for vertical).</summary>
    public enum CellMerge { None, First, Previous }

    public enum CellVerticalAlignment { Center }

    public enum AutoFitBehavior { FixedColumnWidths }

    public enum TableAlignment { Center }
}
