// Stand-in for the RecentFileList library (RecentFileListLib, namespace Common), written to the
// members this program uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Common
{
    /// <summary>
    /// The list of recently opened files. It is placed as an item of a MenuItem and shows the
    /// stored paths as further items of that MenuItem, most recent first; clicking one raises
    /// MenuClick with its path. The element itself is an invisible separator that only marks where
    /// the file items go. With UseRegistryPersister the list is kept under a key of
    /// HKEY_CURRENT_USER, so it survives a restart.
    /// </summary>
    public class RecentFileList : Separator
    {
        /// <summary>
        /// How many paths the list keeps; inserting more drops the oldest.
        /// </summary>
        private const int MaxNumberOfFiles = 9;

        /// <summary>
        /// Registry value names are this prefix followed by the 1-based position.
        /// </summary>
        private const string ValuePrefix = "File";

        private readonly List<string> _files = new List<string>();
        private readonly List<MenuItem> _menuItems = new List<MenuItem>();
        private string _registryKey;

        public RecentFileList()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Raised when one of the file items is clicked.
        /// </summary>
        public event EventHandler<MenuClickEventArgs> MenuClick;

        /// <summary>
        /// Keeps the list under HKEY_CURRENT_USER\key (string values File1, File2, ... in order)
        /// and loads what is stored there now.
        /// </summary>
        public void UseRegistryPersister(string key)
        {
            _registryKey = key;
            Load();
            RefreshMenu();
        }

        /// <summary>
        /// Puts the path at the top of the list (moving it there if it is already listed).
        /// </summary>
        public void InsertFile(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                return;
            }
            Load();
            RemoveFromList(filepath);
            _files.Insert(0, filepath);
            while (_files.Count > MaxNumberOfFiles)
            {
                _files.RemoveAt(_files.Count - 1);
            }
            Save();
            RefreshMenu();
        }

        /// <summary>
        /// Takes the path off the list.
        /// </summary>
        public void RemoveFile(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                return;
            }
            Load();
            RemoveFromList(filepath);
            Save();
            RefreshMenu();
        }

        private void RemoveFromList(string filepath)
        {
            // Windows paths do not depend on case, so one file is listed once.
            _files.RemoveAll(delegate(string f) { return string.Equals(f, filepath, StringComparison.OrdinalIgnoreCase); });
        }

        /// <summary>
        /// Reads the stored list, so that what another running copy saved is not overwritten.
        /// Without a persister, or if the key cannot be read, the list in memory stays.
        /// </summary>
        private void Load()
        {
            if (string.IsNullOrEmpty(_registryKey))
            {
                return;
            }
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_registryKey))
                {
                    _files.Clear();
                    if (key == null)
                    {
                        return;
                    }
                    for (int i = 1; i <= MaxNumberOfFiles; i++)
                    {
                        string path = key.GetValue(ValuePrefix + i) as string;
                        if (string.IsNullOrEmpty(path))
                        {
                            break;
                        }
                        _files.Add(path);
                    }
                }
            }
            catch (SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Writes the list as File1..FileN and deletes the values beyond N. A registry that
        /// refuses the write leaves the list in memory only.
        /// </summary>
        private void Save()
        {
            if (string.IsNullOrEmpty(_registryKey))
            {
                return;
            }
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_registryKey))
                {
                    if (key == null)
                    {
                        return;
                    }
                    for (int i = 0; i < _files.Count; i++)
                    {
                        key.SetValue(ValuePrefix + (i + 1), _files[i], RegistryValueKind.String);
                    }
                    for (int i = _files.Count + 1; i <= MaxNumberOfFiles; i++)
                    {
                        key.DeleteValue(ValuePrefix + i, false);
                    }
                }
            }
            catch (SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Replaces the file items in the parent MenuItem with one item per listed path, placed
        /// right after this element.
        /// </summary>
        private void RefreshMenu()
        {
            MenuItem parent = Parent as MenuItem ?? ItemsControl.ItemsControlFromItemContainer(this) as MenuItem;
            if (parent == null)
            {
                return;
            }

            foreach (MenuItem item in _menuItems)
            {
                parent.Items.Remove(item);
            }
            _menuItems.Clear();

            int index = parent.Items.IndexOf(this) + 1;
            for (int i = 0; i < _files.Count; i++)
            {
                string path = _files[i];
                MenuItem item = new MenuItem();
                // "_1 path": the number is the access key; underscores of the path are doubled so
                // they are shown and not taken as access keys.
                item.Header = "_" + (i + 1) + " " + path.Replace("_", "__");
                item.ToolTip = path;
                item.Click += delegate(object sender, RoutedEventArgs e)
                {
                    e.Handled = true;
                    OnMenuClick(path);
                };
                parent.Items.Insert(index + i, item);
                _menuItems.Add(item);
            }
        }

        private void OnMenuClick(string filepath)
        {
            EventHandler<MenuClickEventArgs> handler = MenuClick;
            if (handler != null)
            {
                handler(this, new MenuClickEventArgs(filepath));
            }
        }

        /// <summary>
        /// Data of MenuClick: the path of the clicked item.
        /// </summary>
        public class MenuClickEventArgs : EventArgs
        {
            public MenuClickEventArgs(string filepath)
            {
                Filepath = filepath;
            }

            public string Filepath { get; private set; }
        }
    }
}
