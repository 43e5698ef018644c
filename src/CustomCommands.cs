/*
 * Defines the application's routed UI commands as shared static objects. The static constructor
 * creates each command once, with the same string as text and name and CustomCommands as owner,
 * and attaches keyboard shortcuts to six of them. Read-only static properties expose them to
 * menus, buttons and command bindings. A command holds no behavior of its own: what it does comes
 * from a CommandBinding in the element tree that handles its Executed and CanExecute events.
 * Pressing a shortcut raises the command, which takes effect only where such a binding handles it.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Xps;

namespace DRANEVIO
{
    public class CustomCommands
    {
        /// <summary>
        /// Each field is assigned once in the static constructor and never again. So a property
        /// returns the same command object on every call, and command bindings can match it by
        /// reference.
        /// </summary>
        private static RoutedUICommand _openfileCommand;
        private static RoutedUICommand _savefileCommand;
        private static RoutedUICommand _quicksavefileCommand;
        

        private static RoutedUICommand _printsettingsCommand;
        private static RoutedUICommand _printpreCommand;
        private static RoutedUICommand _printCommand;
        private static RoutedUICommand _exitCommand;
       
        private static RoutedUICommand _recentListCommand;
        
        private static RoutedUICommand _exportWord;
        private static RoutedUICommand _exportExcel;
        private static RoutedUICommand _exportOriginalRecord;
        private static RoutedUICommand _uploadCommand;

        private static RoutedUICommand _displaySettingCommand;
        private static RoutedUICommand _languageSettingCommand;
        private static RoutedUICommand _resetWindowLayout;

        private static RoutedUICommand _aboutCommand;

        /// <summary>
        /// The runtime runs this before any static member is first used, so the properties never
        /// return null.
        /// </summary>
        static CustomCommands()
        {
		#region File
            // The first argument is the command's Text, which a MenuItem bound to the command
            // shows when it has no Header. The second is its Name and the third its owner type.
            _openfileCommand = new RoutedUICommand("OpenFile",
                "OpenFile",
                typeof(CustomCommands));
            // The third argument is the display string; a MenuItem shows the first key gesture's
            // display string as its shortcut text.
            _openfileCommand.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control, "Ctrl+O"));

            // SaveFile has no shortcut; Ctrl+S belongs to QuickSaveFile.
            _savefileCommand = new RoutedUICommand("SaveFile",
                "SaveFile",
                typeof(CustomCommands));
            _quicksavefileCommand = new RoutedUICommand("QuickSaveFile",
                "QuickSaveFile",
                typeof(CustomCommands));
            _quicksavefileCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S"));

            _exitCommand = new RoutedUICommand("Exit",
                "Exit",
                typeof(CustomCommands));
            _exitCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt+F4"));
            
            _recentListCommand = new RoutedUICommand("Recent",
                "Recent",
                typeof(CustomCommands));
            
            // Of the three print commands, only Print gets a shortcut.
            _printsettingsCommand = new RoutedUICommand("PrintSettings",
                "PrintSettings",
                typeof(CustomCommands));
            _printpreCommand = new RoutedUICommand("PrintPre",
                "PrintPre",
                typeof(CustomCommands));
            _printCommand = new RoutedUICommand("Print",
                "Print",
                typeof(CustomCommands));
            _printCommand.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control, "Ctrl+P"));
         #endregion   

        #region Options
            _displaySettingCommand = new RoutedUICommand("DisplaySetting",
                "DisplaySetting",
                typeof(CustomCommands));
            _languageSettingCommand = new RoutedUICommand("LanguageSetting",
                "LanguageSetting",
                typeof(CustomCommands));
        #endregion  

            // Ctrl+W and Ctrl+E go to the Word and Excel exports; OriginalRecord and UpLoad have
            // no shortcut.
            _exportWord = new RoutedUICommand("ExportWord",
                "ExportWord",
                typeof(CustomCommands));
            _exportWord.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control, "Ctrl+W"));
            _exportExcel = new RoutedUICommand("ExportExcel",
                "ExportExcel",
                typeof(CustomCommands));
            _exportExcel.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control, "Ctrl+E"));
            // The text and name are OriginalRecord while the property is ExportOriginalRecord, and
            // XAML and code reach the command through the property name.
            _exportOriginalRecord = new RoutedUICommand("OriginalRecord",
                "OriginalRecord",
                typeof(CustomCommands));

            _uploadCommand = new RoutedUICommand("UpLoad",
                "UpLoad",
                typeof(CustomCommands));

            _resetWindowLayout = new RoutedUICommand("ResetWindowLayout",
                "ResetWindowLayout",
                typeof(CustomCommands));
            
            
            _aboutCommand = new RoutedUICommand("About",
                "About",
                typeof(CustomCommands));
        }

        #region File
        /// <summary>
        /// Show Open File dialog
        /// </summary>
        /// <remarks>Shortcut: Ctrl + O</remarks>
        public static RoutedUICommand OpenFileCommand
        {
            get
            {
                return _openfileCommand;
            }
        }

        /// <summary>
        /// Show Save File dialog
        /// </summary>
        public static RoutedUICommand SaveFileCommand
        {
            get
            {
                return _savefileCommand;
            }
        }

        /// <summary>
        /// Quick Save File dialog
        /// </summary>
        /// <remarks>Shortcut: Ctrl + S</remarks>
        public static RoutedUICommand QuickSaveFileCommand
        {
            get
            {
                return _quicksavefileCommand;
            }
        }

        public static RoutedUICommand RecentListCommand
        {
            get { return _recentListCommand; }
        }

        /// <summary>        
        /// Close the Window/App
        /// </summary>
        /// <remarks>Shortcut: Alt + F4</remarks>
        public static RoutedUICommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
        }

        public static RoutedUICommand PrintSettingsCommand
        {
            get
            {
                return _printsettingsCommand;
            }
        }

        public static RoutedUICommand PrintPreCommand
        {
            get
            {
                return _printpreCommand;
            }
        }

        public static RoutedUICommand PrintCommand
        {
            get
            {
                return _printCommand;
            }
        }
        #endregion

        #region Options
        public static RoutedUICommand DisplaySettingCommand
        {
            get { return _displaySettingCommand; }
        }

        public static RoutedUICommand LanguageSettingCommand
        {
            get { return _languageSettingCommand; }
        }
        #endregion

        public static RoutedUICommand ExportWord
        {
            get { return _exportWord; }
        }
        public static RoutedUICommand ExportExcel
        {
            get { return _exportExcel; }
        }
        public static RoutedUICommand ExportOriginalRecord
        {
            get { return _exportOriginalRecord; }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        public static RoutedUICommand UpLoadCommand
        {
            get { return _uploadCommand; }
        }

        public static RoutedUICommand ResetWindowLayout
        {
            get { return _resetWindowLayout; }
        }

        public static RoutedUICommand AboutCommand
        {
            get
            {
                return _aboutCommand;
            }
        }
    }
}
