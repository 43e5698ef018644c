/*
 * Shows the open file's samples as an editable list of depth and resistivity rows, and writes
 * edits back to the file's data collection. The row collection is created only by the first
 * Loaded, so updateGrid, SetSelectedIndex and the menu handlers depend on Loaded having run.
 * updateGrid rebuilds the rows from the head-to-tail range. Selection changes, text-box focus
 * changes and the copy, paste, insert and begin-depth menu actions raise this control's events so
 * the owning view can redraw. Depth is divided by 1000 for display and multiplied back by 1000
 * when handed to the data collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DRANEVIO
{
    /// <summary>
    /// Both indices are Num minus one, so they are zero-based positions in the list; the old index
    /// is -1 when no row was selected before.
    /// </summary>
    public delegate void ValueChangedHandler(Object sender, int nOldSelectedIndex, int nNewSelectedIndex);
    /// <summary>
    /// Passed true after a node is inserted and false after resistivity edits.
    /// </summary>
    public delegate void UpdateViewHandler(MainView.eViewType eViewShownFlag, bool bAutoAdjust);
    /// <summary>
    /// nNewBegDepth is the selected row's depth times 1000, truncated to an int, e.g. 12.5 becomes
    /// 12500.
    /// </summary>
    public delegate void Value2ChangedHandler(Object sender, int nNewBegDepth);
    /// <summary>
    /// GridStaff.xaml 的交互逻辑
    /// </summary>
    public partial class GridStaff : UserControl
    {
        /// <summary>
        /// Defaults to false; updateGrid sets it true only when at least one row was built.
        /// </summary>
        public static readonly DependencyProperty IsScrollBarVisibleProperty
= DependencyProperty.Register("IsScrollBarVisible", typeof(bool), typeof(GridStaff), new UIPropertyMetadata(false));


        public bool IsScrollBarVisible
        {
            get { return (bool)GetValue(IsScrollBarVisibleProperty); }
            set { SetValue(IsScrollBarVisibleProperty, value); }
        }


        /// <summary>
        /// Defaults to true; a successful copy sets it false and every paste sets it back to true.
        /// </summary>
        public static readonly DependencyProperty IsSingleOrMultiModeProperty
= DependencyProperty.Register("IsSingleOrMultiMode", typeof(bool), typeof(GridStaff), new PropertyMetadata(true));


        public bool IsSingleOrMultiMode
        {
            get { return (bool)GetValue(IsSingleOrMultiModeProperty); }
            set { SetValue(IsSingleOrMultiModeProperty, value); }
        }


        /// <summary>
        /// False until a row is copied, and false again after any paste.
        /// </summary>
        public static readonly DependencyProperty IsPasteMenuEnableProperty
= DependencyProperty.Register("IsPasteMenuEnable", typeof(bool), typeof(GridStaff), new PropertyMetadata(false));


        public bool IsPasteMenuEnable
        {
            get { return (bool)GetValue(IsPasteMenuEnableProperty); }
            set { SetValue(IsPasteMenuEnableProperty, value); }
        }

        
        /// <summary>
        /// Null until the first Loaded; afterwards it is cleared and refilled but never replaced,
        /// so listview.ItemsSource keeps pointing at the same collection.
        /// </summary>
        ObservableCollection<GridStaffNode> ObservableObj;
        /// <summary>
        /// Keeps the setup in UserControl_Loaded from running again when the control is reloaded.
        /// </summary>
        bool _bFirst = true;
        MyTextBox _curTextBox = null;
        GridStaffNode _copyNode = null;//拷贝节点
        /// <summary>
        /// The row whose node OnTextBox_LostFocus writes back; it is only updated by a focus that
        /// did not come from a right click.
        /// </summary>
        ListViewItem _curListViewItem = null;//当前ListViewItem
        ContextMenu _contextMenu = null;
        /// <summary>
        /// The backing events belong to this instance and hold the subscribers' own delegates, so
        /// a handler can be removed the way it was added.
        /// </summary>
        private event ValueChangedHandler _selectedIndexChanged;
        public event ValueChangedHandler GridSelectedIndexChanged
        {
            add { _selectedIndexChanged += value; }
            remove { _selectedIndexChanged -= value; }
        }

        private event UpdateViewHandler _updateViewEvent;
        public event UpdateViewHandler UpdateView
        {
            add { _updateViewEvent += value; }
            remove { _updateViewEvent -= value; }
        }

        private event Value2ChangedHandler _BegSedimentThicknessEvent;
        public event Value2ChangedHandler BegSedimentThicknessChanged
        {
            add { _BegSedimentThicknessEvent += value; }
            remove { _BegSedimentThicknessEvent -= value; }
        }
        public GridStaff()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// With no open file nothing changes; with an invalid data collection the rows are cleared
        /// but selection and IsScrollBarVisible keep their old values.
        /// </summary>
        public void updateGrid()
        {
            if (!App.AppFile.IsOpen)
                return;
            if (ObservableObj != null)
            {
                Release();
            }

            DataCollection dataCollection = App.AppFile.Datas;

            if (dataCollection.IsValid)
            {
                try
                {
                    // HeadIndex and TailIndex may come in either order, e.g. head 7 and tail 3
                    // build rows from samples 3 to 7, numbered 1 to 5.
                    int nMin = Math.Min(dataCollection.HeadIndex, dataCollection.TailIndex);
                    int nMax = Math.Max(dataCollection.HeadIndex, dataCollection.TailIndex);
                    // The loop also stops at Count, so a range running past the data is cut short;
                    // j counts rows, making Num the 1-based list position rather than the sample
                    // index.
                    for (int i = nMin, j = 0; i <= nMax && i < dataCollection.Count; ++i, ++j)
                    {
                        SampleData sampleData = dataCollection[i];
                        // Depth is stored in thousandths and shown in whole units, e.g. 12345 is
                        // shown as 12.345.
                        if (sampleData != null && sampleData.IsValid)
                        {
                            ObservableObj.Add(new GridStaffNode()
                            {
                                Num = j + 1,
                                Depth = sampleData.Depth * 0.001f,
                                Resistivity = sampleData.Resistivity,
                            });
                        }
                        else
                        {
                            // A null or invalid sample still gets a zero row, so row positions
                            // stay in step with sample indices offset by nMin.
                            ObservableObj.Add(new GridStaffNode()
                            {
                                Num = j + 1,
                                Depth = 0,
                                Resistivity = 0,
                            });
                        }

                    }
                }
                catch (Exception ex)
                {
                    // An exception stops adding rows; the rows already added are kept and the
                    // selection steps below still run.
                    Console.WriteLine("GridStaff---updateGrid Exception:"+ex.Message);
                }

                int nIndex = App.AppFile.SelectedIndex;
                listview.Items.Refresh();
                // A stored selection outside the rebuilt rows falls back to the first row.
                if (nIndex < 0 || nIndex >= ObservableObj.Count )
                    nIndex = 0;

                // Clearing first means the next assignment always raises SelectionChanged with no
                // removed item, so GridSelectedIndexChanged fires with old index -1 even when the
                // index is unchanged.
                listview.SelectedIndex = -1;
                listview.SelectedIndex = nIndex;
                // ScrollIntoView needs a row to exist; with no rows nIndex is 0 but there is
                // nothing to scroll to.
                if (ObservableObj.Count > 0)
                    listview.ScrollIntoView(ObservableObj[nIndex]);
                IsScrollBarVisible = (ObservableObj.Count != 0);

            }
            

        }

        /// <summary>
        /// Setting the selection raises ListView_SelectionChanged, so subscribers are notified when
        /// the row changes; scrolling happens only for an index inside the rows.
        /// </summary>
        public void SetSelectedIndex(int nSel)
        {
            listview.SelectedIndex = nSel;
            if (nSel >= 0 && nSel < ObservableObj.Count)
            {
                listview.ScrollIntoView(ObservableObj[nSel]);
            }
        }
        
        /// <summary>
        /// 当前TextBox是否获得焦点，如果有，则手动失去焦点
        /// </summary>
        /// <returns>通过验证：true；不通过：false</returns>
        public bool ManualLostTextBoxFocus()
        {
            //先查找每一个TextBox中是否有错误验证，如果有，则显示，若没有再失去焦点进行下一步操作
            if(!TraversalCheckTextBox())
                return false;

            // When no text box holds focus, validation alone decides the result.
            if (_curTextBox != null)
            {
                if (_curTextBox.IsFocused)
                {
                    // Moving focus to the row makes the text box raise LostFocus, and
                    // OnTextBox_LostFocus then writes the value into the data.
                    if (_curListViewItem != null)
                    {
                        //让ListViewItem获得焦点，导致当前TextBox丢失焦点
                        _curListViewItem.Focus();
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 释放ObservableObj内存，free掉
        /// </summary>
        private void Release()
        {
            // Each slot is set to null before Clear, and the collection object itself is kept so
            // the list's binding stays valid.
            if (ObservableObj != null)
            {
                for (int i = 0; i < ObservableObj.Count; ++i)
                {
                    ObservableObj[i] = null;

                }
                ObservableObj.Clear();
            }
        }

        /// <summary>
        /// 遍历当前界面，如果有错误的TextBox，则使其获得焦点并返回false；若没有则返回true
        /// </summary>
        /// <returns>通过验证：true；不通过：false</returns>
        private bool TraversalCheckTextBox()
        {
            if (ObservableObj != null)
            {
                if (ObservableObj.Count > 0)
                {
                    foreach (var item in ObservableObj)
                    {
                        // Rows whose container has not been generated return null and are skipped,
                        // so only generated rows are checked.
                        ListViewItem container = listview.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                        if (container != null)
                        {
                           //遍历查找TextBox
                            List<DependencyObject> listDependObj =  myVisualTreeHelper.FindChildByType(container, "System.Windows.Controls.TextBox",0);
                            // Only the first TextBox found in a row is checked.
                            if ((listDependObj != null) && (listDependObj.Count > 0))
                            {
                                //判断当前输入是否有验证错误
                                if (Validation.GetHasError(listDependObj[0]))
                                {
                                    // The first row with an error, in collection order, is
                                    // scrolled into view and its text box focused, and the search
                                    // stops there.
                                    listview.ScrollIntoView(item);
                                    if (listDependObj[0] as System.Windows.IInputElement != null)
                                    {
                                        //使TextBox选中
                                        System.Windows.Input.Keyboard.Focus(listDependObj[0] as System.Windows.IInputElement);
                                    }
                                    
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            
            

            return true;
        }
        
        private void InitializedContextMenu()
        {
        }

        /// <summary>
        /// Only the first added and first removed item are used; deselecting everything leaves
        /// nNewIndex at -1, and nothing is raised.
        /// </summary>
        private void ListView_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            int nNewIndex = -1;
            int nOldIndex = -1;
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                GridStaffNode addItem = e.AddedItems[0] as GridStaffNode;
                if (addItem != null)
                    nNewIndex = addItem.Num - 1;
            }
            if (e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                GridStaffNode removeItem = e.RemovedItems[0] as GridStaffNode;
                if (removeItem != null)
                    nOldIndex = removeItem.Num - 1;
            }
            
            if (nNewIndex != -1 && nOldIndex != nNewIndex)
            {
                if (_selectedIndexChanged != null)
                {
                    _selectedIndexChanged(this, nOldIndex, nNewIndex);
                }
            }
        }
        /// <summary>
        /// Design mode skips setup; otherwise the collection, list source and data contexts are set
        /// up once.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (MyHelper.IsInDesignMode(this))
            {
                return;
            }

            if (_bFirst)
            {
                ObservableObj = new ObservableCollection<GridStaffNode>();
                listview.ItemsSource = null;
                listview.ItemsSource = ObservableObj;
                InitializedContextMenu();
                // A context menu is not part of the visual tree, so it gets its own DataContext to
                // reach this control's properties.
                listview.DataContext = this;
                if (listview.ContextMenu != null)
                {
                    listview.ContextMenu.DataContext = this;
                }
                _bFirst = false;
            }
        }

        /// <summary>
        /// 当TextBox获得焦点时触发
        /// </summary>
        private void OnTextBox_GotFocus(Object sender, RoutedEventArgs e)
        {
            // _curTextBox is set before the right-click check, so a right click still records the
            // box but leaves the row read-only and _curListViewItem unchanged.
            _curTextBox = sender as MyTextBox;
            if (_curTextBox == null || _curTextBox.IsRightBtnClick)
                return;
            _curListViewItem =  myVisualTreeHelper.FindAncestorByType(_curTextBox, "System.Windows.Controls.ListViewItem",1) as ListViewItem ;
            // Unlocks resistivity editing for this row; OnTextBox_LostFocus locks it again.
            if (_curListViewItem != null && _curListViewItem.Content != null)
            {
                (_curListViewItem.Content as GridStaffNode).IsResistivityReadOnly = false;
            }
        }

        private void OnTextBox_LostFocus(Object sender, RoutedEventArgs e)
        {
            // Works from _curListViewItem rather than sender, so the node written back is the one
            // recorded at the last non-right-click focus.
            if (_curListViewItem != null && _curListViewItem.Content != null)
            {
                GridStaffNode gridStaffNode = _curListViewItem.Content as GridStaffNode;
                gridStaffNode.IsResistivityReadOnly = true;
                // Depth goes back to thousandths, truncated, to find the sample, e.g. 12.5 becomes
                // 12500.
                App.AppFile.Datas.AdjustResistivityByDepth((int)(gridStaffNode.Depth * 1000f), gridStaffNode.Resistivity);
                
                if (_updateViewEvent != null)
                {
                    // The curve is redrawn, without auto-adjusting, and the parameter bar shows the
                    // current sample's new value.
                    _updateViewEvent(MainView.eViewType.VIEW_CURVE | MainView.eViewType.VIEW_PARABAR, false);
                }
            }
        }

        /// <summary>
        /// The selected index is used as the insert position; the view is redrawn with auto-adjust
        /// only when InsertEmptyNode returns that same index.
        /// </summary>
        private void OnInsertOneNode(object sender, RoutedEventArgs e)
        {
            int nActiveIdx = listview.SelectedIndex;
            //没有打开文件或者数据集合不存在
            if (App.AppFile == null || !App.AppFile.IsOpen || App.AppFile.Datas == null || !App.AppFile.Datas.IsValid)
                return;
            
            //插入一个节点，返回插入的地方，如果是-1，则未插入成功
            int nRes = App.AppFile.Datas.InsertEmptyNode(nActiveIdx, App.AppFile.ExpParameter.InitDepth, App.AppFile.ExpParameter.Distance);
            if (nActiveIdx == nRes)
                if (_updateViewEvent != null)
                {
                    _updateViewEvent(MainView.eViewType.VIEW_ALL, true);
                }

        }

        /// <summary>
        /// With no selected row nothing is raised; otherwise subscribers get the row's depth in
        /// thousandths.
        /// </summary>
        private void OnSureCZBegDepth(object sender, RoutedEventArgs e)
        {

            GridStaffNode np = listview.SelectedItem as GridStaffNode;
            if (np == null)
                return;


            if (_BegSedimentThicknessEvent != null)
            {
                _BegSedimentThicknessEvent(this, (int)(np.Depth * 1000f));
            }
        }

        /// <summary>
        /// A reference to the node is kept, so the resistivity pasted is the one it holds at paste
        /// time; the mode flags change only when a row was selected.
        /// </summary>
        private void OnCopyResistivity(object sender, RoutedEventArgs e)
        {
            _copyNode = listview.SelectedItem as GridStaffNode;
            if (_copyNode == null)
                return;
            IsPasteMenuEnable = true;
            IsSingleOrMultiMode = false;
        }

        /// <summary>
        /// Every selected row gets the copied resistivity, and each is written to the data by its
        /// depth; the view is redrawn once after all of them.
        /// </summary>
        private void OnPasteResistivity(object sender, RoutedEventArgs e)
        {
            if (_copyNode != null)
            {
                int nCount = listview.SelectedItems.Count;
                for (int i = 0; i < nCount; ++i)
                {
                    GridStaffNode np = listview.SelectedItems[i] as GridStaffNode;
                    np.Resistivity = _copyNode.Resistivity;
                    App.AppFile.Datas.AdjustResistivityByDepth((int)(np.Depth * 1000f), np.Resistivity);
                }
                if (_updateViewEvent != null)
                {
                    _updateViewEvent(MainView.eViewType.VIEW_CURVE | MainView.eViewType.VIEW_PARABAR, false);
                }
            }
            // The flags and the copied node are reset even when nothing had been copied, so each
            // copy allows one paste.
            IsSingleOrMultiMode = true;
            IsPasteMenuEnable = false;
            _copyNode = null;
        }
    }
}
