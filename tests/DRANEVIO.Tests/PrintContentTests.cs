using System;
using System.IO;
using System.Linq;
using System.Xml;
using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    /// <summary>
    /// The report header: custom layouts saved in seldefhead_*.xml, and the header table's rows and spans (issue 7).
    /// </summary>
    public class PrintContentTests
    {
        /// <summary>
        /// A layout saved as CustomHeaderSetting saves it (GB2312 file, HeaderMode/Mode, HeaderItem per
        /// cell, row by row) reads back item by item through ParseXmlNodeToCellItem.
        /// </summary>
        [Fact]
        public void SavedLayoutReadsBackItemByItem()
        {
            new CAppFile(); // the program creates it first; it registers GB2312
            string path = Path.Combine(Path.GetTempPath(), "seldefhead-" + Guid.NewGuid().ToString("N") + ".xml");
            CTableItem[] saved = Enumerable.Range(0, PrintContent.MaxTableHeaderRowsNum * PrintContent.MaxTableHeaderColumnsNum)
                .Select(i => new CTableItem { strLabel = "孔号" + i, strOtherLabel = "桩号" + i, strValue = "ZK-" + i, IsEnable = i % 4 != 1,
                    nRow = i / 3, nCol = i % 3, nRowSpan = 1, nColSpan = i % 3 == 0 ? 2 : 1 }).ToArray();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "GB2312", null));
                XmlElement root = doc.CreateElement("HeaderMode");
                doc.AppendChild(root);
                XmlElement mode = doc.CreateElement("Mode");
                mode.SetAttribute("Name", "表头一");
                foreach (CTableItem item in saved)
                    PrintContent.AppendNewElem(doc, mode, item);
                root.AppendChild(mode);
                doc.Save(path);

                XmlDocument read = new XmlDocument();
                read.Load(path);
                XmlElement readMode = (XmlElement)read.SelectNodes("//Mode")[0];
                Assert.Equal("表头一", readMode.GetAttribute("Name"));
                XmlNodeList nodes = readMode.GetElementsByTagName("HeaderItem");
                Assert.Equal(saved.Length, nodes.Count);
                for (int i = 0; i < saved.Length; i++)
                {
                    CTableItem item = new CTableItem();
                    PrintContent.ParseXmlNodeToCellItem(nodes[i] as XmlElement, ref item);
                    Assert.Equal((saved[i].strLabel, saved[i].strOtherLabel, saved[i].strValue, saved[i].IsEnable),
                        (item.strLabel, item.strOtherLabel, item.strValue, item.IsEnable));
                    Assert.Equal((saved[i].nRow, saved[i].nCol, saved[i].nRowSpan, saved[i].nColSpan),
                        (item.nRow, item.nCol, item.nRowSpan, item.nColSpan));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The fixed header (style 0) fills MainWindow's seven items into a 3 x 4 table: every cell
        /// covered once.
        /// </summary>
        [Fact]
        public void FixedHeaderCoversTheThreeByFourTableOnce()
        {
            PrintContent content = new PrintContent();
            Assert.True(content.HeaderTableItemCount >= 7);
            Assert.Equal(3, content.HeaderTableItemUsedRowsNum());
            int[,] covered = new int[3, 4];
            foreach (CTableItem item in content.ArrHeaderTableLItems)
                for (int c = item.nCol; c < item.nCol + item.nColSpan; c++)
                    covered[item.nRow, c]++;
            Assert.All(covered.Cast<int>(), n => Assert.Equal(1, n));
        }

        /// <summary>
        /// A value that wraps in its cell makes its whole header row span the lines it needs, and the
        /// rows below move down; Chinese characters count a full font size wide. Updating again with
        /// the same width changes nothing, and a shorter value gives the rows back.
        /// </summary>
        [Fact]
        public void WrappedValueSpansItsRowAndMovesTheRowsBelow()
        {
            PrintContent content = new PrintContent();
            CTableItem[] items = content.ArrHeaderTableLItems;
            // column width 100 pt, 11 pt font: 89.2 pt usable; a one-column cell of row 0 holds 8 Chinese characters
            items[1].strValue = "一二三四五六七八九十";          // 11 Chinese characters with "：": 2 lines
            items[0].strValue = "1:200";
            content.UpdateHeaderItemRowSpan(100, 11);
            content.UpdateHeaderItemRowSpan(100, 11);
            Assert.Equal(new[] { 0, 0, 0, 2, 2, 3, 3 }, items.Select(t => t.nRow));
            Assert.Equal(new[] { 2, 2, 2, 1, 1, 1, 1 }, items.Select(t => t.nRowSpan));
            Assert.Equal(4, content.HeaderTableItemUsedRowsNum());

            items[1].strValue = "1234567890"; // ASCII is half as wide: one line
            content.UpdateHeaderItemRowSpan(100, 11);
            Assert.Equal(new[] { 0, 0, 0, 1, 1, 2, 2 }, items.Select(t => t.nRow));
            Assert.Equal(3, content.HeaderTableItemUsedRowsNum());
        }
    }
}
