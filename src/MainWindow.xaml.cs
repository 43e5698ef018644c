/*
 * Main application window: it opens, saves, prints and exports measurement data files, and
 * rebuilds the title, status bar and main view whenever the open file changes. Opening a file,
 * whether from the dialog, the recent-file menu or a caller of OpenFile, follows one path.
 * App.AppFile loads the file, App.FileProject takes its parameters and attaches or creates the
 * project in the file's folder, CommonOptions is reset from the data's maximum resistivity, and
 * myMainView redraws. Saving and quick-saving re-run the project step when the file ends up under
 * a new path. Printing and Word export both call preparePrint first so the report header table
 * holds current values.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using Common;
using Aspose.Cells;
using Aspose.Words;
using Microsoft.Win32;
using System.Globalization;
using Xceed.Wpf.AvalonDock.Themes;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using System.Printing;

namespace DRANEVIO
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set when the first SampleOption-flagged property change schedules AdjustSize; while it
        /// is true, later such changes queue nothing more.
        /// </summary>
        private bool _sampleStatusDirty;

        #region Functions

        public MainWindow()
        {
            InitializeComponent();

            // The window starts sized to the primary screen.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            // Replaces the Width and Height metadata for MainWindow with SampleMetadata, whose
            // defaults are 1440 and 800 and which carries the SampleOption flag that
            // OnPropertyChanged tests.
            WidthProperty.OverrideMetadata(typeof(MainWindow), new SampleMetadata(1440.0d, SampleMetadataOptions.SampleOption));
            HeightProperty.OverrideMetadata(typeof(MainWindow), new SampleMetadata(800.0d, SampleMetadataOptions.SampleOption));
        }

        #endregion

        #region Event Handler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string registryKey = (Application.Current as App).AppRegistryKey;

            // The recent-file list is stored in the registry under a RecentFileList subkey of the
            // application's own key.
            RecentFileList.UseRegistryPersister(registryKey + "\\RecentFileList");
            RecentFileList.MenuClick += delegate(object s, Common.RecentFileList.MenuClickEventArgs e1)
            {
                // A recent-file menu item goes through FileOpenCore, which returns early when that
                // file is already the one open.
                FileOpenCore(e1.Filepath);
            };

            this.UpdateTitle();
            // MyHelper.GetScreenScaleRate is called here, after the window has loaded.
            MyHelper.GetScreenScaleRate();
            // As after the Language command: original records only in the Chinese interface.
            menuExportOriginRecords.Visibility = (App.DisplaySetting.Language == ELanguage.Chinese) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Close();
        }

        private void MainToolBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Skips the change when the old and new values are the same object.
            if (e.NewValue == e.OldValue)
                return;

            string strPropertyName = e.Property.Name;  //属性名称
            if (string.Compare(strPropertyName, "ActualHeight") == 0 || string.Compare(strPropertyName, "ActualWidth") == 0)
            {
                // Copies the rendered size back into Width and Height, so the requested size
                // follows the actual size after a resize or maximize.
                this.Width = this.ActualWidth;
                this.Height = this.ActualHeight;
            }
            else
            {
                // Only properties whose MainWindow metadata is SampleMetadata with SampleOption
                // set, which the constructor gives to Width and Height, schedule AdjustSize. It is
                // queued on the dispatcher rather than called inside the change notification.
                var sample = e.Property.GetMetadata(typeof(MainWindow)) as SampleMetadata;
                if (sample != null && sample.Options.HasFlag(SampleMetadataOptions.SampleOption) && !this._sampleStatusDirty)
                {
                    this._sampleStatusDirty = true;
                    this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(AdjustSize));
                }
            }
        }

        void AdjustSize()
        {
        }


        /// <summary>
        /// Returns false and changes nothing when App.AppFile cannot open the path. With
        /// bFromParaBar true, the project lookup and file-tree rebuild are skipped, and only the
        /// data, view, recent list and title are refreshed.
        /// </summary>
        public bool OpenFile(string filePath, bool bFromParaBar=false) //从参数栏打开文件
        {
            if(App.AppFile.OpenFile(filePath))
            { 
                // Project parameters must reach FileProject before HanleProjectFile runs, because
                // that method asks FileProject whether this is a new project.
                App.FileProject.UpdateData(App.AppFile.ProPara, true);

                if (!bFromParaBar)
                {
                    HanleProjectFile(filePath);
                    myMainView.UpdateFileTree();
                }

                // Resets the common display options from the largest resistivity in the loaded
                // data, before the full view redraw that follows.
                App.CommonOptions.setDefault(App.AppFile.Datas.GetMaxResistivity() ); 

                myMainView.OnUpdateView(MainView.eViewType.VIEW_ALL, true);
                RecentFileList.InsertFile(filePath);
                UpdateTitle(filePath);

                return true;
            } 
            return false;
        }

        private bool FileOpenCore(string filepath) //打开文件操作
        {
            // Reopening the path that is already open is treated as success and does no work.
            if (App.AppFile.IsOpen)
                if (filepath.CompareTo(App.AppFile.CurrentFilePath) == 0)
                    return true;
            
            if (!App.AppFile.OpenFile(filepath))
            {
                // A path that fails to open is dropped from the recent list, and the wait
                // indicator is stopped.
                RecentFileList.RemoveFile(filepath);
                CustomWait.Stop();
                return false;
            }

            App.FileProject.UpdateData(App.AppFile.ProPara, true);
            HanleProjectFile(filepath);
            myMainView.UpdateFileTree();

            App.CommonOptions.setDefault(App.AppFile.Datas.GetMaxResistivity());

            myMainView.OnUpdateView(MainView.eViewType.VIEW_ALL, true);

            // The empty argument still yields the opened path in the title, because UpdateTitle
            // prefers App.AppFile.CurrentFilePath.
            UpdateTitle("");
            CustomWait.Stop();

            return true;
        }

        /// <summary>
        /// A value of 0 hides the progress bar and a positive value shows it. A negative value
        /// leaves visibility unchanged but is still stored as the progress value.
        /// </summary>
        public void UpdateStatusInfo(string prompt, int value = 0)
        {
            StatusBarInfo sbInfo = statusbar1.DataContext as StatusBarInfo;
            sbInfo.PromptLabel = prompt;
            if (value == 0 && sbInfo.VisibleProgress == Visibility.Visible)
            {
                sbInfo.VisibleProgress = Visibility.Hidden;
            }
            else if (value > 0 && sbInfo.VisibleProgress == Visibility.Hidden)
            {
                sbInfo.VisibleProgress = Visibility.Visible;
            }
            sbInfo.ValueProgress = value;

            // Clearing and reassigning the DataContext makes every binding on the status bar
            // re-read the same StatusBarInfo object.
            statusbar1.DataContext = null;
            statusbar1.DataContext = sbInfo;
        }

        /// <summary>
        /// The open file's path overrides the argument. The argument is used only when no file is
        /// open. With "a.CZO" open, the title becomes app name + version string + "——a.CZO"; with
        /// nothing open and no argument, it is just name + version.
        /// </summary>
        public void UpdateTitle(string filePath ="")
        {
            string title = myAppVersionInfo.AppName + myAppVersionInfo.AppVersionString;

            if ( !string.IsNullOrEmpty( App.AppFile.CurrentFilePath ) )
            {
                filePath = App.AppFile.CurrentFilePath;
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                title = title + "——" + filePath; 
            }
            Title = title;
        }

        /// <summary>
        /// Works on the file's folder. A new project, or a folder whose generated project file path
        /// is not a valid project file, gets a fresh project created there; otherwise the existing
        /// project file is opened.
        /// </summary>
        private void HanleProjectFile(string filePath)
        {
            string pPath = ShareElement.toFileDir(filePath);

            if (App.FileProject.IsNewProject())
            {
                App.FileProject.CreateProject(pPath);
                return;
            }

            string strFilePath = CFileProject.generaterProjectFilePath(pPath);
            if (!App.FileProject.IsProjectFile(strFilePath))
            {
                App.FileProject.CreateProject(pPath);
                return;
            } 

            App.FileProject.OpenProjectFile(strFilePath);
        }

        void updatePrintHeaderTableContent()
        {

            // Print style 0 fills the seven left header items directly: scale, hole depth,
            // construction unit, depth span, detect person, CZPly, and date plus time. Any other
            // style lets PrintContent build its own items.
            if (App.CommonOptions.PringtStyle == 0)
            {
                float val = 0f;
                App.PrintContent.ArrHeaderTableLItems[0].strValue = string.Format("1:{0}", App.CommonOptions.CurrentVerticalScale);
                // Hole depth is scaled by 0.001 and shown with one decimal, so 12345 becomes
                // "12.3".
                val = App.AppFile.ExpParameter.Holedeep * 0.001f;
                App.PrintContent.ArrHeaderTableLItems[1].strValue = string.Format("{0:F1}", val);
                App.PrintContent.ArrHeaderTableLItems[2].strValue = App.AppFile.ProPara.ConstructUnit;
                // The span is taken as an absolute value, so the order of MaxDepth and MinDetph
                // doesn't affect the sign. For example, max 30000 and min 5000 give "25.0".
                val = Math.Abs(App.AppFile.Datas.MaxDepth - App.AppFile.Datas.MinDetph) * 0.001f;
                App.PrintContent.ArrHeaderTableLItems[3].strValue = string.Format("{0:F1}", val );
                App.PrintContent.ArrHeaderTableLItems[4].strValue = App.AppFile.ProPara.DetectPerson;
                App.PrintContent.ArrHeaderTableLItems[5].strValue = string.Format("{0}", App.AppFile.ExpParameter.CZPly);
                App.PrintContent.ArrHeaderTableLItems[6].strValue = App.AppFile.ProPara.DetectDate + " " + App.AppFile.ProPara.DetectTime;
            }
            else
            {
                App.PrintContent.UpdateHeaderItemContent();

            }
        }

        void preparePrint()
        {
            updatePrintHeaderTableContent();
        }


        /// <summary>
        /// Does nothing unless a file is open. When the result file path differs from the current
        /// one and already belongs to the project, it switches to the Save As dialog path instead
        /// of saving in place.
        /// </summary>
        public void DoQuickSaveFile()
        {
            if (App.AppFile == null || !App.AppFile.IsOpen)
                return;

            string curfile = App.AppFile.CurrentFilePath;
            string resultfile = App.AppFile.GetResultFilePath();
            if (curfile != resultfile && App.FileProject.InTheProject(resultfile))
            {
                DoSaveFile();
                return;
            }

            // updateParameter(true) validates the parameters entered in the view. Invalid input
            // stops the save and shows a localized message.
            if (!myMainView.updateParameter(true))
            {
                MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.InvaildValue"));
                return;
            }

            if (App.AppFile.SaveFile())
            {
                // If SaveFile kept the same path, only the project's record and the tree item's
                // analyzed mark are refreshed. If the path changed, the project is resolved again
                // for the new location, the tree is rebuilt and the title is updated.
                if (curfile == App.AppFile.CurrentFilePath)
                {
                    App.FileProject.UpdateFileInfo(App.AppFile.CurrentFilePath);
                    myMainView.RefreshFileTreeItem(App.AppFile.AnalyzedPara.IsAnalyzed);
                }
                else
                {
                    HanleProjectFile(App.AppFile.CurrentFilePath);
                    myMainView.UpdateFileTree();
                    UpdateTitle();
                }
                // A successful quick save turns on the report option.
                App.CommonOptions.IsEnableReport = true;
            }
        }
        /// <summary>
        /// Validates the parameters first, then asks for a target path that defaults to the current
        /// file and the CZO extension. A cancelled dialog or a failed SaveAs leaves the project,
        /// tree and title untouched.
        /// </summary>
        public void DoSaveFile()
        {
            if (!myMainView.updateParameter(true))
            {
                MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.InvaildValue"));
                return;
            }

            SaveFileDialog savefiledlg = new SaveFileDialog();
            savefiledlg.Title = CLanguageHelper.FromResourceDictionary("SaveFile.Title");
            savefiledlg.Filter = CLanguageHelper.FromResourceDictionary("SaveFile.Filter");
            savefiledlg.FileName = App.AppFile.CurrentFilePath;
            savefiledlg.DefaultExt = "CZO";
            savefiledlg.RestoreDirectory = true;

            if (savefiledlg.ShowDialog() == true)
            {
                string curfile = App.AppFile.CurrentFilePath;
                string savefile = savefiledlg.FileName;
                if (App.AppFile.SaveAs(savefile))
                {
                    // This is the same split as in quick save: an unchanged path refreshes the
                    // file's project record, and a new path goes through the project lookup and
                    // tree rebuild.
                    if (savefile == curfile)
                    {
                        App.FileProject.UpdateFileInfo(App.AppFile.CurrentFilePath);
                        myMainView.RefreshFileTreeItem(App.AppFile.AnalyzedPara.IsAnalyzed);
                    }
                    else
                    {
                        HanleProjectFile(savefile);
                        myMainView.UpdateFileTree();
                        UpdateTitle();
                    }
                }
            }
        }

 

        #region Command handlers 菜单命令响应函数
 
        /// <summary>
        /// Single-file open dialog that requires the chosen file to exist. The status bar shows
        /// "opening" before OpenFile runs and then shows a success or failure message depending on
        /// its result.
        /// </summary>
        private void OnOpenFile(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog openfiledlg = new OpenFileDialog();
            openfiledlg.Title = CLanguageHelper.FromResourceDictionary("OpenFile.Title");
            openfiledlg.Filter = CLanguageHelper.FromResourceDictionary("OpenFile.Filter");
            openfiledlg.Multiselect = false;
            openfiledlg.FileName = string.Empty;
            openfiledlg.FilterIndex = 1;
            openfiledlg.RestoreDirectory = true;
            openfiledlg.CheckFileExists = true;
            openfiledlg.CheckPathExists = false;
            openfiledlg.DefaultExt = "CZO";
            if (openfiledlg.ShowDialog() == true)
            {
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.OpeningProjectFile"), 0);
                string filepath = openfiledlg.FileName;
                string message = OpenFile(filepath) ? CLanguageHelper.FromResourceDictionary("Status.OpenFile.Successfully") : CLanguageHelper.FromResourceDictionary("Status.OpenFile.Failed");
                UpdateStatusInfo(message, 0);
            }
        }
        private void OnSaveFile(object sender, ExecutedRoutedEventArgs e)
        {
            DoSaveFile();
        }
        private void OnQuickSaveFile(object sender, ExecutedRoutedEventArgs e)
        {
            DoQuickSaveFile();
        }
        private void CanExecute_Openfile(object sender, CanExecuteRoutedEventArgs e)
        {
            // Open is disabled once the trial has timed out.
            if (App.IsTrialTimeOut)
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }
        private void CanExecute_Savefile(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save commands are enabled only while a file is open.
            if (App.AppFile != null && App.AppFile.IsOpen)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }
        private void CanExecute_RecentList(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OnExit(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        private void CanExecute_Exit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void OnPrintSettings(object sender, ExecutedRoutedEventArgs e)
        {
            var dlg = new PrintPageSettingWindow()
            {
                Owner = Application.Current.MainWindow
                , ShowInTaskbar = false
            };
            dlg.ShowDialog();

        }

        private void OnPrintPre(object sender, ExecutedRoutedEventArgs e)
        {
            // Header values are filled before the preview window loads and renders the report
            // document.
            preparePrint();

            var dlg = new PrintPreviewWindow("\\Control\\Print\\ReportDocument.xaml"
                                    , null
                                    , new ReportDocument1Renderer()
                                    )
            {
                Owner = Application.Current.MainWindow
                , ShowInTaskbar = false
            };

            dlg.ShowDialog();

        }

        /// <summary>
        /// Matches DoPrint's signature so that BeginInvoke can pass the dialog and paginator as
        /// arguments.
        /// </summary>
        private delegate void DoPrintMethod(PrintDialog pdlg , DocumentPaginator paginator);

        private void OnPrint(object sender, ExecutedRoutedEventArgs e)
        {
            // Create the print dialog
            PrintDialog pdlg = new PrintDialog();
            {
                // Sets the defaults shown in the dialog: portrait orientation, all pages, and user
                // page ranges allowed.
                pdlg.PrintTicket.PageOrientation = PageOrientation.Portrait;
                pdlg.PageRangeSelection = PageRangeSelection.AllPages;
                pdlg.UserPageRangeEnabled = true;
            }

            if ( pdlg.ShowDialog() == true)
            {
                // Header values are prepared only after the user confirms the dialog, then the
                // same report XAML used by the preview is loaded and rendered.
                preparePrint();

                FlowDocument doc =  PrintPreviewWindow.LoadDocumentAndRender("\\Control\\Print\\ReportDocument.xaml"
                                        , null, new ReportDocument1Renderer());


                // Printing is queued at ApplicationIdle priority, so it runs after pending
                // dispatcher work at higher priorities. The document's own paginator is wrapped in
                // a PaginatorHeaderFooter.
                this.Dispatcher.BeginInvoke(
                    new DoPrintMethod(DoPrint),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                    pdlg,
                    new PaginatorHeaderFooter(((IDocumentPaginatorSource)doc).DocumentPaginator));
            }

        }

        void DoPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The print job is named "Order Document".
            pdlg.PrintDocument(paginator, "Order Document");
        }

        private void CanExecute_Export(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export is enabled only while a file is open.
            if (App.AppFile != null && App.AppFile.IsOpen)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private void CanExecute_UpLoad(object sender, CanExecuteRoutedEventArgs e)
        {
            // Upload is enabled only while a file is open.
            if (App.AppFile != null && App.AppFile.IsOpen)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }
         private void OnDisplaySetting(object sender, ExecutedRoutedEventArgs e)
        {
            DisplaySettingWindow dlgDisplay = new DisplaySettingWindow(this);
            // The curve view is redrawn only when the dialog returns true.
            if(dlgDisplay.ShowDialog()==true)
                myMainView.OnUpdateView(MainView.eViewType.VIEW_CURVE);
         }

        private void CanExecute_DisplaySetting(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OnLanguageSettings(object sender, ExecutedRoutedEventArgs e)
        {
            // Chinese selects zh-CN and any other value selects en-US. The culture is set first
            // because SwitchLanguage receives its name.
            Thread.CurrentThread.CurrentUICulture = (App.DisplaySetting.Language == ELanguage.Chinese) ? CultureInfo.GetCultureInfo("zh-CN") : CultureInfo.GetCultureInfo("en-US");

            (Application.Current as App).SwitchLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            // Repeats the rule from Window_Loaded: the original-records export menu item is
            // visible only in Chinese.
            menuExportOriginRecords.Visibility = (App.DisplaySetting.Language == ELanguage.Chinese) ? Visibility.Visible : Visibility.Collapsed;

            // After the resources switch, the main view's texts and the window title are rebuilt
            // in the new language.
            myMainView.UpdateLanguage();
            UpdateTitle();
        }
        /// <summary>
        /// Word report export. The default name is the current file name plus a fixed suffix, and
        /// the start folder comes from myDirectory. preparePrint runs before the export, so the
        /// report uses the same header values as printing.
        /// </summary>
        private void OnExportWord(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.Title = CLanguageHelper.FromResourceDictionary("ExportReport.Title");
            saveFileDlg.Filter = CLanguageHelper.FromResourceDictionary("ExportReport.Filter");
            saveFileDlg.DefaultExt = "doc";
            saveFileDlg.RestoreDirectory = true;
            saveFileDlg.FileName = App.AppFile.CurrentFileName + "检测报告";
            saveFileDlg.InitialDirectory = myDirectory.getCurrentDirectory();
            if (saveFileDlg.ShowDialog() == true)
            {
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportingReport"), 0);

                preparePrint();
                CustomWait.Start();

                string targetPath = saveFileDlg.FileName;
                CSingleReportWord reportWord = new CSingleReportWord();
                reportWord.ExportToWord(targetPath);

                // The chosen path is handed to myDirectory.parseCurrentDirectory, the same helper
                // whose getCurrentDirectory supplies the dialogs' starting folder.
                myDirectory.parseCurrentDirectory(targetPath);
                                 
                // The wait indicator is stopped and the status bar reports completion after
                // ExportToWord returns.
                CustomWait.Stop();
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportedReport.Finished"), 0);
            }
        }
        /// <summary>
        /// Excel data-sheet export. It follows the Word export steps but does not call
        /// preparePrint, and it uses its own title, filter and status keys.
        /// </summary>
        private void OnExportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.Title = CLanguageHelper.FromResourceDictionary("ExportWorkSheet.Title");
            saveFileDlg.Filter = CLanguageHelper.FromResourceDictionary("ExportWorkSheet.Filter");
            saveFileDlg.DefaultExt = "xls";
            saveFileDlg.RestoreDirectory = true;
            saveFileDlg.FileName = App.AppFile.CurrentFileName + "数据表";
            saveFileDlg.InitialDirectory = myDirectory.getCurrentDirectory();
            if (saveFileDlg.ShowDialog() == true)
            {
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportingSheet"), 0);
                CustomWait.Start();

                string targetPath = saveFileDlg.FileName;
                CMyExcel saveExcel = new CMyExcel();
                saveExcel.ExportDataSheet(targetPath);
                myDirectory.parseCurrentDirectory(targetPath);

                CustomWait.Stop();
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportedSheet.Finished"), 0);
            }
        }

        /// <summary>
        /// Exports the original records to Word with COriginalRecordWord. It reuses the report
        /// dialog title and filter keys and uses a different default-name suffix.
        /// </summary>
        private void OnExportOriginalRecord(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.Title = CLanguageHelper.FromResourceDictionary("ExportReport.Title");
            saveFileDlg.Filter = CLanguageHelper.FromResourceDictionary("ExportReport.Filter");
            saveFileDlg.DefaultExt = "doc";
            saveFileDlg.RestoreDirectory = true;
            saveFileDlg.FileName = App.AppFile.CurrentFileName + "原始记录";
            saveFileDlg.InitialDirectory = myDirectory.getCurrentDirectory();
            if (saveFileDlg.ShowDialog() == true)
            {
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportingReport"), 0);
                CustomWait.Start();

                string targetPath = saveFileDlg.FileName;
                COriginalRecordWord reportWord = new COriginalRecordWord();
                reportWord.ExportToWord(targetPath);

                myDirectory.parseCurrentDirectory(targetPath);

                CustomWait.Stop();
                UpdateStatusInfo(CLanguageHelper.FromResourceDictionary("Status.ExportedReport.Finished"), 0);
            }
        }

        private void OnUpLoad(object sender, ExecutedRoutedEventArgs e)
        {
              // The upload window is shown modally with no owner set.
              var dlgReport = new UploadWindow();
            dlgReport.ShowDialog();            
        }
 
        private void OnResetWindowLayout(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks the main view to restore its docking layout by a fixed layout name.
            myMainView.ResetWindowLayout("默认布局");
        }

        private void CanExecute_ResetWindowLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OnAbout(object sender, ExecutedRoutedEventArgs e)
        {
            // The application name is passed both as the dialog caption argument and as the
            // product name argument.
            AboutWindow.Show(this, myAppVersionInfo.AppName, myAppVersionInfo.AppName, myAppVersionInfo.AppVersionString, null );
        }

        private void CanExecute_About(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        #endregion
    }
}
