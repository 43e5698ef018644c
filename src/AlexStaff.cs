/*
 * Draws a ruler (a scale with major and minor ticks, value labels, a name and a unit caption)
 * straight onto a WPF element, either horizontal or vertical. Every setting is a dependency
 * property. A change to any of them queues RefreshAlex on the dispatcher, which invalidates the
 * visual so that OnRender runs again. OnRender first calls Initalzed to rebuild the working size,
 * the major-cell count and the visible window. It then hands off to one of the drawing routines.
 * The horizontal routines are DrawRulerH and DrawBiDirectional; the vertical ones are DrawRulerV,
 * DrawRulerPSTV and DrawRulerV2. Each routine uses DrawSmallRuler for the minor ticks and
 * GetFormattedText for all text. The screenshot factors let the element show only a slice of a
 * longer virtual ruler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// There is no template and there are no child elements; all output comes from OnRender. The
    /// private fields hold scratch state that OnRender rebuilds, and the drawing routines change
    /// that state while they draw.
    /// </summary>
    public class AlexStaff : FrameworkElement
    {
        #region Constructor

        // 初始化 AlexStaff对象
        static AlexStaff()
        {
            // 定义该类的类型
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlexStaff),
                new FrameworkPropertyMetadata(typeof(AlexStaff)));
        }
                
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);         
        }

        #endregion

        #region Dependency Properties

        // 例尺起始值
        public static readonly DependencyProperty GraduationBegProperty =
            DependencyProperty.Register("GraduationBeg", typeof(float), typeof(AlexStaff),
            new SampleMetadata(0.0f, SampleMetadataOptions.SampleOption));
        // 例尺结束值
        public static readonly DependencyProperty GraduationEndProperty =
            DependencyProperty.Register("GraduationEnd", typeof(float), typeof(AlexStaff),
            new SampleMetadata(10.0f, SampleMetadataOptions.SampleOption));
        // 例尺间隔差
        public static readonly DependencyProperty GraduationStepProperty =
            DependencyProperty.Register("GraduationStep", typeof(float), typeof(AlexStaff),
            new SampleMetadata(1.0f, SampleMetadataOptions.SampleOption));
        // 例尺单位
        public static readonly DependencyProperty GraduationUnitProperty =
            DependencyProperty.Register("GraduationUnit", typeof(string), typeof(AlexStaff),
            new SampleMetadata(null, SampleMetadataOptions.SampleOption));

        // 下文主要定义了该类的格式 刻度小方格的格式
        public static readonly DependencyProperty SmallCellFmtProperty =
            DependencyProperty.Register("SmallCellFmt", typeof(SmallCellFormat), typeof(AlexStaff),
            new SampleMetadata(SmallCellFormat.format1, SampleMetadataOptions.SampleOption));

        // true 为 重新绘制
        public static readonly DependencyProperty IsReDrawProperty =
           DependencyProperty.Register("IsReDraw", typeof(bool), typeof(AlexStaff),
           new SampleMetadata(false, SampleMetadataOptions.SampleOption));

        // 方向 里面装定义的 left 和 right 两个变量
        public static readonly DependencyProperty StaffLoactionProperty =
            DependencyProperty.Register("StaffLoaction", typeof(StaffLoaction), typeof(AlexStaff),
            new SampleMetadata(StaffLoaction.left, SampleMetadataOptions.SampleOption));

        // 例尺方向： 水平 or 垂直
        public static readonly DependencyProperty StaffOrientationProperty =
            DependencyProperty.Register("StaffOrientation", typeof(StaffOrientation), typeof(AlexStaff),
             new SampleMetadata(StaffOrientation.Vertocal, SampleMetadataOptions.SampleOption));

        // 刻度值的方向： asc 或者 des
        public static readonly DependencyProperty RulerValueOrientationProperty =
          DependencyProperty.Register("RulerValueOrientation", typeof(RulerValueOrientation), typeof(AlexStaff),
             new SampleMetadata(RulerValueOrientation.Asc, SampleMetadataOptions.SampleOption));

        // 例尺名称
        public static readonly DependencyProperty StaffNameProperty =
            DependencyProperty.Register("StaffName", typeof(string), typeof(AlexStaff),
            new SampleMetadata(null, SampleMetadataOptions.SampleOption));

        // 例尺可以表示负值
        public static readonly DependencyProperty BiDirectionalProperty =
          DependencyProperty.Register("BiDirectional", typeof(bool), typeof(AlexStaff),
          new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        // 标尺的样式
        public static readonly DependencyProperty RulerLabelModeProperty =
          DependencyProperty.Register("RulerLabelMode", typeof(RulerLabelMode), typeof(AlexStaff),
          new SampleMetadata(RulerLabelMode.NormalLabel, SampleMetadataOptions.SampleOption));
        // 例尺指标值
        public static readonly DependencyProperty GradutaionValuesProperty =
            DependencyProperty.Register("GradutaionValues", typeof(float[]), typeof(AlexStaff),
            new SampleMetadata(null, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Number of major cells DrawRulerV2 draws. It takes the place of the computed count
        /// whenever GradutaionValues is set on a vertical ruler.
        /// </summary>
        public static readonly DependencyProperty GraduationCountProperty =
            DependencyProperty.Register("GraduationCount", typeof(int), typeof(AlexStaff),
            new SampleMetadata(0, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Pixels cut off the right of a horizontal ruler before any layout. The working width is
        /// clamped at 0.
        /// </summary>
        public static readonly DependencyProperty RightBlankWidthProperty =
            DependencyProperty.Register("RightBlankWidth", typeof(double), typeof(AlexStaff),
            new SampleMetadata(0.0, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Pixels cut off the bottom of a vertical ruler before any layout. The working height is
        /// clamped at 0.
        /// </summary>
        public static readonly DependencyProperty BottomBlankHeightProperty =
            DependencyProperty.Register("BottomBlankHeight", typeof(double), typeof(AlexStaff),
            new SampleMetadata(0.0, SampleMetadataOptions.SampleOption));
        // 放大因子
        public static readonly DependencyProperty AmplificationFactorProperty =
            DependencyProperty.Register("AmplificationFactor", typeof(double), typeof(AlexStaff),
            new SampleMetadata(1.0, SampleMetadataOptions.SampleOption));

        #region 截屏因子为了截屏方便才设置的

        /// <summary>
        /// Start of the visible slice along a horizontal ruler, as a fraction of the virtual
        /// length. With width 200 and ScreenShotWidthFactor 0.5 the virtual length is 400, so 0.25
        /// starts the view at 100 px.
        /// </summary>
        public static readonly DependencyProperty ScreenShotXFactorProperty =
          DependencyProperty.Register("ScreenShotXFactor", typeof(double), typeof(AlexStaff),
          new SampleMetadata(0.0, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Same as ScreenShotXFactor, for the vertical axis, scaled by the virtual height.
        /// </summary>
        public static readonly DependencyProperty ScreenShotYFactorProperty =
         DependencyProperty.Register("ScreenShotYFactor", typeof(double), typeof(AlexStaff),
         new SampleMetadata(0.0, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Visible share of the whole horizontal ruler. The virtual length is the working width
        /// divided by this factor, and a factor of 0 is treated as 1.
        /// </summary>
        public static readonly DependencyProperty ScreenShotWidthFactorProperty =
        DependencyProperty.Register("ScreenShotWidthFactor", typeof(double), typeof(AlexStaff),
        new SampleMetadata(1.0, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Visible share of the whole vertical ruler. The virtual height is the working height
        /// divided by this factor, and a factor of 0 is treated as 1.
        /// </summary>
        public static readonly DependencyProperty ScreenShotHeightFactorProperty =
         DependencyProperty.Register("ScreenShotHeightFactor", typeof(double), typeof(AlexStaff),
         new SampleMetadata(1.0, SampleMetadataOptions.SampleOption));

        // 每英寸的厘米数
        public const double _inchCm = 2.54;

        // 刻度 大方格 的像素
        double _pixelbigcell = 5;
        // 刻度 小方格 的像素
        double _pixelsmallcell = 3;
        //大方格 数量
        int _bigcellcount = 10;
        //小方格 数量
        int _smallcellcount = 5;

        //实际宽度
        double _actualwidth = 30;
        //实际高度
        double _actualheight = 300;

        //每一大格的步数
        int _stepCountPerBigCell = 5;
        //判断 属性是否改变
        private bool _sampleStatusDirty;

        // 可见区域
        private double _dVisibleX1;
        /// <summary>
        /// The window always spans exactly the working size. X2 equals X1 plus the working width,
        /// and Y2 equals Y1 plus the working height, so drawing code subtracts X1 or Y1 to map
        /// ruler coordinates into the element.
        /// </summary>
        private double _dVisibleX2;
        private double _dVisibleY1;
        private double _dVisibleY2;

        #endregion      

        #endregion

        #region Properties

        public float GraduationBeg
        {
            get { return (float)GetValue(GraduationBegProperty); }
            set
            {
                SetValue(GraduationBegProperty, value);
                // XAML and bindings call SetValue directly and skip this setter. For them,
                // redrawing depends only on the OnPropertyChanged path.
                InvalidateVisual();
            }
        }
        public float GraduationEnd
        {
            get { return (float)GetValue(GraduationEndProperty); }
            set { SetValue(GraduationEndProperty, value); }
        }
        public float GraduationStep
        {
            get { return (float)GetValue(GraduationStepProperty); }
            set { SetValue(GraduationStepProperty, value); }
        }
        public string GraduationUnit
        {
            get { return (string)GetValue(GraduationUnitProperty); }
            set { SetValue(GraduationUnitProperty, value); }
        }

        // 刻度小方格样式
        public SmallCellFormat SmallCellFmt
        {
            get { return (SmallCellFormat)GetValue(SmallCellFmtProperty); }
            set { SetValue(SmallCellFmtProperty, value); }
        }
        // 是否重新绘制
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }
        // 方向
        public StaffLoaction StaffLoaction
        {
            get { return (StaffLoaction)GetValue(StaffLoactionProperty); }
            set { SetValue(StaffLoactionProperty, value); }
        }
        // 例尺方向
        public StaffOrientation StaffOrientation
        {
            get { return (StaffOrientation)GetValue(StaffOrientationProperty); }
            set { SetValue(StaffOrientationProperty, value); }
        }
        // 刻度值的方向 （描述变化值定位的方向）
        public RulerValueOrientation RulerValueOrientation
        {
            get { return (RulerValueOrientation)GetValue(RulerValueOrientationProperty); }
            set { SetValue(RulerValueOrientationProperty, value); }
        }
        // 指标名字
        public string StaffName
        {
            get { return (string)GetValue(StaffNameProperty); }
            set { SetValue(StaffNameProperty, value); }
        }
        // 是否是双边的
        public bool BiDirectional
        {
            get { return (bool)GetValue(BiDirectionalProperty); }
            set { SetValue(BiDirectionalProperty, value); }
        }
        // 标尺的样式
        public RulerLabelMode RulerLabelMode
        {
            get { return (RulerLabelMode)GetValue(RulerLabelModeProperty); }
            set { SetValue(RulerLabelModeProperty, value); }
        }
        /// <summary>
        /// When this array is non-null, a vertical ruler draws its labels from it (DrawRulerV2)
        /// instead of computing them. It must hold at least GraduationCount-1 entries, because
        /// labels read up to index GraduationCount-2.
        /// </summary>
        public float[] GradutaionValues
        {
            get { return (float[])GetValue(GradutaionValuesProperty); }
            set { SetValue(GradutaionValuesProperty, value); }
        }
        public int GraduationCount
        {
            get { return (int)GetValue(GraduationCountProperty); }
            set { SetValue(GraduationCountProperty, value); }
        }
        public double RightBlankWidth
        {
            get { return (double)GetValue(RightBlankWidthProperty); }
            set { SetValue(RightBlankWidthProperty, value); }
        }
        public double BottomBlankHeight
        {
            get { return (double)GetValue(BottomBlankHeightProperty); }
            set { SetValue(BottomBlankHeightProperty, value); }
        }
        // 放大因子
        public double AmplificationFactor
        {
            get { return (double)GetValue(AmplificationFactorProperty); }
            set { SetValue(AmplificationFactorProperty, value); }
        }

        // 为了截屏方便
        public double ScreenShotXFactor
        {
            get { return (double)GetValue(ScreenShotXFactorProperty); }
            set { SetValue(ScreenShotXFactorProperty, value); }
        }
        public double ScreenShotYFactor
        {
            get { return (double)GetValue(ScreenShotYFactorProperty); }
            set { SetValue(ScreenShotYFactorProperty, value); }
        }
        public double ScreenShotWidthFactor
        {
            get { return (double)GetValue(ScreenShotWidthFactorProperty); }
            set { SetValue(ScreenShotWidthFactorProperty, value); }
        }
        public double ScreenShotHeightFactor
        {
            get { return (double)GetValue(ScreenShotHeightFactorProperty); }
            set { SetValue(ScreenShotHeightFactorProperty, value); }
        }

        #endregion

        #region Methods

        // 里面会有代码 用于绘制刻度的图像
        protected override void OnRender(DrawingContext drawingcontext)
        {
            try
            {
                Pen pen = new Pen(new SolidColorBrush(Colors.Black), 0.5);       //定义画笔
                // Freezing makes the pen read-only, so WPF can use it without tracking changes
                // during this render.
                pen.Freeze();

                base.OnRender(drawingcontext);

                // Runs before the size check. The working size and cell fields are updated even
                // when nothing ends up drawn.
                Initalzed();                                                     //初始化变量

                // An element smaller than the CurveChildStaff blank margins draws nothing at all,
                // not even the white background.
                if (ActualWidth < CurveChildStaff.BlankWidth || ActualHeight < CurveChildStaff.BlankHeight)
                    return;

                // Fills the whole element, including the blank margins cut off in Initalzed.
                drawingcontext.DrawRectangle(new SolidColorBrush(Colors.White), null,
                    new Rect(0, 0, this.ActualWidth, this.ActualHeight));        //画出 一块白板

                Point BordertStart = new Point();
                Point BordertOver = new Point();

                // The base line sits on the edge that faces the content. A left-placed vertical
                // ruler uses its right edge (x = working width), a right-placed one uses x=1. A
                // top-placed horizontal ruler uses its bottom edge, any other placement uses y=0.
                if (this.StaffOrientation == StaffOrientation.Vertocal)          //绘制垂直标尺的刻度
                {
                    BordertStart.Y = 0;
                    BordertOver.Y = _actualheight;
                    if (this.StaffLoaction == StaffLoaction.left)
                        BordertStart.X = BordertOver.X = _actualwidth;
                    else
                        BordertStart.X = BordertOver.X = 1;
                }
                else                                                                    //绘制水平标尺的刻度
                {
                    BordertStart.X = 0;
                    BordertOver.X = _actualwidth;
                    if (this.StaffLoaction == StaffLoaction.top)
                        BordertStart.Y = BordertOver.Y = _actualheight;
                    else
                        BordertStart.Y = BordertOver.Y = 0;
                }

                drawingcontext.DrawLine(pen, BordertStart, BordertOver);

                //标尺方向 :水平/垂直
                if (this.StaffOrientation == StaffOrientation.Horize)
                {
                    //左右两边可以表示为负值
                    if (BiDirectional)
                        DrawBiDirectional(drawingcontext, pen);
                    else
                        DrawRulerH(drawingcontext, pen);
                }
                else
                {
                    // GradutaionValues里面涵盖的是 标尺的每一个值
                    if (GradutaionValues == null)
                        DrawRulerV(drawingcontext, pen);
                    else
                        DrawRulerV2(drawingcontext, pen);
                }
            }
            catch (System.Exception ex)
            {
                // An exception only ends this render. Whatever was drawn before it stays on
                // screen, and the message goes to the console.
                Console.WriteLine(ex.Message);
            }
        }

        // 当属性发生改变的时候 在经过检测后调用对应方法
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            
            //定义成值没有发生改变的情况就直接返回
            if (e.NewValue == e.OldValue)
                return;

            /*这两个属性的值发生改变， 就放到调度里面调用RefreshAlex方法
             进而绘制图片*/
            if (e.Property.Name == "ActualWidth" || e.Property.Name == "ActualHeight")
            {
                // A size change always queues a refresh, without checking or setting the pending
                // flag, so several resizes can queue several refreshes.
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshAlex));
                return;
            }

            // IsReDraw 被重置为 false 时不重绘
            if (e.Property.Name == "IsReDraw" && !IsReDraw)
                return;

            /*属性带有 SampleOption 标记，且当前没有等待中的刷新时，
              放到调度里面调用 RefreshAlex来绘制图片*/
            SampleMetadata metadata = e.Property.GetMetadata(typeof(AlexStaff)) as SampleMetadata;
            // Every property this class registers uses SampleMetadata with SampleOption, so any of
            // them reaches this point. The flag merges a burst of changes into a single queued
            // RefreshAlex.
            if (metadata != null && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_sampleStatusDirty)
            {
                _sampleStatusDirty = true;
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshAlex));
            }
        }

        // 绘制图形
        private void RefreshAlex()
        {
            // Cleared first, so that changes made after this point can queue another refresh.
            _sampleStatusDirty = false;

            // Only marks the visual invalid. OnRender runs later, during WPF's render pass.
            this.InvalidateVisual();                //将 DrawingContext 有效地指派给 OnRender

            // This write comes back through OnPropertyChanged, which returns early for IsReDraw
            // set to false. The reset therefore does not queue another refresh.
            IsReDraw = false;                       //让重置的操作不重绘
        }

        //获取设置的对象的矩形的 X， Y， width ，height 属性等初始化, 工具正式开始进行绘制
        private void Initalzed()
        {
            // The working size starts as the laid-out size and is trimmed below. All drawing uses
            // these fields rather than ActualWidth or ActualHeight.
            _actualwidth = ActualWidth;
            _actualheight = ActualHeight;

            if (this.StaffOrientation == StaffOrientation.Vertocal)         //借用对象的宽度/高度 当前尺绘制在上面/左边/右边
            {
                // A vertical ruler with no width gets 30 px. Setting Width also changes the layout
                // size for later passes.
                if (ActualWidth == 0)
                {
                    _actualwidth = 30;
                    this.Width = 30;
                }

                // Only the axis the ruler runs along loses its blank margin. The cross axis keeps
                // its full size.
                _actualheight -= BottomBlankHeight;
                _actualheight = _actualheight < 0 ? 0 : _actualheight;
            }
            else
            {
                // Mirrors the vertical case: trims the run length and falls back to 30 px when
                // there is no height.
                _actualwidth -= RightBlankWidth;
                _actualwidth = _actualwidth < 0 ? 0 : _actualwidth;
                if (ActualHeight == 0)
                {
                    _actualheight = 30;
                    this.Height = 30;
                }
            }
            // Cells must be computed before the window, and the window before any drawing routine.
            // Each routine reads both.
            CalcCellParameters();                                            //重新计算刻度方格的相关数据
            CalcVisibleArea();                                               //计算出要显示图像的，入屏幕截图还是要将尺子放大显示
        }

        // 重新计算刻度方格的参数
        private void CalcCellParameters()
        {
            // A zero step leaves _bigcellcount at whatever the last render or a drawing routine
            // left it, so merges done by the drawing code are not undone.
            if (GraduationStep == 0)
                return;

            double dStep = GraduationStep;                                       //浮点型的数

            // This rounded step is overwritten by both branches below.
            _bigcellcount = Convert.ToInt32(dStep + 0.5);                        //转成整数型，获得大方格的个数
            if (this.StaffOrientation == StaffOrientation.Horize)
            {
                // Horizontal rulers always start from 10 major cells. DrawRulerH may then split
                // them further.
                _bigcellcount = 10;
            }
            else
            {
                // Aims at about ten major cells. For 0..37 with step 1: totalch=37,
                // tmptotalch=(int)(3.7+0.5)=4, count=(int)(9.25+0.5)=9. For 0..100 step 1: 100,
                // 10, 10. For 0..3 step 1: tmptotalch rounds to 0 and is raised to 1, giving 3
                // cells.
                int totalch = (int)((GraduationEnd - GraduationBeg) / dStep + 0.5);                //大方格的总个数
                int tmptotalch = (int)(totalch * 100 / 1000.0 + 0.5);
                if (tmptotalch == 0)
                    tmptotalch = 1;
                _bigcellcount = (int)(totalch * 1 / (double)tmptotalch + 0.5);
            }

            // A zero count would divide by zero in the drawing routines, so at least one cell is
            // kept.
            if (_bigcellcount == 0)
                _bigcellcount = 1;

            // 小方格设置为5个
            _smallcellcount = 5;
        }

        // 根据 StaffOrientation的值计算刻度尺的位置，以及能看到的范围
        private void CalcVisibleArea()
        {
            //判断当前指标尺的方向，并决定显示和隐藏
            if (this.StaffOrientation == StaffOrientation.Horize)
            {
                _dVisibleY1 = 0;
                _dVisibleY2 = _actualheight;

                // Example: working width 200, ScreenShotWidthFactor 0.5 and ScreenShotXFactor 0.25
                // give a virtual length of 400 and a window of [100, 300]. The defaults (0 and 1)
                // give [0, width].
                double dTemp = ShareElement.DoubleEqual(ScreenShotWidthFactor, 0) ? _actualwidth : _actualwidth / ScreenShotWidthFactor;
                _dVisibleX1 = dTemp * ScreenShotXFactor;
                _dVisibleX2 = _dVisibleX1 + _actualwidth;

                return;
            }


            // A vertical ruler never scrolls sideways. Only the Y window is derived from the
            // screenshot factors.
            _dVisibleX1 = 0;
            _dVisibleX2 = _actualwidth;

            double tempHeightRatio = ShareElement.DoubleEqual(ScreenShotHeightFactor, 0) ? _actualheight : _actualheight / ScreenShotHeightFactor;
            _dVisibleY1 = tempHeightRatio * ScreenShotYFactor;
            _dVisibleY2 = _dVisibleY1 + _actualheight;
        }

        //绘制水平标尺的刻度,该标尺向右增长
        private void DrawRulerH(DrawingContext drawingcontext, Pen pen)
        {
            // Value covered by one major cell. For 0..10 over 10 cells it is 1.
            double dStep = (GraduationEnd - GraduationBeg) / _bigcellcount;        // 每一大格的刻度值
            double dX1 = 0, dX2 = 0, dY1 = 0, dPixelStep = 0;
            double dOffsetX = 2, dOffsetY = 2;

            //获得刻度文本大小
            string strvalue = dStep.ToString("0");
            // Text size is measured once, using the per-cell value, and is used for spacing
            // decisions.
            FormattedText formattxt = GetFormattedText(strvalue);

            // 每一大格的像素宽度
            dPixelStep = ((ShareElement.DoubleEqual(ScreenShotWidthFactor, 0) ? _actualwidth : _actualwidth / ScreenShotWidthFactor) -
                CurveChildStaff.BlankWidth) / _bigcellcount;
            // The pixel step above uses the virtual length, not the visible width, so zooming
            // through ScreenShotWidthFactor widens the cells.
            double textwidth = formattxt.Width;
            int ratio = 1;
            if (dPixelStep < textwidth)
            {
                // When a cell is narrower than its label, the cells are split by the next power of
                // two. With a 15 px cell and a 40 px label: log2(2.67) rounds up to 2, the ratio
                // is 4, there are 40 cells of 3.75 px, and each cell covers a quarter of its old
                // value.
                ratio = (int)Math.Ceiling(Math.Log(textwidth / dPixelStep, 2));
                ratio = (int)Math.Pow(2, ratio);
                _bigcellcount *= ratio;
                dStep /= ratio;
                dPixelStep /= ratio;
            }

            // 每隔多少格绘制一次刻度值
            int labelStep = (int)((formattxt.Width + formattxt.Extent) / dPixelStep + 0.5);
            // labelStep is how many cells lie between labels, about one label width plus Extent
            // apart. It never drops below 1.
            if (labelStep == 0)
                labelStep = 1;

            // Ticks hang from the bottom edge when the ruler is placed on top, and from y=0
            // otherwise. Labels go just past the tick on the inner side.
            dY1 = this.StaffLoaction == StaffLoaction.top ? _actualheight - _pixelbigcell : 0;//标尺刻度的位置
            dOffsetY = this.StaffLoaction == StaffLoaction.top ? _actualheight - formattxt.Height - _pixelbigcell : _pixelbigcell;

            for (int i = 0; i < _bigcellcount; i++)
            {
                //位置
                dX1 = i * dPixelStep;                                        

                // This routine only runs for horizontal rulers, so X1 is always dX1.
                double X1 = this.StaffOrientation == StaffOrientation.Vertocal ? dY1 : dX1;
                // Minor ticks are drawn before the window test, in unshifted ruler coordinates.
                // DrawSmallRuler does its own clipping and shifting.
                DrawSmallRuler(drawingcontext, pen, X1, dPixelStep);
                {
                    // Cells before the window are skipped, and the loop stops at the first cell
                    // past it, since dX1 grows with i.
                    if (dX1 < _dVisibleX1)
                        continue;
                    if (dX1 > _dVisibleX2)
                        break;                                                      
                   
                    // Converts ruler coordinates into element coordinates. dX2 keeps the tick x
                    // for centring the label.
                    dX1 -= _dVisibleX1;
                    dX2 = dX1;
                    
                    //在x轴上的坐标 画格子
                    drawingcontext.DrawLine(pen, new Point(dX1, dY1), new Point(dX1, dY1 + _pixelbigcell));

                    //绘制标尺的名称
                    if (i == 0 && !string.IsNullOrEmpty(StaffName))
                    {
                        // The name is drawn only when cell 0 is inside the window. With Des it
                        // sits near the right end (working width minus twice its width), otherwise
                        // 5 px from the left.
                        FormattedText formatted = GetFormattedText(StaffName);
                        double offsetX = this.RulerValueOrientation == RulerValueOrientation.Des ? _actualwidth : 0;
                        offsetX = this.RulerValueOrientation == RulerValueOrientation.Des ? (int)(offsetX - formatted.Width * 2) : 5;
                        double offsetY = dOffsetY;
                        offsetY = this.StaffLoaction == StaffLoaction.top ? offsetY -= formatted.Height * 0.3 : 
                            offsetY += formatted.Height * 0.3;

                        drawingcontext.DrawText(formatted, new Point(offsetX, offsetY));
                    }

                    //绘制刻度值
                    if (i != 0 && i % labelStep == 0)
                    {
                        // Cell 0 never gets a value label. Other cells get one only on multiples
                        // of labelStep.
                        double ld_value = 0;
                        FlowDirection direction = this.RulerValueOrientation == RulerValueOrientation.Des ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

                        if (this.RulerValueOrientation == RulerValueOrientation.Des)
                        {
                            // Des counts down from the right end. For 0..100 over 10 cells, i=3
                            // shows 70 under Des and 30 under Asc. The text shifts by half its
                            // width toward its flow direction.
                            ld_value = GraduationBeg + (_bigcellcount - i) * dStep;
                            dX2 += formattxt.Width / 2;
                        }
                        else if (this.RulerValueOrientation == RulerValueOrientation.Asc)
                        {
                            ld_value = GraduationBeg + i * dStep;
                            dX2 -= formattxt.Width / 2;
                        }

                        // Always takes the "0" branch here, since the orientation is horizontal.
                        if (this.StaffOrientation == StaffOrientation.Horize)
                            strvalue = ld_value.ToString("0");
                        else
                            strvalue = ld_value.ToString("0.0");

                        FormattedText ld_formatted = GetFormattedText(strvalue, direction);
                        drawingcontext.DrawText(ld_formatted, new Point(dX2, dOffsetY));
                    }
                }
            }

            // 将标尺上的描述显示上去
            if (!String.IsNullOrEmpty(GraduationUnit))
            {
                // GraduationUnit only decides whether this caption appears. The text itself comes
                // from the two resource keys and is right-aligned at the working width.
                string str = CLanguageHelper.FromResourceDictionary("AlexHorizontal.Descripiton");
                str += CLanguageHelper.FromResourceDictionary("AlexHorizontal.Unit");
                FormattedText formattxt1 = GetFormattedText(str);
                if (this.StaffLoaction == StaffLoaction.bottom)
                    dOffsetY += formattxt1.Height / 2;
                else
                    dOffsetY -= formattxt1.Height * 2 / 3;
                dOffsetX = _actualwidth - formattxt1.Width;
                drawingcontext.DrawText(formattxt1, new Point(dOffsetX, dOffsetY));
            }
        }

        // 绘制垂直标尺
        private void DrawRulerV(DrawingContext drawingcontext, Pen pen)
        {
            // PSTLabel mode uses its own layout and skips all of the logic below, including the
            // window.
            if (this.RulerLabelMode == RulerLabelMode.PSTLabel)
            {
                DrawRulerPSTV(drawingcontext, pen);
                return;
            }

            // Equal ends would make the pixels-per-value division below divide by zero.
            if (GraduationEnd == GraduationBeg) return;

            // 每单位刻度值对应的像素
            double pixelPerValue = ((ShareElement.DoubleEqual(ScreenShotHeightFactor, 0) ? _actualheight : _actualheight / ScreenShotHeightFactor) -
                CurveChildStaff.BlankHeight) / (GraduationEnd - GraduationBeg);
            // A negative start moves tick 0 down by |start| × pixelPerValue, and labelling begins
            // at the value 0. With start -20 and 2 px per unit, the first tick is at y=40 and
            // reads 0.
            double ScreenYPos = 0;
            double startgraduation = GraduationBeg;
            if (GraduationBeg < 0)
            {
                ScreenYPos = System.Math.Abs(GraduationBeg) * pixelPerValue;
                startgraduation = 0;
            }

            // Values grow downward, because tick y is i × tmpMoveY plus the offset.
            double dStep = (GraduationEnd - startgraduation) / _bigcellcount;
            double sX = 0, sY = 0, tmpMoveY = 0;
            double dOffsetX = 2, dOffsetY = 2;

            // 根据步长确定小数位数
            int valueDigit = ShareElement.GetDecimalNum(GraduationStep);
            // The end value, at the step's precision, serves as the widest sample label for
            // measuring.
            string strvalue = ShareElement.ToString(GraduationEnd, valueDigit);
            FormattedText formattxt = GetFormattedText(strvalue);

            // Pixel distance between major ticks.
            tmpMoveY = dStep * pixelPerValue;

            //刻度线的X坐标
            sX = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelbigcell : _pixelbigcell;

            //定义两个文本输出的不同样式，根据左右来分
            if (this.StaffLoaction == StaffLoaction.right) dOffsetX = _actualwidth - _pixelbigcell - formattxt.Width;
            else dOffsetX = _actualwidth - formattxt.Width - _pixelbigcell - 5;

            // Ticks closer than 1.5 text heights are merged below.
            double smallLabelSpacing = formattxt.Height * 1.5;

            // 刻度间距小于文本高度时，按2的幂合并刻度
            if (this.StaffOrientation == StaffOrientation.Vertocal && tmpMoveY < smallLabelSpacing)
            {

                // Example: an 8 px spacing and 14 px text give 21/8=2.63, whose log2 rounds up to
                // 2, so the ratio is 4. The count is divided as an integer (10 becomes 2), and
                // spacing and value step are multiplied by 4.
                int ratio = (int)Math.Ceiling(Math.Log(smallLabelSpacing / tmpMoveY, 2));
                ratio = (int)Math.Pow(2, ratio);
                _bigcellcount /= ratio;
                tmpMoveY *= ratio;
                dStep *= ratio;
            }

            // From here on it holds one text height, used to centre each label on its tick.
            smallLabelSpacing = formattxt.Height;

            // Inclusive bound, so the end tick also gets a label.
            for (int i = 0; i <= _bigcellcount; i++)
            {
                // Minor ticks use the unshifted y. Only the major tick and the labels are shifted
                // by the window start below.
                sY = i * tmpMoveY + ScreenYPos;
                double X1 = this.StaffOrientation == StaffOrientation.Vertocal ? sY : sX;
                DrawSmallRuler(drawingcontext, pen, X1, tmpMoveY);
                {
                    if (sY < _dVisibleY1)
                        continue;
                    if (sY > _dVisibleY2)
                        break;

                    sY -= _dVisibleY1;
                    // The label is centred on the tick but never placed above the element's top
                    // edge.
                    dOffsetY = sY - smallLabelSpacing / 2;
                    if (dOffsetY < 0)
                        dOffsetY = 0;

                    //定义横线宽度
                    drawingcontext.DrawLine(pen, new Point(sX, sY), new Point(sX + _pixelbigcell, sY));

                    double vary = 0;
                    FlowDirection direction = System.Windows.FlowDirection.LeftToRight;         //文本从左往右的排列顺序

                    //绘制标尺刻度值
                    vary = startgraduation + i * dStep;
                    // Always the ShareElement branch here, since this routine is vertical.
                    if (this.StaffOrientation == StaffOrientation.Horize)
                        strvalue = vary.ToString("0");
                    else
                        strvalue = ShareElement.ToString(vary, valueDigit);

                    FormattedText formatted1 = GetFormattedText(strvalue, direction);
                    drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));

                    //绘制指标的名称
                    if (i == _bigcellcount / 2 && !string.IsNullOrEmpty(StaffName))
                    {
                        // The name goes at the middle tick, one text height above its label,
                        // turned 90° around the label's origin.
                        formatted1 = GetFormattedText(StaffName);
                        dOffsetY -= formatted1.Height;
                        RotateTransform tran = new RotateTransform(90.0, dOffsetX, dOffsetY);                                        
                        drawingcontext.PushTransform(tran);
                        drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));
                        drawingcontext.Pop();
                    }
                }
            }

            // 增加标尺的描述
            if (!string.IsNullOrEmpty(GraduationUnit))
            {
                // As in the horizontal case, the caption text comes from resources. It is placed
                // 1.3 text heights above the last label drawn (or above y=2 if none was drawn).
                string str = CLanguageHelper.FromResourceDictionary("AlexVertical.Description") + '\n';
                str += CLanguageHelper.FromResourceDictionary("AlexVertical.Unit");

                formattxt = GetFormattedText(str);
                if (this.StaffLoaction == StaffLoaction.right)
                    dOffsetX = 2;
                else
                    dOffsetX = _actualwidth - formattxt.Width - 2;

                dOffsetY -= formattxt.Height * 1.3;
                drawingcontext.DrawText(formattxt, new Point(dOffsetX, dOffsetY));
            }
        }
                      
        // 绘制在垂直方向上的 刻度绘制
        private void DrawRulerPSTV(DrawingContext drawingcontext, Pen pen)
        {
            // 每一大格的刻度值
            double dZoomStep = _stepCountPerBigCell * GraduationStep;

            double sX = 0, sY = 0;
            float fMoveY = 0;
            double dOffsetX = 2, dOffsetY = 2;

            // 用比结束值大一个步长的值计算文本宽度
            double dv = GraduationEnd + GraduationStep;

            // 根据步长确定小数位数
            int valueDigit = ShareElement.GetDecimalNum(GraduationStep);
            // A value one step past the end is measured as the widest expected label.
            string strvalue = ShareElement.ToString(dv, valueDigit);
            FormattedText formattxt = GetFormattedText(strvalue);

            // The height is truncated to whole pixels before being split. This routine ignores the
            // visible window, the screenshot factors and minor ticks.
            fMoveY = (int)_actualheight * 1.0f / _bigcellcount;
            // fCellHeight keeps the spacing from before merging; merged labels are centred on half an
            // original cell, not half a merged one.
            float fCellHeight = fMoveY;

            //刻度线的X坐标
            sX = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelbigcell : _pixelbigcell;

            //定义两个文本输出的不同样式，根据左右来分
            if (this.StaffLoaction == StaffLoaction.right) dOffsetX = _pixelbigcell + 5;
            else dOffsetX = _actualwidth - formattxt.Width - _pixelbigcell - 5;

            // 刻度间距小于文本高度时，按2的幂合并刻度
            double smallLabelSpacing = formattxt.Height * 1.5;
            int ratio = 1;
            // Merging works as in DrawRulerV, but each remaining cell covers ratio × 5 steps. Step
            // 0.5 and ratio 2 give labels 0, 5, 10, ….
            if (this.StaffOrientation == StaffOrientation.Vertocal && fMoveY < smallLabelSpacing)
            {
                ratio = (int)Math.Ceiling(Math.Log(smallLabelSpacing / fMoveY, 2));
                ratio = (int)Math.Pow(2, ratio);
                _bigcellcount /= ratio;
                fMoveY *= ratio;
                dZoomStep *= ratio;
            }

            // Exclusive bound: one tick per cell start and no end tick. Values come from
            // GraduationBeg plus i cells and do not use GraduationEnd.
            for (int i = 0; i < _bigcellcount; i++)
            {
                sY = i * fMoveY;
                // The label sits in the middle of a cell rather than on its tick.
                if (ratio == 1)
                    dOffsetY = sY + fMoveY / 2;
                else
                    dOffsetY = sY + fCellHeight / 2;


                //定义横线宽度
                drawingcontext.DrawLine(pen, new Point(sX, sY), new Point(sX + _pixelbigcell, sY));

                double vary = 0;
                FlowDirection direction = System.Windows.FlowDirection.LeftToRight;         //文本从左往右的排列顺序

                vary = GraduationBeg + i * dZoomStep;
                if (this.StaffOrientation == StaffOrientation.Horize)
                    strvalue = vary.ToString("0");
                else
                    strvalue = ShareElement.ToString(vary, valueDigit);

                FormattedText formatted1 = GetFormattedText(strvalue, direction);
                dOffsetY -= formatted1.Height / 2;

                // A label that would start at or above the top edge is skipped rather than
                // clamped.
                if (dOffsetY > 0)
                    drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));

                //绘制指标的名称
                if (i == _bigcellcount / 2 && !string.IsNullOrEmpty(StaffName))
                {
                    formatted1 = GetFormattedText(StaffName);
                    // The rotated name starts half a text height below the middle label.
                    dOffsetY += formatted1.Height / 2;
                    RotateTransform tran = new RotateTransform(90.0, dOffsetX, dOffsetY);
                    drawingcontext.PushTransform(tran);
                    drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));
                    drawingcontext.Pop();
                }
            }

            if (!string.IsNullOrEmpty(GraduationUnit))
            {
                FormattedText formatted1 = GetFormattedText(GraduationUnit);
                // The unit goes one text height below the last cell's label position.
                dOffsetY += formatted1.Height;
                drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));
            }
        }

        // 绘制第二个类型的垂直标尺
        private void DrawRulerV2(DrawingContext drawingcontext, Pen pen)
        {
            if (this.GradutaionValues == null)
            {
                DrawRulerPSTV(drawingcontext, pen);
                return;
            }

            // The computed count is replaced outright. A GraduationCount of 0 draws no ticks.
            _bigcellcount = this.GraduationCount;
            float fMoveY = (int)_actualheight * 1.0f / _bigcellcount;

            float fCellHeight = fMoveY;

            double sX = 0, sY = 0, dOffsetX = 2, dOffsetY = 2;

            // 用比结束值大一个步长的值计算文本宽度
            double dv = GraduationEnd + GraduationStep;
            // Two decimals only for measuring the sample label. Each drawn value picks its own
            // precision below.
            int valueDigit = 2;
            string strvalue = ShareElement.ToString(dv, valueDigit);
            FormattedText formattxt = GetFormattedText(strvalue);

            sX = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelbigcell : _pixelbigcell;

            if (this.StaffLoaction == StaffLoaction.right) dOffsetX = _pixelbigcell + 5;
            else dOffsetX = _actualwidth - formattxt.Width - _pixelbigcell - 5;

            double smallLabelSpacing = formattxt.Height * 1.5;
            int ratio = 1;

            // Unlike the other routines, this one never reduces the count. Every tick is drawn,
            // and labels appear only on every ratio-th tick.
            if (this.StaffOrientation == StaffOrientation.Vertocal && fMoveY < smallLabelSpacing)
            {
                ratio = (int)Math.Ceiling(Math.Log(smallLabelSpacing / fMoveY, 2));
                ratio = (int)Math.Pow(2, ratio);
            }

            for (int i = 0; i < _bigcellcount; i++)
            {
                sY = i * fMoveY;

                if (ratio == 1)
                    dOffsetY = sY + fMoveY / 2;
                else
                    dOffsetY = sY + fCellHeight / 2;

                drawingcontext.DrawLine(pen, new Point(sX, sY), new Point(sX + _pixelbigcell, sY));

                double vary = 0;
                // The last cell never gets a label, so the highest array index read is count-2.
                if (i % ratio == 0 && i != _bigcellcount - 1)
                {
                    vary = GradutaionValues[i];
                    FlowDirection direction = System.Windows.FlowDirection.LeftToRight;

                    // Precision follows each value. For example, 0.25 and 3 can use different
                    // numbers of decimals.
                    valueDigit = ShareElement.GetDecimalNum(vary);
                    strvalue = ShareElement.ToString(vary, valueDigit);
                    formattxt = GetFormattedText(strvalue, direction);

                    // Centres the label on the middle of the cell and skips it if it would reach
                    // the top edge.
                    dOffsetY -= formattxt.Height / 2;
                    if (dOffsetY > 0)
                        drawingcontext.DrawText(formattxt, new Point(dOffsetX, dOffsetY));
                }
            }

            if (!string.IsNullOrEmpty(GraduationUnit))
            {
                FormattedText formatted1 = GetFormattedText(GraduationUnit);
                // The unit is pinned to the bottom of the working height, not placed after the
                // last label.
                dOffsetY = _actualheight - formatted1.Height;
                drawingcontext.DrawText(formatted1, new Point(dOffsetX, dOffsetY));
            }
        }

        /* 功能是 绘制标尺的小方格
         *  参数一 ： 画板
         *  参数二 ： 定义画笔
         *  参数三 ： 大方格的起始坐标（浮点型）
         *  参数四 ： 大方格的长度
         */
        private void DrawSmallRuler(DrawingContext drawingcontext, Pen pen, double _Y1, double cellheight)
        {
            // Each major cell is split into _smallcellcount (5) parts, so four minor ticks are
            // drawn at i=1..4. The cell edges themselves are left to the major ticks.
            double diffspace = cellheight / _smallcellcount;
            double sX = 0, sY = 0;

            // Minor ticks hug the base line: the right edge for a left-placed vertical ruler, the
            // bottom edge for a top-placed horizontal one, and 0 otherwise.
            if (this.StaffOrientation == StaffOrientation.Vertocal)
                sX = this.StaffLoaction == StaffLoaction.left ? _actualwidth - _pixelsmallcell : 0;//获取小方格左上角x的坐标
            else
                sY = this.StaffLoaction == StaffLoaction.top ? _actualheight - _pixelsmallcell : 0;

            //绘制小刻度线
            for (int i = 1; i < _smallcellcount; i++)
            {
                // The first tick outside the window ends the whole call, so none of the later
                // ticks in that cell are drawn.
                if (this.StaffOrientation == StaffOrientation.Vertocal)
                {
                    //绘制垂直标尺的小方格
                    sY = _Y1 + i * diffspace;
                    //获取所要截图的区域为 【_dVisibleY1, _dVisibleY2】
                    if (sY < _dVisibleY1 || sY > _dVisibleY2) return;
                    // Shifts from ruler coordinates to element coordinates, matching the major
                    // ticks.
                    sY -= _dVisibleY1;
                    drawingcontext.DrawLine(pen, new Point(sX, sY), new Point(sX + _pixelsmallcell, sY));
                }
                else
                {
                    //水平截图的区域为 【 _dVisibleX1 , _dVisibleX2 】
                    sX = _Y1 + i * diffspace;
                    // Same window rule along X for horizontal rulers.
                    if (sX < _dVisibleX1 || sX > _dVisibleX2)
                        return;
                    sX -= _dVisibleX1;
                    drawingcontext.DrawLine(pen, new Point(sX, sY), new Point(sX, sY + _pixelsmallcell));
                }
            }
        }

        private FormattedText GetFormattedText(string text, FlowDirection flowd = FlowDirection.LeftToRight)
        {
            // All text shares one culture, a fixed typeface, size 10 and black, so measured sizes
            // are consistent between calls.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo("zh-cn");
            return new FormattedText(text, ci, flowd, new
            System.Windows.Media.Typeface("Microsoft YaHei"), 10, System.Windows.Media.Brushes.Black);
        }

        // 绘制双向的标尺（可表示负值）
        private void DrawBiDirectional(DrawingContext drawingcontext, Pen pen)
        {
            // GraduationBeg is the centre value. Each cell covers (end − start)/(count/2), so
            // 0..100 over 10 cells gives 20.
            double dStep = (GraduationEnd - GraduationBeg) / (_bigcellcount / 2);

            double dX1 = 0, dY1 = 0, dX2 = 0;
            double dOffsetX = 2, dOffsetY = 2;

            string strvalue = GraduationEnd.ToString("0");
            FormattedText formattxt = GetFormattedText(strvalue);

            // Cells split the full working width. The screenshot factors play no part in the
            // spacing, though minor ticks still pass through the window in DrawSmallRuler.
            dX2 = _actualwidth / _bigcellcount;

            // Same placement of ticks and labels as DrawRulerH.
            dY1 = this.StaffLoaction == StaffLoaction.top ? _actualheight - _pixelbigcell : 0;
            if (this.StaffLoaction == StaffLoaction.top)
                dOffsetY = _actualheight - formattxt.Height - _pixelbigcell;
            else
                dOffsetY = _pixelbigcell;

            for (int i = 0; i < _bigcellcount; i++)
            {
                dX1 = i * dX2;
                // Each label is centred on its tick, using half the label's own width.
                dOffsetX = dX1;

                drawingcontext.DrawLine(pen, new Point(dX1, dY1), new Point(dX1, dY1 + _pixelbigcell));

                double X1 = this.StaffOrientation == StaffOrientation.Vertocal ? dY1 : dX1;
                // Always dX1, since this routine runs only for horizontal rulers.
                DrawSmallRuler(drawingcontext, pen, X1, dX2);
                // The first tick gets no label.
                if (i == 0)
                    continue;

                double dValue = 0;
                FlowDirection direction = (this.RulerValueOrientation == RulerValueOrientation.Des) ?
                    System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight;

                // GraduationBeg sits at the centre cell. With 10 cells, 0..100 and step 20, Asc
                // runs -80..80 from cell 1 to cell 9 and Des runs 80..-80.
                if (this.RulerValueOrientation == RulerValueOrientation.Des)
                    dValue = GraduationEnd - i * dStep;
                else
                    dValue = GraduationBeg + (i - _bigcellcount / 2) * dStep;


                if (this.StaffOrientation == StaffOrientation.Horize)
                    strvalue = dValue.ToString("0");
                else
                    strvalue = dValue.ToString("0.0");

                FormattedText formatted = GetFormattedText(strvalue, direction);
                dOffsetX -= formatted.Width / 2;
                drawingcontext.DrawText(formatted, new Point(dOffsetX, dOffsetY));
            }

            if (!String.IsNullOrEmpty(GraduationUnit))
            {
                // Unlike DrawRulerH, the caption is the GraduationUnit text itself, drawn at the
                // left.
                dOffsetX = 2;
                FormattedText formatted = GetFormattedText(GraduationUnit);
                if (this.StaffLoaction == StaffLoaction.bottom)
                    dOffsetY += formatted.Height / 2;
                else
                    dOffsetY -= formatted.Height * 2 / 3;
                drawingcontext.DrawText(formatted, new Point(dOffsetX, dOffsetY));
            }
        }

        // 获取总的刻度值
        public float GetTotalGraduation()
        {
            // A horizontal ruler reports its configured end.
            if (this.StaffOrientation == StaffOrientation.Horize)
                return GraduationEnd;

            // A vertical ruler reports cells × 5 × step, matching DrawRulerPSTV's value per cell.
            // It uses the count left by the last render after merging: 10 cells with step 0.5
            // gives 25.
            return _bigcellcount * _stepCountPerBigCell * GraduationStep;
        }

        #endregion
    }
}
