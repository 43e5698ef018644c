/*
 * Builds a single-page Word report with Aspose.Words: a title, a header table of labelled values,
 * a composite curve image, a test-unit line and footers, then saves. SetPageSetup applies the
 * configured margins and line grid, then calls SetPageInfo. SetPageInfo derives _graphWidth,
 * _graphHeight, _titleHeight and _tableRowHeight from the usable page area, and NewHeaderTable and
 * GenerateImage read those values for table sizes and bitmap dimensions. The header table takes
 * one of two layouts depending on App.CommonOptions.PringtStyle. The image is drawn as three
 * bitmaps, combined, and written to a reusable temp JPG before insertion.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Aspose.Words;
using Aspose.Words.Tables;
using Aspose.Words.Drawing;

namespace DRANEVIO
{
    /// <summary>
    /// The pixel sizes below are set by SetPageInfo and then converted to points (×72/96) wherever
    /// Word needs them.
    /// </summary>
    public class CSingleReportWord : CMyWord
    {
        // 单孔数值汇总表对应，曲线图标题的高度
        private double _titleHeight = 4.4 * 96 / 25.4;

        // 单孔数值汇总表中每行高度
        private double _tableRowHeight = 6.6 * 96 / 25.4;

        public CSingleReportWord() : base()
        {
        }

        ~CSingleReportWord()
        {
        }

        /// <summary>
        /// The depth axis runs from 0 to the data's maximum depth in steps of the configured
        /// distance. The resistivity axis tops out at the current range option.
        /// </summary>
        public override void ExportToWord(string strDocPath, bool bOpen = false)
        {
            base.ExportToWord(strDocPath, bOpen); // 兼容覆盖写入

            int startDepth = 0;
            int endDepth = 0;
            int stepDepth = App.AppFile.ExpParameter.Distance;
            float fMaxResisitivity = App.CommonOptions.CurrentResistivityRange;
            endDepth = App.AppFile.Datas.MaxDepth;

            ////////////////////////////////////////绘制标题////////////////////////////////////////
            SetFont(App.PrintPageInfo.TitleFontFamily, App.PrintPageInfo.TitleFontSize, false);
            // The title size is measured in SetPageInfo, and that measured height is subtracted
            // three times from the graph height. Adding title lines here without updating that
            // formula would push the image past the page.
            SetParagraphFormat(ParagraphAlignment.Center, LineSpacingRule.Exactly, 17.0);

            // 注意相对应修改CSingleReportWord中的_titleHeight
            string strText = App.AppFile.ProPara.ProName + "\n";
            strText += App.AppFile.ProPara.Holenum + CLanguageHelper.FromResourceDictionary("ReportContent.CurveTitle");
            builder.Writeln(strText);

            ////////////////////////////////////////绘制表格////////////////////////////////////////
            Paragraph parEnd = builder.CurrentParagraph;
            // Creates an empty paragraph after the title so the table can be built at parEnd,
            // above parCur. The image and the test-unit line are then written into parCur, below
            // the table.
            Paragraph parCur = builder.InsertParagraph();

            builder.MoveTo(parEnd);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            this.NewHeaderTable();

            builder.MoveTo(parCur);

            ////////////////////////////////////////绘图并插入图片////////////////////////////////////////
            string strTempFile = this.GenerateImage(startDepth, endDepth, stepDepth, fMaxResisitivity);
            // An empty path means no temp slot or no drawable bitmap, so the image is skipped. Its
            // size is given in points with rounding, so 640 px becomes 480 pt.
            if (!string.IsNullOrEmpty(strTempFile))
            {
                // 参数为图片路径名，最大宽度和高度
                this.InsertImage(strTempFile, (int)(_graphWidth * 72.0 / 96.0 + 0.5), (int)(_graphHeight * 72.0 / 96.0 + 0.5));
            }

            // Goes back to parCur and switches to the table font and left alignment for the
            // test-unit line.
            builder.MoveTo(parCur);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            SetFont(App.PrintPageInfo.TableFontFamily, App.PrintPageInfo.TableFontSize, false);
            strText = CLanguageHelper.FromResourceDictionary("ReportContent.TestUnit") + ":";
            strText += App.AppFile.ProPara.DetectUnit;
            builder.Write(strText);

            ////////////////////////////////////////传参////////////////////////////////////////
            ++_nPageNum;

            ////////////////////////////////////////Word页脚////////////////////////////////////////
            this.HeadersFooters();

            // The path is stored before Save, which writes the document and optionally opens it.
            m_strDocFilePath = strDocPath;
            Save(bOpen);
        }

        // 插入表格
        private void NewHeaderTable()
        {
            // Any positive print style uses the configurable layout; 0 uses the fixed 3×4 grid
            // below.
            if (0 < App.CommonOptions.PringtStyle)
            {
                this.NewCustomHeaderTable();
                return;
            }

            int nRows = 3; // 3行
            int nCols = 4; // 4列
            // Row height and column width are converted from pixels to points. Each column is a
            // quarter of the graph width, so the table spans the same width as the image.
            double dRowHeight = _tableRowHeight * 72.0 / 96.0;
            double dColWidthPoint = _graphWidth / nCols * 72.0 / 96.0;

            Table table = this.InsertTable(nRows, nCols, dRowHeight, dColWidthPoint, false);
            int nItemCount = App.PrintContent.HeaderTableItemCount;

            CTableItem[] szTableItems = App.PrintContent.ArrHeaderTableLItems;
            Cell cell = null;
            // Items outside the 3×4 grid, and cells GetCell cannot return, are skipped rather than
            // raising an error.
            for (int index = 0; index < nItemCount; index++)
            {
                if (szTableItems[index].nRow < 0 || szTableItems[index].nRow >= nRows)
                {
                    continue;
                }
                if (szTableItems[index].nCol < 0 || szTableItems[index].nCol >= nCols)
                {
                    continue;
                }

                cell = this.GetCell(table, szTableItems[index].nRow, szTableItems[index].nCol);
                if (null == cell)
                {
                    continue;
                }

                // A horizontal span marks the item's cell First and each following cell Previous.
                // An item at column 1 with span 3 merges columns 1 to 3.
                if (szTableItems[index].nColSpan > 1) // 跨越多行或多列
                {
                    cell.CellFormat.HorizontalMerge = CellMerge.First;
                    for (int count = 1; count < szTableItems[index].nColSpan; count++)
                    {
                        // 回去的时候虽然recalculate也设置为false了 但是此时的修改依然会更新ui
                        cell = this.GetCell(table, szTableItems[index].nRow, szTableItems[index].nCol + count);
                        cell.CellFormat.HorizontalMerge = CellMerge.Previous;
                    }
                }

                // The default layout joins strLabel and strValue with an ASCII colon.
                string strText = szTableItems[index].strLabel + ":" + szTableItems[index].strValue;
                this.SetCellText(table, szTableItems[index].nRow, szTableItems[index].nCol, strText);

                // 根据案例要求最后一个合并
                if (1 == szTableItems[index].nRow && 1 == szTableItems[index].nCol) // 手动合并最后一个  硬件类型: IXREMEX-HGT(B) 主机软件版本
                {
                    // The item at row 1, column 1 is always merged over columns 1 to 3, whatever
                    // its nColSpan says. Column 2 is marked first, then the single pass of the
                    // loop below marks column 3.
                    Aspose.Words.Tables.Cell cell2 = this.GetCell(table,
                        szTableItems[index].nRow, szTableItems[index].nCol + 1);
                    // The span loop may have moved cell; the merge starts at the item's cell.
                    cell = this.GetCell(table, szTableItems[index].nRow, szTableItems[index].nCol);
                    cell.CellFormat.HorizontalMerge = CellMerge.First;
                    cell2.CellFormat.HorizontalMerge = CellMerge.Previous;

                    for (int count = 1; count < 2; count++)
                    {
                        cell = this.GetCell(table,
                            szTableItems[index].nRow, szTableItems[index].nCol + count + 1);
                        cell.CellFormat.HorizontalMerge = CellMerge.Previous;
                    }
                }
            }
            // The false flag matches the one used by the default layout; the custom layout passes
            // true.
            this.SetTableFormat(table, false);
        }

        /// <summary>
        /// The column count comes from the configured maximum. The row count comes from
        /// HeaderTableItemUsedRowsNum, which reads spans that SetPageInfo updates for this column
        /// width beforehand.
        /// </summary>
        private void NewCustomHeaderTable()
        {
            int nCols = PrintContent.MaxTableHeaderColumnsNum; // 最多使用四列，不能再多了
            double dRowHeight = PrintPageInfo.PixelsToPoints(_tableRowHeight);
            double dColWidthPoint = PrintPageInfo.PixelsToPoints(_graphWidth * 1.0 / nCols);
            int nRows = App.PrintContent.HeaderTableItemUsedRowsNum();
            Table table = InsertTable(nRows, nCols, dRowHeight, dColWidthPoint, false); 

            int nItemCount = App.PrintContent.HeaderTableItemCount;
            CTableItem[] szTableItems = App.PrintContent.ArrHeaderTableLItems;

            for (int index = 0; index < nItemCount; index++)
            {
                if (szTableItems[index].nRow < 0 || szTableItems[index].nRow >= nRows)
                {
                    continue;
                }
                if (szTableItems[index].nCol < 0 || szTableItems[index].nCol >= nCols)
                {
                    continue;
                }

                // MergeCell takes both row and column spans. Unlike the default layout, it has no
                // hard-coded merge.
                this.MergeCell(table, szTableItems[index].nRow, szTableItems[index].nCol, 
                    szTableItems[index].nRowSpan, szTableItems[index].nColSpan);
                // This layout uses strOtherLabel and a full-width colon, so its text differs from
                // the default layout's.
                string strText = szTableItems[index].strOtherLabel + "：";
                strText += szTableItems[index].strValue;
                SetCellText(table, szTableItems[index].nRow, szTableItems[index].nCol, strText);
            }

            this.SetTableFormat(table, true);
        }

        /// <summary>
        /// Draws the depth ruler, the resistivity ruler and the curve as separate bitmaps, pastes
        /// them into one bitmap and saves it as JPG. It returns the file path, or "" when nothing
        /// can be produced.
        /// </summary>
        private string GenerateImage(int startDepth, int endDepth, int stepDepth, float fMaxResisitivity)
        {
            // The temp file is chosen by page number modulo 10 from a fixed set, so page 12 reuses
            // slot 2.
            string strTempFile = tmpfilePathArr[_nPageNum % 10];
            if (string.IsNullOrEmpty(strTempFile))
            {
                return "";
            }

            int nCZBegDepth = App.AppFile.AnalyzedPara.CZBegDepth;
            int nCZEndDepth = App.AppFile.AnalyzedPara.CZEndDepth;
            sScreenShotInfo screenInfo = App.AppFile.AnalyzedPara.ScreenShotInfo;

            string strVerTitle = CLanguageHelper.FromResourceDictionary("AlexHorizontal.Descripiton");
            string strUniTitle = CLanguageHelper.FromResourceDictionary("AlexVertical.Description") + "\n";
            strUniTitle += CLanguageHelper.FromResourceDictionary("AlexVertical.Unit");

            // 要和ClineShape成员函数DrawImageInfomation的实现保持一致
            #region 合并绘图并生成Image文件
            WriteableBitmap leftRulerBitmap = DrawImageTool.DrawLeftRuler(startDepth, endDepth,
               stepDepth, _rulerWidth, _graphHeight + _rulerHeight, screenInfo, _rulerHeight, strUniTitle, 10);

            // The top ruler is asked for the graph width plus the left ruler width, and the left
            // ruler for the graph height plus the top ruler height. Each therefore reaches over
            // the shared top-left corner.
            WriteableBitmap topRulerBitmap = DrawImageTool.DrawTopRuler(fMaxResisitivity, _graphWidth + _rulerWidth,
                _rulerHeight, strVerTitle, "Ω.m", screenInfo, _rulerWidth, 10);

            WriteableBitmap curveBitmap = DrawImageTool.DrawDepthResistivityCurve(App.AppFile.Datas,
                startDepth, endDepth, stepDepth, fMaxResisitivity, nCZBegDepth,
                nCZEndDepth, _graphWidth, _graphHeight, screenInfo, 96.0, 96.0);

            #region 创建目标图像
            int leftRulerWidth = 0;
            int imageHeight = 0;
            int imageWidth = 0;
            int topRulerHeight = 0;
            if (leftRulerBitmap != null)
            {
                imageHeight = leftRulerBitmap.PixelHeight;
                leftRulerWidth = leftRulerBitmap.PixelWidth;
            }
            if (topRulerBitmap != null)
            {
                imageWidth = topRulerBitmap.PixelWidth;
                topRulerHeight = topRulerBitmap.PixelHeight;
            }
            if (curveBitmap != null)
            {
                // The final size is whichever is larger: the ruler's own extent or the curve plus
                // the opposite ruler's thickness. Any bitmap that came back null counts as zero.
                imageHeight = Math.Max(imageHeight, curveBitmap.PixelHeight + topRulerHeight);
                imageWidth = Math.Max(imageWidth, curveBitmap.PixelWidth + leftRulerWidth);
            }

            // If every bitmap is missing or empty, nothing is written and the caller skips the
            // image.
            if (imageHeight == 0 || imageWidth == 0)
            {
                return "";
            }

            WriteableBitmap resWriteableBitmap = DrawImageTool.CreateWriteableBitmap(imageWidth, imageHeight);
            DrawImageTool.PasteToBitmap(topRulerBitmap, resWriteableBitmap, 0, 0);
            // The left ruler is pasted after the top ruler at the same origin, so it overwrites
            // the top ruler in the corner area.
            DrawImageTool.PasteToBitmap(leftRulerBitmap, resWriteableBitmap, 0, 0);
            // The curve is offset by the left ruler's width and the top ruler's height, placing it
            // at the inner corner of both axes.
            DrawImageTool.PasteToBitmap(curveBitmap, resWriteableBitmap, leftRulerWidth, topRulerHeight);

            DrawImageTool.GenerateImage(resWriteableBitmap, strTempFile, ImageFormat.JPG);
            #endregion

            leftRulerBitmap = null;
            topRulerBitmap = null;
            curveBitmap = null;
            resWriteableBitmap = null;

            #endregion
            return strTempFile;
        }

        /// <summary>
        /// Works in pixels. The graph takes the full usable width, and its height is whatever
        /// remains after the title, the header table and the ruler.
        /// </summary>
        protected override void SetPageInfo()
        {
            base.SetPageInfo();
            _graphWidth = _pageUsedWidth;
            _docLineHeight = App.PrintPageInfo.LineHeightPixel;

            // The column and row counts must match those used by NewHeaderTable and
            // NewCustomHeaderTable so the reserved space equals the table drawn.
            int nCols = (0 == App.CommonOptions.PringtStyle) ? 4 : PrintContent.MaxTableHeaderColumnsNum;
            int nRows; // 表头的三行用于显示桩号、最深点深度、最深点电阻率等参数
            if (0 < App.CommonOptions.PringtStyle)
            {
                double dColWidthPoint = PrintPageInfo.PixelsToPoints(_graphWidth * 1.0 / nCols);
                // Row spans are refreshed for this column width before the used-row count is read
                // just below.
                App.PrintContent.UpdateHeaderItemRowSpan(dColWidthPoint);
            }
            nRows = (0 == App.CommonOptions.PringtStyle) ? 3 : App.PrintContent.HeaderTableItemUsedRowsNum();

            // The height is measured in points for a sample string at the title font, converted to
            // pixels, and never allowed below one document line.
            _titleHeight = ShareElement.MeasureStringHeight("孔沉渣检测曲线", 
                App.PrintPageInfo.TitleFontSize, App.PrintPageInfo.TitleFontFamily, _pageUsedWidth);
            _titleHeight = PrintPageInfo.PointsToPixels(_titleHeight);
            _titleHeight = Math.Max(_docLineHeight, _titleHeight);
            // 传递给CSingleReportWord的参数
            _tableRowHeight = ShareElement.MeasureStringHeight("检测单位:", 
                App.PrintPageInfo.TableFontSize, App.PrintPageInfo.TableFontFamily, _pageUsedWidth);
            _tableRowHeight = PrintPageInfo.PointsToPixels(_tableRowHeight);
            _tableRowHeight = Math.Max(_docLineHeight, _tableRowHeight);

            // The graph height is the usable height minus three title heights, one line per header
            // row, one table row, the ruler height and 4 px. With 1000, 20, 3×20, 25 and 40 that
            // is 811 px.
            _graphHeight = (int)(_pageUsedHeight - _titleHeight * 3.0 - nRows * _docLineHeight - 
                _tableRowHeight - _rulerHeight - 4.0);
        }

        protected override void SetPageSetup()
        {
            base.SetPageSetup();
            // The margins and header/footer distances are divided by 10 before
            // CentimetersToPoints, so the stored values are in millimetres: 25 becomes 2.5 cm.
            builder.PageSetup.TopMargin = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.TopMargin / 10.0);
            builder.PageSetup.LeftMargin = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.LeftMargin / 10.0);
            builder.PageSetup.BottomMargin = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.BottomMargin / 10.0);
            builder.PageSetup.RightMargin = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.RightMargin / 10.0);
            builder.PageSetup.FooterDistance = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.FooterDistance / 10.0);
            builder.PageSetup.HeaderDistance = PrintPageInfo.CentimetersToPoints(App.PrintPageInfo.HeaderDistance / 10.0);

            // The line-grid layout makes Word fit the configured number of lines per page.
            builder.PageSetup.LayoutMode = SectionLayoutMode.LineGrid;
            builder.PageSetup.LinesPerPage = App.PrintPageInfo.LineNumberPerPage;// 设置页面显示行数

            // Runs after the margins are applied, so the graph and table sizes are derived from
            // this page setup.
            this.SetPageInfo();
        }

        /// <summary>
        /// Creates "myTableStyle" if the base left none. Table text gets left alignment, exact line
        /// spacing and the configured table font, with Times New Roman for ASCII characters.
        /// </summary>
        protected override void CreateTableStyle()
        {
            base.CreateTableStyle();
            if (null == _tableStyle)
            {
                _tableStyle = doc.Styles.Add(StyleType.Table, "myTableStyle");
            }
            _tableStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;

            _tableStyle.Font.Size = App.PrintPageInfo.TableFontSize;
            _tableStyle.Font.Name = App.PrintPageInfo.TableFontFamily;//中文
            _tableStyle.Font.NameAscii = "Times New Roman";//英文
        }
    }
}
