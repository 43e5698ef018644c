/*
 * Lets the user save, edit, delete and pick named table-header layouts, stored as Mode elements
 * with a Name attribute in an XML file per display language in the current directory. ModeNameLst
 * holds the names in file order and is the combo box source, so a combo index, a list index and a
 * Mode's position in the file all point to the same layout. The file helpers load the whole
 * document, or build a new one, then act on it and write it back in full. An editing Save needs
 * Edit first, and OK turns the chosen index into the print style number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Xml;
using System.IO;

namespace DRANEVIO
{
    /// <summary>
    /// CustomHeaderSetting.xaml 的交互逻辑
    /// </summary>
    public partial class CustomHeaderSetting : Window
    {
        public CustomHeaderSetting()
        {
            this.InitializeComponent();
            this.pageCustomTableHeader.InitializedItemList();
            // saveFileName is set once here and every file helper reads it.
            this.saveFileName = System.Environment.CurrentDirectory;
            // Chinese picks the zh-CN file and every other language picks en-US, so each
            // display language keeps its own separate set of layouts.
            if (App.DisplaySetting.Language == ELanguage.Chinese)
                this.saveFileName += "\\seldefhead_zh-CN.xml";
            else
                this.saveFileName += "\\seldefhead_en-US.xml";
            //以下处理下拉列表
            LoadRecentHeader();
            // With no saved layouts, the combo and its Delete and Edit buttons are hidden, and the
            // method returns before binding an empty list.
            if(this.ModeNameLst.Count == 0)
            {
                RecentHeaderVisible(Visibility.Hidden);
                return;
            }
            // ItemsSource is cleared and then set again so the combo rebuilds from the plain List,
            // which sends no change notice; the last entry is selected, so three layouts select
            // index 2.
            this.cmbBoxHeaderName.ItemsSource = null;
            this.cmbBoxHeaderName.ItemsSource = this.ModeNameLst;
            this.cmbBoxHeaderName.SelectedIndex = this.ModeNameLst.Count - 1;
        }

        #region 私有方法
        /// <summary>
        /// Removes the selected layout from the file first, then from ModeNameLst at the same
        /// index, then rebinds and selects the new last entry; listeners get the removed name with
        /// false.
        /// </summary>
        private void OnBtnDel(Object sender, RoutedEventArgs e)
        {
            int iSel = this.cmbBoxHeaderName.SelectedIndex;
            string selName = this.ModeNameLst[iSel];
            DelNode(selName);
            this.ModeNameLst.RemoveAt(iSel);
            this.cmbBoxHeaderName.ItemsSource = null;
            this.cmbBoxHeaderName.ItemsSource = this.ModeNameLst;
            this.cmbBoxHeaderName.SelectedIndex = this.ModeNameLst.Count-1;
            if(this.ModeNameLst.Count == 0)
            {
                RecentHeaderVisible(Visibility.Hidden);
            }
            if (null !=ChangeModeNameEvent)
            {
                ChangeModeNameEvent(
                    selName,
                    false);
            }
        }
        private void OnBtnEdit(Object sender, RoutedEventArgs e)
        {
            int selIdx = this.cmbBoxHeaderName.SelectedIndex;
            // Returns when nothing is selected (-1) or the index is outside the list.
            if (0 > selIdx || this.ModeNameLst.Count <= selIdx)
                return;
            // The page is reloaded only when a different layout is chosen, so changes already in
            // the page for the same layout are kept.
            if(this.m_strEditNodeName != this.ModeNameLst[selIdx])
                SwicthToNodeName(this.ModeNameLst[selIdx]);       
            // Locking the combo and its buttons keeps SelectedIndex fixed until Save, which writes
            // back to the layout at that index.
            RecentHeaderEnable(false);
            this.pressedEdit = true;
            this.m_strEditNodeName = this.ModeNameLst[selIdx];
        }
        private void OnBtnSave(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // A failed check stops Save before any file access.
            if(!this.pageCustomTableHeader.CheckVaild())
            {
                return;
            }
            //当前如果是编辑方式不同要求
            if (this.pressedEdit)
            {
                SaveEditingHeaderMode();
                RecentHeaderEnable(true);
                this.pressedEdit = false;
                return;
            }
            // Outside edit mode, Save adds a new layout; the dialog asks for its name, and an
            // IResult of 0 saves nothing.
            HeaderCostomNameSetting dlg = new HeaderCostomNameSetting();
            dlg.Owner = this;
            dlg.ShowDialog();
            if(0 == dlg.IResult)
            {             
                return;
            }
            // SaveCurrentMode returns false for a name already in the file, and the list and combo
            // stay unchanged.
            if (!SaveCurrentMode(dlg.ModeName))
            {

                MyHelper.ShowPromptMessage(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.ModeExist"));
                return;
            }
            this.ModeNameLst.Add(dlg.ModeName);
            // The page now holds the layout just saved.
            this.m_strEditNodeName = dlg.ModeName;
            // The first saved layout brings back the hidden combo and buttons.
            if(Visibility.Visible != this.cmbBoxHeaderName.Visibility)
            {
                RecentHeaderVisible(Visibility.Visible);
            }
            this.cmbBoxHeaderName.ItemsSource = null;
            this.cmbBoxHeaderName.ItemsSource = this.ModeNameLst;
            this.cmbBoxHeaderName.SelectedIndex = this.ModeNameLst.Count - 1;
            // Listeners get the new name with true.
            if (null != ChangeModeNameEvent)
            {
                ChangeModeNameEvent(
                    dlg.ModeName,
                    true);
            }
        }
        private void OnBtnOK(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            if(!this.pageCustomTableHeader.CheckVaild())
            {
                return;
            }
            // The prompt shows when no layout exists (Edit hidden) or none is being edited (Edit
            // enabled), and is skipped while editing because Edit is then disabled; answering OK
            // keeps the window open.
            if (!this.btnEdit.IsVisible || this.btnEdit.IsEnabled)
            {
                if (IxremexMessageBoxResult.Result_Ok == MyHelper.ShowQuesitionMessage(CLanguageHelper.FromResourceDictionary("MessageBox.PersonalTableHeader.PromptSave")))
                {                    
                    return;
                }  
            }
            // PringtStyle 0 means no saved layout; otherwise it is the 1-based position of the
            // selection, so index 2 of three layouts gives 3.
            if(0 == this.cmbBoxHeaderName.Items.Count)
                App.CommonOptions.PringtStyle = 0;
            else
                App.CommonOptions.PringtStyle = this.cmbBoxHeaderName.SelectedIndex + 1;
            App.PrintContent.UpdateHeaderItemContent();
            this.DialogResult = true;
        }
        private void OnBtnCancel(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        /// <summary>
        /// Shows or hides the layout picker and its Delete and Edit buttons together.
        /// </summary>
        private void RecentHeaderVisible(Visibility _visible)
        {
            this.cmbBoxHeaderName.Visibility = _visible;
            this.btnDel.Visibility = _visible;
            this.btnEdit.Visibility = _visible;
        }
        /// <summary>
        /// Locks or unlocks the picker and its buttons together while a layout is being edited.
        /// </summary>
        private void RecentHeaderEnable(bool bEnable)
        {
            this.cmbBoxHeaderName.IsEnabled = bEnable;
            this.btnDel.IsEnabled = bEnable;
            this.btnEdit.IsEnabled = bEnable;
        }
        //生成一个新的不包含item的mode
        private void CreateNewHeaderSetting(string NodeName)
        {
            // Creates or overwrites the file with a GB2312 declaration, a HeaderMode root and one
            // Mode filled from the page's current items.
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldec;
            xmldec = xmlDoc.CreateXmlDeclaration("1.0", "GB2312", null);
            xmlDoc.AppendChild(xmldec);//添加到文件中
            XmlElement rootNode = xmlDoc.CreateElement("HeaderMode");
            xmlDoc.AppendChild(rootNode);
            //增加当前设置到当前节点
            XmlElement modeNode = xmlDoc.CreateElement("Mode");  
            modeNode.SetAttribute("Name", NodeName);
            this.pageCustomTableHeader.SaveToXml(xmlDoc, modeNode);
            rootNode.AppendChild(modeNode);
            xmlDoc.Save(this.saveFileName);
        }
        //增加一个Mode到文件中
        private bool SaveCurrentMode(string NodeName)
        {
            if (!File.Exists(this.saveFileName))
            {
                CreateNewHeaderSetting(NodeName);
                return true;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, external resources the file refers to are not resolved
            // on load.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.saveFileName);
            // //Mode matches Mode elements at any depth, in document order.
            XmlNodeList modeNodes = xmlDoc.SelectNodes("//Mode");
            foreach (XmlElement existingMode in modeNodes)
            {
                string szName = existingMode.GetAttribute("Name");
                // string.Compare is case-sensitive, so names that differ only in case are both
                // stored; a match writes the document back unchanged and reports false.
                if (string.Compare(szName, NodeName) == 0)
                {                    
                    xmlDoc.Save(this.saveFileName);
                    return false;
                }
            }
            XmlElement modeNode = xmlDoc.CreateElement("Mode");
            modeNode.SetAttribute("Name", NodeName);
            this.pageCustomTableHeader.SaveToXml(xmlDoc, modeNode);
            // New layouts go at the end of the root, which matches their position at the end of
            // ModeNameLst.
            xmlDoc.DocumentElement.AppendChild(modeNode);
            xmlDoc.Save(this.saveFileName);
            return true;
        }
        private bool LoadRecentHeader()
        {
            if (!File.Exists(this.saveFileName))
            {
                return false;
            }
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.saveFileName);
            XmlNodeList recentIndex = xmlDoc.SelectNodes("//Mode");
            // A file with no Mode leaves ModeNameLst as it was.
            if( 0 == recentIndex.Count )
            {
                return false;
            }
            //清楚modename 集合
            this.ModeNameLst.Clear();
            string szCurrentName = "";
            foreach (XmlElement recent in recentIndex)
            {
                szCurrentName = recent.GetAttribute("Name");
                this.ModeNameLst.Add(szCurrentName);
            }
            // The document is written back unchanged after reading.
            xmlDoc.Save(this.saveFileName);
            return true;
        }
        private bool DelNode(string strNodeName)
        {
            if (!File.Exists(this.saveFileName))
            {
                return false;
            }
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.saveFileName);
            XmlNodeList docIndexs = xmlDoc.SelectNodes("//Mode");
            foreach (XmlElement nodeInfo in docIndexs)
            {
                string szName = nodeInfo.GetAttribute("Name");
                // Only the first Mode with this exact name is removed; true means one was found
                // and removed.
                if(strNodeName == szName)
                {
                    if (null != nodeInfo.ParentNode)
                    {
                        nodeInfo.ParentNode.RemoveChild(nodeInfo);
                        xmlDoc.Save(this.saveFileName);
                        return true;
                    }
                }
            }
            xmlDoc.Save(this.saveFileName);
            return false;
        }
        /// <summary>
        /// Overwrites the matching layout's content with the page's current items through
        /// UpdateNodeInXml; the name stays the same, and an unknown name changes nothing.
        /// </summary>
        private void UpdateNodeName(string strNodeName)
        {
            if (!File.Exists(this.saveFileName))
            {
                return;
            }
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.saveFileName);
            XmlNodeList docIndexs = xmlDoc.SelectNodes("//Mode");
            foreach (XmlElement nodeInfo in docIndexs)
            {
                string szName = nodeInfo.GetAttribute("Name");
                if (szName == strNodeName)
                {
                    this.pageCustomTableHeader.UpdateNodeInXml(xmlDoc, nodeInfo);
                    break;
                }
            }
            xmlDoc.Save(this.saveFileName);
        }
        /// <summary>
        /// Loads the first layout with this name into the page, then writes the document back.
        /// </summary>
        private void SwicthToNodeName(string strNodeName)
        {
            if (!File.Exists(this.saveFileName))
            {
                return;
            }
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.saveFileName);
            XmlNodeList docIndexs = xmlDoc.SelectNodes("//Mode");
            foreach (XmlElement nodeInfo in docIndexs)
            {
                string szName = nodeInfo.GetAttribute("Name");
                if (strNodeName == szName)
                {
                    this.pageCustomTableHeader.LoadFromXml(nodeInfo);
                    break;
                }
            }
            xmlDoc.Save(this.saveFileName);
        }
        private void SaveEditingHeaderMode()
        {
            // Depends on the combo index staying where OnBtnEdit found it, since the combo is
            // disabled while editing.
            int iSel = this.cmbBoxHeaderName.SelectedIndex;
            UpdateNodeName(this.ModeNameLst[iSel]);
        }
        #endregion
        #region 成员
        /// <summary>
        /// Full path of the layout file for the current display language.
        /// </summary>
        string saveFileName;
        /// <summary>
        /// True from Edit until the next successful Save; it makes Save update the existing layout
        /// instead of adding a new one.
        /// </summary>
        private bool pressedEdit;
        /// <summary>
        /// Raised with a layout name and true when the layout is added, or false when it is
        /// deleted.
        /// </summary>
        public event ChangeModeNameHandler ChangeModeNameEvent;
        /// <summary>
        /// Layout names in file order, also used as the combo's ItemsSource.
        /// </summary>
        List<string> ModeNameLst = new List<string>();
        /// <summary>
        /// Name of the layout last loaded into or saved from the page, which OnBtnEdit uses to skip
        /// reloading it.
        /// </summary>
        string m_strEditNodeName = "";
        #endregion

       
    }
}
