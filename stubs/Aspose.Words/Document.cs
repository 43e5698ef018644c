// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: the document, its sections and fields.

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class Document
    {
        internal readonly List<Section> sections = new List<Section>();
        internal readonly List<Field> fields = new List<Field>();
        private readonly StyleCollection _styles = new StyleCollection();
        private int _pageCount = 1;

        public Document()
        {
            sections.Add(new Section(this, new PageSetup()));
        }

        public StyleCollection Styles
        {
            get { return _styles; }
        }

        /// <summary>Writes the document as a Word XML package (.docx content) to the path, whatever
        /// the format asked for: no binary .doc writer exists here.</summary>
        public void Save(string fileName, SaveFormat format)
        {
            DocxWriter.Write(this, fileName);
        }

        /// <summary>No layout engine exists here: the page count is taken from the explicit page
        /// and section breaks. Word lays the pages out again when it opens the file.</summary>
        public void UpdatePageLayout()
        {
            int breaks = 0;
            foreach (Section section in sections)
            {
                breaks += CountPageBreaks(section.body);
            }
            _pageCount = sections.Count + breaks;
        }

        /// <summary>Gives each field the result of its code: PAGE the section's first number,
        /// NUMPAGES the page count, "=" the sum of its terms. Inner fields are updated first.</summary>
        public void UpdateFields()
        {
            for (int i = fields.Count - 1; i >= 0; i--)
            {
                UpdateField(fields[i]);
            }
        }

        internal void UpdateField(Field field)
        {
            Paragraph para = field.start.parent;
            List<Node> inlines = para.inlines;
            string result = Evaluate(CodeText(field), para);

            int sep = inlines.IndexOf(field.separator);
            int end = inlines.IndexOf(field.end);
            Run first = inlines.Skip(sep + 1).Take(end - sep - 1).OfType<Run>().FirstOrDefault();
            Font font = (first != null) ? first.font : new Font();
            inlines.RemoveRange(sep + 1, end - sep - 1);
            para.Insert(sep + 1, new Run(result, font));
        }

        /// <summary>The field code, with each nested field replaced by its result.</summary>
        private static string CodeText(Field field)
        {
            List<Node> inlines = field.start.parent.inlines;
            StringBuilder code = new StringBuilder();
            int i = inlines.IndexOf(field.start) + 1;
            while (i < inlines.Count && inlines[i] != field.separator)
            {
                FieldChar mark = inlines[i] as FieldChar;
                if (mark != null && mark.kind == FieldCharKind.Start)
                {
                    code.Append(ResultText(mark.field));
                    i = inlines.IndexOf(mark.field.end) + 1;
                    continue;
                }
                Run run = inlines[i] as Run;
                if (run != null)
                {
                    code.Append(run.text);
                }
                i++;
            }
            return code.ToString().Trim();
        }

        private static string ResultText(Field field)
        {
            List<Node> inlines = field.start.parent.inlines;
            int sep = inlines.IndexOf(field.separator);
            int end = inlines.IndexOf(field.end);
            return string.Concat(inlines.Skip(sep + 1).Take(end - sep - 1).OfType<Run>().Select(r => r.text));
        }

        private string Evaluate(string code, Paragraph para)
        {
            // Only '+' and '-' between plain numbers are handled in this stub, and a term that
            // fails to parse is dropped; Word formula fields, which Aspose.Words evaluates, also
            // take '*', '/' and functions such as SUM.
            if (code.StartsWith("="))
            {
                double sum = 0;
                string expr = code.Substring(1).Replace(" ", "");
                int sign = 1;
                StringBuilder number = new StringBuilder();
                foreach (char ch in expr + "+")
                {
                    if (ch == '+' || ch == '-')
                    {
                        double value;
                        if (double.TryParse(number.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        {
                            sum += sign * value;
                        }
                        number.Clear();
                        sign = (ch == '-') ? -1 : 1;
                    }
                    else
                    {
                        number.Append(ch);
                    }
                }
                return sum.ToString("0.##", CultureInfo.InvariantCulture);
            }
            string name = code.Split(' ')[0].ToUpperInvariant();
            if (name == "PAGE")
            {
                // Every PAGE field in a section gets the same number here, whereas Aspose.Words
                // gives the number of the page the field lands on.
                PageSetup setup = SectionOf(para).pageSetup;
                return (setup.RestartPageNumbering ? setup.PageStartingNumber : 1).ToString(CultureInfo.InvariantCulture);
            }
            if (name == "NUMPAGES")
            {
                return _pageCount.ToString(CultureInfo.InvariantCulture);
            }
            // Any other field code ends with an empty result in this stub; Aspose.Words evaluates
            // many more field types.
            return "";
        }

        internal Section SectionOf(Paragraph para)
        {
            foreach (Section section in sections)
            {
                if (section.Contains(para))
                {
                    return section;
                }
            }
            return sections[0];
        }

        private static int CountPageBreaks(List<Node> blocks)
        {
            int count = 0;
            foreach (Node block in blocks)
            {
                Paragraph para = block as Paragraph;
                if (para != null)
                {
                    count += para.inlines.OfType<PageBreakNode>().Count();
                }
                Table table = block as Table;
                if (table != null)
                {
                    foreach (Row row in table.rows)
                    {
                        foreach (Cell cell in row.cells)
                        {
                            count += CountPageBreaks(cell.blocks);
                        }
                    }
                }
            }
            return count;
        }
    }

    /// <summary>A part of the document with its own page setup, body, header and footer.</summary>
    internal class Section
    {
        internal readonly Document doc;
        internal readonly PageSetup pageSetup;
        internal readonly List<Node> body;
        internal readonly Dictionary<HeaderFooterType, List<Node>> headersFooters = new Dictionary<HeaderFooterType, List<Node>>();

        internal Section(Document doc, PageSetup pageSetup)
        {
            this.doc = doc;
            this.pageSetup = pageSetup;
            body = NewStory(doc);
        }

        internal List<Node> Story(HeaderFooterType type)
        {
            List<Node> story;
            if (!headersFooters.TryGetValue(type, out story))
            {
                story = NewStory(doc);
                headersFooters[type] = story;
            }
            return story;
        }

        internal bool Contains(Paragraph para)
        {
            return Contains(body, para) || headersFooters.Values.Any(story => Contains(story, para));
        }

        private static bool Contains(List<Node> blocks, Paragraph para)
        {
            if (para.owner == blocks)
            {
                return true;
            }
            foreach (Table table in blocks.OfType<Table>())
            {
                foreach (Row row in table.rows)
                {
                    foreach (Cell cell in row.cells)
                    {
                        if (Contains(cell.blocks, para))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>A block list holding one empty paragraph.</summary>
        internal static List<Node> NewStory(Document doc)
        {
            List<Node> story = new List<Node>();
            Paragraph para = new Paragraph(doc);
            para.owner = story;
            story.Add(para);
            return story;
        }
    }
}
