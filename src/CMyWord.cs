/*
 * Base class for exporting reports to Word documents through Aspose.Words. The constructor calls
 * Initilized, which creates the shared Document and DocumentBuilder, runs the virtual SetPageSetup
 * and CreateTableStyle hooks, and prepares ten temporary image paths under WorkingDir\Temp.
 * Derived exporters override ExportToWord and build content with the table, cell, merge, font and
 * header and footer helpers, which act at the builder's cursor or on tables it returned. Save
 * writes the document in .doc format and sets doc and builder to null. Helpers that use them then
 * fail until Initilized runs again, which ExportToWord does when doc is null.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using Aspose.Words;
using Aspose.Words.Tables;

namespace DRANEVIO
{
    public class CMyWord
    {
        /// <summary>
        /// Shared by all helpers: builder writes into doc at its cursor. Both are replaced by
        /// Initilized and cleared by Save.
        /// </summary>
        protected Document doc;
        protected DocumentBuilder builder;
        /// <summary>
        /// Custom table style, found or created by InitializedStyle and applied to tables by
        /// SetTableFormat.
        /// </summary>
        protected Style _tableStyle;
        protected int _nPageNum;
        /// <summary>
        /// Ten paths for temporary curve images, filled by Initilized and deleted by
        /// RemoveAllTmpFile.
        /// </summary>
        protected string[] tmpfilePathArr = new string[10];
        /// <summary>
        /// Extra temporary image path that RemoveAllTmpFile also deletes when the file exists.
        /// </summary>
        protected string szPilePicPath = "";

        protected int _graphWidth = 553;
        protected int _graphHeight = 888;

        protected int _rulerHeight = 50;
        protected int _rulerWidth = 50;

        protected string m_strDocFilePath = string.Empty;

        protected double _docLineHeight = 21;
        /// <summary>
        /// Usable page size, overwritten from PrintPageInfo by SetPageInfo.
        /// </summary>
        protected int _pageUsedWidth = 550;
        protected int _pageUsedHeight = 888;
        protected int _nNumPages = 1;

        public CMyWord()
        {
            // The virtual hooks run from here, so an override of SetPageSetup or CreateTableStyle
            // executes before the derived class's constructor body and cannot rely on fields that
            // body sets.
            Initilized();
        }

        ~CMyWord()
        {
            doc = null;
            builder = null;
        }

        public virtual void ExportToWord(string strDocPath, bool bOpen = false)
        {
            // The base only restores a live document after an earlier Save cleared it; derived
            // classes add the content and call Save.
            if (null == doc)
            {
                Initilized();
            }

        }

        /// <summary>
        /// Resets the export state: new document and builder, page setup, table style, temporary
        /// image paths and page counters.
        /// </summary>
        protected void Initilized()
        {
            doc = new Document();
            builder = new DocumentBuilder(doc);
            SetPageSetup();
            CreateTableStyle();
            bool bExistDictionary = true;
            string strTmpPath = App.WorkingDir + "\\Temp";
            if (!Directory.Exists(strTmpPath))
            {
                // If the Temp folder cannot be made, every temporary path is left empty.
                // RemoveAllTmpFile then skips them, because File.Exists returns false for an empty
                // path.
                if (!Directory.CreateDirectory(strTmpPath).Exists)
                {
                    bExistDictionary = false;
                }
            }
            for (int i = 0; i < 10; i++)
            {
                // E.g. i = 0 gives Temp\curve_1.jpg and i = 9 gives Temp\curve_10.jpg.
                tmpfilePathArr[i] = bExistDictionary ? (strTmpPath + string.Format("\\curve_{0}.jpg", i + 1)): "";
            }
            _nPageNum = 0;
            _nNumPages = 1;
        }

        protected void Save(bool bOpen=false)
        {
            // The derived export must set m_strDocFilePath first. With an empty path nothing is
            // saved, doc and builder stay alive, and nothing is opened.
            if (string.IsNullOrEmpty(m_strDocFilePath))
            {
                return;
            }
            // The document is written in .doc format whatever extension the path has.
            doc.Save(m_strDocFilePath, SaveFormat.Doc);
            
            // Releasing doc and builder ends this export; the next ExportToWord call rebuilds
            // them.
            builder = null;
            doc = null;

            if (bOpen)
            {
                OpenCurWord(m_strDocFilePath);
            }
        }

        protected void HeadersFooters()
        {
            // Nothing is written and no layout update happens unless a header, a footer or page
            // numbers are requested.
            if (!App.PrintPageInfo.IsCheckHead && 
                !App.PrintPageInfo.IsCheckFoot && 
                !App.PrintPageInfo.IsPrintNumber)
            {
                return;
            }

            // Only the primary header and footer of the first section are written.
            builder.MoveToSection(0);
            if (App.PrintPageInfo.IsCheckHead && !string.IsNullOrEmpty(App.PrintPageInfo.HeadContent))
            {
                builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
                // PopFont then PushFont restores formatting saved by an earlier block and saves it
                // again before this block changes the size and name.
                builder.PopFont();
                builder.PushFont();
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.HeadPosIndex);
                builder.Font.Size = App.PrintPageInfo.HeadHeight;
                builder.Font.Name = App.PrintPageInfo.FontFamilyNames[App.PrintPageInfo.HeadFontIndex];
                builder.Write(App.PrintPageInfo.HeadContent);
            }

            // Plain footer text is written here only when page numbers are off. With page numbers
            // on, the else branch writes the number first and the footer text after it.
            if (App.PrintPageInfo.IsCheckFoot && 
                !App.PrintPageInfo.IsPrintNumber && 
                !string.IsNullOrEmpty(App.PrintPageInfo.FootContent))
            {
                builder.PopFont();
                builder.PushFont();
                builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                builder.Font.Size = App.PrintPageInfo.FootHeight;
                builder.Font.Name = App.PrintPageInfo.FontFamilyNames[App.PrintPageInfo.FootFontIndex];
                builder.Write(App.PrintPageInfo.FootContent);
            }
            else if (App.PrintPageInfo.IsPrintNumber)
            {
                builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
                // Numbering uses Arabic digits and restarts at StartPageNum.
                builder.PageSetup.PageNumberStyle = NumberStyle.Arabic;
                builder.PageSetup.PageStartingNumber = App.PrintPageInfo.StartPageNum;
                builder.PageSetup.RestartPageNumbering = true;
                builder.PopFont();
                builder.PushFont();
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.NumberPosIndex);
                builder.Font.Size = App.PrintPageInfo.FootHeight;
                builder.Font.Name = App.PrintPageInfo.FontFamilyNames[App.PrintPageInfo.FootFontIndex];

                WritePageOnFooter();
                if (App.PrintPageInfo.IsCheckFoot && !string.IsNullOrEmpty(App.PrintPageInfo.FootContent))
                {
                    // The footer text goes into its own paragraph below the page number.
                    builder.InsertParagraph();
                    builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                    builder.Write(App.PrintPageInfo.FootContent);
                }
            }

            builder.MoveToDocumentEnd();
            // Page layout and fields are refreshed so the PAGE, NUMPAGES and = fields hold
            // computed values in the saved file.
            doc.UpdatePageLayout();
            doc.UpdateFields();
        }

        /// <summary>
        /// PageNumType picks the format: 1 gives .N. and 2 gives -N-. 3 gives "N Page", or 第N页 in
        /// Chinese, and 4 adds the total, as in "N Page of T". Any other value writes the bare page
        /// number.
        /// </summary>
        private void WritePageOnFooter()
        {
            if ((1 == App.PrintPageInfo.PageNumType)||
                (2 == App.PrintPageInfo.PageNumType))
            {
                string strSymbol = (1 == App.PrintPageInfo.PageNumType) ? "." : "-";
                builder.Write(strSymbol);
                builder.InsertField("PAGE");
                builder.Write(strSymbol);
            }
            else if ((3 == App.PrintPageInfo.PageNumType)||
                     (4 == App.PrintPageInfo.PageNumType))
            {
                if (ELanguage.Chinese == App.DisplaySetting.Language)
                {
                    builder.Write("第");
                }
                builder.InsertField("PAGE");
                string strPage = (ELanguage.Chinese == App.DisplaySetting.Language) ? "页" : " Page";
                if (4 == App.PrintPageInfo.PageNumType)
                {
                    strPage += (ELanguage.Chinese == App.DisplaySetting.Language) ? "，共" : " of ";
                }
                builder.Write(strPage);
            }

            if (4 == App.PrintPageInfo.PageNumType)
            {
                // Builds an = field whose code holds a nested NUMPAGES field plus StartPageNum -
                // 1, so the total matches the restarted numbering. E.g. StartPageNum 3 and 5 pages
                // give NUMPAGES+2, which is 7.
                Aspose.Words.Fields.Field fld = builder.InsertField("=");
                // Moving to the separator places the cursor inside the field code; MoveToField
                // with true then returns it after the field end.
                builder.MoveTo(fld.Separator);
                builder.InsertField("NUMPAGES");
                string strPageAdd = string.Format("+{0:D}", App.PrintPageInfo.StartPageNum-1);
                builder.Write(strPageAdd);
                builder.MoveToField(fld, true);
                if (ELanguage.Chinese == App.DisplaySetting.Language)
                {
                    builder.Write("页");
                }
            }

            // Types 1 to 4 are complete at this point; only other values fall through to a plain
            // PAGE field.
            if ((0 < App.PrintPageInfo.PageNumType) && (4 >= App.PrintPageInfo.PageNumType))
            {
                return;
            }
            builder.InsertField("PAGE");
        }

        /// <summary>
        /// Wraps the image in a one-cell table without borders, with the cell 4 points wider than
        /// the picture. It always returns true.
        /// </summary>
        protected bool InsertImage(string fileName, int picW, int picH)
        {
            builder.StartTable();
            Cell cell = builder.InsertCell();
            builder.InsertImage(fileName, picW, picH);
            SetCellFormat(cell, picW + 4, false);
            builder.EndRow();
            SetTableFormat(builder.EndTable(), false);
            return true;
        }

        /// <summary>
        /// Deletes whichever temporary images exist and skips the missing ones.
        /// </summary>
        protected void RemoveAllTmpFile()
        {
            for (int i = 0; i < 10; i++)
            {
                if (!File.Exists(tmpfilePathArr[i]))
                {
                    continue;
                }
                File.Delete(tmpfilePathArr[i]);
            }
            if (File.Exists(szPilePicPath))
            {
                File.Delete(szPilePicPath);
            }

        }

        /// <summary>
        /// Checks the last three or four characters for doc or docx in all-lowercase or
        /// all-uppercase letters. E.g. report.docx and REPORT.DOC pass but report.Doc does not. A
        /// name shorter than three characters makes IndexOf throw because the start index is
        /// negative.
        /// </summary>
        protected bool CheckExtNameVaild(string fileName)
        {
            int length = fileName.Length;
            if (((-1 != fileName.IndexOf("doc", length - 3)) ||
                 (-1 != fileName.IndexOf("DOC", length - 3))) ||
                (((-1 != fileName.IndexOf("docx", length - 4)) ||
                  (-1 != fileName.IndexOf("DOCX", length - 4)))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 0 is left, 1 is center, and any other value, including negatives, is right.
        /// </summary>
        protected ParagraphAlignment IntConvertAlignment(int headerfooterpos)
        {
            if (headerfooterpos == 0)
            {
                return ParagraphAlignment.Left;
            }
            else if (headerfooterpos == 1)
            {
                return ParagraphAlignment.Center;
            }
            else
            {
                return ParagraphAlignment.Right;
            }
        }

        protected void SetCellFormat(Cell cell, double cellW, bool bFixedColWidth)
        {
            cell.CellFormat.Borders.LineStyle = LineStyle.Single;
            cell.CellFormat.Borders.Color = Color.Black;
            // A fixed width sets the cell width directly; otherwise only a preferred width in
            // points is given, and layout may adjust it.
            if (bFixedColWidth)
            {
                cell.CellFormat.Width = cellW;
            }
            else
            {
                cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(cellW);
            }
            // Earlier merge flags are cleared, so formatting a cell after merging it undoes the
            // merge.
            cell.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            cell.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.None;
            cell.CellFormat.VerticalAlignment = Aspose.Words.Tables.CellVerticalAlignment.Center;
            // Side padding is 2 mm, about 5.67 points after ToBang; top and bottom padding are
            // zero.
            cell.CellFormat.LeftPadding = ToBang(2);
            cell.CellFormat.TopPadding = 0;
            cell.CellFormat.RightPadding = ToBang(2);
            cell.CellFormat.BottomPadding = 0;
        }

        protected void SetRowFormat(Row row, double rowH)
        {
            // AtLeast lets a row grow taller than rowH when its content needs more room.
            row.RowFormat.HeightRule = HeightRule.AtLeast;
            row.RowFormat.Height = rowH;
        }

        protected void SetTableFormat(Table table, bool bWithBorders)
        {
            table.LeftPadding = ToBang(0);
            table.TopPadding = ToBang(0);
            table.RightPadding = ToBang(0);
            table.BottomPadding = ToBang(0);
            table.AllowAutoFit =true;
            table.AutoFit(AutoFitBehavior.FixedColumnWidths);
            // Applies the shared table style; tables requested without borders then lose all their
            // borders.
            table.Style = this._tableStyle;
            if (!bWithBorders)
            {
                table.ClearBorders();
            }
        }

        protected void OpenCurWord(string wordPath)
        {
            if (LocalMachineOfficeInfo.IsInstallWord() || LocalMachineOfficeInfo.IsInstallWPS())
            {
                using (Process kProcess = new Process())
                {
                    kProcess.StartInfo.FileName = wordPath;
                    // A document opens through the shell; .NET no longer uses it by default.
                    kProcess.StartInfo.UseShellExecute = true;
                    kProcess.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                    kProcess.Start();
                }
            }
        }

        /// <summary>
        /// Builds a row-by-col grid at the builder's cursor with every cell and row formatted
        /// alike, and returns the table for SetCellText and the merge helpers.
        /// </summary>
        protected Table InsertTable(int row, int col, double rowHeight, double colWidth, bool bFixedColWidth)
        {
            builder.StartTable();
            for (int i = 0; i < row; ++i)
            {
                for (int j = 0; j < col; ++j)
                {
                    Cell cell = builder.InsertCell();
                    SetCellFormat(cell, colWidth, bFixedColWidth);
                }
                Row curRow = builder.EndRow();
                SetRowFormat(curRow, rowHeight);
            }
            return builder.EndTable();
        }

        protected Aspose.Words.Tables.Cell GetCell(Table table, int row, int col)
        {
            if (null != table.Rows)
            {
                if (null != table.Rows[row])
                {
                    return table.Rows[row].Cells[col];
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the text on newline characters and puts one line per paragraph, adding paragraphs
        /// as needed. Runs are appended, so existing text stays. E.g. A\nB in an empty cell puts A
        /// in the first paragraph and B in a new second one. Empty text or an out-of-range or
        /// missing part returns silently.
        /// </summary>
        protected void SetCellText(Table table, int row, int col, string strText)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return;
            }

            if ((null == table.Rows) || (0 > row) || (table.Rows.Count <= row))
            {
                return;
            }
            Aspose.Words.Tables.CellCollection kCells = (null == table.Rows[row]) ? null : table.Rows[row].Cells;
            if (null == kCells)
            {
                return;
            }
            if ((0 > col) || (kCells.Count <= col))
            {
                return;
            }
            if ((null == kCells[col]) || (null == kCells[col].Paragraphs))
            {
                return;
            }

            string[] lines = strText.Split(new char[] { '\n' });
            for (int i = 0; i < lines.Length; i++)
            {
                if (i >= kCells[col].Paragraphs.Count)
                {
                    kCells[col].Paragraphs.Add(new Aspose.Words.Paragraph(doc));
                }
                kCells[col].Paragraphs[i].AppendChild(new Aspose.Words.Run(doc, lines[i]));
            }
        }

        /// <summary>
        /// Font.Name is set before NameAscii because it sets the font for every script. NameAscii
        /// then overrides it for Latin characters, with Times New Roman by default.
        /// </summary>
        protected void SetFont(string strName, float fFontSize, bool bBold, string strNameAscii = "Times New Roman")
        {
            builder.Font.Size = fFontSize;
            builder.Font.Name = strName;
            builder.Font.NameAscii = strNameAscii;
            builder.Font.Bold = bBold;
        }

        protected void SetParagraphFormat(ParagraphAlignment uAlign, LineSpacingRule uSpacingRule, double dLineSpacing)
        {
            builder.ParagraphFormat.Alignment = uAlign;
            builder.ParagraphFormat.LineSpacingRule = uSpacingRule;
            builder.ParagraphFormat.LineSpacing = dLineSpacing;
        }

        protected double ToBang(double dMM)
        {
            // Converts millimetres to points at 72 points per inch and 25.4 mm per inch; e.g. 2 mm
            // gives 144 / 25.4 ≈ 5.67.
            return (dMM * 72) / 25.4;
        }

        /// <summary>
        /// Merges columns nStartCol to nEndCol inclusive in one row. The first cell is marked First
        /// and the rest Previous, and missing cells are skipped.
        /// </summary>
        protected void MergeRowCell(Table _table, int nRow, int nStartCol, int nEndCol)
        {
            if (nStartCol == nEndCol) 
            {
                return;
            }
            Aspose.Words.Tables.Cell cell = this.GetCell(_table, nRow, nStartCol);
            if (null == cell)
            {
                return;
            }
            cell.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.First;
            for (int i = nStartCol+1; i <= nEndCol; ++i)
            {
                Aspose.Words.Tables.Cell cell1 = this.GetCell(_table, nRow, i);
                if (null == cell1)
                {
                    continue;
                }
                cell1.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.Previous;
            }

        }

        /// <summary>
        /// Vertical counterpart of MergeRowCell, covering rows nStartRow to nEndRow inclusive in
        /// column nCol.
        /// </summary>
        protected void MergeColumnCell(Table _table, int nCol, int nStartRow, int nEndRow)
        {
            if (nStartRow == nEndRow)
            {
                return;
            }
            Aspose.Words.Tables.Cell cell = this.GetCell(_table, nStartRow, nCol);
            if (null == cell)
            {
                return;
            }
            cell.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.First;
            for (int i = nStartRow + 1; i <= nEndRow; ++i)
            {
                Aspose.Words.Tables.Cell cell1 = this.GetCell(_table, i, nCol);
                if (null == cell1)
                {
                    continue;
                }
                cell1.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.Previous;
            }
        }

        /// <summary>
        /// Like MergeRowCell but takes a span instead of an end column: colspan 3 at col 2 merges
        /// columns 2 to 4.
        /// </summary>
        protected void MergeHorizontalCell(Table table, int row, int col, int colspan)
        {
            if (colspan <= 1)
            {
                return;
            }
            Aspose.Words.Tables.Cell cell = this.GetCell(table, row, col);
            if (null == cell)
            {
                return;
            }
            cell.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.First;
            for (int i = col + 1; i < col + colspan; ++i)
            {
                Aspose.Words.Tables.Cell cell1 = this.GetCell(table, row, i);
                if (null == cell1)
                {
                    continue;
                }
                cell1.CellFormat.HorizontalMerge = Aspose.Words.Tables.CellMerge.Previous;
            }

        }

        protected void MergeVerticalCell(Table table, int row, int col, int rowspan)
        {
            if (rowspan <= 1)
            {
                return;
            }
            Aspose.Words.Tables.Cell cell = this.GetCell(table, row, col);
            if (null == cell)
            {
                return;
            }
            cell.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.First;
            for(int i=row+1;i< row+rowspan;++i)
            {
                Aspose.Words.Tables.Cell  cell1 = this.GetCell(table, i,col);
                if(null == cell1)
                {
                    continue;
                }
                cell1.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.Previous;
            }
        }

        /// <summary>
        /// Merges a block of rowspan by colspan cells: each row of the block is merged across
        /// first, then the first column is merged down. E.g. row 1, col 2, rowspan 2, colspan 3
        /// merges columns 2 to 4 in rows 1 and 2, then rows 1 to 2 in column 2.
        /// </summary>
        protected void MergeCell(Table table, int row, int col, int rowspan, int colspan)
        {
            if ((1 == rowspan) && (1 == colspan))
            {
                return;
            }

            for(int i=0;i<rowspan;++i)
            {            
                if (colspan <= 1)
                {
                    continue;
                }
                this.MergeHorizontalCell(table, row+i, col, colspan);
            }
            if (rowspan > 1)
            {
                this.MergeVerticalCell(table, row, col,rowspan);
            }

        }

        /// <summary>
        /// InitializedStyle
        /// </summary>
        protected void InitializedStyle()
        {
            // Needs a live document, so it only works after Initilized has created one.
            if ( (null == doc)||(null == builder))
            {
                return ;
            }
            _tableStyle = null;
            // An existing style with this name is reused; otherwise one is added below as a copy
            // of Table Normal, so the name appears only once in the document.
            string strStyleName = "ixremexTableStyle";
            StyleCollection kStyles = doc.Styles;
            if (null != kStyles && kStyles.Count > 0)
            {
                foreach(Style curStyle in kStyles)
                {
                    if (string.Compare(curStyle.Name, strStyleName) == 0)
                    {
                        this._tableStyle = curStyle;
                        break;
                    }
                }
            }

            // Normal text gets exact line spacing equal to its font size, so each line is exactly
            // one font size high.
            doc.Styles[StyleIdentifier.Normal].Font.Name = App.PrintPageInfo.NormalFontName;
            doc.Styles[StyleIdentifier.Normal].Font.Size = App.PrintPageInfo.NormalFontSize;
            doc.Styles[StyleIdentifier.Normal].ParagraphFormat.LineSpacingRule  = LineSpacingRule.Exactly;
            doc.Styles[StyleIdentifier.Normal].ParagraphFormat.LineSpacing = App.PrintPageInfo.NormalFontSize;

            if (null == this._tableStyle)
            {
                this._tableStyle = doc.Styles.AddCopy(doc.Styles[StyleIdentifier.TableNormal]);
                this._tableStyle.Name = strStyleName;
                this._tableStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                // With the Multiple rule, Aspose.Words counts 12 points as one line, so a table
                // font size of 12 gives single spacing and 10.5 gives 0.875 lines.
                this._tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                
                this._tableStyle.ParagraphFormat.LineSpacing = App.PrintPageInfo.TableFontSize;
                this._tableStyle.Font.Size = App.PrintPageInfo.TableFontSize;
                this._tableStyle.Font.Name = App.PrintPageInfo.TableFontFamily;
            }
        }

        //  以下函数需要各自实现
        protected virtual void SetPageInfo()
        {
            // Derived classes override this to set their own usable page size; the base copies it
            // from PrintPageInfo.
            this._pageUsedWidth = App.PrintPageInfo.UsedPageWidth; 
            this._pageUsedHeight = App.PrintPageInfo.UsedPageHeight; 
        }

        protected virtual void SetPageSetup()
        {
            builder.PageSetup.PaperSize = PaperSize.A4;
        }

        /// <summary>
        /// CreateTableStyle
        /// </summary>
        protected virtual void CreateTableStyle()
        {
            InitializedStyle();
        }

        protected void BoldTableBorder(Table table)
        {
            // Draws 1.5-point outer borders and overrides the cell borders along the table edges.
            table.SetBorder(BorderType.Top, LineStyle.Single, 1.5, Color.Black, true);
            table.SetBorder(BorderType.Bottom, LineStyle.Single, 1.5, Color.Black, true);
            table.SetBorder(BorderType.Left, LineStyle.Single, 1.5, Color.Black, true);
            table.SetBorder(BorderType.Right, LineStyle.Single, 1.5, Color.Black, true);
        }

    }
}
