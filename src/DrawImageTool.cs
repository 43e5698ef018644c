/*
 * Produces bitmaps for the curve display and the report. Rulers and the depth-resistivity curve
 * are drawn with WPF through Render onto a white 24-bit BGR bitmap. That is the same format
 * CreateWriteableBitmap makes, so PasteToBitmap can assemble the parts into one image that
 * GenerateImage saves as JPEG. Every drawer applies the sScreenShotInfo factors the same way:
 * FullLength scales the visible length up to the zoomed full length, and each coordinate is
 * shifted by the scrolled offset.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRANEVIO
{
    /// <summary>
    /// 绘图工具：屏幕曲线用的位图、画笔、文字、圆柱，以及报告中的标尺和曲线图片
    /// </summary>
    public static class DrawImageTool
    {
        // 下标即CurveStyleItem.lineStyleIndex，与System.Drawing.Drawing2D.DashStyle的顺序一致
        private static readonly DashStyle[] _dashStyles = { DashStyles.Solid, DashStyles.Dash, DashStyles.Dot, DashStyles.DashDot, DashStyles.DashDotDot };

        private const string _fontFamily = "Microsoft YaHei";

        #region 屏幕绘图

        public static WriteableBitmap CreateWriteableBitmap(int width, int height)
        {
            return CreateWriteableBitmap(width, height, 96.0, 96.0);
        }

        /// <summary>
        /// 白底的24位位图，字节顺序与System.Drawing的Format24bppRgb相同(BGR)
        /// </summary>
        public static WriteableBitmap CreateWriteableBitmap(int width, int height, double dpiX, double dpiY)
        {
            WriteableBitmap bitmap = new WriteableBitmap(width, height, dpiX, dpiY, PixelFormats.Bgr24, null);
            // The buffer is sized from BackBufferStride, which may exceed width × 3 because of row
            // padding; filling every byte with 255 makes the image white.
            byte[] pixels = new byte[bitmap.BackBufferStride * height];
            Array.Fill(pixels, (byte)255);
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, bitmap.BackBufferStride, 0);
            return bitmap;
        }

        public static System.Drawing.Pen GeneraterPen(CurveStyleItem item)
        {
            Color clr = item.clrValue;
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(clr.A, clr.R, clr.G, clr.B), 1.0f);
            // The int is cast straight to the System.Drawing enum, relying on the same 0..4 order
            // as _dashStyles.
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)item.lineStyleIndex;
            return pen;
        }

        public static Pen GeneraterMPen(CurveStyleItem item)
        {
            Pen pen = new Pen(new SolidColorBrush(item.clrValue), 1.0);
            // An index outside 0..4 throws IndexOutOfRangeException.
            pen.DashStyle = _dashStyles[item.lineStyleIndex];
            return pen;
        }

        public static FormattedText GetFormattedText(string text, float fontSize, string fontFamily, FlowDirection flowDirection)
        {
            return new FormattedText(text, CultureInfo.GetCultureInfo("zh-cn"), flowDirection,
                new Typeface(fontFamily), fontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// 在(x, y, width, height)中画竖立的圆柱：柱身加上下两个椭圆端面，端面高为宽的1/4
        /// </summary>
        public static void DrawCylinder(DrawingContext dc, Pen pen, Color color, double x, double y, double width, double height)
        {
            Brush brush = new SolidColorBrush(color);
            double rx = width / 2, ry = width / 8;
            // Draw order matters. The bottom cap is drawn first, so the body rectangle covers its
            // upper half. The side lines come next, and the top cap goes last so its whole ellipse
            // stays visible. For width 40 the caps have radii 20 and 5.
            dc.DrawEllipse(brush, pen, new Point(x + rx, y + height), rx, ry);
            dc.DrawRectangle(brush, null, new Rect(x, y, width, height));
            dc.DrawLine(pen, new Point(x, y), new Point(x, y + height));
            dc.DrawLine(pen, new Point(x + width, y), new Point(x + width, y + height));
            dc.DrawEllipse(brush, pen, new Point(x + rx, y), rx, ry);
        }

        #endregion

        #region 报告图片

        /// <summary>
        /// 左侧深度标尺：宽width、高height，深度轴从topOffset开始(上面是与顶部标尺重叠的角)，
        /// 刻度与AlexStaff的垂直标尺相同：约10个大格，每大格5个小格，标注过密时按2的幂合并
        /// </summary>
        public static WriteableBitmap DrawLeftRuler(int startDepth, int endDepth, int stepDepth, int width, int height,
            sScreenShotInfo screenInfo, int topOffset, string title, float fontSize)
        {
            // Returns null for an empty or inverted depth range, a non-positive step, or no room
            // below topOffset.
            if (width <= 0 || height <= topOffset || endDepth <= startDepth || stepDepth <= 0)
            {
                return null;
            }
            return Render(width, height, 96.0, 96.0, dc =>
            {
                Pen pen = new Pen(Brushes.Black, 0.5);
                // fullHeight is the zoomed length of the whole axis; visibleY is how far the view
                // is scrolled down, and it is subtracted from each tick position.
                double fullHeight = FullLength(height - topOffset, screenInfo.ViewPortHeightFactor);
                double visibleY = fullHeight * screenInfo.YFactor;
                // Pixels per depth unit, leaving BlankHeight free at the bottom as the curve does.
                double pixelPerMm = (fullHeight - CurveChildStaff.BlankHeight) / (endDepth - startDepth);

                // Aims for about ten major cells. Depths 0 to 20000 with step 500 give 40 steps, 4
                // steps per cell, and 10 cells of 2000 each.
                int totalSteps = (int)((endDepth - startDepth) / (double)stepDepth + 0.5);
                int perCell = Math.Max(1, (int)(totalSteps / 10.0 + 0.5));
                int cellCount = Math.Max(1, (int)(totalSteps / (double)perCell + 0.5));
                double cellMm = (endDepth - startDepth) / (double)cellCount;
                // The decimal places follow the step in the scaled unit; the label for endDepth
                // serves as the sample for measuring text height.
                int digits = ShareElement.GetDecimalNum(stepDepth * 0.001);
                FormattedText sample = GetFormattedText(ShareElement.ToString(endDepth * 0.001, digits), fontSize, _fontFamily, FlowDirection.LeftToRight);
                double cellPixels = cellMm * pixelPerMm;
                // A cell shorter than 1.5 label heights is merged by the smallest power of two
                // that makes it tall enough. Example: 16 px labels need 24 px; with 15 px cells,
                // 24/15 = 1.6, log2 rounds up to 1, so ratio 2 gives 5 cells of 4000 at 30 px.
                if (cellPixels < sample.Height * 1.5)
                {
                    int ratio = (int)Math.Pow(2, Math.Ceiling(Math.Log(sample.Height * 1.5 / cellPixels, 2)));
                    cellCount = Math.Max(1, cellCount / ratio);
                    cellMm *= ratio;
                    cellPixels *= ratio;
                }

                // 上端多留一行，使深度起点的标注完整显示在角上
                double clipTop = Math.Max(0, topOffset - sample.Height);
                // Everything up to Pop is clipped to the ruler, so ticks scrolled above clipTop
                // are cut off.
                dc.PushClip(new RectangleGeometry(new Rect(0, clipTop, width, height - clipTop)));
                dc.DrawLine(pen, new Point(width - 1, topOffset), new Point(width - 1, height));
                for (int i = 0; i <= cellCount; i++)
                {
                    double y = topOffset + i * cellPixels - visibleY;
                    // Four minor ticks split each cell into five. There are none after the last
                    // major tick, and minor ticks above topOffset are skipped one by one.
                    for (int j = 1; j < 5 && i < cellCount; j++)
                    {
                        double sy = y + j * cellPixels / 5;
                        if (sy >= topOffset) dc.DrawLine(pen, new Point(width - 4, sy), new Point(width - 1, sy));
                    }
                    // 与屏幕一样，可见区之上的刻度不画
                    if (y < topOffset - 0.5) continue;
                    // A major tick up to half a pixel above topOffset still counts as visible.
                    dc.DrawLine(pen, new Point(width - 6, y), new Point(width - 1, y));
                    FormattedText text = GetFormattedText(ShareElement.ToString((startDepth + i * cellMm) * 0.001, digits),
                        fontSize, _fontFamily, FlowDirection.LeftToRight);
                    // Labels end 10 px left of the right edge and are centred vertically on their
                    // tick.
                    dc.DrawText(text, new Point(width - text.Width - 10, y - text.Height / 2));
                }
                dc.Pop();

                FormattedText titleText = GetFormattedText(title, fontSize, _fontFamily, FlowDirection.LeftToRight);
                // The title is drawn after Pop, outside the clip, right-aligned with a 2 px margin
                // and pinned to x = 0 when wider than the ruler.
                dc.DrawText(titleText, new Point(Math.Max(0, width - titleText.Width - 2), 2));
            });
        }

        /// <summary>
        /// 顶部电阻率标尺：宽width、高height，电阻率轴从leftOffset开始，0到fMaxResistivity，
        /// 刻度与AlexStaff的水平标尺相同：10个大格，标注放不下时按2的幂细分，标题右对齐
        /// </summary>
        public static WriteableBitmap DrawTopRuler(float fMaxResistivity, int width, int height, string title, string unit,
            sScreenShotInfo screenInfo, int leftOffset, float fontSize)
        {
            // Returns null when there is no room right of leftOffset, no height, or a non-positive
            // maximum.
            if (width <= leftOffset || height <= 0 || fMaxResistivity <= 0)
            {
                return null;
            }
            return Render(width, height, 96.0, 96.0, dc =>
            {
                Pen pen = new Pen(Brushes.Black, 0.5);
                double fullWidth = FullLength(width - leftOffset, screenInfo.ViewPortWidthFactor);
                double visibleX = fullWidth * screenInfo.XFactor;

                // Ten cells of fMaxResistivity / 10 span the width minus BlankWidth, so a maximum
                // of 1000 over 300 px gives cells of 100 at 30 px.
                int cellCount = 10;
                double cellValue = fMaxResistivity / cellCount;
                double cellPixels = (fullWidth - CurveChildStaff.BlankWidth) / cellCount;
                FormattedText sample = GetFormattedText(fMaxResistivity.ToString("0"), fontSize, _fontFamily, FlowDirection.LeftToRight);
                // When a cell is narrower than the widest label, each cell is split by the
                // smallest power of two at least label width / cell width. A 32 px label against
                // 30 px cells gives ratio 2: 20 cells of 50 at 15 px.
                if (cellPixels < sample.Width)
                {
                    int ratio = (int)Math.Pow(2, Math.Ceiling(Math.Log(sample.Width / cellPixels, 2)));
                    cellCount *= ratio;
                    cellValue /= ratio;
                    cellPixels /= ratio;
                }
                // Labels go on every labelStep-th tick so each has room for its width plus its
                // extent. With 36 px needed over 15 px cells, 2.4 rounds to 2, labelling 100, 200
                // and so on.
                int labelStep = Math.Max(1, (int)((sample.Width + sample.Extent) / cellPixels + 0.5));

                // The clip starts at leftOffset, so ticks scrolled to the left never draw over the
                // corner.
                dc.PushClip(new RectangleGeometry(new Rect(leftOffset, 0, width - leftOffset, height)));
                dc.DrawLine(pen, new Point(leftOffset, height - 1), new Point(width, height - 1));
                for (int i = 0; i <= cellCount; i++)
                {
                    double x = leftOffset + i * cellPixels - visibleX;
                    dc.DrawLine(pen, new Point(x, height - 6), new Point(x, height - 1));
                    for (int j = 1; j < 5 && i < cellCount; j++)
                    {
                        double sx = x + j * cellPixels / 5;
                        dc.DrawLine(pen, new Point(sx, height - 4), new Point(sx, height - 1));
                    }
                    // The origin tick gets no label.
                    if (i != 0 && i % labelStep == 0)
                    {
                        FormattedText text = GetFormattedText((i * cellValue).ToString("0"), fontSize, _fontFamily, FlowDirection.LeftToRight);
                        dc.DrawText(text, new Point(x - text.Width / 2, height - text.Height - 6));
                    }
                }
                dc.Pop();

                FormattedText titleText = GetFormattedText(title + "(" + unit + ")", fontSize, _fontFamily, FlowDirection.LeftToRight);
                // The title with its unit in brackets ends BlankWidth from the right edge. It sits
                // above the tick labels and is clamped to the top.
                dc.DrawText(titleText, new Point(width - CurveChildStaff.BlankWidth - titleText.Width, Math.Max(0, height - titleText.Height * 2 - 8)));
            });
        }

        /// <summary>
        /// 深度-电阻率曲线：与CurveChildStaff相同，右侧留BlankWidth画沉渣带的圆柱，下方留BlankHeight；
        /// 沉渣带上下界(nCZBegDepth、nCZEndDepth，-1为未设置)画浅粉和浅绿的横线
        /// </summary>
        public static WriteableBitmap DrawDepthResistivityCurve(DataCollection datas, int startDepth, int endDepth, int stepDepth,
            float fMaxResistivity, int nCZBegDepth, int nCZEndDepth, int width, int height, sScreenShotInfo screenInfo, double dpiX, double dpiY)
        {
            // Returns null when the collection is missing or invalid, when the bitmap leaves no
            // room beside or below the blank strips, or when the depth or resistivity range is
            // empty.
            if (datas == null || !datas.IsValid || width <= CurveChildStaff.BlankWidth || height <= CurveChildStaff.BlankHeight
                || endDepth <= startDepth || fMaxResistivity <= 0)
            {
                return null;
            }
            return Render(width, height, dpiX, dpiY, dc =>
            {
                // The plot area excludes the right strip. The scale uses the whole width and
                // height, with the blank strips subtracted when converting values to pixels.
                double areaWidth = width - CurveChildStaff.BlankWidth;
                double fullWidth = FullLength(width, screenInfo.ViewPortWidthFactor);
                double fullHeight = FullLength(height, screenInfo.ViewPortHeightFactor);
                double visibleX = fullWidth * screenInfo.XFactor;
                double visibleY = fullHeight * screenInfo.YFactor;
                double pixelX = (fullWidth - CurveChildStaff.BlankWidth) / fMaxResistivity;
                double pixelY = (fullHeight - CurveChildStaff.BlankHeight) / (endDepth - startDepth);
                // Example: with pixelY 0.02, startDepth 0 and no scroll, depth 5000 maps to y =
                // 100.
                Func<int, double> depthToY = depth => (depth - startDepth) * pixelY - visibleY;

                StreamGeometry curve = new StreamGeometry();
                using (StreamGeometryContext ctx = curve.Open())
                {
                    bool first = true;
                    // Walks the indices between HeadIndex and TailIndex in whichever order they
                    // are stored, stopping at Count. Null or invalid records are skipped, and the
                    // line joins the neighbouring valid points.
                    for (int ix = Math.Min(datas.HeadIndex, datas.TailIndex); ix <= Math.Max(datas.HeadIndex, datas.TailIndex) && ix < datas.Count; ix++)
                    {
                        if (datas[ix] == null || !datas[ix].IsValid) continue;
                        // 与屏幕一样，超出范围的点钉在边上
                        double x = Math.Min(Math.Max(datas[ix].Resistivity * pixelX - visibleX, 0), areaWidth - 1);
                        Point pt = new Point(x, depthToY(datas[ix].Depth));
                        // The first valid point opens an unfilled, open figure, and each later
                        // point adds a stroked segment. With no valid points the geometry stays
                        // empty and nothing is drawn.
                        if (first) ctx.BeginFigure(pt, false, false);
                        else ctx.LineTo(pt, true, false);
                        first = false;
                    }
                }
                // The clip keeps the curve out of the right strip. y is not clamped, so points
                // beyond the bitmap are cut by the clip.
                dc.PushClip(new RectangleGeometry(new Rect(0, 0, areaWidth, height)));
                dc.DrawGeometry(null, GeneraterMPen(App.DisplaySetting.CurveStyleItems[0]), curve);
                dc.Pop();

                Pen blackPen = new Pen(Brushes.Black, 1);
                dc.DrawLine(blackPen, new Point(areaWidth, 0), new Point(areaWidth, height));
                // Math.Min and Abs let the cylinder work whichever bound is deeper.
                if (nCZBegDepth != -1 && nCZEndDepth != -1)
                {
                    double begY = depthToY(nCZBegDepth), endY = depthToY(nCZEndDepth);
                    DrawCylinder(dc, blackPen, Colors.Gray, areaWidth, Math.Min(begY, endY), CurveChildStaff.BlankWidth, Math.Abs(endY - begY));
                    dc.DrawLine(GeneraterMPen(new CurveStyleItem { clrValue = Colors.LightPink, lineStyleIndex = 0 }), new Point(0, begY), new Point(areaWidth, begY));
                    dc.DrawLine(GeneraterMPen(new CurveStyleItem { clrValue = Colors.LightGreen, lineStyleIndex = 0 }), new Point(0, endY), new Point(areaWidth, endY));
                }
            });
        }

        /// <summary>
        /// 把src复制到dst的(x, y)处，超出dst的部分舍去；两者都是CreateWriteableBitmap的24位格式
        /// </summary>
        public static void PasteToBitmap(WriteableBitmap src, WriteableBitmap dst, int x, int y)
        {
            if (src == null || dst == null)
            {
                return;
            }
            // The copy is cut to what fits in dst: a 100 × 50 source at x = 80 in a 150-wide
            // target copies 70 columns.
            int width = Math.Min(src.PixelWidth, dst.PixelWidth - x);
            int height = Math.Min(src.PixelHeight, dst.PixelHeight - y);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // The source stride is at least the byte width of the cut rectangle, so both copy
            // calls accept it for the temporary buffer.
            int stride = src.BackBufferStride;
            byte[] pixels = new byte[stride * height];
            src.CopyPixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
            dst.WritePixels(new Int32Rect(x, y, width, height), pixels, stride, 0);
        }

        public static void GenerateImage(WriteableBitmap bitmap, string strFilePath, ImageFormat format)
        {
            BitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // FileMode.Create replaces an existing file.
            using (FileStream stream = new FileStream(strFilePath, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// 放大后的整幅长度：可见长度除以可见比例，比例为0时按1(与AlexStaff.CalcVisibleArea相同)
        /// </summary>
        private static double FullLength(double visibleLength, double viewPortFactor)
        {
            // Example: 500 visible pixels at a factor of 0.25 give a full length of 2000.
            return ShareElement.DoubleEqual(viewPortFactor, 0) ? visibleLength : visibleLength / viewPortFactor;
        }

        /// <summary>
        /// 在白底上用WPF绘制，结果转成CreateWriteableBitmap的24位格式
        /// </summary>
        private static WriteableBitmap Render(int width, int height, double dpiX, double dpiY, Action<DrawingContext> draw)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // The background is painted white first, so areas the draw action leaves empty
                // stay white, as in CreateWriteableBitmap.
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                draw(dc);
            }
            // Rendering happens after the using block closes the context, because drawing content
            // is committed only on close.
            RenderTargetBitmap target = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Pbgra32);
            target.Render(visual);
            // Converted from premultiplied BGRA to 24-bit BGR so PasteToBitmap can copy it into
            // CreateWriteableBitmap targets byte for byte.
            return new WriteableBitmap(new FormatConvertedBitmap(target, PixelFormats.Bgr24, null, 0));
        }

        #endregion
    }
}
