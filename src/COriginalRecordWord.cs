/*
 * Builds a multi-page original test record as a Word document with Aspose.Words, one 38-row by
 * 42-column table per page for 29 measurements. ExportToWord runs the page loop and keeps
 * _nPageNum as shared state. Each pass writes the header lines, then calls InsertRecordTable
 * (merge, heights, borders), WriteInfoCells, WriteDataTitleCells and WriteDataCells in that order,
 * then writes the signature line. The helpers reach cells through builder.MoveToCell with
 * _nPageNum as the table index, so each page's table must be the document's table with that index.
 * The column offsets used when writing must match the merge pattern set up in
 * MergeRecordTableCell.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Tables;
using Aspose.Words.Drawing;
using DRANEVIO.Model.WordOffice;

namespace DRANEVIO
{
    /// <summary>
    /// Overrides ExportToWord, SetPageSetup and CreateTableStyle of CMyWord to produce the
    /// fixed-layout record form.
    /// </summary>
    public class COriginalRecordWord : CMyWord
    {
        public COriginalRecordWord()
            : base()
        {
            ;
        }

        ~COriginalRecordWord()
        {
            ;
        }

        /// <summary>
        /// The base call runs first. The page loop below relies on the builder and document it
        /// leaves ready, and it continues from the current _nPageNum.
        /// </summary>
        public override void ExportToWord(string strDocPath, bool bOpen = false)
        {
            base.ExportToWord(strDocPath, bOpen); // 兼容覆盖写入
            // Row budget per page: 5 info rows, 1 title row, 2 header rows, 29 data rows and 1
            // closing row, for 38 in all. 42 grid columns give unit widths that the merges group
            // into blocks of 6, 7, 12, 14 or 35.
            int NUM_ALL_ROWS = 38;
            int NUM_TOTAL_COLS = 42;
            int NUM_INFO_ROWS = 5;
            int nRecordAllRows = 32; // 实测数据部分总行数(表最后一行正文占3行，数据记录行为29行,余下1行为表格下边线)
            int NUM_DATA_ROWS = 29; // 实测数据记录行为29行
            // Rounding and then adding one when short gives the ceiling. 45 records: 45/29 = 1.55
            // rounds to 2, which is enough. 30 records: 1.03 rounds to 1, and 29 < 30 raises it to
            // 2. With no records the page count is 0 and the loop does not run.
            _nNumPages = (int)Math.Round((float)App.AppFile.Datas.Count / NUM_DATA_ROWS);
            if (_nNumPages * NUM_DATA_ROWS < App.AppFile.Datas.Count)
            {
                _nNumPages++;
            }
            // _nPageNum is read inside the loop by WriteInfoCells, WriteDataTitleCells and
            // WriteDataCells, both as a table index and to pick which records go on the page. It
            // must only advance at the end of each pass.
            while (_nPageNum < _nNumPages)
            {
                SetFont("宋体", 10.5f, false);
                SetParagraphFormat(ParagraphAlignment.Right, LineSpacingRule.Exactly, 10.5);
                string strTemp = string.Format("第{0:D}页共{1:D}页", _nPageNum + 1, _nNumPages);
                builder.Writeln(strTemp);

                SetFont("宋体", 14.0f, true);
                SetParagraphFormat(ParagraphAlignment.Right, LineSpacingRule.Exactly, 14.0);
                builder.Write("成孔质量（沉渣厚度）试验检测原始记录                  ");

                SetFont("宋体", 10.5f, false);
                builder.Write("JGLP04014");
                builder.InsertParagraph();

                SetFont("宋体", 16f, false);
                SetParagraphFormat(ParagraphAlignment.Right, LineSpacingRule.Exactly, 16.0);
                builder.Write("  ");
                builder.InsertParagraph();
                
                SetFont("宋体", 10.5f, false);
                SetParagraphFormat(ParagraphAlignment.Left, LineSpacingRule.Exactly, 10.5);
                builder.Write("检测单位名称：" + App.AppFile.ProPara.DetectUnit);
                builder.Write("\t\t\t记录编号：");

                // The paragraph captured here is where the builder returns after the table is
                // built.
                Paragraph parNextFormatBegin = builder.InsertParagraph();
                SetParagraphFormat(ParagraphAlignment.Center, LineSpacingRule.Multiple, 16.0);
                // The order matters: the table must be fully merged before any text is placed,
                // because the write helpers address cells by the column offsets of the merged
                // layout.
                Table table = this.InsertRecordTable(NUM_ALL_ROWS, NUM_TOTAL_COLS, NUM_INFO_ROWS, nRecordAllRows);
                this.WriteInfoCells(table, NUM_INFO_ROWS);
                this.WriteDataTitleCells(table, NUM_INFO_ROWS); // 数据记录表主体标题
                // Data rows start three rows after the info block, below the section title and the
                // two header rows. With 5 info rows that is row 8, so the 29 records fill rows 8
                // to 36.
                this.WriteDataCells(table, NUM_INFO_ROWS + 3, NUM_DATA_ROWS);
                // The write helpers leave the builder inside a table cell. Moving back to the
                // captured paragraph gets it out before the signature line is written.
                builder.MoveTo(parNextFormatBegin);

                SetFont("宋体", 10.5f, false);
                SetParagraphFormat(ParagraphAlignment.Left, LineSpacingRule.Exactly, 10.5);
                string strDate = ShareElement.DateTimeToStr(DateTime.Now, 3);
                builder.Write("检测：\t\t\t记录：\t\t\t复核：\t\t\t日期：" + strDate);

                // A page break is inserted only between pages, so no blank page follows the last
                // table.
                if (_nPageNum < (_nNumPages - 1))
                {
                    builder.InsertBreak(BreakType.PageBreak);
                }

                _nPageNum++;
            }
            // The path is stored before Save, which writes the document and optionally opens it.
            m_strDocFilePath = strDocPath;
            Save(bOpen);
        }

        /// <summary>
        /// Creates the table with equal column widths (the full width divided by 42), then fixes
        /// widths, merges cells, sets row heights and thickens borders. Merging comes before height
        /// and border changes.
        /// </summary>
        private Table InsertRecordTable(int nNumRows, int nNumCols, int nNumInfoRows, int nNumDataRows)
        {
            double dTableWidth = ToBang(187.8); // 纸宽210mm减去左右边距(20)mm
            double dInfoRowHeight = ToBang(7.3); // 要求为7.2mm,这里没有的设置精确,设置为7.3才行
            // Rows not resized later by AdjustRecordTableRowHeight keep the height passed here.
            Table table = this.InsertTable(nNumRows, nNumCols, ToBang(0.4), dTableWidth / nNumCols, true);
            table.AutoFit(AutoFitBehavior.FixedColumnWidths);
            this.MergeRecordTableCell(table, nNumRows, nNumCols, nNumInfoRows, nNumDataRows);
            this.AdjustRecordTableRowHeight(table, nNumInfoRows, nNumRows, dInfoRowHeight);
            // Borders are set after merging, so the heavier line is applied to the cells that
            // remain after the merge.
            this.BoldRecordTableBorder(table, nNumInfoRows);
            table.Alignment = TableAlignment.Center; //居中
            return table;
        }

        /// <summary>
        /// Applies the general table border first, then overrides only the bottom border of the
        /// last info row with a 1.5 single black line. This separates the info block from the data
        /// block. Calling BoldTableBorder afterwards would undo it.
        /// </summary>
        private void BoldRecordTableBorder(Table table, int nNumInfoRows)
        {
            // 设置整个表格的边框
            this.BoldTableBorder(table);
            // 信息部分要比数据部分再设粗一些
            Row row = table.Rows[nNumInfoRows - 1];
            for (int i = 0; i < row.Cells.Count; i++)
            {
                Cell cell = row.Cells[i];
                cell.CellFormat.Borders.Bottom.LineStyle = LineStyle.Single;
                cell.CellFormat.Borders.Bottom.LineWidth = 1.5;
                cell.CellFormat.Borders.Bottom.Color = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Merges cells in four passes: info rows, the data section title and header rows, the
        /// closing row, and a vertical merge at the top-left of the header. Every horizontal pass
        /// adds its block widths up to 42 so each row is filled exactly.
        /// </summary>
        private void MergeRecordTableCell(Table table, int nNumRows, int nNumCols, int nNumInfoRows, int nNumDataRows)
        {
            ////////////////////////////////////////第1部分: 工程信息部分////////////////////////////////////////
            for (int i = 0; i < nNumInfoRows; i++)
            {
                int nUsed = 0;
                int nCol = 0;
                // Widths alternate between label and value blocks. Rows 1 and 4 use 7+35 = 42. The
                // other info rows use 7+14+7+14 = 42, which gives cells starting at columns 0, 7,
                // 21 and 28, the same offsets FillInfoCells uses.
                for (int j = 0; j < nNumCols; j += nCol)
                {
                    if (1 == i || 4 == i)
                    {
                        nCol = (0 == nUsed % 2) ? 7 : 35;
                    }
                    else
                    {
                        nCol = (0 == nUsed % 2) ? 7 : 14;
                    }
                    this.MergeRowCell(table, i, j, j + nCol - 1);
                    nUsed++;
                }
            }

            ////////////////////////////////////////第2部分: 序号情况数据实测计算编录部分////////////////////////////////////////
            this.MergeRowCell(table, nNumInfoRows, 0, nNumCols - 1);

            // Covers rows from nNumInfoRows+1 up to, but not including, nNumInfoRows+nNumDataRows.
            // With 5 and 32 that is rows 6 to 36, which leaves row 37 for the closing row.
            for (int i = (nNumInfoRows + 1); i < (nNumInfoRows + nNumDataRows); i++)
            {
                int nUsed = 0;
                int nCol = 0;
                for (int j = 0; j < nNumCols; j += nCol)
                {
                    // The first header row has a 6-wide serial block followed by three 12-wide
                    // blocks (6+36 = 42), starting at columns 0, 6, 18 and 30. All later rows use
                    // seven 6-wide blocks starting at 0, 6, 12, ..., 36.
                    if ((nNumInfoRows + 1) == i && (0 < nUsed))
                    {
                        nCol = 12;
                    }
                    else
                    {
                        nCol = 6;
                    }
                    this.MergeRowCell(table, i, j, j + nCol - 1);
                    nUsed++;
                }
            }

            ////////////////////////////////////////第3部分: 最后一行填写检测结果和说明部分////////////////////////////////////////
            this.MergeRowCell(table, nNumRows - 1, 0, nNumCols - 1);

            ////////////////////////////////////////第4部分: 多个列合并////////////////////////////////////////
            for (int i = 0; i < 6; i++)
            {
                // Runs over indices 0 to 5, which match the 6-column width of the serial block. It
                // joins the two header rows nNumInfoRows+1 and nNumInfoRows+2.
                this.MergeColumnCell(table, i, nNumInfoRows + 1, nNumInfoRows + 2);
            }
        }

        /// <summary>
        /// Only the info rows and the closing row get the fixed height; the data rows keep their
        /// original height.
        /// </summary>
        private void AdjustRecordTableRowHeight(Table table, int nNumInfoRows, int nNumRows, double dInfoRowHeight)
        {
            for (int i = 0; i < nNumInfoRows; i++)
            {
                SetRowFormat(table.Rows[i], dInfoRowHeight);
            }

            SetRowFormat(table.Rows[nNumRows - 1], dInfoRowHeight);
        }

        /// <summary>
        /// Sets 10.5 pt for the plain cell writes. Content comes from FillInfoCells in the same row
        /// order as the table.
        /// </summary>
        private void WriteInfoCells(Table table, int nNumInfoRows)
        {
            builder.Font.Size = 10.5;
            List<CRowContents> lstContent = new List<CRowContents>();
            FillInfoCells(lstContent);
            for (int i = 0; i < nNumInfoRows; i++)
            {
                // Indexes the list by row, so nNumInfoRows must not exceed the number of rows
                // FillInfoCells adds (5). A null entry stops the writing early.
                CRowContents rowContent = lstContent[i];
                if (null == rowContent)
                {
                    break;
                }
                for (int j = 0; j < rowContent.Count; j++)
                {
                    // Row 1's value block (column 7) is written through the builder rather than
                    // SetCellText, because it needs alternating plain and underlined runs in one
                    // cell.
                    if (1 == i && 1 == j)
                    {
                        this.GetCell(table, i, rowContent[j].ColumnIndex);
                        // The first argument picks the table by document order, which is why it is
                        // the current page number.
                        builder.MoveToCell(_nPageNum, i, rowContent[j].ColumnIndex, 0);
                        this.WriteSampleInfomationString(); // 写入4项  样品信息及设置下划线格式
                    }
                    else
                    {
                        this.SetCellText(table, i, rowContent[j].ColumnIndex, rowContent[j].CellText);
                    }
                }
            }
            lstContent.Clear();
        }

        /// <summary>
        /// Writes four label/value pairs at the builder's current position, with labels plain and
        /// values single-underlined. The hole diameter is scaled by 0.001 and formatted to one
        /// decimal, so 800 becomes "0.8m".
        /// </summary>
        private void WriteSampleInfomationString()
        {
            string[] strSplit = new string[]{
                "桩类型：", "基桩", 
                "强度等级：", "C30", 
                "桩径：", string.Format("{0:F1}m", App.AppFile.ExpParameter.HoleDiameter * 0.001f), 
                "桩号：", App.AppFile.ProPara.Holenum
            };

            for (int i = 0; i < 4; i++)
            {
                builder.Font.Underline = Underline.None;
                builder.Write(strSplit[i * 2]);

                builder.Font.Underline = Underline.Single;
                builder.Write(strSplit[i * 2 + 1]);
            }

            // Underline is reset so later builder writes do not inherit it.
            builder.Font.Underline = Underline.None;
        }

        /// <summary>
        /// Describes the five info rows. For each cell it gives the starting grid column, the text
        /// and the width. The columns and widths must match the merge pattern for rows 0 to 4 in
        /// MergeRecordTableCell, or the text lands in the wrong merged cell.
        /// </summary>
        private static void FillInfoCells(List<CRowContents> lstRowContent)
        {
            CRowContents rowContentInfo = new CRowContents(0, 4);
            rowContentInfo[0].SetContent(0, "工程名称", 7);
            rowContentInfo[1].SetContent(7, App.AppFile.ProPara.ProName, 14);
            rowContentInfo[2].SetContent(21, "工程部位/用途", 7);
            rowContentInfo[3].SetContent(28, "", 14);
            lstRowContent.Add(rowContentInfo);

            // Row 1's value text is empty here because WriteInfoCells fills that cell through
            // WriteSampleInfomationString instead.
            CRowContents rowContentSampleInfo = new CRowContents(1, 2);
            rowContentSampleInfo[0].SetContent(0, "样品信息", 7);
            rowContentSampleInfo[1].SetContent(7, "", 35);
            lstRowContent.Add(rowContentSampleInfo);

            CRowContents rowContentDetectDateTest = new CRowContents(2, 4);
            rowContentDetectDateTest[0].SetContent(0, "试验检测日期", 7);
            rowContentDetectDateTest[1].SetContent(7, App.AppFile.ProPara.DetectDate, 14);
            rowContentDetectDateTest[2].SetContent(21, "试验条件", 7);
            rowContentDetectDateTest[3].SetContent(28, "/", 14);
            lstRowContent.Add(rowContentDetectDateTest);

            CRowContents rowContentDetectJudgement = new CRowContents(3, 4);
            rowContentDetectJudgement[0].SetContent(0, "检测依据", 7);
            rowContentDetectJudgement[1].SetContent(7, "DGJ32/TJ 117-2011", 14);
            rowContentDetectJudgement[2].SetContent(21, "判定依据", 7);
            rowContentDetectJudgement[3].SetContent(28, "DGJ32/TJ 117-2011", 14);
            lstRowContent.Add(rowContentDetectJudgement);

            CRowContents rowContentEquipment = new CRowContents(4, 2);
            rowContentEquipment[0].SetContent(0, "主要仪器设备\r\n名称及编号", 7);
            rowContentEquipment[1].SetContent(7, "IXREMEX-HGT(B) 超声波成孔质量检测仪", 35);
            lstRowContent.Add(rowContentEquipment);
        }

        /// <summary>
        /// Writes the full-width section title, the serial and measurement point labels on the
        /// first header row, and depth/resistivity labels on the second, using 12 pt and then 11
        /// pt.
        /// </summary>
        private void WriteDataTitleCells(Table table, int nStartRow)
        {
            ////////////////////////////////////////写入数据记录表主体标题////////////////////////////////////////
            builder.MoveToCell(_nPageNum, nStartRow, 0, 0);
            builder.Font.Size = 12;
            builder.Write("沉渣厚度实测数据");

            string[] szCPointDisplayValue = new string[] { "序号", "测点1", "测点2", "测点3" };
            for (int i = 0; i < 4; i++)
            {
                // Maps the labels to the start of each merged block: i = 0 goes to column 0, and i
                // = 1, 2, 3 go to 6, 18 and 30.
                int nColIndex = (0 == i) ? 0 : ((i - 1) * 12 + 6);
                this.SetCellText(table, nStartRow + 1, nColIndex, szCPointDisplayValue[i]);
            }

            builder.Font.Size = 11;
            string[] szCPointDatas = new string[]{
                "深度（m）", "电阻率\r\n（Ω·m）", 
                "深度（m）", "电阻率\r\n（Ω·m）", 
                "深度（m）", "电阻率\r\n（Ω·m）"
            };
            for (int i = 0; i < 3 * 2; i++)
            {
                // Maps the six labels to the 6-wide blocks at columns 6, 12, 18, 24, 30 and 36,
                // leaving column 0 under the vertically merged serial cell.
                int nColIndex = (1 + i) * 6;
                this.SetCellText(table, nStartRow + 2, nColIndex, szCPointDatas[i]);
            }
        }

        /// <summary>
        /// Fills up to nLinesPerPage rows with the current page's slice of the records, writing
        /// serial number, depth and resistivity into the blocks at columns 0, 6 and 12.
        /// </summary>
        private void WriteDataCells(Table table, int nStartRow, int nLinesPerPage)
        {
            builder.Font.Size = 11;
            for (int count = 0; count < nLinesPerPage; count++)
            {
                // The global record index is page × lines + row. Page 1, row 0 gives record 29,
                // shown with serial "30". The loop stops at the first index outside the data, so
                // the last page may be partly empty.
                int dataIndex = _nPageNum * nLinesPerPage + count;
                if (!App.AppFile.Datas.IsValidIndex(dataIndex))
                {
                    break;
                }
                string strPageValue = string.Format("{0:D}", dataIndex + 1);
                this.SetCellText(table, count + nStartRow, 0, strPageValue);

                // Depth is scaled by 0.001 and shown with two decimals for the metre column.
                strPageValue = string.Format("{0:F2}", App.AppFile.Datas[dataIndex].Depth * 0.001f);
                this.SetCellText(table, count + nStartRow, 0 + 6, strPageValue);

                strPageValue = string.Format("{0:F2}", App.AppFile.Datas[dataIndex].Resistivity);
                this.SetCellText(table, count + nStartRow, 6 + 6, strPageValue);
            }
        }

        /// <summary>
        /// Keeps the base setup, then overrides the four margins through ToBang.
        /// </summary>
        protected override void SetPageSetup()
        {
            base.SetPageSetup();
            builder.PageSetup.TopMargin = this.ToBang(13.7);
            builder.PageSetup.LeftMargin = this.ToBang(20.0);
            builder.PageSetup.BottomMargin = this.ToBang(10.0);
            builder.PageSetup.RightMargin = this.ToBang(20.0);
        }

        /// <summary>
        /// The base style is built first. If it leaves _tableStyle null, a style named
        /// "myTableStyle" is added here. It sets centered paragraphs at multiple line spacing of
        /// 16, with 宋体 for Chinese text and Times New Roman for ASCII.
        /// </summary>
        protected override void CreateTableStyle()
        {
            base.CreateTableStyle();

            if (null == _tableStyle)
            {
                _tableStyle = doc.Styles.Add(StyleType.Table, "myTableStyle");
            }
            _tableStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = 16;
            _tableStyle.Font.Name = "宋体";
            _tableStyle.Font.NameAscii = "Times New Roman";
        }
    }
}
