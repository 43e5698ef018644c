/*
 * Starts and ends the WPF application and holds its shared state in static properties. On startup
 * it sets the registry key path from the current culture and runs the trial check when
 * CreateBaseSettingKey reports true. It then merges the theme dictionaries, loads the language
 * dictionary, and builds the global objects that other classes, such as the Word and Excel
 * exporters, read through App. SwitchLanguage keeps one language dictionary at a fixed slot among
 * the merged dictionaries. On exit the project is saved and several globals are cleared.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Aspose.Words;


namespace DRANEVIO
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Index at which SwitchLanguage keeps the language dictionary among the merged
        /// dictionaries. It starts at nine, and InitializeTheme adds three for the dictionaries it
        /// merges, so after a theme load the language dictionary sits at index 12.
        /// </summary>
        private static int _nDictionaryCount = 9;
        /// <summary>
        /// Shared by the whole application: created in InitializeGlobal during startup and cleared
        /// in Close on exit.
        /// </summary>
        public static CAppFile AppFile
        {
            set;
            get;
        }

        public static CFileProject FileProject
        {
            set;
            get;
        }

        public static DislaySetting DisplaySetting
        {
            set;
            get;
        }

        public static PrintPageInfo PrintPageInfo
        {
            set;
            get;
        }

        public static bool IsTrialTimeOut
        {
            set;
            get;
        }

        public static CommonOptions CommonOptions
        {
            set;
            get;
        }

        public static PrintContent PrintContent
        {
            set;
            get;
        }

        /// <summary>
        /// 工作路径
        /// </summary>
        public static string WorkingDir
        {
            set;
            get;
        }

        /// <summary>
        /// 当前Assembly名称
        /// </summary>
        public static string CurrentAssemblyName
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            }
        }

        public static CSystemSetData SystemSetData
        {
            get;
            set;
        }

        /// <summary>
        /// Replaced at startup by SetRegistryKey, which builds the path from the culture-selected
        /// segment and the assembly name.
        /// </summary>
        private string _strAppRegistryKey = @"Software\示例软件\DRANEVIO";

        public string AppRegistryKey
        {
            get { return _strAppRegistryKey; }
        }

        private ELanguage _language;

        public ELanguage Language
        {
            get { return _language; }
        }

        public App()
        {
            // Routes exceptions left unhandled on the UI thread to one handler instead of letting
            // them end the process.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show("Error encountered! Please contact support." + Environment.NewLine + e.Exception.Message);
            // Marking the exception handled keeps the application running after the message is
            // shown.
            e.Handled = true;
        }

        private void InitializeTheme()
        {
            if (ConfigManage.IsLoadTheme)
            {
                string strTheme = ConfigManage.CurrentTheme;
                // Each of the three dictionaries comes from the folder of the current theme, e.g.
                // ../Theme/Black/GrayTheme.xaml for the theme name ConfigManage returns.
                App.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(string.Format("../Theme/{0}/GrayTheme.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);
                App.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(string.Format("../Theme/{0}/WindowBaseStyle.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);
                App.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(string.Format("../Theme/{0}/UserControlBaseStyle.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);
                // Clearing the flag stops a second call from merging the same dictionaries again,
                // and raising the count by three moves the language slot past them.
                ConfigManage.IsLoadTheme = false;
                _nDictionaryCount += 3;
            }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // Under the zh-CN culture the registry segment is the Chinese name, and every other
            // culture uses the other name, so settings are kept under different keys per culture.
            string strRegistryKey = (System.Globalization.CultureInfo.CurrentCulture.Name == "zh-CN") ? "示例软件" : "Talbevex";
            SetRegistryKey(strRegistryKey);
            //判断是否试用版
            if (CreateBaseSettingKey())
            {
                // When the BaseSetting subkey step reports false, the trial check is skipped and
                // the application is treated as not timed out.
                IsTrialTimeOut = IsTimeOutForTrial();
            }
            else
            {
                IsTrialTimeOut = false;
            }

            //初始化主题
            ConfigManage.IsLoadTheme = true;
            // The theme must be merged before the language is loaded, so that _nDictionaryCount
            // already counts the theme dictionaries when the language slot is chosen.
            InitializeTheme();

            //加载语言包 
            LoadLanguage();

            //初始化全局变量   
            InitializeGlobal();

            // The language is loaded before InitializeGlobal, so ResetLanguage skips the
            // still-null global objects, and InitializeGlobal updates their language itself. The
            // chosen language can only be copied here, because DisplaySetting exists only after
            // InitializeGlobal.
            DisplaySetting.Language = this._language;
        }

        /// <summary>
        /// The project is saved before Close runs, because Close sets FileProject to null.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            //保存项目
            FileProject.Save();

            //关闭所有全局变量
            Close();
        }

        private void InitializeGlobal()
        {
            AppFile = new CAppFile();
            FileProject     = new CFileProject();
            DisplaySetting  = new DislaySetting();
            PrintPageInfo   = new PrintPageInfo();
            CommonOptions   = new CommonOptions();
            PrintContent    = new PrintContent();
            WorkingDir      = Environment.CurrentDirectory;
            // Option data is read from configuration rather than constructed. The UpdateLanguage
            // calls that follow apply the language dictionary loaded earlier in startup.
            SystemSetData   = CSystemSetData.ReadOptionConfig();
            PrintContent.UpdateLanguage();
            PrintPageInfo.UpdateLanguage();
            DisplaySetting.UpdateLanguage();
        }

        private void Close()
        {
            AppFile = null;
            FileProject = null;
            DisplaySetting = null;
            PrintPageInfo = null;
            CommonOptions = null;
        }

        /// <summary>
        /// 设置软件注册表项路径
        /// </summary>
        private void SetRegistryKey(string RegistryKey)
        {
            // With segment S the key becomes Software\S\<assembly name>, while CRegeditOpt
            // receives only the segment.
            _strAppRegistryKey = "Software" + @"\" + RegistryKey + @"\" + App.CurrentAssemblyName;
            CRegeditOpt.CreateAppRegistryKey(RegistryKey);
        }

        /// <summary>
        /// 创建BaseSettingKey
        /// </summary>
        /// <returns></returns>
        private bool CreateBaseSettingKey()
        {
            return CRegeditOpt.CreateRegistrySubKey("BaseSetting");
        }

        /// <summary>
        /// 检查是否处于试用状态
        /// </summary>
        private bool IsTimeOutForTrial()
        {
            //判断是否试用状态
            CTrialAndLogin myTrialAndLogin = new CTrialAndLogin();
            myTrialAndLogin.IsInTrial();
            return false;
        }

        /// <summary>
        /// 加载Language资源
        /// </summary>
        private void LoadLanguage()
        {
            SwitchLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);
        }

        private void ResetGlobalListFromResource()
        {
        }

        private void ResetLanguage()
        {
            // Runs after a new language dictionary is merged. Each global object is refreshed only
            // if it already exists, so this can run before InitializeGlobal without touching null
            // objects.
            ResetGlobalListFromResource();
            if (null != PrintContent)
            {
                PrintContent.UpdateLanguage();
            }
            if (null != PrintPageInfo)
            {
                PrintPageInfo.UpdateLanguage();
            }
            if (null != DisplaySetting)
            {
                DisplaySetting.UpdateLanguage();
            }
            // The application name is taken from the MainWindow.Title entry of the newly merged
            // language dictionary.
            myAppVersionInfo.AppName = CLanguageHelper.FromResourceDictionary("MainWindow.Title");                            
        }

        /// <summary>
        /// 按区域名称切换App显示语言
        /// </summary>
        public void SwitchLanguage(string strCultureName)
        {
            ResourceDictionary resourceDictionary = null;
            try
            {
                string strPath = "";
                // Only zh-CN selects Chinese; every other culture name, including other Chinese
                // cultures such as zh-TW, falls back to English.
                if (strCultureName == "zh-CN")
                {
                    strPath = "language/zh-CN.xaml"; 
                    _language = ELanguage.Chinese;
                }
                else
                {
                    strPath = "language/en-US.xaml";
                    _language = ELanguage.English;
                }
                // _language is already set at this point, so it reflects the requested culture
                // even if loading throws. The exception is swallowed and resourceDictionary stays
                // null, which leads to the message below.
                resourceDictionary = (ResourceDictionary)Application.LoadComponent(new Uri(strPath, UriKind.Relative));
            }
            catch
            {
                //异常不做处理
            }
            if (null != resourceDictionary)
            {
                // Removes the previous language dictionary from its slot before appending the new
                // one. E.g. with 12 base dictionaries the first load makes 13, and each later
                // switch removes index 12 and appends again, keeping the count at 13.
                if (Resources.MergedDictionaries.Count > _nDictionaryCount)
                {
                    Resources.MergedDictionaries.RemoveAt(_nDictionaryCount);
                }
                Resources.MergedDictionaries.Add(resourceDictionary);
                ResetLanguage();
            }
            else
            {
                myMessageBox.Show("Load Language Failed !!!", "Infomation");
            }
        }
    }
}
