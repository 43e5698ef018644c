/*
 * Draws a resistivity curve against depth into a cached bitmap and lets the user pick a sample and
 * a depth interval on it with the mouse. updateCurve derives the bitmap size and pixel scales from
 * the control size and the depth and resistivity ranges, and then DrawBitmap renders the valid
 * samples into the bitmap. OnRender paints that bitmap, then adds live overlays for the selected
 * sample and the interval. Clicks are mapped back to a sample index through toDataIndex and
 * reported through SelectedIndexChanged and SedimentThicknessChanged. Data, selection and options
 * come from the shared App state, and the coordinate helpers give meaningful positions only after
 * a successful updateCurve has set the pixel scales.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRANEVIO
{
    /// <summary>
    /// 电阻率曲线子面板
    /// </summary>
    public class CurveChildStaff : FrameworkElement
    {
        private bool bFirst = true;

        private ValueChangedHandler _selectedIndexEventChanged = null;

        private ValueChangedHandler _sedimentThicknessEventChanged = null;

        /// <summary>
        /// Width in pixels kept free to the right of the curve bitmap; DrawSedimentThickness draws
        /// its depth tick and interval cylinder in this strip.
        /// </summary>
        public static double BlankWidth
        {
            get { return 30.0; }
        }

        /// <summary>
        /// Height in pixels kept free below the curve bitmap, so a 280 pixel tall control gets a
        /// 270 pixel tall bitmap.
        /// </summary>
        public static double BlankHeight
        {
            get { return 10.0; }
        }

        /// <summary>
        /// Overriding the default style key makes WPF look up a style keyed by this type rather
        /// than by FrameworkElement.
        /// </summary>
        static CurveChildStaff()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CurveChildStaff), new FrameworkPropertyMetadata(typeof(CurveChildStaff)));
        }

        public CurveChildStaff()
        {
        }

        #region 成员变量

        /// <summary>
        /// Curve rendered by DrawBitmap; it is replaced with a new bitmap on each successful
        /// updateCurve and drawn unchanged by every OnRender in between.
        /// </summary>
        private WriteableBitmap _fullBitmap = null;

        /// <summary>
        /// Bitmap size, recomputed as the control size minus BlankWidth and BlankHeight; these
        /// defaults match a 280 by 280 control.
        /// </summary>
        private int _nBitmapWidth = 250;

        private int _nBitmapHeight = 270;

        /// <summary>
        /// Pixels per depth unit and per resistivity unit, set by initialzedParameter; the
        /// coordinate helpers treat 0 as unusable.
        /// </summary>
        private double _dPixelY = 1.0;

        private double _dPixelX = 1.0;

        /// <summary>
        /// Float depth range shown on the vertical axis; integer sample depths are 1000 times these
        /// units, hence the 0.001 factors below. Equal values make initialzedParameter() fall back
        /// to the full data range.
        /// </summary>
        private float _fminDepth = 0;

        private float _fmaxDepth = 0;

        /// <summary>
        /// Interval begin and end as integer sample depths, with -1 meaning unset. A begin without
        /// an end is a pending pick that is dropped as soon as Ctrl is found released.
        /// </summary>
        private int _nCZBegDepth = -1;

        private int _nCZEndDepth = -1;

        /// <summary>
        /// Last observed Ctrl state; refreshed from the keyboard on clicks and renders, and by
        /// setCtrlKeyStatus.
        /// </summary>
        private bool _bIsCtrlPressed = false;

        /// <summary>
        /// Set while updateCurve runs so a nested call returns at once instead of rebuilding the
        /// bitmap a second time.
        /// </summary>
        private bool _bIsUpdateCurveRunning = false;

        #endregion

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            if (bFirst)
            {
                bFirst = false;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // This guard uses the current size while the bitmap keeps the size from the last
            // update, so nothing is drawn while the control is smaller than its margins.
            double realActualWidth = this.ActualWidth - BlankWidth;
            double realActualHeight = this.ActualHeight - BlankHeight;
            var backBrush = new SolidColorBrush(Colors.Aquamarine);
            var blackPen = new Pen(new SolidColorBrush(Colors.Black), 1);

            if (realActualWidth < 0 || realActualHeight < 0)
            {
                return; 
            }

            if (_fullBitmap != null)
            {
                // The bitmap fills the top-left area, and a black line marks its right edge, the
                // border of the margin strip.
                drawingContext.DrawImage(_fullBitmap, new Rect(0, 0, this._nBitmapWidth, this._nBitmapHeight));
                drawingContext.DrawLine(blackPen, new Point(this._nBitmapWidth, 0), new Point(this._nBitmapWidth, this._nBitmapHeight));
            }

            // Overlays are drawn after the bitmap so they lie on top, and they are recomputed on
            // every render, so a selection change needs only InvalidateVisual and not a new
            // bitmap.
            DrawSelectedIndex(drawingContext);

            DrawSedimentThickness(drawingContext);
        }

        protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.NewValue == e.OldValue)
                return;

            // A size change alters the bitmap size and pixel scales, so the curve is rebuilt;
            // BeginInvoke runs the rebuild as a later dispatcher operation instead of inside this
            // property change.
            if (e.Property.Name == "ActualWidth" || e.Property.Name == "ActualHeight")
            {
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(updateCurve));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
        /// <summary>
        /// 鼠标按下时，选择最近的数据项，参与后续的操作
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            Point pt = e.GetPosition(this);

            if (App.AppFile != null)
            {
                int oldSelectedIndex = App.AppFile.SelectedIndex;
                int newSelectedIndex = toDataIndex(pt);
                // A click that maps to no sample changes nothing; this includes any click made
                // while no usable data is loaded.
                if (newSelectedIndex == -1) return;

                bool selectionChanged = false;
                // Ctrl+click sets or moves the interval begin; a plain click only selects a
                // sample.
                _bIsCtrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                if (_bIsCtrlPressed)
                {
                    // The begin is accepted only above an existing end. With no end yet, the end
                    // defaults to the deepest data depth, so the event reports both bounds.
                    if (_nCZEndDepth == -1 || App.AppFile.Datas[newSelectedIndex].Depth < _nCZEndDepth)
                    {
                        _nCZBegDepth = App.AppFile.Datas[newSelectedIndex].Depth;
                        selectionChanged = true;
                        if (_nCZEndDepth == -1) _nCZEndDepth = App.AppFile.Datas.MaxDepth;

                        #region HandlerEvent

                        if (_sedimentThicknessEventChanged != null)
                        {
                            _sedimentThicknessEventChanged(this, _nCZBegDepth, _nCZEndDepth);
                        }

                        #endregion
                    }
                }
                else
                {
                    // A plain click discards a pending begin that never got an end.
                    if (_nCZEndDepth == -1 && _nCZBegDepth != -1)
                    {
                        _nCZBegDepth = -1;
                        selectionChanged = true;
                    }
                }

                #region HandlerEvent

                // The shared SelectedIndex is written only in this branch, so it moves only when a
                // handler is attached and the clicked sample differs from the current one.
                if (_selectedIndexEventChanged != null && oldSelectedIndex != newSelectedIndex)
                {
                    _selectedIndexEventChanged(this, oldSelectedIndex, newSelectedIndex);

                    App.AppFile.SelectedIndex = newSelectedIndex;
                    resetSelectedIndex();
                    // resetSelectedIndex has already requested a redraw, so the redraw below is
                    // skipped.
                    selectionChanged = false;
                }

                #endregion

                if (selectionChanged)
                {
                    this.InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// 鼠标右键按下时，设置泥浆电阻率计算的终止深度
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);

            // Ctrl+right-click sets the interval end. It needs a begin, and the end must be
            // strictly deeper: with begin 12000, a click at 15000 gives the interval 12000 to
            // 15000, while a click at 11000 is ignored.
            _bIsCtrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (_bIsCtrlPressed)
            {
                if (_nCZBegDepth != -1)
                {
                    Point pt = e.GetPosition(this);
                    int nDataIndex = toDataIndex(pt);

                    if (nDataIndex == -1)
                    {
                        return;
                    }

                    // toDataIndex returns -1 whenever App.AppFile or its data is missing, so
                    // reaching here means both exist.
                    SampleData ptSampleData = App.AppFile.Datas[nDataIndex];
                    int nCZEndDepth = ptSampleData.Depth;
                    if (nCZEndDepth > _nCZBegDepth)
                    {
                        _nCZEndDepth = nCZEndDepth;

                        #region HandlerEvent

                        if (_sedimentThicknessEventChanged != null)
                        {
                            _sedimentThicknessEventChanged(this, _nCZBegDepth, nCZEndDepth);
                        }

                        #endregion

                        this.InvalidateVisual();
                    }
                }
            }
            else
            {
                // Without Ctrl, the pending begin is dropped, and the view is redrawn either way.
                if (_nCZEndDepth == -1 && _nCZBegDepth != -1)
                {
                    _nCZBegDepth = -1;
                }

                this.InvalidateVisual();
            }
        }

        public void updateCurve()
        {
            // initialzedParameter() takes the depth range and resistivity scale from the open
            // file. The curve is rebuilt only when it accepts them; otherwise no new bitmap is
            // made.
            if (_bIsUpdateCurveRunning) return;

            _bIsUpdateCurveRunning = true;

            if (initialzedParameter())
            {
                DrawBitmap();

                this.InvalidateVisual();
            }

            _bIsUpdateCurveRunning = false;
        }

        /// <summary>
        /// Same as updateCurve() but with explicit ranges, which also replace the stored depth
        /// range.
        /// </summary>
        public void updateCurve(float minDepth, float maxDepth, float maxResistvity)
        {
            if (_bIsUpdateCurveRunning) return;

            _bIsUpdateCurveRunning = true;

            if (initialzedParameter(minDepth, maxDepth, maxResistvity))
            {
                DrawBitmap();

                this.InvalidateVisual();
            }

            _bIsUpdateCurveRunning = false;
        }

        /// <summary>
        /// Only requests a redraw: the selection marker is drawn from App.AppFile.SelectedItem at
        /// render time, so nothing else needs resetting.
        /// </summary>
        public void resetSelectedIndex()
        {
            this.InvalidateVisual();
        }

        public void setCtrlKeyStatus(bool bCtrlPressed)
        {
            // Only the change from pressed to released drops a pending begin; every call records
            // the new state.
            if (_bIsCtrlPressed && !bCtrlPressed)
            {
                if (_nCZBegDepth != -1 && _nCZEndDepth == -1)
                {
                    _nCZBegDepth = -1;

                    this.InvalidateVisual();
                }
            }

            _bIsCtrlPressed = bCtrlPressed;
        }


        /// <summary>
        /// 将选择的数据项索引发送出去
        /// </summary>
        public event ValueChangedHandler SelectedIndexChanged
        {
            // Handlers receive the sender, the old index and the new index, and they run before
            // App.AppFile.SelectedIndex is updated.
            add
            {
                _selectedIndexEventChanged += value;
            }
            remove
            {
                _selectedIndexEventChanged -= value;
            }
        }

        /// <summary>
        /// 将泥浆电阻率计算的起始深度和终止深度发送出去
        /// </summary>
        public event ValueChangedHandler SedimentThicknessChanged
        {
            // Handlers receive the sender, the interval begin and the interval end as integer
            // sample depths.
            add
            {
                _sedimentThicknessEventChanged += value;
            }
            remove
            {
                _sedimentThicknessEventChanged -= value;
            }
        }

        /// <summary>
        /// Only stores the range, which takes effect on the next updateCurve(); equal values there
        /// mean the full data range.
        /// </summary>
        public void setMinMaxDepth(float minDepth, float maxDepth)
        {
            _fminDepth = minDepth;
            _fmaxDepth = maxDepth;
        }

        /// <summary>
        /// With no open file the resistivity scale stays 0, which makes the overload reject the
        /// call before it reads App.AppFile.
        /// </summary>
        private bool initialzedParameter()
        {
            float maxResistivity = 0.0F;

            if (App.AppFile != null && App.AppFile.IsOpen && App.AppFile.Datas != null)
            {
                // Equal bounds, as at start-up when both are 0, become 0 to the deepest sample;
                // for example, MaxDepth 85000 gives 0 to 85.
                if (_fminDepth == _fmaxDepth)
                {
                    _fminDepth = 0.0F;
                    _fmaxDepth = App.AppFile.Datas.MaxDepth * 0.001F;
                }

                maxResistivity = App.CommonOptions.CurrentResistivityRange;
            }

            return initialzedParameter(_fminDepth, _fmaxDepth, maxResistivity);
        }

        /// <summary>
        /// Clears the interval first so a rejected call leaves none, and stores the sizes and depth
        /// range even when it rejects them.
        /// </summary>
        private bool initialzedParameter(float minDepth, float maxDepth, float maxResistvity)
        {
            _nCZBegDepth = -1;
            _nCZEndDepth = -1;

            _nBitmapWidth = (int)(this.ActualWidth - BlankWidth);
            _nBitmapHeight = (int)(this.ActualHeight - BlankHeight);

            _fminDepth = minDepth;
            _fmaxDepth = maxDepth;

            // An empty or inverted depth range, or a zero resistivity scale, would make the pixel
            // scales divide by zero. A control no larger than its margins has no bitmap to draw.
            if (_fminDepth == _fmaxDepth || _fminDepth > _fmaxDepth || maxResistvity == 0.0F ||
                _nBitmapWidth <= 0 || _nBitmapHeight <= 0)
            {
                return false;
            }

            // Example: a 270 pixel bitmap for depths 0 to 90 gives 3 pixels per depth unit, and a
            // 250 pixel width for resistivity 500 gives 0.5 pixels per unit.
            _dPixelY = _nBitmapHeight / (maxDepth - minDepth);
            _dPixelX = _nBitmapWidth / maxResistvity;

            // Overwrites the interval held in this control with the one stored in the file's
            // AnalyzedPara.
            _nCZBegDepth = App.AppFile.AnalyzedPara.CZBegDepth;
            _nCZEndDepth = App.AppFile.AnalyzedPara.CZEndDepth;

            return true;
        }



        #region 上下文函数

        /// <summary>
        /// 通过快速绘图接口，将整个电阻率曲线的绘制在一幅位图上
        /// </summary>
        protected void DrawBitmap()
        {
            // A fresh bitmap is created each time because its size follows the control size.
            if (_fullBitmap != null)
            {
                _fullBitmap = null;
            }

            _fullBitmap = DrawImageTool.CreateWriteableBitmap(_nBitmapWidth, _nBitmapHeight, 96, 96);

            // The back buffer stays locked while GDI+ writes into it; AddDirtyRect and Unlock
            // below hand the whole area back to WPF.
            _fullBitmap.Lock();

            // This GDI+ bitmap uses the back buffer's pointer and stride, so drawing with g writes
            // straight into the WPF bitmap. The 24-bit RGB format given here has to match the
            // layout the bitmap was created with.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(_nBitmapWidth, _nBitmapHeight, _fullBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _fullBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    if (App.AppFile.Datas.IsValid)
                    {
                        DataCollection dataCollection = App.AppFile.Datas;

                        // HeadIndex and TailIndex may come in either order; the loop walks the
                        // span between them, capped at Count.
                        int headNumX = Math.Min(dataCollection.HeadIndex, dataCollection.TailIndex);
                        int tailNumX = Math.Max(dataCollection.HeadIndex, dataCollection.TailIndex);

                        // The array is sized for the whole span, but invalid samples are skipped,
                        // so slots left unused are filled below.
                        int n = tailNumX - headNumX + 1;
                        System.Drawing.PointF[] pts = new System.Drawing.PointF[n];

                        System.Drawing.Pen pen = DrawImageTool.GeneraterPen(App.DisplaySetting.CurveStyleItems[0]);

                        int i = 0;
                        for (int ix = headNumX; ix <= tailNumX && ix < dataCollection.Count; ix++)
                        {
                            if (dataCollection[ix] == null || !dataCollection[ix].IsValid) continue;

                            pts[i].X = (float)(dataCollection[ix].Resistivity * this._dPixelX);
                            pts[i].Y = (float)DepthToPixelY(dataCollection[ix].Depth);

                            // Points are clamped into the bitmap; for example, resistivity 600 at
                            // 0.5 pixels per unit gives 300, which is drawn at 249 in a 250 pixel
                            // bitmap.
                            if (pts[i].X < 0)
                            {
                                pts[i].X = 0;
                            }
                            else if (pts[i].X > _nBitmapWidth)
                            {
                                pts[i].X = _nBitmapWidth - 1;
                            }

                            if (pts[i].Y < 0)
                            {
                                pts[i].Y = 0;
                            }
                            else if (pts[i].Y > _nBitmapHeight)
                            {
                                pts[i].Y = _nBitmapHeight - 1;
                            }

                            i++;
                        }

                        // Unused slots repeat the last point, so DrawLines adds only zero-length
                        // segments instead of lines back to the origin.
                        if (i > 0)
                        {
                            while (i < n)
                            {
                                pts[i].X = pts[i - 1].X;
                                pts[i].Y = pts[i - 1].Y;

                                i++;
                            }
                        }

                        g.DrawLines(pen, pts);
                    }

                    g.Flush();
                    g.Dispose();
                }
            }

            _fullBitmap.AddDirtyRect(new Int32Rect(0, 0, _nBitmapWidth, _nBitmapHeight));
            _fullBitmap.Unlock();
        }

        /// <summary>
        /// Marks the selected sample with a green line across the bitmap and labels it with its
        /// depth and resistivity at the sample's X position.
        /// </summary>
        private void DrawSelectedIndex(DrawingContext drawingContext)
        {
            if (App.AppFile != null && App.AppFile.SelectedItem != null)
            {
                Point pt = sampleDataToPoint(App.AppFile.SelectedItem);
                int nCurrentItemY = (int)pt.Y;

                var greenPen = new Pen(new SolidColorBrush(Colors.Green), 1);

                drawingContext.DrawLine(greenPen, new Point(1, nCurrentItemY), new Point(_nBitmapWidth, nCurrentItemY));

                #region DrawText

                // Depth is shown in the float units of the axis, so 12500 is formatted as 12.5;
                // both format strings come from the language resources.
                String szDepth   = String.Format(CLanguageHelper.FromResourceDictionary("CurveChildStaff.Cursor.Value1"), App.AppFile.SelectedItem.Depth * 0.001);
                String szResistv = String.Format(CLanguageHelper.FromResourceDictionary("CurveChildStaff.Cursor.Value2"), App.AppFile.SelectedItem.Resistivity);

                FormattedText formattedText = DrawImageTool.GetFormattedText(szDepth, 10.0F, "Microsoft YaHei", FlowDirection.LeftToRight);

                // fontHeight is 1.3 line heights. Normally the depth label sits one fontHeight
                // above the line and the resistivity label a quarter fontHeight below it.
                int fontHeight = (int)(formattedText.Height*1.3f);
                double showHeight = nCurrentItemY - fontHeight;
                // Near the top or bottom edge the two labels are joined into one two-line text. It
                // goes below the line at the top edge and two fontHeights above it at the bottom.
                // Example: with fontHeight 17 and the line at y 10, 10 - 17 is negative, so the
                // text starts at 10 + 17 / 4 = 14.
                if (nCurrentItemY - fontHeight < 0 ||
                    nCurrentItemY + fontHeight > this.ActualHeight)
                {
                    showHeight = nCurrentItemY - fontHeight < 0
                        ? nCurrentItemY + fontHeight / 4
                        : nCurrentItemY - fontHeight * 2;

                    formattedText = DrawImageTool.GetFormattedText(szDepth + "\r\n" + szResistv, 10.0F, "Microsoft YaHei", FlowDirection.LeftToRight);
                    drawingContext.DrawText(formattedText, new Point(pt.X, showHeight));
                }
                else
                {
                    drawingContext.DrawText(formattedText, new Point(pt.X, showHeight));

                    formattedText = DrawImageTool.GetFormattedText(szResistv, 10.0F, "Microsoft YaHei", FlowDirection.LeftToRight);
                    showHeight = nCurrentItemY + fontHeight / 4;

                    drawingContext.DrawText(formattedText, new Point(pt.X, showHeight));
                }

                #endregion
            }
        }

        /// <summary>
        /// Draws the interval markers in the right margin and across the curve area.
        /// </summary>
        private void DrawSedimentThickness(DrawingContext drawingContext)
        {
            // Ctrl is read again at render time, so a pending begin is dropped on any redraw after
            // Ctrl is released.
            _bIsCtrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (!_bIsCtrlPressed)
            {
                if (_nCZEndDepth == -1 && _nCZBegDepth != -1)
                {
                    _nCZBegDepth = -1;
                }
            }

            double realActualWidth = this.ActualWidth - BlankWidth;

            if (App.AppFile != null && App.AppFile.Datas != null && App.AppFile.Datas.IsValid)
            {
                var blackPen = new Pen(new SolidColorBrush(Colors.Black), 1);

                // A pending begin shows only a tick in the margin, three quarters of its width,
                // which is 22.5 pixels.
                if (_nCZBegDepth != -1 && _nCZEndDepth == -1)
                {
                    int nY = DepthToPixelY(_nCZBegDepth);
                    drawingContext.DrawLine(blackPen, new Point(realActualWidth, nY), new Point(realActualWidth + BlankWidth * 0.75, nY));
                }

                // A full interval draws a cylinder in the margin between the two depths, with Min
                // and Abs keeping it valid in either order. It also draws a pink line at the begin
                // and a green line at the end across the curve.
                if (_nCZBegDepth != -1 && _nCZEndDepth != -1)
                {
                    int dBegY = DepthToPixelY(_nCZBegDepth);
                    int dEndY = DepthToPixelY(_nCZEndDepth);

                    double dThickWidth = CurveChildStaff.BlankWidth;
                    double dThickHeight = Math.Abs(dEndY - dBegY);
                    double dOffsetX = realActualWidth;
                    double dOffsetY = Math.Min(dBegY, dEndY);

                    DrawImageTool.DrawCylinder(drawingContext, blackPen, Colors.Gray, dOffsetX, dOffsetY, dThickWidth, dThickHeight);

                    var pen1 = DrawImageTool.GeneraterMPen(new CurveStyleItem
                    {
                        clrValue = Colors.LightPink,
                        lineStyleIndex = 0
                    });
                    drawingContext.DrawLine(pen1, new Point(0, dBegY), new Point(realActualWidth, dBegY));
                    pen1 = null;

                    var pen2 = DrawImageTool.GeneraterMPen(new CurveStyleItem
                    {
                        clrValue = Colors.LightGreen,
                        lineStyleIndex = 0
                    });
                    drawingContext.DrawLine(pen2, new Point(0, dEndY), new Point(realActualWidth, dEndY));
                    pen2 = null;
                }
            }
        }

        #endregion

        #region 坐标关系函数

        /// <summary>
        /// Maps a point's Y to the index of the sample grid depth not greater than the clicked
        /// depth. Returns -1 when file data is unavailable or when the scale or sample spacing is
        /// 0.
        /// </summary>
        private int toDataIndex(Point pt)
        {
            if (App.AppFile == null || App.AppFile.ExpParameter == null || App.AppFile.Datas == null || !App.AppFile.Datas.IsValid)
            {
                return -1;
            }

            if (_dPixelY == 0 || App.AppFile.ExpParameter.Distance == 0)
            {
                return -1;
            }

            // Converts Y back to a rounded integer depth: y 65 at 2.6 pixels per unit from a range
            // starting at 0 gives 25000.
            int dptInMm = (int)((pt.Y / _dPixelY + _fminDepth) * 1000 + 0.5);
            int distanceInMm = App.AppFile.ExpParameter.Distance;
            int initDepthInMm = App.AppFile.ExpParameter.InitDepth;
            int backOff = 1;

            // Grid depths are InitDepth minus whole multiples of Distance, and the increment below
            // rounds the truncated step count up. With InitDepth 50000, Distance 500 and depth
            // 25200, 24800 / 500 gives 49, raised to 50, so the depth snaps to 25000.
            int maxNumX = (initDepthInMm - dptInMm * backOff) / distanceInMm; 
            // Division truncates toward zero, so only a depth at least one Distance beyond
            // InitDepth gives a negative count; a depth closer than that snaps to InitDepth.
            if (maxNumX < 0)
            {
                return -1;
            }

            if (maxNumX * distanceInMm < initDepthInMm - dptInMm * backOff)
            {
                maxNumX++;
            }

            dptInMm = (initDepthInMm - maxNumX * distanceInMm) * backOff; 

            return App.AppFile.Datas.IndexOf(dptInMm);
        }

        private Point sampleDataToPoint(SampleData sampleData)
        {
            int nDataY = DepthToPixelY(sampleData.Depth);
            return new Point(ResistivityToPixelX(sampleData.Resistivity), nDataY);
        }

        /// <summary>
        /// Converts an integer sample depth to a pixel row from the top of the bitmap, truncated;
        /// 25000 with a range from 0 and 2.6 pixels per unit gives 65. A zero scale gives row 0.
        /// </summary>
        private int DepthToPixelY(int nDepth)
        {
            if (_dPixelY == 0)
            {
                return 0;
            }

            return (int)((nDepth*0.001F - _fminDepth) * _dPixelY);
        }

        /// <summary>
        /// Converts resistivity to a pixel column from the left edge, truncated and, unlike the
        /// points in DrawBitmap, not clamped.
        /// </summary>
        private int ResistivityToPixelX(float fResistivity)
        {
            if (_dPixelX == 0.0F)
            {
                return 0;
            }

            return (int)(fResistivity * _dPixelX);
        }
        #endregion
    }
}
