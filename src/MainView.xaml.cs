/*
 * Hosts the docked parameter bar, top info bar, curve view and grid view, and wires them together
 * the first time the control loads. On that first load it saves the starting dock layout to a file
 * and subscribes to the child controls' events. A selection made in either the grid or the curve
 * is written to App.AppFile.SelectedIndex and mirrored into the other view. OnUpdateView refreshes
 * views according to flag bits, and refreshCurveStaff sizes the curve canvas from the zoom level
 * and sets the depth range from the data. Sediment-thickness edits update AnalyzedPara and
 * recompute ExpParameter.CZPly.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace DRANEVIO
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// This relative default is replaced on first load by a path under App.WorkingDir, or
        /// emptied if the folder cannot be created.
        /// </summary>
        private string _layoutFileName = string.Format("Layout\\defaultLayout.xml");

        /// <summary>
        /// Loaded can fire again when the control is re-attached, so this flag keeps the event
        /// subscriptions below from being added twice.
        /// </summary>
        private bool bFirst = true;

        /// <summary>
        /// The depth range shown by the curve, set by refreshCurveStaff and reused by OnUpdateView
        /// when it only redraws.
        /// </summary>
        private float _fStartDepth = 0.0F;
        private float _fEndDepth = 0.0F;

        public MainView()
        {
            InitializeComponent();

            
        }

        /// <summary>
        /// 加载界面后要执行的流程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirst)
            {
                UpdateLanguage();

                // layout保存路径判断及创建
                string sFolderPath = App.WorkingDir + "\\Layout";
                _layoutFileName = sFolderPath + "\\defaultLayout.xml";

                // CreateDirectory returns a DirectoryInfo, whose Exists confirms that the folder
                // really exists before the layout is written there.
                if (!System.IO.Directory.Exists(sFolderPath) && !System.IO.Directory.CreateDirectory(sFolderPath).Exists)
                {
                    _layoutFileName = "";
                }
                
                //初始化一次Avalondock布局
                if (!string.IsNullOrEmpty(_layoutFileName))
                {
                    // Saving the layout as built from XAML lets ResetWindowLayout("默认布局") return
                    // to this starting arrangement later.
                    SaveAvalonDockLayout(_layoutFileName);
                }

                gridStaff.GridSelectedIndexChanged += this.SelectedIndexChanged;
                gridStaff.UpdateView += OnUpdateView;
                gridStaff.BegSedimentThicknessChanged += OnBegSedimentThicknessChanged;
                
                if (curveStaff.curveChild != null)
                {
                    curveStaff.curveChild.SelectedIndexChanged += this.SelectedIndexChanged;
                    curveStaff.curveChild.SedimentThicknessChanged += OnSedimentThicknessChanged;
                }
                
                if (curveStaff.curveScrollViewer != null)
                {
                    curveStaff.curveScrollViewer.ScrollChanged += OnCurveScrollViewerScrollChanged;
                }
                
                paraBar.MeasuringRangeSelectionChanged += MeasuringRangeSelectionChanged;
                paraBar.GraphZoomSelectionChanged += GraphZoomSelectionChanged;

                topInfoBar.HoleDepthChanged += HoleDepthChanged;

                bFirst = false;
            }
        }

        /// <summary>
        /// 重置各界面语言文字
        /// </summary> 
        public void UpdateLanguage()
        {
            left1.Title = CLanguageHelper.FromResourceDictionary("ParameterBar.Title");
            Top1.Title = CLanguageHelper.FromResourceDictionary("TopParameterBar.Title");
            Doc1.Title = CLanguageHelper.FromResourceDictionary("DepthResistivityGraph.Title");
            Doc2.Title = CLanguageHelper.FromResourceDictionary("DepthResistivityTable.Title");

            paraBar.UpdateLanguage();
            // 曲线光标文字在绘制时读取语言资源
            curveStaff.curveChild.InvalidateVisual();
        }


        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="layoutName"></param>
        private void SaveAvalonDockLayout(string layoutName)
        {
            XmlLayoutSerializer xmlLayout = new XmlLayoutSerializer(DManager);
            // StreamWriter overwrites any existing file at this path.
            using (StreamWriter writer = new StreamWriter(layoutName))
            {
                xmlLayout.Serialize(writer);
                writer.Close();
            }
        }

        /// <summary>
        /// 恢复布局
        /// </summary>
        /// <param name="layoutName"></param>
        private void RestoreAvalonDockLayout(string layoutName)
        {
            XmlLayoutSerializer xmlLayout = new XmlLayoutSerializer(DManager);
            using (StreamReader reader = new StreamReader(layoutName))
            {
                xmlLayout.Deserialize(reader);
                reader.Close();
            }
        }

        private void refreshCurveStaff()
        {
            // Resizing is skipped entirely until a file is open and its data is valid.
            if (App.AppFile == null || !App.AppFile.IsOpen || App.AppFile.Datas == null || !App.AppFile.Datas.IsValid)
            {
                return;
            }

            #region 仅调整深度刻度
            // The old height is kept so that updateStaff can be told whether the height actually
            // changed.
            double hOld = curveStaff.curveGrid.ActualHeight;
            double wOld = curveStaff.curveChild.ActualWidth;
            double hNew = curveStaff.ActualHeight - 30 - CurveChildStaff.BlankHeight;

            // The zoom factor is the selected index plus one; an index of -1 (no selection) gives
            // 0, which is raised to 1.
            int nMaxZoom = App.CommonOptions.GraphZoomSelectedIndex + 1;
            if (nMaxZoom == 0)
            {
                nMaxZoom = 1;
            }

            // At zoom 1 the grid is sized to fit the viewer, so no room is reserved for scroll
            // bars; at higher zooms it is.
            double vScrollBarWidth = nMaxZoom > 1 ? System.Windows.SystemParameters.VerticalScrollBarWidth : 0;
            double hScrollBarHeight = nMaxZoom > 1 ? System.Windows.SystemParameters.HorizontalScrollBarHeight : 0;
            double wNew = curveStaff.ActualWidth - 50 - vScrollBarWidth - CurveChildStaff.BlankWidth;
            hNew -= hScrollBarHeight;

            // The usable size is multiplied by the zoom and the fixed blank is added back once,
            // e.g. hNew 400 at zoom 3 gives 1200 plus BlankHeight.
            double heightNew = nMaxZoom * hNew + CurveChildStaff.BlankHeight;
            double widthNew = wNew * nMaxZoom + CurveChildStaff.BlankWidth;

            _fStartDepth = 0.0F;
            // MaxDepth is scaled by 0.001, so a MaxDepth of 25000 gives an end depth of 25.0.
            _fEndDepth = App.AppFile.Datas.MaxDepth * 0.001f;

            curveStaff.curveGrid.Height = heightNew;
            curveStaff.curveGrid.Width = widthNew;
            // The third argument is true only when the new height differs from the old one.
            curveStaff.updateStaff(_fStartDepth, _fEndDepth, heightNew != hOld);
            curveStaff.ChangeTopAlexRightBlank(30 + vScrollBarWidth);
            curveStaff.ChangeLeftAlexBottomBlank(hScrollBarHeight + CurveChildStaff.BlankHeight);
            #endregion
        }

        /// <summary>
        /// 恢复avalondock布局
        /// </summary>
        /// <param name="layoutName"></param>
        public void ResetWindowLayout(string layoutName)
        {
            // The literal "默认布局" selects the default layout file saved on first load; any other
            // value is treated as a file path. If the file does not exist, nothing is restored.
            if (layoutName == "默认布局")
            {
                //layout默认名称检查
                if (File.Exists(_layoutFileName))
                {
                    RestoreAvalonDockLayout(_layoutFileName);
                    return;
                }
            }
            else if (File.Exists(layoutName))
            {
                RestoreAvalonDockLayout(layoutName);
            }
        }

        /// <summary>
        /// Flag values that can be combined with |; VIEW_ALL is 31, which sets every bit used by
        /// the four flags above.
        /// </summary>
        public enum eViewType
        {
            VIEW_CURVE = (1 << 0),
            VIEW_GRID = (1 << 1),
            VIEW_TOPBAR = (1 << 2),
            VIEW_PARABAR = (1 << 3),
            VIEW_ALL = 31,
        }

        /// <summary>
        /// Each bit is tested on its own, so several views can be refreshed in one call. bOpenFile
        /// only affects the curve: with it, the size and depth range are fully recomputed; without
        /// it, the curve is redrawn with the stored range.
        /// </summary>
        public void OnUpdateView(eViewType viewType, bool bOpenFile = false)
        {
            if ((viewType & eViewType.VIEW_CURVE) == eViewType.VIEW_CURVE)
            {
                if (bOpenFile)
                {
                    refreshCurveStaff();
                }
                else
                {
                    curveStaff.updateStaff(_fStartDepth, _fEndDepth);
                }
            }
            if ((viewType & eViewType.VIEW_GRID) == eViewType.VIEW_GRID)
            {
                gridStaff.updateGrid();
            }
            if ((viewType & eViewType.VIEW_TOPBAR) == eViewType.VIEW_TOPBAR)
            {
                topInfoBar.updateBar();
            }
            if ((viewType & eViewType.VIEW_PARABAR) == eViewType.VIEW_PARABAR)
            {
                paraBar.updateBar();
            }
        }

        /// <summary>
        /// Stops at the first step that fails and returns false, so later bars are not updated. The
        /// grid's text boxes lose focus first, and only when saving or validating.
        /// </summary>
        public bool updateParameter(bool bSaveOrValidate)
        {
            // 由于textbox的LostFocus事件执行和各种按钮事件执行的先后顺序不确定，可能导致某些地方数值没更新，所以开始执行操作前，先手动失去textbox焦点，以便更新全部参数值
            if (bSaveOrValidate && !gridStaff.ManualLostTextBoxFocus())
            {
                return false;
            }

            if (!topInfoBar.updateBar(bSaveOrValidate))
            {
                return false;
            }

            if (!paraBar.updateBar(bSaveOrValidate))
            {
                return false;
            }

            return true;
        }

        public void RefreshFileTreeItem(bool isAnalysized)
        {
            paraBar.RefreshFileTreeItem(isAnalysized);
        }

        public void UpdateFileTree()
        {
            paraBar.UpdateFileTree();
        }

        /// <summary>
        /// Nothing happens when no file is loaded. The sender's full type name decides which view
        /// to sync: a grid selection resets the curve's selection, and a curve selection moves the
        /// grid. Any other sender only updates AppFile and the parameter bar.
        /// </summary>
        public void SelectedIndexChanged(object sender, int oldValue, int newValue)
        {
            if (App.AppFile != null)
            {
                App.AppFile.SelectedIndex = newValue;

                if (sender.GetType().ToString() == "DRANEVIO.GridStaff")
                {
                    curveStaff.curveChild.resetSelectedIndex();
                }
                else if (sender.GetType().ToString() == "DRANEVIO.CurveChildStaff")
                {
                    gridStaff.SetSelectedIndex(App.AppFile.SelectedIndex);
                }
                paraBar.updateCurrentValue();
            }
        }

        public void MeasuringRangeSelectionChanged(object sender)
        {
            OnUpdateView(eViewType.VIEW_CURVE);
        }

        public void GraphZoomSelectionChanged(object sender)
        {
            refreshCurveStaff();
        }

        public void HoleDepthChanged(object sender, int oldValue, int newValue)
        {
            // The refresh is queued on the dispatcher, so it runs after the current handler
            // returns. Passing true makes the curve fully recompute its size and depth range from
            // the new data.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnUpdateView(eViewType.VIEW_CURVE | eViewType.VIEW_GRID, true);
            }));
        }

        private void OnLeft1Closed(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void OnDocPaneChildChanged(object sender, EventArgs e)
        {

        }

        private void OnTopClosed(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void OnTopDocPaneChildChanged(object sender, EventArgs e)
        {

        }

        private void OnSedimentThicknessChanged(object sender, int begDepth, int endDepth)
        {
            // Both depths are accepted here without a range check, and the curve is not redrawn
            // afterwards.
            App.AppFile.AnalyzedPara.CZBegDepth = begDepth;
            App.AppFile.AnalyzedPara.CZEndDepth = endDepth;

            HandleSedimentThicknessChanged();
        }

        private void OnBegSedimentThicknessChanged(object sender, int begDepth)
        {
            // A begin depth past the current end depth shows a prompt and leaves the stored values
            // unchanged.
            if (begDepth > App.AppFile.AnalyzedPara.CZEndDepth)
            {
                MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.SedimentThicknessInvalid1"));
                return;
            }
            App.AppFile.AnalyzedPara.CZBegDepth = begDepth;

            HandleSedimentThicknessChanged();

            OnUpdateView(eViewType.VIEW_CURVE);
        }

        private void HandleSedimentThicknessChanged()
        {
            // CZPly is a tenth of the absolute span, truncated, so the order of begin and end does
            // not matter. For example, begin 120 and end 455 give 335 × 0.1 = 33.5, which becomes
            // 33.
            App.AppFile.ExpParameter.CZPly = (int)(Math.Abs(App.AppFile.AnalyzedPara.CZEndDepth - App.AppFile.AnalyzedPara.CZBegDepth) * 0.1f);
            // Passing false refreshes the bar without validating its inputs.
            paraBar.updateBar(false);
        }

        private void OnCurveScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            curveStaff.HandleScrollInfoChanged();
        }

        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Either Ctrl key sets the curve's Ctrl state; KeyUp clears it again.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                curveStaff.curveChild.setCtrlKeyStatus(true);
            }
        }

        private void UserControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Console.WriteLine("MainView KeyUp!!!");
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                curveStaff.curveChild.setCtrlKeyStatus(false);
            }
        }

        private void OnCurveStaffSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Marking the event handled stops it bubbling further. The curve is recomputed only
            // when one of its dimensions really changed.
            e.Handled = true;
            if (e.HeightChanged || e.WidthChanged)
            {
                refreshCurveStaff();
            }
        }
    }
}
