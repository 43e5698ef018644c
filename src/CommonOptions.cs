/*
 * Holds the display options shared by the views: a resistivity spacing table, a vertical-scale
 * table and a graph-zoom table. Each table is paired with a selected index whose setter raises
 * PropertyChanged when the value changes. The constructor fills the tables through Initialized,
 * and setDefault or AutoFitResistivityRange later choose the resistivity index from a data file's
 * maximum resistivity. The Current* getters turn each index into a table value, first resetting an
 * out-of-range index to 0, and calculateStartDepth uses the vertical scale to split a depth range
 * into pages. Only the resistivity and vertical-scale indices are written to or read from XML.
 */
using System.ComponentModel;
using System.Xml;

namespace DRANEVIO
{
    public class CommonOptions : INotifyPropertyChanged
    {
        #region 成员变量


        #region 通用参数
        float[] _arrResistivityRange;             // 等值线间距数组
        /// <summary>
        /// Bounds ResistivitySelectedIndex in CurrentResistivityRange and the loop in
        /// AutoFitResistivityRange; it matches the 15 entries Initialized puts in the table.
        /// </summary>
        private int _nResistivityRangesNum = 15;  // 等值线间距总数(默认15)
        private int _nResistivitySelectedIndex;   // 所选等值线间距索引
        public float[] ResistivityRange
        {
            get { return _arrResistivityRange; }
        }
        public int ResistivitySelectedIndex
        {
            get { return _nResistivitySelectedIndex; }
            set
            {
                if (_nResistivitySelectedIndex != value)
                {
                    _nResistivitySelectedIndex = value;
                    OnPropertyChanged("ResistivitySelectedIndex");
                }

            }
        }

        #endregion


        #region 实拍图参数

        int[] _arrVerticalScale;                   // 纵向比例数组
        /// <summary>
        /// Bound checked by CurrentVerticalScale; Initialized sets it again to 8, the length of the
        /// table it builds.
        /// </summary>
        private int _nVerticalScaleNum = 8;        // 纵向比例总数(默认8)
        private int _nVerticalScaleIndex;          // 所选纵向比例索引  

        public int[] VerticalScale
        {
            get { return _arrVerticalScale; }
        }
        public int VerticalScaleIndex
        {
            get { return _nVerticalScaleIndex; }
            set
            {
                if (_nVerticalScaleIndex != value) { _nVerticalScaleIndex = value; OnPropertyChanged("VerticalScaleIndex"); }
            }
        }

        bool _bisEnableReport;
        public bool IsEnableReport
        {
            get { return _bisEnableReport; }
            set { if (_bisEnableReport != value) { _bisEnableReport = value; OnPropertyChanged("IsEnableReport"); } }
        }

        #endregion

        #region 曲线图参数
        int[] _arrGraphZooms;
        /// <summary>
        /// The initial 16 is replaced by 6 in Initialized, the length of the zoom table it builds,
        /// so index 5 gives 600 and index 6 falls back to 100.
        /// </summary>
        private int _nGraphZoomsNum = 16;
        private int _nGraphZoomSelectedIndex;

        public int[] GraphZooms
        {
            get { return _arrGraphZooms; }
        }
        public int GraphZoomSelectedIndex
        {
            get { return _nGraphZoomSelectedIndex; }
            set
            {
                if (_nGraphZoomSelectedIndex != value)
                {
                    _nGraphZoomSelectedIndex = value;
                    OnPropertyChanged("GraphZoomSelectedIndex");
                }

            }
        }



        #endregion

        #endregion


        #region 公共接口参数
        
        /// <summary>
        /// 获取当前选择的等值线间距
        /// </summary>
        public float CurrentResistivityRange
        {
            get
            {
                // An index loaded from XML or set through a binding is not checked when stored, so
                // the getter resets it to 0 here. The reset writes the field directly, so no
                // PropertyChanged is raised for it.
                if (_nResistivitySelectedIndex < 0 || _nResistivitySelectedIndex >= _nResistivityRangesNum)
                {
                    _nResistivitySelectedIndex = 0;
                }
                return _arrResistivityRange[_nResistivitySelectedIndex];
            }
        }
        /// <summary>
        /// 获取当前选择的纵向比例
        /// </summary>
        public int CurrentVerticalScale
        {
            get
            {
                // Same reset as in CurrentResistivityRange; with the default table an index of 7
                // yields 100.
                if (_nVerticalScaleIndex < 0 || _nVerticalScaleIndex >= _nVerticalScaleNum)
                {
                    _nVerticalScaleIndex = 0;
                }               
                return  _arrVerticalScale[_nVerticalScaleIndex];
            }
        }
        /// <summary>
        /// 当前曲线图缩放大小
        /// </summary>
        public int CurrentGraphZoom
        {
            get
            {
                if (_nGraphZoomSelectedIndex < 0 || _nGraphZoomSelectedIndex >= _nGraphZoomsNum)
                {
                    _nGraphZoomSelectedIndex = 0;
                }

                return _arrGraphZooms[_nGraphZoomSelectedIndex];
            }
        }
        #endregion


        #region 其他
        private int _nPrintStyle;
        public int PringtStyle
        {
            get { return _nPrintStyle; }
            set { if (value != _nPrintStyle) { _nPrintStyle = value; OnPropertyChanged("PringtStyle"); } }
        }

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 构造函数
        public CommonOptions()
        {
            Initialized();
        }
        ~CommonOptions()
        {
            _arrResistivityRange = null;
            _arrVerticalScale = null;
        }
        #endregion

        #region 默认初始化函数
        /// <summary>
        /// Rebuilds all three tables and sets the indices through the properties. Listeners are
        /// notified only where a value differs, ending at ResistivitySelectedIndex 3 (60),
        /// VerticalScaleIndex 7 (100) and GraphZoomSelectedIndex 0 (100).
        /// </summary>
        public void Initialized()
        {
            _arrResistivityRange = new float[] { 10.0f, 20.0f, 40.0f, 60.0f, 80.0f, 100.0f, 200.0f, 400.0f, 500.0f, 600.0f, 800.0f, 1000.0f, 2000.0f, 3000.0f, 4000.0f };
            _arrVerticalScale = new int[] { 5, 10, 15, 20, 30, 50, 75, 100 };
            _nVerticalScaleNum = 8;
            ResistivitySelectedIndex = 3;
            VerticalScaleIndex = _nVerticalScaleNum - 1;

            _arrGraphZooms = new int[] { 100, 200, 300, 400, 500, 600 };
            _nGraphZoomsNum = 6;
            GraphZoomSelectedIndex = 0;
        }
        /// <summary>
        /// 根据所选数据文件默认设置参数
        /// </summary>
        /// <param name="fMaxResistivity">最大电阻率值</param>
        public void setDefault(float fMaxResistivity = 0.0f)
        {
            // A missing or non-positive maximum keeps the fixed default of index 3, spacing 60;
            // otherwise the spacing is fitted to the data. The vertical scale is reset to index 7
            // (100) in both cases.
            if (fMaxResistivity <= 0.0f)
            {
                ResistivitySelectedIndex = 3;
            }
            else
            {
                AutoFitResistivityRange(fMaxResistivity);
            }
            
            VerticalScaleIndex = 7;     
        }
        #endregion 

        #region 加载和保存xml文件函数

        public void saveToXml(XmlDocument xmlDoc, XmlElement xmlRoot)
        {
            // Writes only the two selected indices under a CommonOption element; graph zoom,
            // report and print settings are not saved.
            XmlElement xmlRootSection = xmlDoc.CreateElement("CommonOption");

            xmlHelper.CreateElement(xmlDoc, xmlRootSection, "ResistivitySelectedIndex", _nResistivitySelectedIndex);
            xmlHelper.CreateElement(xmlDoc, xmlRootSection, "VerticalScaleIndex", _nVerticalScaleIndex);

            xmlRoot.AppendChild(xmlRootSection);

        }
        public void loadFromXml(XmlDocument xmlDoc, XmlElement xmlRoot)
        {
            // GetElementsByTagName searches all descendants and the first match wins; if there is
            // none, the current indices stay as they are.
            XmlNodeList Node = xmlRoot.GetElementsByTagName("CommonOption");
            if (Node.Count > 0)
            {
                XmlElement xmlCommon = Node[0] as XmlElement;

                // The out arguments write the fields directly, bypassing the setters. No
                // PropertyChanged fires, and the values are not range-checked until a Current*
                // getter reads them.
                xmlHelper.GetElementValue(xmlCommon, "ResistivitySelectedIndex", out _nResistivitySelectedIndex);
                xmlHelper.GetElementValue(xmlCommon, "VerticalScaleIndex", out _nVerticalScaleIndex);
            }

        }
        #endregion

        #region  函数

        /// <summary>
        /// 根据设置初始化纵向比例和界面开始深度
        /// </summary>
        public int calculateStartDepth(double dPageHeightPixel, int minDepth, int maxDepth, int stepDepth, out int startDepth, out int pageDepth)
        {
            startDepth = 0; pageDepth = 0;
            int nScale = CurrentVerticalScale <= 0 ? 1 : CurrentVerticalScale;
            int nPageCount = 1;
            if (nScale != 0)
            {
                // Converts the page height from device-independent pixels (96 per inch) to
                // millimetres (25.4 per inch), multiplies by the vertical scale and rounds half
                // up. For example, 960 px at scale 100 is 10 in, 254 mm and 25400, before
                // ShareElement.ToMulripleStepDepth is applied with stepDepth.
                pageDepth = ShareElement.ToMulripleStepDepth(stepDepth, (int)(dPageHeightPixel / 96.0 * 25.4 * nScale + 0.5));
                if (pageDepth < maxDepth && pageDepth != 0)
                {
                    // Integer division counts full pages, and the next line adds one for a
                    // remainder. For example, minDepth 0, maxDepth 50000 and pageDepth 20000 give
                    // 2, and 50000 - 40000 > 0 then makes it 3.
                    nPageCount = (maxDepth - minDepth) / pageDepth;
                    if (maxDepth - pageDepth * nPageCount > minDepth) { nPageCount++; }
                }
                // Pages are laid upward from maxDepth, so startDepth can fall below minDepth; in
                // the example above it is 50000 - 60000 = -10000. When pageDepth is at least
                // maxDepth the count stays 1.
                startDepth = maxDepth - pageDepth * nPageCount;
            }
            // A zero page depth falls back to a single page covering the whole range.
            if (pageDepth == 0) { startDepth = minDepth; pageDepth = maxDepth - minDepth; };

            // A page count of 0 is reported as 1.
            return nPageCount != 0 ? nPageCount : 1;
        }

        /// <summary>
        /// 根据最大电阻率值自动调整等值线间距
        /// </summary>
        /// <param name="fMaxResistivity">最大电阻率值</param>
        public void AutoFitResistivityRange(float fMaxResistivity)
        {
            // Picks the first table entry above 110% of the maximum; for example, 500 gives a
            // bound of 550 and index 9 (600). A maximum of 4000 or more matches nothing and falls
            // through to the last index, 4000.
            for (int i = 0; i < _nResistivityRangesNum; ++i)
            {
                if (_arrResistivityRange[i] > fMaxResistivity * 1.1)
                {
                    ResistivitySelectedIndex = i;
                    return;
                }
            }
            ResistivitySelectedIndex = _nResistivityRangesNum - 1;
            return;
        }

        #endregion
    }
}
