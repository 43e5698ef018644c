/*
 * Checks that a report header cell written by PrintContent.AppendNewElem as a HeaderItem element
 * comes back unchanged through ParseXmlNodeToCellItem.
 */
using System.Xml;
using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    /// <summary>
    /// The report header's custom layouts: a cell saved as a HeaderItem element reads back as it was.
    /// </summary>
    public class PrintContentTests
    {
        [Fact]
        public void SavedHeaderItemReadsBackWhole()
        {
            // Every field gets a value that differs from a fresh CTableItem's, so any field the
            // writer or the reader drops shows up as a mismatch.
            CTableItem saved = new CTableItem { strLabel = "孔号", strOtherLabel = "桩号", strValue = "ZK-3", IsEnable = true,
                nRow = 2, nCol = 1, nRowSpan = 3, nColSpan = 2 };
            XmlDocument doc = new XmlDocument();
            XmlElement mode = doc.CreateElement("Mode");
            doc.AppendChild(mode);
            PrintContent.AppendNewElem(doc, mode, saved);

            CTableItem item = new CTableItem();
            // The element is read into a fresh item, so every matching value must come from the
            // XML.
            PrintContent.ParseXmlNodeToCellItem(mode.GetElementsByTagName("HeaderItem")[0] as XmlElement, ref item);

            Assert.Equal((saved.strLabel, saved.strOtherLabel, saved.strValue, saved.IsEnable),
                (item.strLabel, item.strOtherLabel, item.strValue, item.IsEnable));
            Assert.Equal((saved.nRow, saved.nCol, saved.nRowSpan, saved.nColSpan),
                (item.nRow, item.nCol, item.nRowSpan, item.nColSpan));
        }
    }
}
