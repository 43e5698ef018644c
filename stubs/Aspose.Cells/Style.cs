// Stand-in for Aspose.Cells, written to what the program calls (src/CMyExcel.cs), on NPOI.
// A Style is a plain set of values; Cell.SetStyle copies them, so the caller may keep changing
// one Style object after it has been applied.

namespace Aspose.Cells
{
    /// <summary>Horizontal alignment of a cell's content.</summary>
    public enum TextAlignmentType
    {
        /// <summary>What a new Style holds: text left, numbers right.</summary>
        General,
        Center
    }

    /// <summary>The font part of a Style.</summary>
    public class Font
    {
        /// <summary>Font family name; null keeps the file's default font.</summary>
        public string Name { get; set; }

        /// <summary>Size in points; 0 keeps the file's default size.</summary>
        public int Size { get; set; }
    }

    /// <summary>Formatting applied to cells through Cell.SetStyle.</summary>
    public class Style
    {
        private readonly Font _font = new Font();

        public TextAlignmentType HorizontalAlignment { get; set; }

        public Font Font
        {
            get { return _font; }
        }

        internal Style Copy()
        {
            Style copy = new Style();
            copy.HorizontalAlignment = HorizontalAlignment;
            copy.Font.Name = _font.Name;
            copy.Font.Size = _font.Size;
            return copy;
        }

        /// <summary>Identifies equal styles, so the saved file holds each one once.</summary>
        internal string Key
        {
            get { return (int)HorizontalAlignment + "|" + _font.Size + "|" + _font.Name; }
        }
    }
}
