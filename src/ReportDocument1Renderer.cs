/*
 * Fills the named elements of a report FlowDocument from the open file and print settings: a
 * two-line title, a header table, a curve image sized to the leftover page height, and the testing
 * unit line. The header table's shape comes from PrintContent, whose row spans are recalculated
 * here for custom styles before its row count is read, so that order must be kept. The curve image
 * is composed from separately drawn rulers and curve.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRANEVIO
{
    /// <summary>
    /// 按当前文件填写报表模板 Control/Print/ReportDocument.xaml: 标题、表头、深度-电阻率曲线图、检测单位
    /// (与 CSingleReportWord 导出的报告内容一致)
    /// </summary>
    public class ReportDocument1Renderer
    {
        public void Render(FlowDocument doc, object data)
        {
            PrintPageInfo info = App.PrintPageInfo;
            CAppFile af = App.AppFile;
            double dLine = info.LineHeightPixel;
            doc.FontFamily = new FontFamily(info.TableFontFamily);
            doc.FontSize = info.TableFontSizePixel;

            // The template must contain elements named paraTitle, tableHeader, imgCurve and
            // paraTestUnit; each lookup is used without a null check.
            Paragraph title = (Paragraph)LogicalTreeHelper.FindLogicalNode(doc, "paraTitle");
            title.FontFamily = new FontFamily(info.TitleFontFamily);
            title.FontSize = info.TitleFontSizePixel;
            title.Inlines.Add(new Run(af.ProPara.ProName));
            title.Inlines.Add(new LineBreak());
            title.Inlines.Add(new Run(af.ProPara.Holenum + CLanguageHelper.FromResourceDictionary("ReportContent.CurveTitle")));

            // 样式0为固定的3行4列表头, 其余为自定义表头(换行的项跨多行)
            bool bCustom = 0 < App.CommonOptions.PringtStyle;
            int nCols = bCustom ? PrintContent.MaxTableHeaderColumnsNum : 4;
            if (bCustom)
            {
                // Column width is the used page width split evenly, e.g. 720 pixels over 3 columns
                // gives 240 pixels per column, converted to points for the wrapping estimate.
                App.PrintContent.UpdateHeaderItemRowSpan(PrintPageInfo.PixelsToPoints(info.UsedPageWidth * 1.0 / nCols));
            }
            // Row spans must be updated first, since wrapped items push later rows down and change
            // the count.
            int nRows = bCustom ? App.PrintContent.HeaderTableItemUsedRowsNum() : 3;
            FillHeaderTable((Table)LogicalTreeHelper.FindLogicalNode(doc, "tableHeader"), nRows, nCols, bCustom, dLine);

            // 曲线图占去标题、表头、检测单位之后剩下的高度
            int nGraphWidth = info.UsedPageWidth - info.RulerWidth;
            // Example: page height 1000, line height 20 and 3 header rows leave 1000 - 140 - ruler
            // height - 8 pixels; the cast truncates toward zero.
            int nGraphHeight = (int)(info.UsedPageHeight - dLine * (nRows + 4) - info.RulerHeight - 8);
            ((Image)LogicalTreeHelper.FindLogicalNode(doc, "imgCurve")).Source = CurveImage(af, nGraphWidth, nGraphHeight, info);

            Paragraph unit = (Paragraph)LogicalTreeHelper.FindLogicalNode(doc, "paraTestUnit");
            unit.Inlines.Add(new Run(CLanguageHelper.FromResourceDictionary("ReportContent.TestUnit") + ":" + af.ProPara.DetectUnit));
        }

        private static void FillHeaderTable(Table table, int nRows, int nCols, bool bCustom, double dLine)
        {
            for (int c = 0; c < nCols; c++)
            {
                table.Columns.Add(new TableColumn());
            }
            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);
            CTableItem[] items = App.PrintContent.ArrHeaderTableLItems;
            // The grid marks positions already covered by an earlier cell's span, so no cell is
            // added there and the table's cell flow lines up; spans must fit inside nRows by
            // nCols.
            bool[,] used = new bool[nRows, nCols];
            for (int r = 0; r < nRows; r++)
            {
                TableRow row = new TableRow();
                group.Rows.Add(row);
                for (int c = 0; c < nCols; c++)
                {
                    if (used[r, c])
                        continue;
                    // The first item anchored at this position is used; empty positions get a
                    // blank one-by-one cell so later cells keep their columns.
                    CTableItem item = Array.Find(items, t => t.nRow == r && t.nCol == c);
                    int nRowSpan = (null == item) ? 1 : item.nRowSpan;
                    int nColSpan = (null == item) ? 1 : item.nColSpan;
                    for (int i = r; i < r + nRowSpan; i++)
                        for (int j = c; j < c + nColSpan; j++)
                            used[i, j] = true;
                    // Custom headers use the display name and a full-width colon, matching the
                    // text measured in UpdateHeaderItemRowSpan; the fixed header uses the base
                    // label.
                    string strText = (null == item) ? "" : bCustom ? item.strOtherLabel + "：" + item.strValue : item.strLabel + ":" + item.strValue;
                    Paragraph para = new Paragraph(new Run(strText)) { Margin = new Thickness(0), LineHeight = dLine, LineStackingStrategy = LineStackingStrategy.BlockLineHeight };
                    // Each cell draws only its right and bottom edges, so shared edges between
                    // neighbours are not drawn twice.
                    row.Cells.Add(new TableCell(para) { RowSpan = nRowSpan, ColumnSpan = nColSpan, Padding = new Thickness(2, 0, 2, 0),
                        BorderBrush = Brushes.Black, BorderThickness = new Thickness(0, 0, 0.5, 0.5) });
                }
            }
        }

        // 左标尺、上标尺和曲线拼成一张图, 与 Word 报告的曲线图相同
        private static WriteableBitmap CurveImage(CAppFile af, int nWidth, int nHeight, PrintPageInfo info)
        {
            int nEnd = af.Datas.MaxDepth;
            int nStep = af.ExpParameter.Distance;
            float fMaxResistivity = App.CommonOptions.CurrentResistivityRange;
            sScreenShotInfo screenInfo = af.AnalyzedPara.ScreenShotInfo;
            string strLeftTitle = CLanguageHelper.FromResourceDictionary("AlexVertical.Description") + "\n" + CLanguageHelper.FromResourceDictionary("AlexVertical.Unit");
            // The left ruler spans the full image height and the top ruler the full width, so both
            // cover the top-left corner.
            WriteableBitmap left = DrawImageTool.DrawLeftRuler(0, nEnd, nStep, info.RulerWidth, nHeight + info.RulerHeight, screenInfo, info.RulerHeight, strLeftTitle, 10);
            WriteableBitmap top = DrawImageTool.DrawTopRuler(fMaxResistivity, nWidth + info.RulerWidth, info.RulerHeight,
                CLanguageHelper.FromResourceDictionary("AlexHorizontal.Descripiton"), "Ω.m", screenInfo, info.RulerWidth, 10);
            WriteableBitmap curve = DrawImageTool.DrawDepthResistivityCurve(af.Datas, 0, nEnd, nStep, fMaxResistivity,
                af.AnalyzedPara.CZBegDepth, af.AnalyzedPara.CZEndDepth, nWidth, nHeight, screenInfo, 96.0, 96.0);
            // 画不出的部分(如无有效数据时的曲线)为 null, 留白
            WriteableBitmap result = DrawImageTool.CreateWriteableBitmap(nWidth + info.RulerWidth, nHeight + info.RulerHeight);
            DrawImageTool.PasteToBitmap(top, result, 0, 0);
            // Pasted after the top ruler, the left ruler supplies the corner; the curve goes below
            // and right of both rulers.
            DrawImageTool.PasteToBitmap(left, result, 0, 0);
            DrawImageTool.PasteToBitmap(curve, result, info.RulerWidth, info.RulerHeight);
            return result;
        }
    }
}
