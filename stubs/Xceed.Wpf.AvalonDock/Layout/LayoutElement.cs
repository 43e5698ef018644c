// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System.Collections.ObjectModel;
using System.Windows;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// A node of the layout tree (root, panel, pane or content).
    /// </summary>
    public abstract class LayoutElement
    {
        /// <summary>
        /// The node holding this one: a panel, a pane, or the root while an anchorable is hidden.
        /// </summary>
        internal LayoutElement Parent { get; set; }

        internal LayoutRoot Root
        {
            get
            {
                LayoutElement e = this;
                while (e != null && !(e is LayoutRoot))
                {
                    e = e.Parent;
                }
                return (LayoutRoot)e;
            }
        }

        /// <summary>
        /// Tells the docking manager showing this tree, if any, that what it shows has changed.
        /// </summary>
        internal void NotifyLayoutChanged()
        {
            LayoutRoot root = Root;
            if (root != null && root.Manager != null)
            {
                root.Manager.OnLayoutChanged();
            }
        }
    }

    /// <summary>
    /// A panel or a pane: something that takes a share of its panel's width or height.
    /// </summary>
    public abstract class LayoutPositionableElement : LayoutElement
    {
        private GridLength _dockWidth = new GridLength(1, GridUnitType.Star);
        private GridLength _dockHeight = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// The width taken in a horizontal panel (a share with '*', or pixels).
        /// </summary>
        internal GridLength DockWidth
        {
            get { return _dockWidth; }
            set { _dockWidth = value; }
        }

        /// <summary>
        /// The height taken in a vertical panel (a share with '*', or pixels).
        /// </summary>
        internal GridLength DockHeight
        {
            get { return _dockHeight; }
            set { _dockHeight = value; }
        }
    }

    /// <summary>
    /// The collection behind every Children property: keeps each item's Parent pointing at the
    /// node that holds it.
    /// </summary>
    internal sealed class ElementCollection<T> : ObservableCollection<T> where T : LayoutElement
    {
        private readonly LayoutElement _owner;

        public ElementCollection(LayoutElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item != null)
            {
                item.Parent = _owner;
            }
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            Release(item);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            Release(old);
            if (item != null)
            {
                item.Parent = _owner;
            }
        }

        protected override void ClearItems()
        {
            T[] old = new T[Count];
            CopyTo(old, 0);
            base.ClearItems();
            foreach (T item in old)
            {
                Release(item);
            }
        }

        private void Release(T item)
        {
            if (item != null && item.Parent == _owner)
            {
                item.Parent = null;
            }
        }
    }
}
