/*
 * Holds plain text data for one table row. A row creates its cells up front, and callers fill each
 * cell's start column, span and text through SetContent.
 */
using System.Collections.Generic;

namespace DRANEVIO.Model.WordOffice
{
    /// <summary>
    /// 表格中一个单元格的内容：所在的起始列(42列网格)、跨列数和文字
    /// </summary>
    public class CCellContents
    {
        public int ColumnIndex { get; private set; }
        public int ColumnSpan { get; private set; }
        public string CellText { get; private set; }

        /// <summary>
        /// New cells start at column 0 with span 1 and empty text.
        /// </summary>
        public CCellContents()
        {
            CellText = "";
            ColumnSpan = 1;
        }

        public void SetContent(int columnIndex, string text, int columnSpan)
        {
            ColumnIndex = columnIndex;
            CellText = text;
            ColumnSpan = columnSpan;
        }
    }

    /// <summary>
    /// 表格中一行的单元格内容，构造时建好 cellCount 个单元格
    /// </summary>
    public class CRowContents
    {
        private List<CCellContents> _cells = new List<CCellContents>();

        public int RowIndex { get; private set; }

        /// <summary>
        /// The cell count is fixed here; the indexer throws for indices outside 0..cellCount-1.
        /// </summary>
        public CRowContents(int rowIndex, int cellCount)
        {
            RowIndex = rowIndex;
            for (int i = 0; i < cellCount; i++)
            {
                _cells.Add(new CCellContents());
            }
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public CCellContents this[int index]
        {
            get { return _cells[index]; }
        }
    }
}
