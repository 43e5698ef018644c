// Stand-in for the Aspose.Words library, written to what the program calls; it saves a Word XML
// package through DocumentFormat.OpenXml. This file: the writer of the package (document,
// styles, headers, footers, pictures). Lengths go from points to twips (x 20) and EMUs (x 12700).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal class DocxWriter
    {
        private readonly Document _doc;
        private readonly Dictionary<Style, string> _styleIds = new Dictionary<Style, string>();
        private uint _pictureId;

        private DocxWriter(Document doc)
        {
            _doc = doc;
        }

        internal static void Write(Document doc, string fileName)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Create(fileName, WordprocessingDocumentType.Document))
            {
                new DocxWriter(doc).WritePackage(package);
            }
        }

        private void WritePackage(WordprocessingDocument package)
        {
            MainDocumentPart main = package.AddMainDocumentPart();
            StyleDefinitionsPart stylesPart = main.AddNewPart<StyleDefinitionsPart>();
            stylesPart.Styles = WriteStyles();

            W.Body body = new W.Body();
            for (int s = 0; s < _doc.sections.Count; s++)
            {
                Section section = _doc.sections[s];
                List<OpenXmlElement> blocks = WriteBlocks(section.body, main);
                W.SectionProperties sectPr = WriteSectionProperties(section, main);
                if (s == _doc.sections.Count - 1)
                {
                    body.Append(blocks);
                    body.Append(sectPr);
                    break;
                }
                // A section other than the last ends with a paragraph that holds its properties.
                W.Paragraph last = blocks.LastOrDefault() as W.Paragraph;
                if (last == null)
                {
                    last = new W.Paragraph();
                    blocks.Add(last);
                }
                if (last.ParagraphProperties == null)
                {
                    last.PrependChild(new W.ParagraphProperties());
                }
                last.ParagraphProperties.Append(sectPr);
                body.Append(blocks);
            }
            main.Document = new W.Document(body);
        }

        // ---------------------------------------------------------------- styles

        /// <summary>The Normal style's font and paragraph format become the document defaults, so
        /// that a table style can still override them inside its table.</summary>
        private W.Styles WriteStyles()
        {
            Style normal = _doc.Styles[StyleIdentifier.Normal];
            W.RunPropertiesBaseStyle rPrDefault = new W.RunPropertiesBaseStyle();
            rPrDefault.Append(RunChildren(normal.Font));
            W.ParagraphPropertiesBaseStyle pPrDefault = new W.ParagraphPropertiesBaseStyle();
            pPrDefault.Append(ParagraphChildren(normal.ParagraphFormat));
            W.Styles styles = new W.Styles(new W.DocDefaults(
                new W.RunPropertiesDefault(rPrDefault),
                new W.ParagraphPropertiesDefault(pPrDefault)));

            HashSet<string> used = new HashSet<string>();
            foreach (Style style in _doc.Styles)
            {
                string id = StyleId(style, used);
                W.Style element = new W.Style
                {
                    Type = style.isTable ? W.StyleValues.Table : W.StyleValues.Paragraph,
                    StyleId = id,
                    Default = (style.identifier != null) ? OnOffValue.FromBoolean(true) : null,
                };
                element.Append(new W.StyleName { Val = style.Name });
                if (style.identifier == StyleIdentifier.Normal)
                {
                    element.Append(new W.PrimaryStyle());
                    styles.Append(element);
                    continue;
                }
                W.StyleParagraphProperties pPr = new W.StyleParagraphProperties();
                pPr.Append(ParagraphChildren(style.ParagraphFormat));
                if (pPr.HasChildren)
                {
                    element.Append(pPr);
                }
                W.StyleRunProperties rPr = new W.StyleRunProperties();
                rPr.Append(RunChildren(style.Font));
                if (rPr.HasChildren)
                {
                    element.Append(rPr);
                }
                if (style.isTable)
                {
                    // A table style gets a fixed zero indent, zero top and bottom padding and
                    // 108-twip (5.4 pt) side padding, not values of its own. Aspose.Words writes
                    // the table properties held in the style.
                    element.Append(new W.StyleTableProperties(
                        new W.TableIndentation { Width = 0, Type = W.TableWidthUnitValues.Dxa },
                        new W.TableCellMarginDefault(
                            new W.TopMargin { Width = "0", Type = W.TableWidthUnitValues.Dxa },
                            new W.TableCellLeftMargin { Width = 108, Type = W.TableWidthValues.Dxa },
                            new W.BottomMargin { Width = "0", Type = W.TableWidthUnitValues.Dxa },
                            new W.TableCellRightMargin { Width = 108, Type = W.TableWidthValues.Dxa })));
                }
                styles.Append(element);
            }
            return styles;
        }

        private string StyleId(Style style, HashSet<string> used)
        {
            string id = (style.identifier == StyleIdentifier.Normal) ? "Normal"
                : (style.identifier == StyleIdentifier.TableNormal) ? "TableNormal"
                : new string(style.Name.Where(char.IsLetterOrDigit).ToArray());
            if (id.Length == 0 || used.Contains(id))
            {
                id = "Style" + (used.Count + 1);
            }
            used.Add(id);
            _styleIds[style] = id;
            return id;
        }

        /// <summary>rPr children in schema order: fonts, bold, size, underline.</summary>
        private static List<OpenXmlElement> RunChildren(Font font)
        {
            List<OpenXmlElement> children = new List<OpenXmlElement>();
            if (font.name != null || font.nameAscii != null)
            {
                W.RunFonts fonts = new W.RunFonts();
                if (font.name != null)
                {
                    fonts.EastAsia = font.name;
                    fonts.ComplexScript = font.name;
                }
                fonts.Ascii = font.NameAscii;
                fonts.HighAnsi = font.NameAscii;
                children.Add(fonts);
            }
            if (font.bold != null)
            {
                children.Add(new W.Bold { Val = OnOffValue.FromBoolean(font.bold.Value) });
                children.Add(new W.BoldComplexScript { Val = OnOffValue.FromBoolean(font.bold.Value) });
            }
            if (font.size != null)
            {
                string halfPoints = ((int)Math.Round(font.size.Value * 2)).ToString(CultureInfo.InvariantCulture);
                children.Add(new W.FontSize { Val = halfPoints });
                children.Add(new W.FontSizeComplexScript { Val = halfPoints });
            }
            if (font.underline != null)
            {
                // Any underline other than Single is written as none. Aspose.Words writes each of
                // its underline styles, such as double or dotted, as the matching Word value.
                children.Add(new W.Underline
                {
                    Val = (font.underline == Underline.Single) ? W.UnderlineValues.Single : W.UnderlineValues.None
                });
            }
            return children;
        }

        /// <summary>pPr children in schema order: line spacing, alignment.</summary>
        private static List<OpenXmlElement> ParagraphChildren(ParagraphFormat format)
        {
            List<OpenXmlElement> children = new List<OpenXmlElement>();
            if (format.lineSpacingRule != null || format.lineSpacing != null)
            {
                bool exact = format.LineSpacingRule == LineSpacingRule.Exactly;
                children.Add(new W.SpacingBetweenLines
                {
                    Line = Twips(format.LineSpacing).ToString(CultureInfo.InvariantCulture),
                    LineRule = exact ? W.LineSpacingRuleValues.Exact : W.LineSpacingRuleValues.Auto,
                });
            }
            if (format.alignment != null)
            {
                // Any alignment other than Center or Right is written as Left. Aspose.Words also
                // writes justified and distributed alignment as such.
                W.JustificationValues value = W.JustificationValues.Left;
                if (format.alignment == ParagraphAlignment.Center)
                {
                    value = W.JustificationValues.Center;
                }
                else if (format.alignment == ParagraphAlignment.Right)
                {
                    value = W.JustificationValues.Right;
                }
                children.Add(new W.Justification { Val = value });
            }
            return children;
        }

        // ---------------------------------------------------------------- sections

        private W.SectionProperties WriteSectionProperties(Section section, MainDocumentPart main)
        {
            W.SectionProperties sectPr = new W.SectionProperties();
            // Only the primary header and footer of each section are written; first-page and
            // even-page stories in headersFooters are left out of the package. Aspose.Words saves
            // every header and footer type a section has.
            foreach (KeyValuePair<HeaderFooterType, List<Node>> story in section.headersFooters)
            {
                if (story.Key == HeaderFooterType.HeaderPrimary)
                {
                    HeaderPart part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(WriteBlocks(story.Value, part));
                    sectPr.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
            }
            foreach (KeyValuePair<HeaderFooterType, List<Node>> story in section.headersFooters)
            {
                if (story.Key == HeaderFooterType.FooterPrimary)
                {
                    FooterPart part = main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer(WriteBlocks(story.Value, part));
                    sectPr.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
            }

            PageSetup setup = section.pageSetup;
            // Every section is written to start on a new page, whatever break made it.
            // Aspose.Words writes the section start held in the page setup, such as continuous or
            // even page.
            sectPr.Append(new W.SectionType { Val = W.SectionMarkValues.NextPage });
            sectPr.Append(new W.PageSize { Width = (uint)Twips(setup.PageWidth), Height = (uint)Twips(setup.PageHeight) });
            sectPr.Append(new W.PageMargin
            {
                Top = Twips(setup.TopMargin),
                Bottom = Twips(setup.BottomMargin),
                Left = (uint)Twips(setup.LeftMargin),
                Right = (uint)Twips(setup.RightMargin),
                Header = (uint)Twips(setup.HeaderDistance),
                Footer = (uint)Twips(setup.FooterDistance),
                Gutter = 0,
            });
            // Page numbers are always written as decimal here. Aspose.Words writes the page number
            // style of the page setup, such as roman numerals or letters.
            W.PageNumberType numbering = new W.PageNumberType { Format = W.NumberFormatValues.Decimal };
            if (setup.RestartPageNumbering)
            {
                numbering.Start = setup.PageStartingNumber;
            }
            sectPr.Append(numbering);
            if (setup.lineGrid && setup.LinesPerPage > 0)
            {
                double textHeight = setup.PageHeight - setup.TopMargin - setup.BottomMargin;
                sectPr.Append(new W.DocGrid { Type = W.DocGridValues.Lines, LinePitch = Twips(textHeight / setup.LinesPerPage) });
            }
            return sectPr;
        }

        // ---------------------------------------------------------------- blocks

        /// <summary>Paragraphs and tables of a story; part is where its pictures are stored.</summary>
        private List<OpenXmlElement> WriteBlocks(List<Node> blocks, OpenXmlPart part)
        {
            List<OpenXmlElement> result = new List<OpenXmlElement>();
            foreach (Node block in blocks)
            {
                Paragraph para = block as Paragraph;
                if (para != null)
                {
                    result.Add(WriteParagraph(para, part));
                }
                Table table = block as Table;
                if (table != null && table.rows.Count > 0)
                {
                    result.Add(WriteTable(table, part));
                }
            }
            if (!(result.LastOrDefault() is W.Paragraph))
            {
                result.Add(new W.Paragraph());
            }
            return result;
        }

        private W.Paragraph WriteParagraph(Paragraph para, OpenXmlPart part)
        {
            W.Paragraph element = new W.Paragraph();
            ParagraphFormat format = para.format;
            // Aspose.Words saves a paragraph's spacing unchanged. This writer overrides it for any
            // paragraph holding a picture unless the rule is already Multiple: it writes 12 points
            // as 240 twips (12 x 20) under the auto rule.
            if (para.inlines.OfType<Shape>().Any() && format.lineSpacingRule != LineSpacingRule.Multiple)
            {
                // An exact line height (set here or by a style) would cut the picture off: its
                // line is given single spacing.
                format = format.Clone();
                format.LineSpacingRule = LineSpacingRule.Multiple;
                format.LineSpacing = 12;
            }
            List<OpenXmlElement> pPr = ParagraphChildren(format);
            if (pPr.Count > 0)
            {
                element.Append(new W.ParagraphProperties(pPr));
            }

            // For each open field: true while its code is being written, false in its result.
            Stack<bool> inCode = new Stack<bool>();
            foreach (Node node in para.inlines)
            {
                FieldChar mark = node as FieldChar;
                if (mark != null)
                {
                    W.FieldCharValues type = W.FieldCharValues.Begin;
                    if (mark.kind == FieldCharKind.Start)
                    {
                        inCode.Push(true);
                    }
                    else if (mark.kind == FieldCharKind.Separator)
                    {
                        type = W.FieldCharValues.Separate;
                        inCode.Pop();
                        inCode.Push(false);
                    }
                    else
                    {
                        type = W.FieldCharValues.End;
                        inCode.Pop();
                    }
                    W.Run markRun = new W.Run();
                    List<OpenXmlElement> markPr = RunChildren(mark.field.font);
                    if (markPr.Count > 0)
                    {
                        markRun.Append(new W.RunProperties(markPr));
                    }
                    markRun.Append(new W.FieldChar { FieldCharType = type });
                    element.Append(markRun);
                    continue;
                }
                Run run = node as Run;
                if (run != null && run.text.Length > 0)
                {
                    element.Append(WriteRun(run, inCode.Count > 0 && inCode.Peek()));
                    continue;
                }
                if (node is PageBreakNode)
                {
                    element.Append(new W.Run(new W.Break { Type = W.BreakValues.Page }));
                    continue;
                }
                Shape shape = node as Shape;
                if (shape != null)
                {
                    element.Append(new W.Run(WritePicture(shape, part)));
                }
            }
            return element;
        }

        private static W.Run WriteRun(Run run, bool isFieldCode)
        {
            W.Run element = new W.Run();
            List<OpenXmlElement> rPr = RunChildren(run.font);
            if (rPr.Count > 0)
            {
                element.Append(new W.RunProperties(rPr));
            }
            if (isFieldCode)
            {
                element.Append(new W.FieldCode(run.text) { Space = SpaceProcessingModeValues.Preserve });
                return element;
            }
            // Tabs and line breaks are elements of their own; a carriage return is dropped.
            StringBuilder text = new StringBuilder();
            foreach (char ch in run.text + "\0")
            {
                if (ch != '\t' && ch != '\n' && ch != '\0')
                {
                    if (ch != '\r')
                    {
                        text.Append(ch);
                    }
                    continue;
                }
                if (text.Length > 0)
                {
                    element.Append(new W.Text(text.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                    text.Clear();
                }
                if (ch == '\t')
                {
                    element.Append(new W.TabChar());
                }
                else if (ch == '\n')
                {
                    element.Append(new W.Break());
                }
            }
            return element;
        }

        private W.Drawing WritePicture(Shape shape, OpenXmlPart part)
        {
            PartTypeInfo type = ImagePartType.Jpeg;
            byte[] data = shape.data;
            if (data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                type = ImagePartType.Png;
            }
            else if (data.Length > 2 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F')
            {
                type = ImagePartType.Gif;
            }
            else if (data.Length > 1 && data[0] == 'B' && data[1] == 'M')
            {
                type = ImagePartType.Bmp;
            }

            ImagePart image;
            if (part is HeaderPart)
            {
                image = ((HeaderPart)part).AddImagePart(type);
            }
            else if (part is FooterPart)
            {
                image = ((FooterPart)part).AddImagePart(type);
            }
            else
            {
                image = ((MainDocumentPart)part).AddImagePart(type);
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
            {
                image.FeedData(stream);
            }
            string relId = part.GetIdOfPart(image);

            long cx = (long)Math.Round(shape.width * 12700);
            long cy = (long)Math.Round(shape.height * 12700);
            uint id = ++_pictureId;
            return new W.Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "Picture " + id },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(
                            new A.Blip { Embed = relId },
                            new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            {
                DistanceFromTop = 0U,
                DistanceFromBottom = 0U,
                DistanceFromLeft = 0U,
                DistanceFromRight = 0U,
            });
        }

        // ---------------------------------------------------------------- tables

        /// <summary>Cells merged horizontally become one cell spanning their grid columns; cells
        /// merged vertically are written as a vertical merge over the rows.</summary>
        private W.Table WriteTable(Table table, OpenXmlPart part)
        {
            Row widest = table.rows.OrderByDescending(r => r.cells.Count).First();
            int[] grid = widest.cells.Select(c => Twips(c.CellFormat.EffectiveWidth)).ToArray();

            W.TableProperties tblPr = new W.TableProperties();
            if (table.Style != null && _styleIds.ContainsKey(table.Style))
            {
                tblPr.TableStyle = new W.TableStyle { Val = _styleIds[table.Style] };
            }
            tblPr.TableWidth = new W.TableWidth { Width = grid.Sum().ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa };
            if (table.centered)
            {
                tblPr.TableJustification = new W.TableJustification { Val = W.TableRowAlignmentValues.Center };
            }
            if (table.borders.All().Any(b => b.line != null))
            {
                W.TableBorders borders = new W.TableBorders();
                AppendBorders(borders, table.borders.Top, table.borders.Left, table.borders.Bottom, table.borders.Right);
                if (table.bordersCleared)
                {
                    borders.Append(new W.InsideHorizontalBorder { Val = W.BorderValues.Nil });
                    borders.Append(new W.InsideVerticalBorder { Val = W.BorderValues.Nil });
                }
                tblPr.TableBorders = borders;
            }
            tblPr.TableLayout = new W.TableLayout
            {
                Type = table.AllowAutoFit ? W.TableLayoutValues.Autofit : W.TableLayoutValues.Fixed
            };
            tblPr.TableCellMarginDefault = new W.TableCellMarginDefault(
                new W.TopMargin { Width = Twips(table.TopPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellLeftMargin { Width = (short)Twips(table.LeftPadding), Type = W.TableWidthValues.Dxa },
                new W.BottomMargin { Width = Twips(table.BottomPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellRightMargin { Width = (short)Twips(table.RightPadding), Type = W.TableWidthValues.Dxa });

            W.TableGrid tblGrid = new W.TableGrid();
            foreach (int width in grid)
            {
                tblGrid.Append(new W.GridColumn { Width = width.ToString(CultureInfo.InvariantCulture) });
            }
            W.Table element = new W.Table(tblPr, tblGrid);

            foreach (Row row in table.rows)
            {
                W.TableRow tr = new W.TableRow();
                if (row.RowFormat.Height > 0)
                {
                    // Row height is always written as at-least, whatever rule the row has.
                    // Aspose.Words writes the row's own height rule, so an exact height stays
                    // exact there.
                    tr.Append(new W.TableRowProperties(new W.TableRowHeight
                    {
                        Val = (uint)Twips(row.RowFormat.Height),
                        HeightType = W.HeightRuleValues.AtLeast,
                    }));
                }
                int start = 0;
                while (start < row.cells.Count)
                {
                    int end = start + 1;
                    while (end < row.cells.Count && row.cells[end].CellFormat.HorizontalMerge == CellMerge.Previous)
                    {
                        end++;
                    }
                    tr.Append(WriteCell(row.cells.GetRange(start, end - start), part));
                    start = end;
                }
                element.Append(tr);
            }
            return element;
        }

        /// <summary>One written cell from a run of grid cells: the first gives the format, the last
        /// the right border; text in the others is moved into it.</summary>
        private W.TableCell WriteCell(List<Cell> cells, OpenXmlPart part)
        {
            CellFormat first = cells[0].CellFormat;
            CellFormat last = cells[cells.Count - 1].CellFormat;

            W.TableCellProperties tcPr = new W.TableCellProperties();
            tcPr.TableCellWidth = new W.TableCellWidth
            {
                Width = cells.Sum(c => Twips(c.CellFormat.EffectiveWidth)).ToString(CultureInfo.InvariantCulture),
                Type = W.TableWidthUnitValues.Dxa,
            };
            if (cells.Count > 1)
            {
                tcPr.GridSpan = new W.GridSpan { Val = cells.Count };
            }
            if (first.VerticalMerge == CellMerge.First)
            {
                tcPr.VerticalMerge = new W.VerticalMerge { Val = W.MergedCellValues.Restart };
            }
            else if (first.VerticalMerge == CellMerge.Previous)
            {
                tcPr.VerticalMerge = new W.VerticalMerge();
            }
            if (new Border[] { first.Borders.Top, first.Borders.Left, first.Borders.Bottom, last.Borders.Right }.Any(b => b.line != null))
            {
                W.TableCellBorders borders = new W.TableCellBorders();
                AppendBorders(borders, first.Borders.Top, first.Borders.Left, first.Borders.Bottom, last.Borders.Right);
                tcPr.TableCellBorders = borders;
            }
            if (first.topPadding != null || first.leftPadding != null || first.bottomPadding != null || first.rightPadding != null)
            {
                W.TableCellMargin margin = new W.TableCellMargin();
                if (first.topPadding != null)
                {
                    margin.TopMargin = new W.TopMargin { Width = Twips(first.TopPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa };
                }
                if (first.leftPadding != null)
                {
                    margin.LeftMargin = new W.LeftMargin { Width = Twips(first.LeftPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa };
                }
                if (first.bottomPadding != null)
                {
                    margin.BottomMargin = new W.BottomMargin { Width = Twips(first.BottomPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa };
                }
                if (first.rightPadding != null)
                {
                    margin.RightMargin = new W.RightMargin { Width = Twips(first.RightPadding).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa };
                }
                tcPr.TableCellMargin = margin;
            }
            if (first.centered)
            {
                tcPr.TableCellVerticalAlignment = new W.TableCellVerticalAlignment { Val = W.TableVerticalAlignmentValues.Center };
            }

            List<Node> blocks = new List<Node>(cells[0].blocks);
            foreach (Cell other in cells.Skip(1))
            {
                blocks.AddRange(other.blocks.Where(b => !(b is Paragraph) || ((Paragraph)b).inlines.Count > 0));
            }
            W.TableCell element = new W.TableCell(tcPr);
            element.Append(WriteBlocks(blocks, part));
            return element;
        }

        /// <summary>Appends the sides that were set, in schema order; a side not set is left to
        /// the table or style.</summary>
        private static void AppendBorders(OpenXmlCompositeElement container, Border top, Border left, Border bottom, Border right)
        {
            AppendBorder(container, new W.TopBorder(), top);
            AppendBorder(container, new W.LeftBorder(), left);
            AppendBorder(container, new W.BottomBorder(), bottom);
            AppendBorder(container, new W.RightBorder(), right);
        }

        private static void AppendBorder(OpenXmlCompositeElement container, W.BorderType element, Border border)
        {
            if (border.line == null)
            {
                return;
            }
            // Any side that is set is drawn as a single line, its width in eighths of a point with
            // a floor of 2: a 0.1 pt border gives 2 and a 1.5 pt border gives 12. Aspose.Words
            // writes the border's own line style, such as double or dotted.
            if (border.line == true)
            {
                element.Val = W.BorderValues.Single;
                element.Size = (uint)Math.Max(2, Math.Round(border.width * 8));
                element.Space = 0;
                System.Drawing.Color c = border.color;
                element.Color = string.Format("{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
            }
            else
            {
                element.Val = W.BorderValues.Nil;
            }
            container.Append(element);
        }

        private static int Twips(double points)
        {
            return (int)Math.Round(points * 20);
        }
    }
}
