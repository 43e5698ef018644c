// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: the document's content nodes (paragraphs,
// runs, fields, pictures).

using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    /// <summary>A piece of content: a block (paragraph, table) or an inline (run, picture, field mark).</summary>
    public abstract class Node
    {
        /// <summary>The block list holding a block node.</summary>
        internal List<Node> owner;
        /// <summary>The paragraph holding an inline node.</summary>
        internal Paragraph parent;

        internal Node() { }
    }

    public class Paragraph : Node
    {
        internal readonly List<Node> inlines = new List<Node>();
        internal ParagraphFormat format = new ParagraphFormat();

        public Paragraph(Document doc) { }

        public Node AppendChild(Node child)
        {
            child.parent = this;
            inlines.Add(child);
            return child;
        }

        internal void Insert(int index, Node child)
        {
            child.parent = this;
            inlines.Insert(index, child);
        }
    }

    /// <summary>Text with one font. '\n' in the text becomes a line break and '\t' a tab.</summary>
    public class Run : Node
    {
        internal string text;
        internal Font font;

        public Run(Document doc, string text)
        {
            this.text = text ?? "";
            font = new Font();
        }

        internal Run(string text, Font font)
        {
            this.text = text;
            this.font = font;
        }
    }

    /// <summary>The paragraphs of a cell.</summary>
    public class ParagraphCollection
    {
        private readonly List<Node> _blocks;

        internal ParagraphCollection(List<Node> blocks)
        {
            _blocks = blocks;
        }

        public int Count
        {
            get { return _blocks.OfType<Paragraph>().Count(); }
        }

        public Paragraph this[int index]
        {
            get { return _blocks.OfType<Paragraph>().ElementAt(index); }
        }

        public void Add(Paragraph paragraph)
        {
            paragraph.owner = _blocks;
            _blocks.Add(paragraph);
        }
    }

    /// <summary>A page break inside a paragraph.</summary>
    internal class PageBreakNode : Node
    {
    }

    internal enum FieldCharKind { Start, Separator, End }

    /// <summary>The start, separator or end mark of a field. Between start and separator lie the
    /// runs of the field code (and nested fields), between separator and end the result.</summary>
    internal class FieldChar : Node
    {
        internal readonly FieldCharKind kind;
        internal readonly Fields.Field field;

        internal FieldChar(FieldCharKind kind, Fields.Field field)
        {
            this.kind = kind;
            this.field = field;
        }
    }
}

namespace Aspose.Words.Fields
{
    /// <summary>A field made by DocumentBuilder.InsertField: PAGE, NUMPAGES or a formula "=".</summary>
    public class Field
    {
        internal readonly FieldChar start;
        internal readonly FieldChar separator;
        internal readonly FieldChar end;
        /// <summary>The font of the field marks.</summary>
        internal Font font = new Font();

        internal Field()
        {
            start = new FieldChar(FieldCharKind.Start, this);
            separator = new FieldChar(FieldCharKind.Separator, this);
            end = new FieldChar(FieldCharKind.End, this);
        }

        /// <summary>The mark between code and result; moving there places the cursor at the end
        /// of the field code.</summary>
        public Node Separator
        {
            get { return separator; }
        }
    }
}

namespace Aspose.Words.Drawing
{
    /// <summary>An inline picture, sized in points.</summary>
    public class Shape : Node
    {
        internal readonly byte[] data;
        internal readonly double width;
        internal readonly double height;

        internal Shape(byte[] data, double width, double height)
        {
            this.data = data;
            this.width = width;
            this.height = height;
        }
    }
}
