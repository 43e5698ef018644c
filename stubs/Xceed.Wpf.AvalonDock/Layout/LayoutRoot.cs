// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System.Collections.Generic;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// The top of the layout tree that a DockingManager shows: one panel, plus the anchorables
    /// that are hidden at the moment.
    /// </summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel _rootPanel;
        private readonly List<LayoutAnchorable> _hidden = new List<LayoutAnchorable>();

        public LayoutPanel RootPanel
        {
            get { return _rootPanel; }
            set
            {
                if (_rootPanel == value)
                {
                    return;
                }
                if (_rootPanel != null && _rootPanel.Parent == this)
                {
                    _rootPanel.Parent = null;
                }
                _rootPanel = value;
                if (_rootPanel != null)
                {
                    _rootPanel.Parent = this;
                }
                NotifyLayoutChanged();
            }
        }

        /// <summary>
        /// Hidden anchorables. Each remembers the pane and position it was hidden from.
        /// </summary>
        internal List<LayoutAnchorable> Hidden
        {
            get { return _hidden; }
        }

        /// <summary>
        /// The docking manager showing this tree (set by DockingManager.Layout).
        /// </summary>
        internal DockingManager Manager { get; set; }
    }
}
