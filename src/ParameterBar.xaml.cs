/*
 * Binds the side bar's combo boxes to the shared option lists and mirrors each user selection back
 * into App.CommonOptions, raising events for range and zoom so the host can redraw. updateBar
 * pulls saved indices and the open file's sediment values into the bound ParameterBarNode, and
 * updateCurrentValue shows the selected sample. The file tree is rebuilt from the project's file
 * list, each child keeping the full file path in Name, which drives both the analysed-mark refresh
 * and opening a file on double-click. A flag shared by updateBar and the selection handlers keeps
 * programmatic selection from being written back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRANEVIO
{
    public delegate void ParameterBarSelectionChangedHandler(object sender);

    /// <summary>
    /// 左侧参数栏：工程文件树、显示选项、当前数据值和沉渣结果、报表表头设置
    /// </summary>
    public partial class ParameterBar : UserControlBase
    {
        private const string AnalysizedMark = "√";   // 已解释文件的标记
        private ParameterBarNode _paraNode = new ParameterBarNode();
        /// <summary>
        /// Kept so RefreshFileTreeItem can find nodes after the tree is built; replaced, not
        /// cleared, on each rebuild.
        /// </summary>
        private List<FileTreeNode> _treeRoots = new List<FileTreeNode>();
        private bool _bUpdating = false;   // 由程序设置下拉框时不发出选择改变事件

        public event ParameterBarSelectionChangedHandler MeasuringRangeSelectionChanged;
        public event ParameterBarSelectionChangedHandler GraphZoomSelectionChanged;

        public ParameterBar()
        {
            InitializeComponent();
            paraGrid.DataContext = _paraNode;
            // Item lists are bound only when options exist; updateBar reads App.CommonOptions
            // directly, so it must not run before they are set.
            if (App.CommonOptions != null)
            {
                cmbResistivityRange.ItemsSource = App.CommonOptions.ResistivityRange;
                cmbGraphZoom.ItemsSource = App.CommonOptions.GraphZooms;
                cmbVerticalScale.ItemsSource = App.CommonOptions.VerticalScale;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (MyHelper.IsInDesignMode(this))
                return;
            UpdateLanguage();
            updateBar();
        }

        /// <summary>
        /// false：从 App 的选项和打开的文件刷新参数栏；true：检查参数栏的输入是否有效
        /// </summary>
        public bool updateBar(bool bSaveOrValidate = false)
        {
            // Validation only checks the bar's inputs and changes nothing; the refresh path below
            // always returns true.
            if (bSaveOrValidate)
            {
                return myVisualTreeHelper.IsValid(this);
            }

            // Setting SelectedIndex raises SelectionChanged synchronously; the flag makes the
            // handlers return early, so restoring saved indices neither writes them back nor fires
            // MeasuringRangeSelectionChanged or GraphZoomSelectionChanged.
            _bUpdating = true;
            cmbResistivityRange.SelectedIndex = App.CommonOptions.ResistivitySelectedIndex;
            cmbGraphZoom.SelectedIndex = App.CommonOptions.GraphZoomSelectedIndex;
            cmbVerticalScale.SelectedIndex = App.CommonOptions.VerticalScaleIndex;
            _bUpdating = false;

            // With no open file the sediment values keep whatever was last shown.
            if (App.AppFile != null && App.AppFile.IsOpen)
            {
                _paraNode.CZResult = App.AppFile.ExpParameter.CZResult;
                _paraNode.CZPly = App.AppFile.ExpParameter.CZPly;
            }
            updateCurrentValue();
            return true;
        }

        /// <summary>
        /// 显示当前选中数据的深度(m)和电阻率
        /// </summary>
        public void updateCurrentValue()
        {
            SampleData item = (App.AppFile == null) ? null : App.AppFile.SelectedItem;
            // Depth is scaled by 0.001 for display in metres, e.g. a stored 12500 shows as 12.5;
            // with no selection both values read 0.
            _paraNode.CurrentDepth = (item == null) ? 0 : item.Depth * 0.001f;
            _paraNode.CurrentResistivity = (item == null) ? 0 : item.Resistivity;
        }

        /// <summary>
        /// 按工程的文件列表重建文件树：工程目录为根，其下每个文件一个节点
        /// </summary>
        public void UpdateFileTree()
        {
            _treeRoots = new List<FileTreeNode>();
            if (App.FileProject != null && !App.FileProject.IsNewProject())
            {
                // The root's Name is the project directory, so File.Exists fails for it and
                // double-clicking the root opens nothing.
                FileTreeNode root = new FileTreeNode() { Name = App.FileProject.ProDir, DispayName = App.FileProject.ProFileName };
                DRGFileList fileList = App.FileProject.FileLst;
                for (int i = 0; i < fileList.Size(); i++)
                {
                    // Each child keeps the full path in Name for lookups and opening, and the file
                    // name for display; files not yet analysed get an empty mark.
                    root.Children.Add(new FileTreeNode()
                    {
                        Name = fileList[i].FilePath,
                        DispayName = fileList[i].FileName,
                        AnalysizeFlag = fileList[i].IsAnalysized ? AnalysizedMark : ""
                    });
                }
                _treeRoots.Add(root);
            }
            fileTree.ItemsSource = _treeRoots;
        }

        /// <summary>
        /// 刷新当前打开文件在文件树中的已解释标记
        /// </summary>
        public void RefreshFileTreeItem(bool isAnalysized)
        {
            // Only children are compared, by exact string equality with the current file's path;
            // every match is updated, so duplicate entries all change.
            foreach (FileTreeNode root in _treeRoots)
            {
                foreach (FileTreeNode node in root.Children)
                {
                    if (node.Name == App.AppFile.CurrentFilePath)
                    {
                        node.AnalysizeFlag = isAnalysized ? AnalysizedMark : "";
                    }
                }
            }
        }

        public void UpdateLanguage()
        {
            labelResistivityRange.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.ResistivityRange");
            labelGraphZoom.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.GraphZoom");
            labelVerticalScale.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.VerticalScale");
            labelCurrentDepth.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.CurrentDepth");
            labelCurrentResistivity.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.CurrentResistivity");
            labelCZPly.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.CZPly");
            labelCZResult.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.CZResult");
            labelTableHeader.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.TableHeader");
            btnTableHeader.Content = CLanguageHelper.FromResourceDictionary("ParameterBar.CustomTableHeaderOption.Customized");
        }

        private void OnResistivityRangeChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative index (no selection, e.g. while the item list is replaced) is ignored so
            // -1 is never stored.
            if (_bUpdating || cmbResistivityRange.SelectedIndex < 0)
                return;
            App.CommonOptions.ResistivitySelectedIndex = cmbResistivityRange.SelectedIndex;
            // The option is stored before the event fires, so subscribers can read the new index
            // from App.CommonOptions.
            if (MeasuringRangeSelectionChanged != null)
                MeasuringRangeSelectionChanged(this);
        }

        private void OnGraphZoomChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_bUpdating || cmbGraphZoom.SelectedIndex < 0)
                return;
            App.CommonOptions.GraphZoomSelectedIndex = cmbGraphZoom.SelectedIndex;
            if (GraphZoomSelectionChanged != null)
                GraphZoomSelectionChanged(this);
        }

        private void OnVerticalScaleChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_bUpdating || cmbVerticalScale.SelectedIndex < 0)
                return;
            App.CommonOptions.VerticalScaleIndex = cmbVerticalScale.SelectedIndex;
        }

        /// <summary>
        /// 双击文件节点打开该文件（工程根节点是目录，不打开）；试用期满时与菜单一样不能打开
        /// </summary>
        private void OnFileTreeDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nodes come from the tree's data binding, so the item's DataContext is a
            // FileTreeNode; the path check also filters out the root and files no longer on disk.
            FileTreeNode node = (sender as TreeViewItem).DataContext as FileTreeNode;
            if (node == null || App.IsTrialTimeOut || !System.IO.File.Exists(node.Name))
                return;
            // Marked handled only when a file is actually opened, so other double-clicks keep
            // their default handling.
            e.Handled = true;
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            bool bOpened = mainWindow.OpenFile(node.Name, true);
            mainWindow.UpdateStatusInfo(CLanguageHelper.FromResourceDictionary(bOpened ? "Status.OpenFile.Successfully" : "Status.OpenFile.Failed"), 0);
        }

        /// <summary>
        /// 打开报表表头设置，所选表头样式由对话框写入 CommonOptions.PringtStyle
        /// </summary>
        private void OnCustomTableHeader(object sender, RoutedEventArgs e)
        {
            CustomHeaderSetting dlg = new CustomHeaderSetting();
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
        }
    }
}
