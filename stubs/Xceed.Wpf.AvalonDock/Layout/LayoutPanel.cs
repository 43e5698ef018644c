// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Lays its children (panes and further panels) side by side (Horizontal) or one above the
    /// other (Vertical), with a splitter between each two.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutPanel : LayoutPositionableElement
    {
        private readonly ElementCollection<LayoutPositionableElement> _children;
        private Orientation _orientation = Orientation.Horizontal;

        public LayoutPanel()
        {
            _children = new ElementCollection<LayoutPositionableElement>(this);
            _children.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
            {
                NotifyLayoutChanged();
            };
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                    NotifyLayoutChanged();
                }
            }
        }

        public ObservableCollection<LayoutPositionableElement> Children
        {
            get { return _children; }
        }
    }
}
