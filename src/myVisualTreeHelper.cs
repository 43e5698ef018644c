/*
 * Walks the WPF visual tree to collect descendants of a type, find an ancestor of a type, and
 * check validation errors. A type matches by comparing the full name of the element's class and
 * each of its base classes, so one name also finds subclasses. FindChildByType and
 * FindAncestorByType never return the element they start from, while IsValid checks that element
 * too.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 可视树查找。类型按全名匹配，也匹配其基类，所以 "System.Windows.Controls.TextBox" 能找到 MyTextBox
    /// </summary>
    public static class myVisualTreeHelper
    {
        private static bool IsOfType(DependencyObject obj, string typeName)
        {
            // Only the class chain is walked, not interfaces, and the name must be the
            // namespace-qualified FullName.
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                if (t.FullName == typeName) return true;
            }
            return false;
        }

        /// <summary>
        /// 深度优先收集 parent 之下该类型的子元素，nMaxCount 为收集个数上限（0 表示不限）
        /// </summary>
        public static List<DependencyObject> FindChildByType(DependencyObject parent, string typeName, int nMaxCount)
        {
            List<DependencyObject> list = new List<DependencyObject>();
            if (parent != null) CollectChildren(parent, typeName, nMaxCount, list);
            return list;
        }

        private static void CollectChildren(DependencyObject parent, string typeName, int nMaxCount, List<DependencyObject> list)
        {
            int n = VisualTreeHelper.GetChildrenCount(parent);
            // The limit is checked before each child, so collection stops once nMaxCount items are
            // in; a match is added before its own descendants, which are still searched.
            for (int i = 0; i < n && (nMaxCount <= 0 || list.Count < nMaxCount); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (IsOfType(child, typeName)) list.Add(child);
                CollectChildren(child, typeName, nMaxCount, list);
            }
        }

        /// <summary>
        /// 向上查找第 nIndex 个（1 为最近的）该类型的祖先，找不到返回 null
        /// </summary>
        public static DependencyObject FindAncestorByType(DependencyObject child, string typeName, int nIndex)
        {
            int found = 0;
            for (DependencyObject p = child == null ? null : VisualTreeHelper.GetParent(child); p != null; p = VisualTreeHelper.GetParent(p))
            {
                // The walk begins at the parent; an nIndex of 0 or below returns the nearest
                // match, the same as 1.
                if (IsOfType(p, typeName) && ++found >= nIndex) return p;
            }
            return null;
        }

        /// <summary>
        /// 元素及其可视子元素都没有验证错误时为 true；有错误时让第一个出错的元素获得焦点
        /// </summary>
        public static bool IsValid(DependencyObject obj)
        {
            if (obj == null) return true;
            if (Validation.GetHasError(obj))
            {
                (obj as UIElement)?.Focus();
                return false;
            }
            int n = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < n; i++)
            {
                if (!IsValid(VisualTreeHelper.GetChild(obj, i))) return false;
            }
            return true;
        }
    }
}
