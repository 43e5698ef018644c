// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: the builder, a cursor inside a paragraph
// that writes at its place with the current font.

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private readonly Stack<Font> _fontStack = new Stack<Font>();
        private Font _font = new Font();
        private Section _section;
        private Paragraph _para;
        private int _index;

        // The table being built and the place the cursor returns to after it.
        private Table _table;
        private Row _row;
        private Paragraph _afterTablePara;
        private int _afterTableIndex;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            MoveToDocumentEnd();
        }

        /// <summary>The font of the text written from now on.</summary>
        public Font Font
        {
            get { return _font; }
        }

        /// <summary>The format of the paragraph at the cursor; new paragraphs copy it.</summary>
        public ParagraphFormat ParagraphFormat
        {
            get { return _para.format; }
        }

        /// <summary>The page setup of the section at the cursor.</summary>
        public PageSetup PageSetup
        {
            get { return _section.pageSetup; }
        }

        public Paragraph CurrentParagraph
        {
            get { return _para; }
        }

        public void PushFont()
        {
            _fontStack.Push(_font.Clone());
        }

        /// <summary>Restores the font last pushed; does nothing when none was pushed.</summary>
        public void PopFont()
        {
            if (_fontStack.Count > 0)
            {
                _font = _fontStack.Pop();
            }
        }

        /// <summary>To the start of the section's body.</summary>
        public void MoveToSection(int sectionIndex)
        {
            _section = _doc.sections[sectionIndex];
            SetCursor((Paragraph)_section.body.First(n => n is Paragraph), 0);
        }

        /// <summary>To the end of the header or footer of the current section, made when missing.</summary>
        public void MoveToHeaderFooter(HeaderFooterType type)
        {
            MoveToEndOf(_section.Story(type));
        }

        public void MoveToDocumentEnd()
        {
            _section = _doc.sections[_doc.sections.Count - 1];
            MoveToEndOf(_section.body);
        }

        /// <summary>A paragraph: to its end. An inline node (a field's separator): just before it.</summary>
        public void MoveTo(Node node)
        {
            Paragraph para = node as Paragraph;
            if (para != null)
            {
                SetCursor(para, para.inlines.Count);
            }
            else
            {
                SetCursor(node.parent, node.parent.inlines.IndexOf(node));
            }
            _section = _doc.SectionOf(_para);
        }

        /// <summary>To just after the field (isAfter) or just before it.</summary>
        public void MoveToField(Field field, bool isAfter)
        {
            Paragraph para = field.start.parent;
            SetCursor(para, isAfter ? para.inlines.IndexOf(field.end) + 1 : para.inlines.IndexOf(field.start));
        }

        /// <summary>To a cell of the tableIndex-th table of the current section's body, the cell given
        /// by its grid position (merged cells keep their positions), charIndex characters into it.</summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int charIndex)
        {
            Table table = _section.body.OfType<Table>().ElementAt(tableIndex);
            Paragraph para = table.rows[rowIndex].cells[columnIndex].Paragraphs[0];
            int index = 0;
            for (int chars = 0; index < para.inlines.Count && chars < charIndex; index++)
            {
                Run run = para.inlines[index] as Run;
                chars += (run != null) ? run.text.Length : 0;
            }
            SetCursor(para, index);
        }

        /// <summary>Writes text at the cursor; each "\n" (or "\r\n") starts a new paragraph.</summary>
        public void Write(string text)
        {
            string[] lines = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    InsertParagraph();
                }
                if (lines[i].Length > 0)
                {
                    InsertInline(new Run(lines[i], _font.Clone()));
                }
            }
        }

        /// <summary>Writes text, then ends the paragraph.</summary>
        public void Writeln(string text)
        {
            Write(text);
            InsertParagraph();
        }

        /// <summary>Ends the paragraph at the cursor; what followed the cursor moves into a new
        /// paragraph with the same format, where the cursor then is. Returns that new paragraph.</summary>
        public Paragraph InsertParagraph()
        {
            Paragraph para = new Paragraph(_doc);
            para.format = _para.format.Clone();
            List<Node> tail = _para.inlines.GetRange(_index, _para.inlines.Count - _index);
            _para.inlines.RemoveRange(_index, tail.Count);
            foreach (Node node in tail)
            {
                para.AppendChild(node);
            }
            List<Node> owner = _para.owner;
            para.owner = owner;
            owner.Insert(owner.IndexOf(_para) + 1, para);
            SetCursor(para, 0);
            return para;
        }

        /// <summary>Inserts a field with the given code (PAGE, NUMPAGES, "=") at the cursor, its
        /// result computed now; the cursor ends up after the field.</summary>
        public Field InsertField(string fieldCode)
        {
            Field field = new Field();
            field.font = _font.Clone();
            InsertInline(field.start);
            InsertInline(new Run(" " + fieldCode + " ", _font.Clone()));
            InsertInline(field.separator);
            InsertInline(new Run("", _font.Clone()));
            InsertInline(field.end);
            _doc.fields.Add(field);
            _doc.UpdateField(field);
            return field;
        }

        /// <summary>PageBreak: what follows starts a new paragraph on a new page.
        /// SectionBreakNewPage: what follows the cursor in the body moves into a new section that
        /// starts on a new page; from a header or footer, the cursor goes to the same header or
        /// footer of the new section.</summary>
        public void InsertBreak(BreakType breakType)
        {
            if (breakType == BreakType.PageBreak)
            {
                InsertParagraph();
                InsertInline(new PageBreakNode());
                return;
            }

            PageSetup setup = _section.pageSetup.Clone();
            setup.RestartPageNumbering = false;
            Section section = new Section(_doc, setup);
            _doc.sections.Insert(_doc.sections.IndexOf(_section) + 1, section);

            if (_para.owner == _section.body)
            {
                Paragraph para = InsertParagraph();
                List<Node> body = _section.body;
                int from = body.IndexOf(para);
                section.body.Clear();
                foreach (Node block in body.GetRange(from, body.Count - from))
                {
                    block.owner = section.body;
                    section.body.Add(block);
                }
                body.RemoveRange(from, body.Count - from);
                _section = section;
                SetCursor(para, 0);
                return;
            }

            foreach (KeyValuePair<HeaderFooterType, List<Node>> story in _section.headersFooters)
            {
                if (story.Value == _para.owner)
                {
                    _section = section;
                    MoveToHeaderFooter(story.Key);
                    return;
                }
            }
            _section = section;
            MoveToEndOf(section.body);
        }

        /// <summary>Inserts the picture in the file (JPEG or PNG) at the cursor, sized in points.</summary>
        public Shape InsertImage(string fileName, double width, double height)
        {
            Shape shape = new Shape(File.ReadAllBytes(fileName), width, height);
            InsertInline(shape);
            return shape;
        }

        /// <summary>Starts a table just before the paragraph at the cursor.</summary>
        public Table StartTable()
        {
            _table = new Table();
            List<Node> owner = _para.owner;
            _table.owner = owner;
            owner.Insert(owner.IndexOf(_para), _table);
            _afterTablePara = _para;
            _afterTableIndex = _index;
            _row = null;
            return _table;
        }

        /// <summary>Adds a cell to the current row (starting a row when none is open) and moves the
        /// cursor into it; the cell's paragraph takes the format of the paragraph the cursor was in.</summary>
        public Cell InsertCell()
        {
            if (_row == null)
            {
                _row = new Row();
                _table.rows.Add(_row);
            }
            Cell cell = new Cell(_doc);
            _row.cells.Add(cell);
            cell.Paragraphs[0].format = _para.format.Clone();
            SetCursor(cell.Paragraphs[0], 0);
            return cell;
        }

        public Row EndRow()
        {
            Row row = _row;
            _row = null;
            return row;
        }

        /// <summary>Ends the table; the cursor goes back to the paragraph after it.</summary>
        public Table EndTable()
        {
            Table table = _table;
            _table = null;
            _row = null;
            SetCursor(_afterTablePara, _afterTableIndex);
            return table;
        }

        private void InsertInline(Node node)
        {
            _para.Insert(_index, node);
            _index++;
        }

        private void MoveToEndOf(List<Node> story)
        {
            Paragraph last = (Paragraph)story.Last(n => n is Paragraph);
            SetCursor(last, last.inlines.Count);
        }

        private void SetCursor(Paragraph para, int index)
        {
            _para = para;
            _index = index;
        }
    }
}
