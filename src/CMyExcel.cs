/*
 * Exports the depth and resistivity records in App.AppFile.Datas to a spreadsheet through
 * Aspose.Cells. ExportDataSheet validates the data, and CreateExcel makes a new workbook on its
 * first sheet and builds the cell styles from App.PrintPageInfo. WriteTableHeader fills row 0, and
 * one row per record follows. SaveExcel writes the file, releases the workbook through Close and
 * can then open it, so each export needs a fresh CreateExcel before any cell is written.
 */
using System;
using System.Linq;
using Aspose.Cells;
using System.Diagnostics;

namespace DRANEVIO
{
    public class CMyExcel
    {
        /// <summary>
        /// Set by CreateExcel and cleared by Close. Every cell write goes through sheet, so no
        /// writing may happen after SaveExcel.
        /// </summary>
        private Workbook book = null;    //  the book or sheet to save 
        private Worksheet sheet = null;
        private Style _normalCellStyle = null;
        private Style _titleCellStyle = null;
        private string _strExcelPath = string.Empty;

        public CMyExcel()
        {
        }

        ~CMyExcel()
        {
        }

        /// <summary>
        /// Reuses existing Style objects but resets their alignment and fonts, so a later export
        /// picks up changed PrintPageInfo font settings.
        /// </summary>
        private void CreateNormalStyle()
        {
            if (null == _normalCellStyle)
            {
                _normalCellStyle = new Style();
            }
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Center;
            _normalCellStyle.Font.Name = App.PrintPageInfo.TableFontFamily;
            _normalCellStyle.Font.Size = App.PrintPageInfo.TableFontSize;

            if (null == _titleCellStyle)
            {
                _titleCellStyle = new Style();
            }
            _titleCellStyle.HorizontalAlignment = TextAlignmentType.Center;
            _titleCellStyle.Font.Name = App.PrintPageInfo.TitleFontFamily;
            _titleCellStyle.Font.Size = App.PrintPageInfo.TableFontSize;
        }

        public void CreateExcel(string strFilePath)
        {
            book = new Workbook();
            sheet = book.Worksheets[0];
            _strExcelPath = strFilePath;
            CreateNormalStyle();
        }

        public void SaveExcel(bool bOpen = false)
        {
            // Without a path set by CreateExcel nothing is saved, the workbook is kept, and the
            // file is not opened.
            if (string.IsNullOrEmpty(_strExcelPath))
            {
                return;
            }
            if (null != book)
            {
                // SaveFormat.Auto lets Aspose.Cells choose the file format from the extension of
                // the path.
                book.Save(_strExcelPath, SaveFormat.Auto);
            }
            Close();
            if (bOpen)
            {
                 OpenCurExcel(_strExcelPath);
            }
        }

        public void Close()
        {
            sheet = null;
            book = null;
        }

        public void ExportDataSheet(string strXlsPath, bool bOpenExcel = false)
        {
            DataCollection kDatas = App.AppFile.Datas;
            if ((null == kDatas) || (!kDatas.IsValid))
            {
                return;
            }
            CreateExcel(strXlsPath);
            WriteTableHeader();
            // Head and tail may come in either order. E.g. head 10 and tail 4 export records 4 to
            // 10 as seven rows numbered 1 to 7, and the loop also stops at Datas.Count.
            int nStart = Math.Min(kDatas.HeadIndex, kDatas.TailIndex);
            int nEnd = Math.Max(kDatas.HeadIndex, kDatas.TailIndex);
            // Depths are written scaled by 0.001, and their number of decimals comes from
            // ExpParameter.Distance scaled the same way.
            int nDepthDecimals = ShareElement.GetDecimalNum(App.AppFile.ExpParameter.Distance * 0.001f);
            string strValue = "";
            // Row 0 holds the header, so data starts at row 1, and the row number doubles as the
            // sequence number in column 0.
            int nRowNum = 1;
            int nColNum = 0;
            for (int index = nStart; index <= nEnd && index < App.AppFile.Datas.Count; index++)
            {
                nColNum = 0;
                sheet.Cells[nRowNum, nColNum].PutValue(nRowNum);
                sheet.Cells[nRowNum, nColNum].SetStyle(_normalCellStyle);
                nColNum++;

                strValue = ShareElement.ToString(kDatas[index].Depth * 0.001, nDepthDecimals);
                sheet.Cells[nRowNum, nColNum].PutValue(strValue);
                sheet.Cells[nRowNum, nColNum].SetStyle(_normalCellStyle);
                nColNum++;

                // Resistivity is written as text with two decimals, not as a numeric cell.
                strValue = ShareElement.ToString(kDatas[index].Resistivity, 2);
                sheet.Cells[nRowNum, nColNum].PutValue(strValue);
                sheet.Cells[nRowNum, nColNum].SetStyle(_normalCellStyle);
                nColNum++;

                nRowNum++;
            }

            sheet.AutoFitColumns();
            // Freezes the header row and the three data columns so they stay in view while
            // scrolling.
            sheet.FreezePanes("A2", 1, 3);
            SaveExcel(bOpenExcel);
        }

        /// <summary>
        /// 写入表头
        /// </summary>
        private void WriteTableHeader()
        {
            // Must match the number of header strings below and the three columns ExportDataSheet
            // writes per row.
            int nColNum = 3;
            string[] strHeaderArr = new string[]{
                CLanguageHelper.FromResourceDictionary("DepthResistivityTable.No"),
                CLanguageHelper.FromResourceDictionary("DepthResistivityTable.Depth"),
                CLanguageHelper.FromResourceDictionary("DepthResistivityTable.Resistivity"),
            };

            for (int nCol = 0; nCol < nColNum; ++nCol)
            {
                sheet.Cells[0, nCol].PutValue(strHeaderArr[nCol]);
                sheet.Cells[0, nCol].SetStyle(_titleCellStyle);
            }
            strHeaderArr = null;
        }

        /// <summary>
        /// 打开Excel
        /// </summary>
        /// <param name="strExcel"></param>
        private void OpenCurExcel(string strExcel)
        {
            // The file is opened only when IsInstallExcel or IsInstallEt reports true; otherwise
            // it is saved and left closed.
            if (LocalMachineOfficeInfo.IsInstallExcel() ||
                LocalMachineOfficeInfo.IsInstallEt())
            {
                using (Process kProcess = new Process())
                {
                    kProcess.StartInfo.FileName = strExcel;
                    // A document opens through the shell; .NET no longer uses it by default.
                    kProcess.StartInfo.UseShellExecute = true;
                    kProcess.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                    kProcess.Start();
                }
            }
        }
    }
}
