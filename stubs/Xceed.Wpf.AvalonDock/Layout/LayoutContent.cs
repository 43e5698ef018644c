// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System;
using System.ComponentModel;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Something a pane shows: a title for the pane's header, an id that saved layouts refer to,
    /// and the content itself (usually a UI element).
    /// </summary>
    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement, INotifyPropertyChanged
    {
        private string _title;
        private object _content;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shown in the pane's header.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Names the content in a saved layout (XmlLayoutSerializer).
        /// </summary>
        public string ContentId { get; set; }

        public object Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    _content = value;
                    OnPropertyChanged("Content");
                    NotifyLayoutChanged();
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A tool pane's content. The button in its header hides it: Hiding is raised first and may
    /// cancel. A hidden anchorable leaves its pane and comes back when a layout that shows it is
    /// restored (XmlLayoutSerializer.Deserialize).
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
        /// <summary>
        /// Raised before the anchorable is hidden; setting Cancel keeps it shown.
        /// </summary>
        public event EventHandler<CancelEventArgs> Hiding;

        /// <summary>
        /// The pane it was hidden from, and its position there.
        /// </summary>
        internal LayoutPane PreviousPane { get; set; }

        internal int PreviousIndex { get; set; }

        internal bool IsHidden
        {
            get { return Parent is LayoutRoot; }
        }

        /// <summary>
        /// Asks the Hiding handlers, then hides. Returns whether it was hidden.
        /// </summary>
        internal bool Hide()
        {
            if (IsHidden)
            {
                return false;
            }
            CancelEventArgs args = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = Hiding;
            if (handler != null)
            {
                handler(this, args);
            }
            if (args.Cancel)
            {
                return false;
            }
            HideCore();
            return true;
        }

        /// <summary>
        /// Moves the anchorable from its pane to the root's hidden list, without asking.
        /// </summary>
        internal void HideCore()
        {
            LayoutPane pane = Parent as LayoutPane;
            LayoutRoot root = Root;
            if (pane == null || root == null)
            {
                return;
            }
            PreviousPane = pane;
            PreviousIndex = pane.IndexOf(this);
            pane.RemoveContent(this);
            root.Hidden.Add(this);
            Parent = root;
        }
    }

    /// <summary>
    /// A document pane's content.
    /// </summary>
    public class LayoutDocument : LayoutContent
    {
    }
}
