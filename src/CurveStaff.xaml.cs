/*
 * Draws the axes around a scrollable curve view and keeps them in step with it. updateStaff pushes
 * the depth range from App.AppFile and the resistivity range from App.CommonOptions into
 * curveChild, leftAlex and topAlex. On each scroll change, HandleScrollInfoChanged resizes the
 * axis blanks and recomputes view ratios into App.AppFile.AnalyzedPara.ScreenShotInfo. It then
 * copies those ratios to the axes, so the axes follow the visible part of the zoomed curve. The
 * zoom factor is App.CommonOptions.GraphZoomSelectedIndex plus one, so index 0 is unzoomed.
 * CurveStaffWidthConverter narrows bound widths by 50.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRANEVIO {
    /// <summary>
    /// CurveStaff.xaml 的交互逻辑
    /// </summary>
    public partial class CurveStaff : UserControl {
        /// <summary>
        /// Cleared by the first Loaded event.
        /// </summary>
        private bool _bFirst = true;

        public CurveStaff() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the whole depth range from 0. MaxDepth and ExpParameter.Distance are scaled by
        /// 0.001, so a MaxDepth of 25000 gives an axis end of 25. Nothing changes when no file is
        /// open or it has no data.
        /// </summary>
        public void updateStaff() {
            if (App.AppFile != null && App.AppFile.IsOpen && App.AppFile.Datas != null) {
                float maxDepth = App.AppFile.Datas.MaxDepth * 0.001f;
                float maxRho = App.CommonOptions.CurrentResistivityRange;
                curveChild.updateCurve(0, maxDepth, maxRho);
                leftAlex.GraduationBeg = 0;
                leftAlex.GraduationEnd = maxDepth;
                leftAlex.GraduationStep = App.AppFile.ExpParameter.Distance * 0.001f;
                topAlex.GraduationEnd = maxRho;
            }
        }

        /// <summary>
        /// Shows a depth window. With bNoRefreshCurve set, curveChild only takes the new depth
        /// limits through setMinMaxDepth; otherwise updateCurve redraws with the current
        /// resistivity range. Scroll bar visibility is updated even when no file is open.
        /// </summary>
        public void updateStaff(float minDepth, float maxDepth, bool bNoRefreshCurve = false) {
            if (App.AppFile != null && App.AppFile.IsOpen && App.AppFile.Datas != null) {
                float maxRho = App.CommonOptions.CurrentResistivityRange;
                if (bNoRefreshCurve) {
                    curveChild.setMinMaxDepth(minDepth, maxDepth);
                }
                else {
                    curveChild.updateCurve(minDepth, maxDepth, maxRho);
                }
                leftAlex.GraduationStep = App.AppFile.ExpParameter.Distance * 0.001f;
                leftAlex.GraduationBeg = minDepth;
                leftAlex.GraduationEnd = maxDepth;
                topAlex.GraduationEnd = maxRho;
            }
            
            ManualAdjustScrollBarVisibility();
        }
        

        public void ChangeTopAlexRightBlank(double dRightBlankWidth) {
            topAlex.RightBlankWidth = dRightBlankWidth;
        }

        public void ChangeLeftAlexBottomBlank(double dBottomBlankHeight) {
            leftAlex.BottomBlankHeight = dBottomBlankHeight;
        }

        /// <summary>
        /// Order matters here. The two blank sizes are set first because CalcScreenShotInfo
        /// subtracts topAlex.RightBlankWidth and leftAlex.BottomBlankHeight to get the viewport.
        /// UpdateAlexScreenShotInfo then reads the ratios that CalcScreenShotInfo stored in
        /// App.AppFile.AnalyzedPara.
        /// </summary>
        public void HandleScrollInfoChanged() {
            this.ChangeBlankHeightByScrollPos();
            this.ChangeBlankWidthByScrollPos();
            this.CalcScreenShotInfo();
           
            this.UpdateAlexScreenShotInfo();
        }
        /// <summary>
        /// 缩放比例为1的时候手动调整滚动条，因为缩放比例为1时，ScrollViewer的XYOffset总是0，而且设置
        /// 滚动条不可用的话鼠标滚轮也不会滚动外部控件ScrolllViewer，放大缩小图片位置会错误
        /// </summary>
        private void ManualAdjustScrollBarVisibility() {
            if (0 == App.CommonOptions.GraphZoomSelectedIndex) {
                curveScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                curveScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else {
                curveScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                curveScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            
        }

        /// <summary>
        /// Zoom index 0 gives factor 1, and an index of -1 would give 0, which is stored as 1. Each
        /// offset and size becomes a share of the extent. For example, with ActualWidth 800, a left
        /// axis 60 wide and a right blank of 20, the viewport is 720; against an extent of 1440
        /// that gives a width factor of 0.5. At factor 1, XFactor is 0 and ViewPortWidthFactor is
        /// 1.
        /// </summary>
        private void CalcScreenShotInfo() {
            double yOffset = curveScrollViewer.VerticalOffset;
            double xOffset = curveScrollViewer.HorizontalOffset;
            double extentHeight = curveScrollViewer.ExtentHeight;
            double extentWidth = curveScrollViewer.ExtentWidth;
            sScreenShotInfo screenShotInfo = new sScreenShotInfo();
            int amplificationFactor = App.CommonOptions.GraphZoomSelectedIndex + 1;
            screenShotInfo.AmplificationFactor = (0 == amplificationFactor) ? 1 : amplificationFactor;
            screenShotInfo.XFactor = (1 < amplificationFactor && !ShareElement.DoubleEqual(extentHeight, 0)) ? 
                                     xOffset / extentWidth : 0;
            screenShotInfo.YFactor = (1 <= amplificationFactor && !ShareElement.DoubleEqual(extentHeight, 0)) ?
                                     yOffset / extentHeight : 0;

            double viewPortWidth = this.ActualWidth - leftAlex.ActualWidth - topAlex.RightBlankWidth;
            double viewPortHeight = this.ActualHeight - topAlex.ActualHeight - leftAlex.BottomBlankHeight;
            screenShotInfo.ViewPortWidthFactor = (1 < amplificationFactor && !ShareElement.DoubleEqual(extentHeight, 0)) ? 
                                               viewPortWidth / extentWidth : 1;
            screenShotInfo.ViewPortHeightFactor = (1 <= amplificationFactor && !ShareElement.DoubleEqual(extentHeight, 0)) ? 
                                                viewPortHeight / extentHeight : 1;

            screenShotInfo.VerBlankHeightFacor = ShareElement.DoubleEqual(extentHeight, 0) ?
                                                0 : CurveChildStaff.BlankHeight / extentHeight;
            screenShotInfo.HorBlankWidthFactor = ShareElement.DoubleEqual(extentWidth, 0) ?
                                                0 : CurveChildStaff.BlankWidth / extentWidth;
            // The struct is built locally and assigned whole, since its fields cannot be set
            // through the property.
            App.AppFile.AnalyzedPara.ScreenShotInfo = screenShotInfo;
        }

        /// <summary>
        /// Hands the horizontal ratios to topAlex and the vertical ones to leftAlex.
        /// </summary>
        private void UpdateAlexScreenShotInfo() {
           topAlex.AmplificationFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.AmplificationFactor;
           topAlex.ScreenShotXFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.XFactor;
           topAlex.ScreenShotWidthFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.ViewPortWidthFactor;

           leftAlex.AmplificationFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.AmplificationFactor;
           leftAlex.ScreenShotYFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.YFactor;
           leftAlex.ScreenShotHeightFactor = App.AppFile.AnalyzedPara.ScreenShotInfo.ViewPortHeightFactor;
        }
        /// <summary>
        /// 当滚动到最底部时横轴放大一倍的情况下需要设置空白而空白大小还要算上横向滚动条的高度
        /// </summary>
        private void ChangeBlankHeightByScrollPos() {
            // Example at zoom factor 2: an extent of 2000 and a viewport of 1000 give a bottom
            // offset of 1000. An offset of 1000 then gets the scroll bar height plus BlankHeight,
            // and an offset of 400 gets only the scroll bar height. At factor 1 the blank is
            // always BlankHeight.
            double yOffset = curveScrollViewer.VerticalOffset;
            // ExtentHeight - ViewportHeight 则为滚动条完全滚动到底时的offset
            double extentHeightVisableHeight = curveScrollViewer.ExtentHeight - curveScrollViewer.ViewportHeight;
            int amplificationFactor = App.CommonOptions.GraphZoomSelectedIndex + 1;
            amplificationFactor = (0 >= amplificationFactor ? 1 : amplificationFactor);
            double dBlankHeight = 0;
            if (1 < amplificationFactor && ShareElement.GreaterThanOrEqual(yOffset, extentHeightVisableHeight)) {
                dBlankHeight = SystemParameters.HorizontalScrollBarHeight + CurveChildStaff.BlankHeight;
            }
            else {
                dBlankHeight = (1 == amplificationFactor ? CurveChildStaff.BlankHeight :
                    SystemParameters.HorizontalScrollBarHeight);
            }
            ChangeLeftAlexBottomBlank(dBlankHeight);
        }

        /// <summary>
        /// Applies the same rule sideways. At zoom above 1, the right blank is the vertical scroll
        /// bar width, plus BlankWidth once scrolled fully right; at factor 1 it is BlankWidth
        /// alone.
        /// </summary>
        private void ChangeBlankWidthByScrollPos() {
            double xOffset = curveScrollViewer.HorizontalOffset;
            // ExtentWidth - ViewportWidth 则为滚动条完全滚动到底时的offset
            double extentWidthVisableWidth = curveScrollViewer.ExtentWidth - curveScrollViewer.ViewportWidth;
            double dBlankWidth = 0;
            int amplificationFactor = App.CommonOptions.GraphZoomSelectedIndex + 1;
            amplificationFactor = (0 >= amplificationFactor ? 1 : amplificationFactor);
            if (1 < amplificationFactor && ShareElement.GreaterThanOrEqual(xOffset, extentWidthVisableWidth)) {
                dBlankWidth = SystemParameters.VerticalScrollBarWidth + CurveChildStaff.BlankWidth;
            }
            else {
                dBlankWidth = (1 == amplificationFactor ? CurveChildStaff.BlankWidth :
                    SystemParameters.VerticalScrollBarWidth);
            }
            ChangeTopAlexRightBlank(dBlankWidth);          
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (this._bFirst) {
                this._bFirst = false;
            }
        }
    }

    /// <summary>
    /// Narrows a bound width by 50 when it is at least 50, so 120 becomes 70 and 30 stays 30.
    /// </summary>
    class CurveStaffWidthConverter : IValueConverter {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            double originalValue = (double)value;
            if (originalValue < 50) {
                return originalValue;
            }
            else {                
                return originalValue - 50;
            }
        }

        /// <summary>
        /// Adds 50 back in every case, so 70 gives 120.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return (double)value + 50;
        }
        #endregion
    }
}
