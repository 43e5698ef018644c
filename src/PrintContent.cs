/*
 * Holds the report header cells and picks which set is printed: seven fixed cells for style 0, or
 * the enabled items of the chosen Mode element in a language-specific XML file. UpdateLanguage
 * fills the fixed labels and UpdateHeaderItemContent fills values from CReportContents, falling
 * back to the fixed layout when the chosen style cannot be found. UpdateHeaderItemRowSpan then
 * re-lays rows by estimated text wrapping, and HeaderTableItemUsedRowsNum reports the resulting
 * height to the renderer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DRANEVIO
{
    /// <summary>
    /// 报表表头的一个单元格: 名称、取值和在表格中的位置
    /// </summary>
    public class CTableItem
    {
        private string _strOtherLabel;
        public string strLabel { get; set; } = "";       // 基本名称(参数名)
        /// <summary>
        /// The fallback applies only to null; an empty string, as read from a missing OtherLabel
        /// attribute, displays as empty.
        /// </summary>
        public string strOtherLabel                       // 显示名称, 未设置时同基本名称
        {
            get { return _strOtherLabel ?? strLabel; }
            set { _strOtherLabel = value; }
        }
        public string strValue { get; set; } = "";
        public bool IsEnable { get; set; }
        public int nRow { get; set; }
        public int nCol { get; set; }
        public int nRowSpan { get; set; } = 1;
        public int nColSpan { get; set; } = 1;
    }

    /// <summary>
    /// 报表表头: 样式0为固定的3行4列, 其余样式为 seldefhead_语言.xml 中的自定义表头
    /// </summary>
    public class PrintContent
    {
        public const int MaxTableHeaderColumnsNum = 3;
        public const int MaxTableHeaderRowsNum = 4;

        // 样式0: 比例、孔深、施工单位 / 检测深度、检测人员 / 沉渣厚度、检测时间 (对应 CReportContents 的键)
        private static readonly int[] DefaultKeys = { 11, 7, 3, 10, 4, 9, 6 };
        /// <summary>
        /// Each row is row, column and column span for the key at the same index in DefaultKeys;
        /// each table row adds up to four columns, e.g. {0,2,2} covers columns 2 and 3 of row 0.
        /// </summary>
        private static readonly int[,] DefaultCells = { { 0, 0, 1 }, { 0, 1, 1 }, { 0, 2, 2 }, { 1, 0, 1 }, { 1, 1, 3 }, { 2, 0, 1 }, { 2, 1, 3 } };

        private readonly CTableItem[] _defaultItems = new CTableItem[7];
        private CTableItem[] _customItems = null;

        public PrintContent()
        {
            for (int i = 0; i < _defaultItems.Length; i++)
            {
                _defaultItems[i] = new CTableItem { IsEnable = true, nRow = DefaultCells[i, 0], nCol = DefaultCells[i, 1], nColSpan = DefaultCells[i, 2] };
            }
        }

        public CTableItem[] ArrHeaderTableLItems
        {
            get { return _customItems ?? _defaultItems; }
        }

        public int HeaderTableItemCount
        {
            get { return ArrHeaderTableLItems.Length; }
        }

        public static void AppendNewElem(XmlDocument xmldoc, XmlElement root, CTableItem item)
        {
            XmlElement elem = xmldoc.CreateElement("HeaderItem");
            elem.SetAttribute("Label", item.strLabel);
            elem.SetAttribute("OtherLabel", item.strOtherLabel);
            elem.SetAttribute("Value", item.strValue);
            // bool.ToString writes "True" or "False", which ParseXmlNodeToCellItem compares with
            // bool.TrueString when reading back.
            elem.SetAttribute("Enable", item.IsEnable.ToString());
            elem.SetAttribute("Row", item.nRow.ToString());
            elem.SetAttribute("Col", item.nCol.ToString());
            elem.SetAttribute("RowSpan", item.nRowSpan.ToString());
            elem.SetAttribute("ColSpan", item.nColSpan.ToString());
            root.AppendChild(elem);
        }

        public static void ParseXmlNodeToCellItem(XmlElement node, ref CTableItem item)
        {
            if (null == node || null == item)
                return;
            // Missing attributes read as empty strings, so numbers fall back to row and column 0
            // and spans of 1, and Enable becomes false.
            item.strLabel = node.GetAttribute("Label");
            item.strOtherLabel = node.GetAttribute("OtherLabel");
            item.strValue = node.GetAttribute("Value");
            item.IsEnable = node.GetAttribute("Enable") == bool.TrueString;
            int n;
            item.nRow = int.TryParse(node.GetAttribute("Row"), out n) ? n : 0;
            item.nCol = int.TryParse(node.GetAttribute("Col"), out n) ? n : 0;
            item.nRowSpan = int.TryParse(node.GetAttribute("RowSpan"), out n) ? n : 1;
            item.nColSpan = int.TryParse(node.GetAttribute("ColSpan"), out n) ? n : 1;
        }

        /// <summary>
        /// 表头占用的行数(含跨行)
        /// </summary>
        public int HeaderTableItemUsedRowsNum()
        {
            int nRows = 0;
            foreach (CTableItem item in ArrHeaderTableLItems)
            {
                // Height is the lowest bottom edge, e.g. an item at row 2 spanning 2 rows needs 4;
                // an empty item set gives 0.
                nRows = Math.Max(nRows, item.nRow + item.nRowSpan);
            }
            return nRows;
        }

        /// <summary>
        /// 单元格文字按列宽换行: 同一表头行的各项取该行所需的最多行数为跨行数, 其后各行依次下移
        /// </summary>
        public void UpdateHeaderItemRowSpan(double colWidthPoints)
        {
            double fontSizePoints = App.PrintPageInfo.TableFontSize;
            CTableItem[] items = ArrHeaderTableLItems;
            int nRow = 0;
            // Items are grouped by runs of equal nRow, so they must be ordered by row; equal rows
            // separated by another row are laid out as separate rows.
            for (int i = 0; i < items.Length; )
            {
                int j = i, nSpan = 1;
                for (; j < items.Length && items[j].nRow == items[i].nRow; j++)
                {
                    // Each text is measured across its full width, column width times column span,
                    // with the same label and full-width colon as the printed cell.
                    nSpan = Math.Max(nSpan, TextLines(items[j].strOtherLabel + "：" + items[j].strValue, colWidthPoints * items[j].nColSpan, fontSizePoints));
                }
                // Example with rows 0,0,1: if row 0's texts need 1 and 2 lines, both get span 2 at
                // row 0, and the row-1 item moves to row 2.
                for (; i < j; i++)
                {
                    items[i].nRow = nRow;
                    items[i].nRowSpan = nSpan;
                }
                nRow += nSpan;
            }
        }

        // 估算行数: 汉字宽一个字号, 其它字符宽半个字号, 单元格左右各留 5.4 磅
        private static int TextLines(string text, double widthPoints, double fontSizePoints)
        {
            double dWidth = 0;
            foreach (char c in text)
            {
                // For font size 10 and width 100: eight wide and four narrow characters measure 80
                // + 20 = 100 against a usable 89.2, giving 2 lines.
                dWidth += (c >= 0x2E80) ? fontSizePoints : fontSizePoints / 2;
            }
            double dUsable = Math.Max(widthPoints - 10.8, fontSizePoints);
            // The small subtraction keeps an exact fit, such as 89.2 / 89.2, at one line despite
            // rounding; empty text still counts as one line.
            return Math.Max(1, (int)Math.Ceiling(dWidth / dUsable - 1e-9));
        }

        /// <summary>
        /// 样式大于0时读取第 PringtStyle 个自定义表头, 取值为当前文件的数据; 样式0用固定表头
        /// </summary>
        public void UpdateHeaderItemContent()
        {
            _customItems = null;
            int nStyle = App.CommonOptions.PringtStyle;
            string strFile = Environment.CurrentDirectory + (App.DisplaySetting.Language == ELanguage.Chinese ? "\\seldefhead_zh-CN.xml" : "\\seldefhead_en-US.xml");
            if (nStyle <= 0)
                return;
            XmlNodeList modes = null;
            if (File.Exists(strFile))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(strFile);
                modes = xmlDoc.SelectNodes("//Mode");
            }
            Dictionary<int, string> dictPara = CReportContents.ReportParameterDictionary();
            Dictionary<int, string> dictValue = CReportContents.ReportValueDictionary(App.AppFile.IsOpen ? App.AppFile : null);
            if (null == modes || nStyle > modes.Count)
            {
                // 所选表头已不在当前语言的文件中(已删除或切换了语言): 改用样式0的固定表头, 取值同 MainWindow
                App.CommonOptions.PringtStyle = 0;
                for (int i = 0; i < _defaultItems.Length; i++)
                {
                    _defaultItems[i].strValue = dictValue[DefaultKeys[i]];
                }
                return;
            }
            List<CTableItem> lst = new List<CTableItem>();
            // Styles are 1-based: style 2 reads the second Mode element in document order.
            foreach (XmlNode node in ((XmlElement)modes[nStyle - 1]).GetElementsByTagName("HeaderItem"))
            {
                CTableItem item = new CTableItem();
                ParseXmlNodeToCellItem(node as XmlElement, ref item);
                // Disabled items are dropped entirely, so they take no cell in the printed table.
                if (!item.IsEnable)
                    continue;
                // 自定义项(名称不在参数表中)保留保存的取值
                int index = CReportContents.FindValueIndex(item.strLabel, dictPara);
                if (-1 != index)
                    item.strValue = dictValue[index];
                lst.Add(item);
            }
            // A Mode with no enabled items yields an empty array, not the fixed cells, because
            // only null falls back.
            _customItems = lst.ToArray();
        }

        public void UpdateLanguage()
        {
            Dictionary<int, string> dictPara = CReportContents.ReportParameterDictionary();
            for (int i = 0; i < _defaultItems.Length; i++)
            {
                _defaultItems[i].strLabel = dictPara[DefaultKeys[i]];
            }
        }
    }
}
