/*
 * Bindable tree node for a file list: Name, DispayName, Icon and AnalysizeFlag raise
 * PropertyChanged when changed, and Children holds nested nodes, starting as an empty list.
 * Equality, ==, != and GetHashCode all go by DispayName alone. Two nodes with the same display
 * name but a different Name therefore count as equal in lists and hash sets. ToString returns
 * Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DRANEVIO
{
    class FileTreeNode : INotifyPropertyChanged
    {
        private string _name = "";
        private string _displayName = "";
        private string _icon = "";
        /// <summary>
        /// Public field behind AnalysizeFlag; assigning to it directly skips the change
        /// notification.
        /// </summary>
        public string _analysizedflag = "";

        public event PropertyChangedEventHandler PropertyChanged;

        #region 公开属性
        /// <summary>
        /// 节点名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; OnPropertyChanged("Name"); } }
        }
        /// <summary>
        /// 显示名称
        /// </summary>      
        public string DispayName
        {
            get { return _displayName; }
            set { if (_displayName != value) { _displayName = value; OnPropertyChanged("DispayName"); } }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { if (_icon != value) { _icon = value; OnPropertyChanged("Icon"); } }
        }

        /// <summary>
        /// 已解释的标识
        /// </summary>
        public string AnalysizeFlag
        {
            get { return _analysizedflag; }
            set { if (_analysizedflag != value) { _analysizedflag = value; OnPropertyChanged("AnalysizeFlag"); } }
        }
       
        /// <summary>
        /// 子节点数据列表
        /// </summary>       
        public List<FileTreeNode> Children
        {
            // Auto-property with a public setter, so the list can be replaced or set to null;
            // HasChildren treats null and empty alike.
            get;
            set;
        }
        #endregion


        #region 构造函数
        public FileTreeNode()
        {
            Children = new List<FileTreeNode>();
        }
        /// <summary>
        /// 判断是否有子节点
        /// </summary>
        public bool HasChildren()
        {
            if (Children == null || Children.Count == 0)
            { return false; }
            else { return true; }
        }

        ~FileTreeNode()
        {
            if (Children != null && Children.Count > 0)
            {
                Children.Clear();
            }
            Children = null;
        }
        #endregion


        #region INotifyProperty event
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 重载equal运算符
        #region  重载equal和==比较DispayName
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            FileTreeNode nodeEle = obj as FileTreeNode;
            // The cast to object makes this a reference check rather than a call to the overloaded
            // ==.
            if ((Object)nodeEle == null)
            {
                return false;
            }

            return Equals(nodeEle);
        }
        public bool Equals(FileTreeNode treeNode)
        {
            if ((Object)treeNode == null)
            {
                return false;
            }

            // String == is ordinal and case-sensitive, and two null display names compare equal.
            return DispayName == treeNode.DispayName;
        }

        /// <summary>
        /// Two nulls are equal and a single null is unequal. Both are checked through object casts
        /// so this operator does not call itself.
        /// </summary>
        public static bool operator ==(FileTreeNode _treeNode1, FileTreeNode _treeNode2)
        {
            if ((object)_treeNode1 == null && (object)_treeNode2 == null)
            {
                return true;
            }
            if ((object)_treeNode1 == null || (object)_treeNode2 == null)
            {
                return false;
            }
            return _treeNode1.DispayName == _treeNode2.DispayName;
        }

        public static bool operator !=(FileTreeNode _ele1, FileTreeNode _ele2)
        {
            return !(_ele1 == _ele2);
        }
        /// <summary>
        /// Hashes DispayName, which Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (DispayName ?? "").GetHashCode();
        }
        #endregion
        #endregion

        #region ToString()函数
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
