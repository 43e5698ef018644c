// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// A pane: a header with its contents' titles over the selected content. A pane whose
    /// contents are all hidden takes no room.
    /// </summary>
    public abstract class LayoutPane : LayoutPositionableElement
    {
        private LayoutContent _selectedContent;

        /// <summary>
        /// Raised whenever a content is added to or removed from the pane (hiding an anchorable
        /// removes it; restoring a layout puts it back).
        /// </summary>
        public event EventHandler ChildrenCollectionChanged;

        /// <summary>
        /// The typed Children collection of the concrete pane.
        /// </summary>
        internal abstract IList Items { get; }

        /// <summary>
        /// Whether a content of this kind may be placed in this pane.
        /// </summary>
        internal abstract bool CanHold(LayoutContent content);

        internal List<LayoutContent> Contents
        {
            get
            {
                List<LayoutContent> list = new List<LayoutContent>();
                foreach (object o in Items)
                {
                    list.Add((LayoutContent)o);
                }
                return list;
            }
        }

        /// <summary>
        /// The content shown in the pane; the first one when none (or a foreign one) is set.
        /// </summary>
        internal LayoutContent SelectedContent
        {
            get
            {
                if (_selectedContent != null && Items.Contains(_selectedContent))
                {
                    return _selectedContent;
                }
                return Items.Count > 0 ? (LayoutContent)Items[0] : null;
            }
            set
            {
                if (_selectedContent != value)
                {
                    _selectedContent = value;
                    NotifyLayoutChanged();
                }
            }
        }

        internal int IndexOf(LayoutContent content)
        {
            return Items.IndexOf(content);
        }

        internal void InsertContent(int index, LayoutContent content)
        {
            if (index < 0 || index > Items.Count)
            {
                index = Items.Count;
            }
            Items.Insert(index, content);
        }

        internal void RemoveContent(LayoutContent content)
        {
            Items.Remove(content);
        }

        /// <summary>
        /// Makes the pane hold exactly these contents in this order, touching the collection only
        /// if it differs.
        /// </summary>
        internal void SetContents(IList<LayoutContent> contents)
        {
            bool same = contents.Count == Items.Count;
            for (int i = 0; same && i < contents.Count; i++)
            {
                same = ReferenceEquals(contents[i], Items[i]);
            }
            if (same)
            {
                return;
            }
            Items.Clear();
            foreach (LayoutContent c in contents)
            {
                Items.Add(c);
            }
        }

        protected void OnChildrenCollectionChanged()
        {
            EventHandler handler = ChildrenCollectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            NotifyLayoutChanged();
        }
    }

    /// <summary>
    /// A pane of anchorables (tool panes, which the user can hide). Until a splitter is dragged
    /// it takes the room its content asks for; documents and panels share the rest.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutAnchorablePane : LayoutPane
    {
        private readonly ElementCollection<LayoutAnchorable> _children;

        public LayoutAnchorablePane()
        {
            _children = new ElementCollection<LayoutAnchorable>(this);
            DockWidth = GridLength.Auto;
            DockHeight = GridLength.Auto;
            _children.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
            {
                OnChildrenCollectionChanged();
            };
        }

        public ObservableCollection<LayoutAnchorable> Children
        {
            get { return _children; }
        }

        internal override IList Items
        {
            get { return _children; }
        }

        internal override bool CanHold(LayoutContent content)
        {
            return content is LayoutAnchorable;
        }
    }

    /// <summary>
    /// A pane of documents (anchorables may be placed here too).
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutDocumentPane : LayoutPane
    {
        private readonly ElementCollection<LayoutContent> _children;

        public LayoutDocumentPane()
        {
            _children = new ElementCollection<LayoutContent>(this);
            _children.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
            {
                OnChildrenCollectionChanged();
            };
        }

        public ObservableCollection<LayoutContent> Children
        {
            get { return _children; }
        }

        internal override IList Items
        {
            get { return _children; }
        }

        internal override bool CanHold(LayoutContent content)
        {
            return content != null;
        }
    }
}
