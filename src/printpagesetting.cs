/*
 * Holds the print layout model for a fixed A4 portrait page, the WPF window that edits it, a
 * status-bar data holder and ruler scale parameters. PrintPageInfo stores margins, header, footer
 * and page-number choices, and raises PropertyChanged from most of its setters. Its layout
 * properties are recomputed on every read: usable height depends on header and footer heights that
 * are measured through ShareElement.MeasureStringHeight. PrintPageSettingWindow edits the shared
 * App.PrintPageInfo directly through spin handlers and the printer dialog. It snapshots that
 * instance when the window is constructed, so Cancel can copy the snapshot back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;
using System.Printing;
using System.Windows.Media;
using System.ComponentModel;
using System.Drawing.Printing;

namespace DRANEVIO
{
    /// <summary>
    /// Page settings in millimetres (margins, distances) and points (font heights), plus the
    /// conversions and line-height derivations built on them.
    /// </summary>
    public class PrintPageInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields; the initial values are the defaults that a fresh instance starts with
        /// before any editing.
        /// </summary>
        private bool _isPrintNumber;
        private int _numberPosIndex;
        private int _startPageNum = 1;
        private int _pageNumType;
        private int _pageTotal = 1;
        private int _pageNumHeight = 12;
        private bool _isCheckHead;
        private int _headHeight = 12;
        private int _headPosIndex;
        private int _headFontIndex;
        private string _headContent = "";
        private bool _isCheckFoot;
        private int _footHeight = 12;
        private int _footPosIndex;
        private int _footFontIndex;
        private string _footContent = "";
        private int _leftMargin = 31;
        private int _topMargin = 20;
        private int _rightMargin = 31;
        private int _bottomMargin = 25;
        private int _gutter;
        private int _gutterpos;
        /// <summary>
        /// Header and footer distances in millimetres; the calculations add them to a measured
        /// header or footer height.
        /// </summary>
        private float _fHeaderDistance = 15.0f;
        private float _fFooterDistance = 17.5f;

        /// <summary>
        /// Indexed by HeadFontIndex and FootFontIndex through GetFontName, which checks the index
        /// against 0..4 to match these five entries.
        /// </summary>
        public string[] FontFamilyNames = new string[] { "SimSun", "SimHei", "KaiTi", "FangSong_GB2312", "KaiTi_GB2312" };

        /*统一页面字体大小*/
        private int _nTitleFontSize = 14;
        private string _strTitleFontFamily = "SimHei";
        private int _nTableFontSize = 11;
        private string _strTableFontFamily = "SimSun";
        private int _nGraphFontSize = 11;
        private string _strGraphFontFamily = "SimSun";

        /// <summary>
        /// Ruler sizes are only exposed through read-only properties, so they keep these values.
        /// </summary>
        private int _nRulerHeight = 50;
        private int _nRulerWidth = 50;


        public PrintPageInfo()
        {

        }

        /// <summary>
        /// Snapshot constructor used by the settings window: copies the page-number, header,
        /// footer, margin, gutter and distance settings from another instance.
        /// </summary>
        public PrintPageInfo(PrintPageInfo others)
        {
            _isPrintNumber = others.IsPrintNumber;
            _numberPosIndex = others.NumberPosIndex;
            _startPageNum = others.StartPageNum;
            _pageNumType = others.PageNumType;
            _pageTotal = others.PageTotal;

            _isCheckHead = others.IsCheckHead;
            _headHeight = others.HeadHeight;
            _headPosIndex = others.HeadPosIndex;
            _headFontIndex = others.HeadFontIndex;
            _headContent = others.HeadContent;

            _isCheckFoot = others.IsCheckFoot;
            _footHeight = others.FootHeight;
            _footPosIndex = others.FootPosIndex;
            _footFontIndex = others.FootFontIndex;
            _footContent = others.FootContent;

            _topMargin = others.TopMargin;
            _leftMargin = others.LeftMargin;
            _bottomMargin = others.BottomMargin;
            _rightMargin = others.RightMargin;
            _gutter = others.Gutter;
            _gutterpos = others.GutterPos;
            _fHeaderDistance = others.HeaderDistance;
            _fFooterDistance = others.FooterDistance;
        }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters, so no
        /// PropertyChanged event is raised for the copied values.
        /// </summary>
        public void Copy(PrintPageInfo others)
        {
            _isPrintNumber = others.IsPrintNumber;
            _numberPosIndex = others.NumberPosIndex;
            _startPageNum = others.StartPageNum;
            _pageNumType = others.PageNumType;
            _pageTotal = others.PageTotal;

            _isCheckHead = others.IsCheckHead;
            _headHeight = others.HeadHeight;
            _headPosIndex = others.HeadPosIndex;
            _headFontIndex = others.HeadFontIndex;
            _headContent = others.HeadContent;

            _isCheckFoot = others._isCheckFoot;
            _footHeight = others.FootHeight;
            _footPosIndex = others.FootPosIndex;
            _footFontIndex = others.FootFontIndex;
            _footContent = others.FootContent;

            _topMargin = others.TopMargin;
            _leftMargin = others.LeftMargin;
            _bottomMargin = others.BottomMargin;
            _rightMargin = others.RightMargin;
            _gutter = others.Gutter;
            _gutterpos = others.GutterPos;
            _fHeaderDistance = others.HeaderDistance;
            _fFooterDistance = others.FooterDistance;
        }

        public void UpdateLanguage()
        {
            
        }

        //打印页码
        public bool IsPrintNumber
        {
            get { return _isPrintNumber; }
            // Setters follow one pattern: assign and notify only when the value really changes, so
            // setting an equal value raises no event.
            set { if (_isPrintNumber != value) { _isPrintNumber = value; OnPropertyChanged("IsPrintNumber"); } }
        }

        //页码位置
        public int NumberPosIndex
        {
            get { return _numberPosIndex; }
            set { if (_numberPosIndex != value) { _numberPosIndex = value; OnPropertyChanged("NumberPosIndex"); } }
        }

        //页码开始序号
        public int StartPageNum
        {
            get { return _startPageNum; }
            set { if (_startPageNum != value) { _startPageNum = value; OnPropertyChanged("StartPageNum"); } }
        }

        //页码格式
        public int PageNumType
        {
            get { return _pageNumType; }
            set { if (_pageNumType != value) { _pageNumType = value; OnPropertyChanged("PageNumType"); } }
        }

        //总页数
        public int PageTotal
        {
            get { return _pageTotal; }
            set { if (_pageTotal != value) { _pageTotal = value; OnPropertyChanged("PageTotal"); } }
        }

        /// <summary>
        /// In the shown calculations the page-number text is measured with FootHeight, not this
        /// value.
        /// </summary>
        public int PageNumHeight
        {
            get { return _pageNumHeight; }
            set { if (_pageNumHeight != value) { _pageNumHeight = value; OnPropertyChanged("PageNumHeight"); }}
        }

        //打印页眉
        public bool IsCheckHead
        {
            get { return _isCheckHead; }
            set { if (_isCheckHead != value) { _isCheckHead = value; OnPropertyChanged("IsCheckHead"); }}
        }

        //页眉高度
        public int HeadHeight
        {
            get { return _headHeight; }
            set { if (_headHeight != value) { _headHeight = value; OnPropertyChanged("HeadHeight"); } }
        }

        //页眉位置
        public int HeadPosIndex
        {
            get { return _headPosIndex; }
            set { if (_headPosIndex != value) { _headPosIndex = value; OnPropertyChanged("HeadPosIndex"); } }
        }

        //页眉字体
        public int HeadFontIndex
        {
            get { return _headFontIndex; }
            set { if (_headFontIndex != value) { _headFontIndex = value; OnPropertyChanged("HeadFontIndex"); } }
        }

        //页眉内容
        public string HeadContent
        {
            get { return _headContent; }
            set { if (_headContent != value) { _headContent = value; OnPropertyChanged("HeadContent"); } }
        }

        //打印页脚
        public bool IsCheckFoot
        {
            get { return _isCheckFoot; }
            set { if (_isCheckFoot != value) { _isCheckFoot = value; OnPropertyChanged("IsCheckFoot"); } }
        }

        public int FootHeight
        {
            get { return _footHeight; }
            set { if (_footHeight != value) { _footHeight = value; OnPropertyChanged("FootHeight"); } }
        }

        //页脚位置
        public int FootPosIndex
        {
            get { return _footPosIndex; }
            set { if (_footPosIndex != value) { _footPosIndex = value; OnPropertyChanged("FootPosIndex"); }}
        }

        //页脚字体
        public int FootFontIndex
        {
            get { return _footFontIndex; }
            set { if (_footFontIndex != value) { _footFontIndex = value; OnPropertyChanged("FootFontIndex"); }}
        }

        //页脚内容
        public string FootContent
        {
            get { return _footContent; }
            set { if (_footContent != value) { _footContent = value; OnPropertyChanged("FootContent"); }}
        }

        //左边距
        public int LeftMargin
        {
            get { return _leftMargin; }
            set { if (_leftMargin != value) { _leftMargin = value; OnPropertyChanged("LeftMargin"); }}
        }

        //上边距
        public int TopMargin
        {
            get { return _topMargin; }
            set { if (_topMargin != value) { _topMargin = value; OnPropertyChanged("TopMargin"); }}
        }

        //右边距
        public int RightMargin
        {
            get { return _rightMargin; }
            set { if (_rightMargin != value) { _rightMargin = value; OnPropertyChanged("RightMargin"); }}
        }

        //下边距
        public int BottomMargin
        {
            get { return _bottomMargin; }
            set { if (_bottomMargin != value) { _bottomMargin = value; OnPropertyChanged("BottomMargin"); }}
        }

        public int Gutter
        {
            get { return _gutter; }
            set { if (_gutter != value) { _gutter = value; OnPropertyChanged("Gutter"); }}
        }

        public int GutterPos
        {
            get { return _gutterpos; }
            set { if (_gutterpos != value) { _gutterpos = value; OnPropertyChanged("GutterPos"); }}
        }

        //页眉和页面内容之间的距离，单位mm
        public float HeaderDistance
        {
            get{ return _fHeaderDistance; }
            // Unlike the notifying properties above, this setter raises no change event; the value
            // only reaches the layout when a height is next calculated.
            set { _fHeaderDistance = value; }
        }

        //页脚和页面内容之间的距离，单位mm
        public float FooterDistance
        {
            get { return _fFooterDistance; }
            set { _fFooterDistance = value; }
        }


        /// <summary>
        /// 是否打印页眉，根据页眉开关和页眉内容两个条件确定
        /// </summary>
        public bool ShouldPrintHeader
        {
            get
            {
                // A header is printed only when it is switched on and has text; an empty or null
                // HeadContent counts as no header even if IsCheckHead is true.
                return _isCheckHead && !string.IsNullOrEmpty(_headContent );
            }
        }

        /// <summary>
        /// 是否打印页脚，根据页脚开关和页脚内容两个条件确定
        /// </summary>
        public bool ShouldPrintFooter
        {
            get
            {
                return  _isCheckFoot && !string.IsNullOrEmpty(_footContent);
            }
        }

        /// <summary>
        /// 根据页眉的位置和字体大小计算页眉的高度，单位mm
        /// </summary>
        /// <returns></returns>
        public float CalculateHeaderHeight()
        {
            // Returns 0 mm when no header is printed, so MainViewPageHeight then falls back to the
            // plain top margin.
            if (!ShouldPrintHeader)
                return 0;

            // The wrap width is the usable page width in pixels; with the default 31 mm side
            // margins that is 148 mm, about 559.4 px.
            double dMainViewPageWidth = PrintPageInfo.MillimetersToPixels(MainViewPageWidth);
            // HeadHeight is in points and is converted to pixels for measuring: 12 pt becomes 16
            // px. The font comes from HeadFontIndex through GetFontName.
            double headerHeight = ShareElement.MeasureStringHeight(_headContent, (float)PrintPageInfo.PointsToPixels(_headHeight), GetFontName(_headFontIndex), dMainViewPageWidth);
            // The measured pixel height is converted back to millimetres rounded to 0.1 mm, and
            // the header distance (default 15 mm) is added.
            return (float)(PrintPageInfo.PixeslToMillimeters(headerHeight) + _fHeaderDistance);
        }

        /// <summary>
        /// 根据页码，页脚位置和字体大小计算页脚的高度，单位mm,页脚为空时返回页码的高度
        /// </summary>
        /// <returns></returns>
        public float CalculateFooterHeight()
        {
            // With no footer to print, the bottom area holds only the page number, or nothing at
            // all (0 mm) when page numbers are off.
            if (!ShouldPrintFooter)
                return CalculatePageNumbersHeight();
            
            string content = _footContent;
            // When the page number shares the footer's position, a sample page-number line is
            // appended to the footer text, so both lines are measured together as one block.
            if (_isPrintNumber && _numberPosIndex == _footPosIndex)
            {
                content += "\r\n";
                // Page 10 of 10 is used only as sample text for measuring; with start page 1 it
                // produces strings such as "10" or "-10-".
                content += GetPageNumberText(10, 10);
            }
            double dMainViewPageWidth = PrintPageInfo.MillimetersToPixels(MainViewPageWidth);
            double footerHeight = ShareElement.MeasureStringHeight (content, (float)PrintPageInfo.PointsToPixels(_footHeight), GetFontName(_footFontIndex), dMainViewPageWidth);

            if (_isPrintNumber && _numberPosIndex == _footPosIndex)
            {
                // The page number is already inside the measured text, so only the footer distance
                // is added and no separate page-number height is needed.
                return (float)(PrintPageInfo.PixeslToMillimeters(footerHeight) + _fFooterDistance);
            }

            // Otherwise the footer and the page number sit apart, and the larger of the two
            // heights decides the bottom area.
            return Math.Max((float)(PrintPageInfo.PixeslToMillimeters(footerHeight) +  _fFooterDistance ), 
                            CalculatePageNumbersHeight());
        }

        /// <summary>
        /// 计算页码的高度，单位mm
        /// </summary>
        /// <returns></returns>
        public float CalculatePageNumbersHeight()
        {
            // Page numbers off gives 0 mm, which also keeps CalculateFooterHeight's Math.Max down
            // to the footer alone.
            if(!IsPrintNumber)
                return 0;

            double dMainViewPageWidth = PrintPageInfo.MillimetersToPixels(MainViewPageWidth);

            // A fixed sample string is measured in the footer's font size and font rather than in
            // a separate page-number setting.
            double pagenumHeight = ShareElement.MeasureStringHeight("第1页，共1页", (float)PrintPageInfo.PointsToPixels(_footHeight), GetFontName(_footFontIndex), dMainViewPageWidth);

            // The footer distance is added only when no footer is printed; when a footer is
            // printed, CalculateFooterHeight already adds it on the footer's side.
            if (ShouldPrintFooter)
            {
                return (float)PrintPageInfo.PixeslToMillimeters(pagenumHeight);
            }
            else
            {
                return (float)(PrintPageInfo.PixeslToMillimeters(pagenumHeight) +  _fFooterDistance);
            }

        }

        
        /// <summary>
        /// pagenumber is 1-based and is shifted by the start page: start 5 and page 3 give n = 7.
        /// Types 1 and 2 wrap n as ".7." and "-7-". Types 3 and 4 use localized format strings, and
        /// any other type returns the bare number.
        /// </summary>
        public string GetPageNumberText(int pagenumber, int nPageCount)
        {
            int type = PageNumType;
            int nstartpagenum = _startPageNum;
            int n = nstartpagenum + pagenumber - 1;

            if (type == 1)
            {
                return "." + n + ".";
            }
            else if (type == 2)
            {
                return "-" + n + "-";
            }
            else if (type == 3)
            {
                var header =CLanguageHelper.FromResourceDictionary("PrintPageSetting.PageFormat.Dformat");
                return string.Format(header, n);
            }
            else if (type == 4)
            {
                var header =CLanguageHelper.FromResourceDictionary("PrintPageSetting.PageFormat.Eformat");
                // The displayed total is shifted by the same offset: start 5 with 10 pages gives a
                // total of 14, and the format receives n as {0} and the total as {1}.
                int nTotalPageCount = nPageCount + nstartpagenum - 1;
                return string.Format(header, n, nTotalPageCount);

            }
            else
            {
                return n.ToString();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; property names are passed as literal
        /// strings that must match the property names for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Paper size is fixed at A4, 210 × 297 mm, whatever the printer settings are.
        /// </summary>
        public string sPageSize { get { return "A4"; } }

        public int PageWidth { get { return 210; } }

        public int PageHeight { get { return 297; } }

        /// <summary>
        /// 页面可使用的高度
        /// </summary>
        public double  MainViewPageHeight
        {
            // Each edge reserves the larger of its margin and its measured header or footer. With
            // the defaults no header or footer is printed, so the result is 297 − 20 − 25 = 252
            // mm.
            get {
                float headerHeight = CalculateHeaderHeight();
                float footerHeight = CalculateFooterHeight();
                // Each read measures text again through CalculateHeaderHeight and
                // CalculateFooterHeight, so the derived line properties below measure again on
                // every read.
                return PageHeight - Math.Max(TopMargin * 1.0f, headerHeight) - Math.Max(BottomMargin * 1.0f, footerHeight);
            }
        }

        public double  MainViewPageWidth {
            get { 
                // 210 − 31 − 31 = 148 mm with the defaults; there is no clamp if the margins add
                // up to more than the page width.
                return  PageWidth - LeftMargin - RightMargin;  
            }
        }

        /// <summary>
        /// 页面可用行数
        /// </summary>
        public int LineNumberPerPage
        {
            get
            {
                // The height is converted to centimetres and then to points, and divided by the 12
                // pt body size times a 1.36 line factor. For 252 mm: 25.2 × 28.35 = 714.42 pt, /
                // 12 / 1.36 ≈ 43.78, which is truncated to 43 lines.
                return (int)Math.Truncate(PrintPageInfo.CentimetersToPoints(MainViewPageHeight / 10.0) / NormalFontSize / 1.36);              
            }
        }

        /// <summary>
        /// 默认的行高
        /// </summary>
        public double DefaultLineHeightMM
        {
            get
            {
                // 12 × 13.6 = 163.2, rounded to 163 tenths, gives 16.3 pt. That converts to 5.7 mm
                // after rounding to 0.1 mm.
                return PrintPageInfo.PointsToMillimeters(Math.Truncate(NormalFontSize*13.6 + 0.5)/10.0);
            }
        }
        /// <summary>
        /// 每一行的高度
        /// </summary>
        public double LineHeightMM
        {
            get
            {
                int nLinePerPage = LineNumberPerPage;
                // A usable height too small for even one line would make the division below divide
                // by zero, so the default line height is used instead.
                if (nLinePerPage == 0)
                {
                    return DefaultLineHeightMM;
                }
                // Spreads the usable height evenly over the whole lines and rounds to 0.1 mm: 252
                // / 43 ≈ 5.86, which becomes 5.9 mm.
                return Math.Truncate(MainViewPageHeight/ nLinePerPage* 10.0+0.5)/10; 
            }
        }

        public double LineHeight
        {
            get
            {
                // Converts to points rounded to two decimals: 5.9 mm × 2.85 = 16.815, which
                // becomes 16.82 pt.
                return Math.Truncate(PrintPageInfo.MillimetersToPoints(LineHeightMM)*100+0.5)/100;
            }
        }

        public double  LineHeightPixel
        {
            get
            {
                // Rounds to whole pixels at 96 dpi: 5.9 mm ≈ 22.30 px, which becomes 22.
                return Math.Truncate(PrintPageInfo.MillimetersToPixels(LineHeightMM)+0.5);
            }
        }

       public int UsedPageWidth {
            // The same width as MainViewPageWidth but in whole pixels at 96 dpi: 148 mm becomes
            // 559.
            get{ return (int)((PageWidth -  LeftMargin- RightMargin) / 25.4 * 96 + 0.5); }
        }

        public int UsedPageHeight {
            get { 
                // Based only on the margins, unlike MainViewPageHeight, which also measures the
                // header and footer.
                int sizeh =  PageHeight -  TopMargin - BottomMargin;
                if (_isPrintNumber)
                {
                    // Reserves 24 px for page numbers. With the defaults 252 mm ≈ 952.44 px, so
                    // the result is 928 instead of 952.
                    sizeh = (int) (sizeh / 25.4 * 96 - 24 + 0.5);
                }
                else
                {
                    sizeh = (int)(sizeh / 25.4 * 96 + 0.5);
                }
                return sizeh;
       }
       }

        public int HeaderToTop { get { return 57;} }

        public int FooterToBottom { get { return 66;} }

        public int MaxCharCountPerLine { get { return 30;} }


        public static double CentimetersToPoints(double dCentimeters)
        {
            // A fixed 28.35 points per centimetre, used with MillimetersToPoints's 2.85 per
            // millimetre; the two factors are not exactly ten times apart, so round trips through
            // both can drift slightly.
            return dCentimeters * 28.35;
        }

        public static double PointsToCentimeters(double dPoints)
        {
            return Math.Truncate(dPoints / 28.35 * 100 + 0.5) / 100;
        }

        public static double MillimetersToPoints(double dMillimeters)
        {
            return dMillimeters * 2.85;
        }

        public static double PointsToMillimeters(double dPoints)
        {
            // Rounds to 0.1 mm, so 16.3 pt gives 5.719…, which becomes 5.7.
            return Math.Truncate(dPoints / 2.85 * 10 + 0.5) / 10;
        }

        /// <summary>
        /// 像素转换为正常字号
        /// </summary>
        /// <param name="dPixels"></param>
        /// <returns></returns>
        public static double PixelsToPoints(double dPixels)
        {
            return dPixels / 96.0 * 72.0;
        }

        public static double PointsToPixels(double dPoints)
        {
            // Standard 72 points per inch against WPF's 96 device-independent pixels per inch, so
            // 12 pt becomes 16 px.
            return dPoints / 72.0 * 96.0;
        }

        public static double MillimetersToPixels(double dMillimeters)
        {
            return  dMillimeters / 25.4 * 96;
        }

        public static double PixeslToMillimeters(double dPixels)
        {
            // Rounds to 0.1 mm, like PointsToMillimeters, so the heights built from it move in 0.1
            // mm steps.
            return Math.Truncate(dPixels / 96 * 25.4*10.0 + 0.5)/10.0;
        }


        /// <summary>
        /// 正文字号为小四
        /// </summary>
        public double NormalFontSize { get { return 12; } }

        ///统一页面字体大小
        public int TitleFontSize
        {
            get { return _nTitleFontSize; }
            set { _nTitleFontSize = value; }
        }

        /// <summary>
        /// The title size in pixels, at the same 96/72 ratio as PointsToPixels: 14 pt ≈ 18.67 px.
        /// </summary>
        public float TitleFontSizePixel { get { return _nTitleFontSize * 96f / 72; } } 
        
        public string TitleFontFamily
        {
            get { return _strTitleFontFamily; }
            set { _strTitleFontFamily = value; }
        }

        public int  TableFontSize
        {
            get { return _nTableFontSize; }
            set { _nTableFontSize = value; }
        }

        public float TableFontSizePixel { get { return _nTableFontSize * 96f / 72; } }
       
        public string TableFontFamily
        {
            get { return _strTableFontFamily; }
            set { _strTableFontFamily = value; }
        }


        public int GraphFontSize {
            get { return _nGraphFontSize; }
            set { _nGraphFontSize = value; }
        }
        
        public string GraphFontFamily {
            get { return _strGraphFontFamily; }
            set { _strGraphFontFamily = value; }
        }
        
        public string NormalFontName { get { return "SimSun"; } }

        public int RulerHeight { get { return _nRulerHeight; } }

        public int RulerWidth { get { return _nRulerWidth; } }

        public  string GetFontName(int nFontIndex)
        {
            // Any index outside 0..4, including negative values, falls back to NormalFontName
            // rather than throwing.
            if (0 > nFontIndex || nFontIndex >= 5)
                return NormalFontName;
            return FontFamilyNames[nFontIndex];
        }

    }

    /// <summary>
    /// Interaction logic for PrintPageSettingWindow.xaml
    /// </summary>
    public partial class PrintPageSettingWindow : WindowBase
    {
        /// <summary>
        /// Registered in the static constructor with an empty-string default, and set either from
        /// the system default printer or from the print dialog.
        /// </summary>
        public static readonly DependencyProperty PrinterNameProperty;
        public string PrinterName
        {
            get { return (string)GetValue(PrinterNameProperty); }
            set { SetValue(PrinterNameProperty, value); }
        }

        static PrintPageSettingWindow()
        {
            PrinterNameProperty = DependencyProperty.Register("PrinterName", typeof(string), typeof(PrintPageSettingWindow), new UIPropertyMetadata(""));
        }
        
        /// <summary>
        /// Snapshot of the shared settings, taken before any spin handler can change them, so that
        /// DoCancel has a state to restore.
        /// </summary>
        private PrintPageInfo _pageInfobk;
        public PrintPageSettingWindow()
        {
            InitializeComponent();
            // Construction order matters: the snapshot has to be taken when the window is created,
            // because the handlers below edit App.PrintPageInfo live.
            _pageInfobk = new PrintPageInfo(App.PrintPageInfo);
        }

        //左
        private void OnBtnSpinLeft(object sender, SpinEventArgs e)
        {
            // Margins are kept at zero or above on decrease but have no upper bound on increase;
            // each click changes them by 1 mm.
            if (e.Direction == SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.LeftMargin > 0)
                {
                    App.PrintPageInfo.LeftMargin--;
                }
            }
            else
            {
                App.PrintPageInfo.LeftMargin++;
            }
        }

        //上
        private void OnBtnSpinUp(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.TopMargin > 0)
                {
                    App.PrintPageInfo.TopMargin--;
                }
            }
            else
            {
                App.PrintPageInfo.TopMargin++;
            }
        }

        //右
        private void OnBtnSpinRight(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.RightMargin > 0)
                {
                    App.PrintPageInfo.RightMargin--;
                }
            }
            else
            {
                App.PrintPageInfo.RightMargin++;
            }
        }

        //下
        private void OnBtnSpinDown(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.BottomMargin > 0)
                {
                    App.PrintPageInfo.BottomMargin--;
                }
            }
            else
            {
                App.PrintPageInfo.BottomMargin++;
            }
        }

        //起始页码
        private void OnBtnSpinSPageNum(object sender, SpinEventArgs e)
        {
            // Keeps 0 ≤ StartPageNum ≤ PageTotal. It can only decrease while above 0 and only
            // increase while below the total.
            if (e.Direction == SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.StartPageNum > 0)
                {
                    App.PrintPageInfo.StartPageNum--;
                }
            }
            else
            {
                if (App.PrintPageInfo.StartPageNum < App.PrintPageInfo.PageTotal)
                {
                    App.PrintPageInfo.StartPageNum++;
                }
            }
        }

        //页码总数
        private void OnBtnSpinTPageNum(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Decrease)
            {
                // Mirrors the start-page rule: the total never drops below the start page but can
                // grow without limit.
                if (App.PrintPageInfo.PageTotal > App.PrintPageInfo.StartPageNum)
                {
                    App.PrintPageInfo.PageTotal--;
                }
            }
            else
            {
                App.PrintPageInfo.PageTotal++;
            }
        }


        private void OnPrinterSetting(object sender, RoutedEventArgs e)
        {
            PrintDialog printDlg = new PrintDialog();
            // The dialog opens in portrait, with all pages selected and custom page ranges
            // allowed.
            printDlg.PrintTicket.PageOrientation = PageOrientation.Portrait;
            printDlg.PageRangeSelection = PageRangeSelection.AllPages;
            printDlg.UserPageRangeEnabled = true;

            bool? result = printDlg.ShowDialog();
            if (result == true)
            {
               // Only the chosen queue's name is kept; the other choices in the dialog are
               // not stored.
               PrinterName = printDlg.PrintQueue.FullName;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The PrintDocument is created only to read the system's default printer name, and it
            // is disposed straight after.
            System.Drawing.Printing.PrintDocument printDoc = new  System.Drawing.Printing.PrintDocument();
            PrinterName = printDoc.PrinterSettings.PrinterName;
            printDoc.Dispose();
            // A one-way binding shows PrinterName in the text box; text typed into the box does
            // not flow back to the property.
            Binding printerNameBinding = new Binding("PrinterName")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            txtPrinterName.SetBinding(TextBox.TextProperty, printerNameBinding);

            // The buttons are checked for null before the handlers are attached; each handler runs
            // its action before it closes the window.
            if (YesButton != null)
            {
                YesButton.Click += (s, args) =>
                    {
                        DoSure();
                        this.Close();
                    };
            }
            if (NoButton != null)
            {
                NoButton.Click += (s, args) =>
                {
                    DoCancel();
                    this.Close();
                };
            }
        }

        public void DoSure()
        {
            
        }

        public void DoCancel()
        {
            // Restores the snapshot into the shared instance through Copy. The restored values are
            // not announced through PropertyChanged, because Copy writes fields directly.
            App.PrintPageInfo.Copy(_pageInfobk);
        }
    }

    /// <summary>
    /// 标识状态栏信息类
    /// </summary>
    public class StatusBarInfo
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public string PromptLabel { get; set; }
        /// <summary>
        /// 进度条信息
        /// </summary>
        public double ValueProgress { get; set; }
        /// <summary>
        /// 进度条是否可见
        /// </summary>
        public Visibility VisibleProgress { get; set; }
    }

    /// <summary>
    /// Scale settings for a ruler: how many small cells make up one big cell, a big cell's pixel
    /// size, the value one big cell stands for, and the label font size.
    /// </summary>
    public class CRulerParameter
    {

        public CRulerParameter()
        {
            _nBigCellNum = 10;
            _fBigCellPixelHeight = 0.0f;
            _fBigCellValue = 0.0f;
            _fFontSize = 9.0f;
        }

        /// <summary>
        /// The big-cell pixel size is taken as an int and stored as a float.
        /// </summary>
        public CRulerParameter(int _bigCell,  int _bigCellH, float _fCellValue)
        {
            Initialized(_bigCell, _bigCellH, _fCellValue);
        }

        public void Initialized(int _bigCell, int _bigCellH, float _fCellValue)
        {
            _nBigCellNum =  _bigCell;
            _fBigCellPixelHeight = _bigCellH;
            _fBigCellValue = _fCellValue;
            // Initialized resets the font size to 9 as well, so a size set earlier through
            // FonstSize is lost when it is called again.
            _fFontSize = 9.0f;
        }

        public int BigCellNum
        {
            get { return _nBigCellNum; }
            set { _nBigCellNum = value; }
        }

        public float BigCellPixelHeight
        {
            get { return _fBigCellPixelHeight; }
            set { _fBigCellPixelHeight = value; }
        }

        public float BigCellValue
        {
            get { return _fBigCellValue; }
            set { _fBigCellValue = value; }
        }

        public float FonstSize
        {
            get { return _fFontSize; }
            set { _fFontSize = value; }
        }

        //每个大格里面包含的小格中数
        private int _nBigCellNum = 10;

        //每个大格的宽度
        private float _fBigCellPixelHeight = 0.0f;

        //表示的数值
        private float _fBigCellValue = 0.0f;

        //刻度字体的大小
        private float _fFontSize = 9.0f;

    }
}
