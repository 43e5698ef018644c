/*
 * Drives a three-column table-header editor. Each column is a list of CTableItem bound to its own
 * ListBox and is filled either from twelve preset label/value pairs or from HeaderItem elements in
 * XML. Clicking a read-only name box opens the HeaderCustom dialog, whose choice either writes a
 * preset label and value or unlocks the boxes for typed input that is checked when focus leaves.
 * Edits and enables are checked for duplicate names across the columns, and clashing cells get a
 * red border that is reset to gray after the prompt call. Saving first computes each enabled
 * cell's compacted row and column span, then writes items row by row, the same order loading reads
 * them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using System.Xml;
using System.Windows.Media;

namespace DRANEVIO
{
	public partial class CCustomTableHeaderPage : UserControl
	{
		/// <summary>
		/// Row and column of a cell given a red border, kept so the border can be reset later.
		/// </summary>
		struct sGridCellId
		{
			public int nRowIndex;
			public int nColIndex;
			public sGridCellId(int nRow, int nCol)
			{
				nRowIndex = nRow;
				nColIndex = nCol;
			}
		};

        // 表头列元素组件
		List<CTableItem> colLst1 = new List<CTableItem>();
		/// <summary>
		/// The same row index across the three lists names one row of the header.
		/// </summary>
		List<CTableItem> colLst2 = new List<CTableItem>();
		List<CTableItem> colLst3 = new List<CTableItem>();

		/// <summary>
		/// Name box of the cell being edited, set on focus or when its enable box is checked;
		/// duplicate searches skip the cell that holds it.
		/// </summary>
		private TextBox clickTxtName;
		/// <summary>
		/// Value box sharing a StackPanel with clickTxtName, found at child index 1.
		/// </summary>
		private TextBox customvalueTxtBox;

		/// <summary>
		/// Set while the HeaderCustom dialog is open, so focus events that arrive meanwhile do not
		/// open a second dialog.
		/// </summary>
		private bool m_bHeaderCustoming = false;
        /// <summary>
        /// True after the dialog chose typed input (index 13 or 14); the next lost focus on the
        /// name box validates and commits the text, then clears it.
        /// </summary>
        private bool m_bIsUserPutIn = false;
        private string m_strHeaderItemNameCopy = "";	// 备份文本框用户手动输入内容前文本框的内容

		/// <summary>
		/// Preset labels and values share the same 0-based key, so a label's index finds its value.
		/// </summary>
		private Dictionary<int, string> _dictionaryPara = null;
		private Dictionary<int, string> _dictionaryValue = null;
        private List<sGridCellId> _lstMarkedCells = null;

		public CCustomTableHeaderPage()
		{
			this.InitializeComponent();
            // 设置未选中的原信息字典
            _dictionaryPara = CReportContents.ReportParameterDictionary();
            // 设置未选中取值表达式字典
            _dictionaryValue = CReportContents.ReportValueDictionary(App.AppFile.IsOpen ? App.AppFile : null);
		}

        // 初始化 表头列表单项
        public void InitializedItemList()
        {
            // Items are dealt out by index: with three columns, items 0, 3, 6 and 9 go to the
            // first list, 1, 4, 7 and 10 to the second, and any remainder of 2 or more to the
            // third.
            int MAXColumns = PrintContent.MaxTableHeaderColumnsNum;
            for (int i = 0; i < 12; i++)
            {
                CTableItem item = new CTableItem();
                item.strLabel = _dictionaryPara[i];
                item.strValue = _dictionaryValue[i];
                item.IsEnable = true;
                int ci = i % MAXColumns;
                if (ci == 0)
                {
                    colLst1.Add(item);
                }
                else if (1 == ci)
                {
                    colLst2.Add(item);
                }
                else
                {
                    colLst3.Add(item);
                }
            }

            // Setting ItemsSource to null first forces each ListBox to rebind to the list
            // contents.
            collstbox1.ItemsSource = null;
            collstbox1.ItemsSource = colLst1;
            collstbox2.ItemsSource = null;
            collstbox2.ItemsSource = colLst2;
            collstbox3.ItemsSource = null;
            collstbox3.ItemsSource = colLst3;
        }

        // 验证配置合法
        public bool CheckVaild()
        {
            // Fails when no cell is enabled. The duplicate check below shows no message of its own
            // but leaves clashing cells marked red by FindItemName.
            if (EnableHeaderItemCount() == 0)
            {
                MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.ItemInsufficient"));
                return false;
            }
            if (HasRepeatedHeaderItem())
                return false;
            return true;
        }

        // 表头可用项计数
        private int EnableHeaderItemCount()
        {
            int nCount = 0;
            int nRowMAX = PrintContent.MaxTableHeaderRowsNum;
            // Reads rows 0 to MaxTableHeaderRowsNum-1 from each list, so each list must hold at
            // least that many items.
            for (int i = 0; i < nRowMAX; i++)
            {
                if (colLst1[i].IsEnable) nCount++;
                if (colLst2[i].IsEnable) nCount++;
                if (colLst3[i].IsEnable) nCount++;
            }
            return nCount;
        }

        // 自定义表头项重复判定
        private bool HasRepeatedHeaderItem()
        {
            // Only columns 0 and 1 act as the left side. Each enabled item's strOtherLabel is
            // looked up in every column to its right, so items are compared only across columns,
            // not within their own.
            for (int left = 0; left < 2; left++)
            {
                List<CTableItem> leftLst = ToColumnList(left);
                if (leftLst == null) continue;
                int nLeftCount = leftLst.Count;
                if (nLeftCount == 0) continue;
                for (int i = 0; i < nLeftCount; i++)
                {
                    if (!leftLst[i].IsEnable) continue;
                    for (int right = left + 1; right < PrintContent.MaxTableHeaderColumnsNum; right++)
                    {
                        if (-1 != FindItemName(right, leftLst[i].strOtherLabel))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // 表头可用单元格特殊属性
        private void SelfHeaderItemCellInfo()
        {
            // nCount - 1 is the output row and advances only after a row with an enabled item,
            // which squeezes out empty rows. Example: if row 0 is all disabled and row 1 has one
            // enabled cell, that cell gets nRow 0.
            int nCount = 1;     
            int nRowMAX = PrintContent.MaxTableHeaderRowsNum;
            for (int i = 0; i < nRowMAX; i++)
            {
                int nEnableItemInRowCount = 0;
                for (int col = 0; col < PrintContent.MaxTableHeaderColumnsNum; col++)
                {
                    List<CTableItem> colLst = ToColumnList(col);
                    if (colLst == null) continue;
                    if (colLst[i].IsEnable)
                    {
                        nEnableItemInRowCount++;
                        colLst[i].nRow = nCount - 1;
                        colLst[i].nCol = col;
                        colLst[i].nRowSpan = 1;
                        colLst[i].nColSpan = ParseSpecialCellColSpan(i, col);
                    }
                }
                if (nEnableItemInRowCount != 0)
                    nCount++;
            }
        }

        /// <summary>
        /// A cell spans rightward over disabled cells until it meets an enabled one or the last
        /// column. Example with three columns: if only column 0 is enabled in a row, column 0 spans
        /// 3; if column 1 is also enabled, column 0 spans 1.
        /// </summary>
        private int ParseSpecialCellColSpan(int nRow, int nCol)
        {
            if (PrintContent.MaxTableHeaderColumnsNum - 1 == nCol)
                return 1;

            int nSpan = 1;   
            for (int i = nCol + 1; i < PrintContent.MaxTableHeaderColumnsNum; i++)
            {
                List<CTableItem> _lst = ToColumnList(i);
                if (_lst == null || _lst[nRow].IsEnable) break;
                nSpan++;
            }
            return nSpan;
        }

        public void SaveToXml(XmlDocument xmldoc, XmlElement root)
        {
            // Row and span values are refreshed first so the written items carry the current
            // layout. Items are written row by row across the columns, matching how LoadFromXml
            // deals them out by position.
            SelfHeaderItemCellInfo();
            int nRowMAX = PrintContent.MaxTableHeaderRowsNum;
            for (int i = 0; i < nRowMAX; i++)
            {
                PrintContent.AppendNewElem(xmldoc, root, colLst1[i]);
                PrintContent.AppendNewElem(xmldoc, root, colLst2[i]);
                PrintContent.AppendNewElem(xmldoc, root, colLst3[i]);
            }
        }
        #region 更新指定节点数据
        public void UpdateNodeInXml(XmlDocument xmldoc, XmlElement xmlNode)
        {
            // Nodes without children are left as they are.
            if (xmlNode == null || 0 >= xmlNode.ChildNodes.Count)
                return;

            string strName = xmlNode.GetAttribute("Name");
            // RemoveAll drops attributes as well as children, so Name is read first and put back
            // before the items are rewritten.
            xmlNode.RemoveAll();
            xmlNode.SetAttribute("Name", strName);
            SaveToXml(xmldoc,xmlNode);
        }
        #endregion
        public void LoadFromXml(XmlElement root)
        {
            if (root == null || 0 >= root.ChildNodes.Count)
                return;

            // GetElementsByTagName finds HeaderItem elements at any depth, in document order. The
            // i-th element goes to column i modulo the column count; with three columns, elements
            // 0, 1 and 2 form row 0.
            XmlNodeList lst = root.GetElementsByTagName("HeaderItem");
            int nCount = lst.Count;
            // With no items found, the current lists are kept instead of being cleared.
            if (nCount == 0) return;
            colLst1.Clear();
            colLst2.Clear();
            colLst3.Clear();
            int MAXColumns = PrintContent.MaxTableHeaderColumnsNum;
            int i = 0;
            foreach (XmlNode node in lst)
            {
                CTableItem item = new CTableItem();
                PrintContent.ParseXmlNodeToCellItem(node as XmlElement, ref item);
                if (i % MAXColumns == 0)
                {
                    colLst1.Add(item);
                }
                else if (i % MAXColumns == 1)
                {
                    colLst2.Add(item);
                }
                else
                {
                    colLst3.Add(item);
                }
                i++;
            }
            collstbox1.ItemsSource = null;
            collstbox1.ItemsSource = colLst1;
            collstbox2.ItemsSource = null;
            collstbox2.ItemsSource = colLst2;
            collstbox3.ItemsSource = null;
            collstbox3.ItemsSource = colLst3;
        }


        #region 表头设置控件事件
        void OntxtName_GotFocus(object sender, RoutedEventArgs e)
        {
			// Marks the routed event handled on every path, including those that return early.
			e.Handled = true;
            // The dialog is modal, and a focus event that arrives while it is open must not open
            // another one.
            if (m_bHeaderCustoming)
                return;
            clickTxtName = sender as TextBox;
            // Only an enabled, read-only box named ParaName opens the dialog; an editable box
            // means typed input is in progress.
            if (null == clickTxtName || !clickTxtName.IsEnabled || !clickTxtName.IsReadOnly)
				return;
			if (clickTxtName.Name != "ParaName")
				return;

			// Moving focus to the value box beside it lets a later click on the name box raise
			// GotFocus again.
			customvalueTxtBox = FindTextBoxByNeighbor(clickTxtName, 1);
			customvalueTxtBox.Focus();

				m_bHeaderCustoming = true;
				HeaderCustom dialog = new HeaderCustom();
				// The dialog reports its choice through child_ChangeTextEvent while ShowDialog
				// blocks; the guard is cleared only once it closes.
				dialog.ChangeTextEvent += new ChangeTextHandler(child_ChangeTextEvent);
                dialog.ShowDialog();
				m_bHeaderCustoming = false;
        }

        private void OnTxtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Only a box that is in edit mode is handled, and leaving it always makes it read-only
            // again.
            if (null == txt || !txt.IsEnabled || txt.IsReadOnly)
                return;

            txt.IsReadOnly = true;
			// Further checks run only when the clicked name box loses focus during typed input.
			if (txt.Equals(clickTxtName) && m_bIsUserPutIn)
			{
				if (txt.Text == string.Empty)
				{
					// The empty cell stays red while the prompt shows and is then unmarked; the
					// name reverts to the backup taken when typed input began.
					MarkClickedListBoxItemException();
					MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.ItemEmpty"));
					RemoveExceptionMark();

					RestoreEditableTextBox();
					return;
				}
				if (IsCurrentEditListBoxItemRepeated())
				{
					RestoreEditableTextBox();
					return;
				}

				// An editable value box means the dialog chose index 14. If the typed name matches
				// a preset label, its preset value is filled in and locked; otherwise the value is
				// cleared for the user to type.
				if (!customvalueTxtBox.IsReadOnly)
				{
					int index = CReportContents.FindValueIndex(txt.Text, _dictionaryPara);
					if (-1 == index)
					{
						customvalueTxtBox.Text = "";
					}
					else
					{
						customvalueTxtBox.Text = _dictionaryValue[index];
						customvalueTxtBox.IsReadOnly = true;
					}
					ShareElement.UpdateTargetData(customvalueTxtBox, TextBox.TextProperty, true);
				}
				// Both boxes are pushed through ShareElement.UpdateTargetData before typed-input
				// mode ends.
				ShareElement.UpdateTargetData(clickTxtName, TextBox.TextProperty, true);
				m_bIsUserPutIn = false;
			}
        }

		/// <summary>
		/// Undoes a rejected typed entry: locks the value box, restores the name from the backup,
		/// pushes it, then empties the backup.
		/// </summary>
		private void RestoreEditableTextBox()
		{
			customvalueTxtBox.IsReadOnly = true;
			clickTxtName.Text = m_strHeaderItemNameCopy;
			ShareElement.UpdateTargetData(clickTxtName, TextBox.TextProperty, true);
			m_strHeaderItemNameCopy = "";
		}

        // 按照邻居结构查找textbox控件
		private TextBox FindTextBoxByNeighbor(FrameworkElement sender, int nIndex)
		{
			if (null == sender)
				return null;

            // 查找邻居
			StackPanel sp = sender.Parent as StackPanel;
			if (null != sp)
			{
				// Count > 1 ensures index 0 or 1 exists. The name box is child 0 and the value box
				// child 1 in each cell's StackPanel.
				if (sp.Children.Count > 1 && sp.Children[nIndex] is TextBox)
					return sp.Children[nIndex] as TextBox;
			}
			return null;
        }
        
        // 弹窗控件事件
        private void child_ChangeTextEvent(string text, int valueIndex)
        {
            if (null==clickTxtName ||  null == customvalueTxtBox)
                return;

            // Indexes 1 to 12 pick a preset label. 13 and 14 switch the cell to typed input, 13
            // keeping the value box locked and 14 unlocking it. Any other index is ignored.
            if (valueIndex < 1 || valueIndex > 12)
            {
                if (valueIndex == 13 || valueIndex == 14)
                {
                    customvalueTxtBox.IsReadOnly = (13 == valueIndex);
                    clickTxtName.IsReadOnly = false;
                    m_bIsUserPutIn = true;
                    // The current name is backed up so a rejected typed entry can be restored.
                    m_strHeaderItemNameCopy = clickTxtName.Text;
                }
                return;
            }
            string strClickOld = clickTxtName.Text;
            // Dialog indexes are 1-based and the dictionary is 0-based, so index 5 reads
            // _dictionaryValue[4].
            valueIndex--;
            if (String.IsNullOrEmpty(strClickOld) || String.IsNullOrEmpty(text))
                return;
            // Picking the label the cell already has is a no-op.
            if (strClickOld == text)
                return;
            // Searches every column, skipping the clicked cell. A match on either the shown label
            // or the base label counts.
            if (FindItemName(0, text, true) != -1 ||
                FindItemName(1, text, true) != -1 ||
                FindItemName(2, text, true) != -1)
            {
                // FindItemName has already marked the clashing cell red; the mark is cleared after
                // the prompt call.
                MyHelper.ShowPromptMessage(String.Format(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.ItemExist"), text));
                RemoveExceptionMark();
                return;
            }

            clickTxtName.Text = text;
            customvalueTxtBox.Text = _dictionaryValue[valueIndex];
			ShareElement.UpdateTargetData(clickTxtName, TextBox.TextProperty, true);
			ShareElement.UpdateTargetData(customvalueTxtBox, TextBox.TextProperty, true);
            // Sets the clicked item's strLabel from its strOtherLabel.
            UpdateClickedListBoxItemGeneralName();
        }
        #endregion

        /// <summary>
        /// Returns the row of the first enabled item in the column whose strOtherLabel or strLabel
        /// equals text, or -1. With bTrimClick set, the clicked cell is skipped so a cell never
        /// clashes with itself. A match is also marked red and recorded.
        /// </summary>
        private int FindItemName(int nColumnIndex, string text, bool bTrimClick = false)
        {
            List<CTableItem> _list = ToColumnList(nColumnIndex);
            if (_list == null || _list.Count == 0)
                return -1;

            int nCount = _list.Count;
            for (int i = 0; i < nCount; i++)
            {
				CTableItem item = _list[i];
                if (item.IsEnable)
                {
                    if (!bTrimClick || !ColListBoxBelongClickTxtBox(nColumnIndex, i))
					{
						if (item.strOtherLabel == text || item.strLabel == text)
						{
							MarkExceptionItems(nColumnIndex, i);
							return i;
						}
					}
                }  
            }
            return -1;
        }

        private bool ColListBoxBelongClickTxtBox(int nColumnIndex, int nRowIndex)
        {
            ListBox _box = ToColumnListBox(nColumnIndex);
            if (null == _box)
                return false;
            // ContainerFromIndex gives null for a row without a generated container, which counts
            // as no match.
            ListBoxItem lbi = _box.ItemContainerGenerator.ContainerFromIndex(nRowIndex) as ListBoxItem;
            if (null == lbi)
                return false;
            // The name box is found by its template name and compared by reference with the
            // clicked box.
            TextBox _txt = lbi.Template.FindName("ParaName", lbi) as TextBox;
            if (null == _txt)
                return false;
            return _txt.Equals(clickTxtName);
        }

        /// <summary>
        /// Maps 0, 1 and 2 to the three lists; any other index gives null, which callers treat as
        /// no column.
        /// </summary>
        private List<CTableItem> ToColumnList(int nIndex)
        {
            if (nIndex == 0)
                return colLst1;
            else if (nIndex == 1)
                return colLst2;
            else if (nIndex == 2)
                return colLst3;
            return null;
        }

        private ListBox ToColumnListBox(int nIndex)
        {
            if (nIndex == 0)
                return collstbox1;
            else if (nIndex == 1)
                return collstbox2;
            else if (nIndex == 2)
                return collstbox3;
            return null;
        }

        /// <summary>
        /// Checking a cell's enable box makes its name box (child 0 of the same StackPanel) the
        /// clicked box. If that name already exists in another enabled cell, the box is unchecked
        /// again. Unchecking is not validated.
        /// </summary>
        private void OnHeaderItemEnableChecked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (null == chk || chk.IsChecked == false)
                return;
            clickTxtName = FindTextBoxByNeighbor(chk, 0);
            if (null == clickTxtName)
                return;
            if (IsCurrentEditListBoxItemRepeated())
            {
                chk.IsChecked = false;
            }
        }

		#region 表头重复检测
        /// <summary>
        /// Recolours the border named brLstBoxItem in the row's template, and does nothing if the
        /// row's container is not generated.
        /// </summary>
        private void SetListBoxItemBorderBrush(int nColumnIndex, int nRowIndex, Brush _brush)
        {
            ListBox _box = ToColumnListBox(nColumnIndex);
            if (null == _box)
                return;
            ListBoxItem lbi = _box.ItemContainerGenerator.ContainerFromIndex(nRowIndex) as ListBoxItem;
            if (null == lbi)
                return;
            Border _border = lbi.Template.FindName("brLstBoxItem", lbi) as Border;
            if (null == _border)
                return;
            _border.BorderBrush = _brush;
        }

        private void MarkExceptionItems(int nColumnIndex, int nRowIndex)
        {
            SetListBoxItemBorderBrush(nColumnIndex, nRowIndex, System.Windows.Media.Brushes.Red);
            // Records the cell so RemoveExceptionMark can reset it. This needs _lstMarkedCells,
            // which is created when the control loads.
            _lstMarkedCells.Add(new sGridCellId(nRowIndex, nColumnIndex));
        }

        private void RemoveExceptionMark()
        {
            // Resets every recorded cell to gray and empties the record; a null list counts as
            // nothing marked.
            int nCount = (null==_lstMarkedCells) ? 0 : _lstMarkedCells.Count;
            if (nCount == 0)
                return;
            for (int i = 0; i < nCount; i++)
            {
                SetListBoxItemBorderBrush(_lstMarkedCells[i].nColIndex, _lstMarkedCells[i].nRowIndex, Brushes.Gray);
            }
            _lstMarkedCells.Clear();
        }

        /// <summary>
        /// Scans columns left to right and rows top to bottom for the container holding
        /// clickTxtName. When none is found, it leaves both outputs at -1 and returns false.
        /// </summary>
        private bool GetClickCellInfo(ref int nRowIndex, ref int nColumnIndex)
        {
            nRowIndex = -1;
            nColumnIndex = -1;
            for (int i = 0; i < PrintContent.MaxTableHeaderColumnsNum; i++)
            {
                ListBox _box = ToColumnListBox(i);
                if (null == _box)
                    continue;
                int nLine = _box.Items.Count;
                for (int j = 0; j < nLine; j++)
                {
                    if (ColListBoxBelongClickTxtBox(i, j))
                    {
                        nRowIndex = j;
                        nColumnIndex = i;
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Checks the clicked name against every column, skipping the clicked cell. On a clash,
		/// both the matching cell and the clicked cell are red while the overlap prompt shows, and
		/// then all marks are cleared.
		/// </summary>
		private bool IsCurrentEditListBoxItemRepeated()
		{
			string txtContent = clickTxtName.Text;
			if (-1 != FindItemName(0, txtContent, true) ||
				-1 != FindItemName(1, txtContent, true) ||
				-1 != FindItemName(2, txtContent, true))
			{
				MarkClickedListBoxItemException();
				MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.ItemOverlap"));
				RemoveExceptionMark();
				return true;
			}
			return false;
		}
		
		#endregion

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Cell marking depends on this list, which is created here rather than in the
            // constructor.
            _lstMarkedCells = new List<sGridCellId>();
        }
        /// <summary>
        /// Marks the clicked cell red when its position can be found.
        /// </summary>
        private void MarkClickedListBoxItemException()
        {
            int nRow = -1;
            int nCol = -1;
            if (GetClickCellInfo(ref nRow, ref nCol))
            {
                MarkExceptionItems(nCol, nRow);
            }
        }

        private void UpdateClickedListBoxItemGeneralName()
        {
            int nRow = -1;
            int nCol = -1;
            if (GetClickCellInfo(ref nRow, ref nCol))
            {
                List<CTableItem> _lstCol = ToColumnList(nCol);
                // Guards against a position outside the list's range.
                if ((null== _lstCol) || 0>nRow || _lstCol.Count<= nRow)
                    return;
                _lstCol[nRow].strLabel = _lstCol[nRow].strOtherLabel;
            }
        }
    }
}
