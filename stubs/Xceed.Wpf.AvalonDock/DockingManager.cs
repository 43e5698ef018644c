// Stand-in for Xceed's AvalonDock, written to the members this program uses.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Shows a layout tree (Layout). Each panel becomes a Grid whose columns (Horizontal) or rows
    /// (Vertical) hold its children, with a GridSplitter between each two; each pane becomes a
    /// frame with a header of its contents' titles over the selected content. An anchorable's
    /// header has a button that hides it. Panes and panels with nothing to show take no room.
    /// The visuals are rebuilt from the tree when what is shown changes; the sizes dragged with
    /// the splitters are kept in the tree, so XmlLayoutSerializer can save and restore them.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        private const double MinPaneSize = 20;
        private const double SplitterSize = 5;

        private LayoutRoot _layout;
        private UIElement _root;
        private bool _dirty;
        private bool _suspended;

        /// <summary>
        /// The Grid column or row that currently sizes each shown element.
        /// </summary>
        private readonly Dictionary<LayoutPositionableElement, DefinitionBase> _definitions =
            new Dictionary<LayoutPositionableElement, DefinitionBase>();

        /// <summary>
        /// The borders currently holding the contents' UI elements (emptied before a rebuild so
        /// the elements can move into the new visuals).
        /// </summary>
        private readonly List<Border> _hosts = new List<Border>();

        /// <summary>
        /// What the current visuals show, in tree order; a rebuild is skipped if it is unchanged.
        /// </summary>
        private List<object> _shown;

        /// <summary>
        /// Layout is a plain CLR property in this stub, so a binding or style setter cannot target
        /// it; AvalonDock's DockingManager declares Layout as a dependency property
        /// (LayoutProperty).
        /// </summary>
        public LayoutRoot Layout
        {
            get { return _layout; }
            set
            {
                if (_layout == value)
                {
                    return;
                }
                if (_layout != null && _layout.Manager == this)
                {
                    _layout.Manager = null;
                }
                _layout = value;
                if (_layout != null)
                {
                    _layout.Manager = this;
                }
                _definitions.Clear();
                _shown = null;
                _dirty = true;
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// This stub builds its visuals in code and makes them the control's only visual child, so
        /// a Template, Style or theme set on it changes nothing. AvalonDock's DockingManager draws
        /// through its control template and themes.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return _root == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (_root == null || index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (_dirty)
            {
                UpdateVisuals();
            }
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Called by the tree when something shown changed: keeps the dragged sizes and rebuilds
        /// at the next measure.
        /// </summary>
        internal void OnLayoutChanged()
        {
            if (_suspended || _dirty)
            {
                return;
            }
            CaptureSizes();
            _dirty = true;
            InvalidateMeasure();
        }

        /// <summary>
        /// Starts a batch of tree changes whose sizes come from elsewhere (a restored layout).
        /// </summary>
        internal void BeginUpdate()
        {
            if (!_dirty)
            {
                CaptureSizes();
            }
            _suspended = true;
        }

        internal void EndUpdate()
        {
            _suspended = false;
            _dirty = true;
            InvalidateMeasure();
        }

        /// <summary>
        /// Brings the tree's sizes up to date with the splitters, unless the tree is already ahead
        /// of the visuals.
        /// </summary>
        internal void UpdateTreeSizes()
        {
            if (!_dirty)
            {
                CaptureSizes();
            }
        }

        private void CaptureSizes()
        {
            foreach (KeyValuePair<LayoutPositionableElement, DefinitionBase> pair in _definitions)
            {
                ColumnDefinition column = pair.Value as ColumnDefinition;
                if (column != null)
                {
                    pair.Key.DockWidth = column.Width;
                }
                else
                {
                    pair.Key.DockHeight = ((RowDefinition)pair.Value).Height;
                }
            }
        }

        private void ApplySizes()
        {
            foreach (KeyValuePair<LayoutPositionableElement, DefinitionBase> pair in _definitions)
            {
                ColumnDefinition column = pair.Value as ColumnDefinition;
                if (column != null)
                {
                    column.Width = pair.Key.DockWidth;
                }
                else
                {
                    ((RowDefinition)pair.Value).Height = pair.Key.DockHeight;
                }
            }
        }

        private void UpdateVisuals()
        {
            _dirty = false;
            List<object> shown = new List<object>();
            if (_layout != null && _layout.RootPanel != null)
            {
                Describe(_layout.RootPanel, shown);
            }

            if (_shown != null && SameSequence(_shown, shown))
            {
                ApplySizes();
                return;
            }
            _shown = shown;
            Rebuild();
        }

        private static bool SameSequence(List<object> a, List<object> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                if (!Equals(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists what the visuals of an element depend on, in tree order.
        /// </summary>
        private static void Describe(LayoutPositionableElement element, List<object> shown)
        {
            if (!HasVisibleContent(element))
            {
                return;
            }
            shown.Add(element);
            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                shown.Add(panel.Orientation);
                foreach (LayoutPositionableElement child in panel.Children)
                {
                    Describe(child, shown);
                }
                shown.Add(null);
                return;
            }
            LayoutPane pane = (LayoutPane)element;
            LayoutContent selected = pane.SelectedContent;
            shown.Add(selected);
            shown.Add(selected.Content);
            foreach (LayoutContent content in pane.Contents)
            {
                shown.Add(content);
            }
            shown.Add(null);
        }

        private static bool HasVisibleContent(LayoutPositionableElement element)
        {
            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                foreach (LayoutPositionableElement child in panel.Children)
                {
                    if (HasVisibleContent(child))
                    {
                        return true;
                    }
                }
                return false;
            }
            LayoutPane pane = element as LayoutPane;
            return pane != null && pane.Items.Count > 0;
        }

        private void Rebuild()
        {
            // A UI element has one parent: take the contents out of the old visuals first.
            foreach (Border host in _hosts)
            {
                host.Child = null;
            }
            _hosts.Clear();
            _definitions.Clear();

            if (_root != null)
            {
                RemoveVisualChild(_root);
                _root = null;
            }
            if (_layout != null && _layout.RootPanel != null)
            {
                _root = Build(_layout.RootPanel);
            }
            if (_root != null)
            {
                AddVisualChild(_root);
            }
            InvalidateVisual();
        }

        private UIElement Build(LayoutPositionableElement element)
        {
            if (!HasVisibleContent(element))
            {
                return null;
            }
            LayoutPanel panel = element as LayoutPanel;
            if (panel != null)
            {
                return BuildPanel(panel);
            }
            return BuildPane((LayoutPane)element);
        }

        private UIElement BuildPanel(LayoutPanel panel)
        {
            bool horizontal = panel.Orientation == Orientation.Horizontal;
            Grid grid = new Grid();
            int cell = 0;
            foreach (LayoutPositionableElement child in panel.Children)
            {
                UIElement visual = Build(child);
                if (visual == null)
                {
                    continue;
                }
                if (cell > 0)
                {
                    GridSplitter splitter = new GridSplitter();
                    splitter.Background = SystemColors.ControlBrush;
                    splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                    splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    splitter.VerticalAlignment = VerticalAlignment.Stretch;
                    splitter.Focusable = false;
                    if (horizontal)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                        splitter.ResizeDirection = GridResizeDirection.Columns;
                        splitter.Width = SplitterSize;
                        Grid.SetColumn(splitter, cell);
                    }
                    else
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        splitter.ResizeDirection = GridResizeDirection.Rows;
                        splitter.Height = SplitterSize;
                        Grid.SetRow(splitter, cell);
                    }
                    grid.Children.Add(splitter);
                    cell++;
                }
                if (horizontal)
                {
                    ColumnDefinition column = new ColumnDefinition { Width = child.DockWidth, MinWidth = MinPaneSize };
                    grid.ColumnDefinitions.Add(column);
                    _definitions[child] = column;
                    Grid.SetColumn(visual, cell);
                }
                else
                {
                    RowDefinition row = new RowDefinition { Height = child.DockHeight, MinHeight = MinPaneSize };
                    grid.RowDefinitions.Add(row);
                    _definitions[child] = row;
                    Grid.SetRow(visual, cell);
                }
                grid.Children.Add(visual);
                cell++;
            }
            return grid;
        }

        private UIElement BuildPane(LayoutPane pane)
        {
            LayoutContent selected = pane.SelectedContent;
            List<LayoutContent> contents = pane.Contents;

            DockPanel header = new DockPanel();
            header.Background = SystemColors.InactiveCaptionBrush;
            DockPanel.SetDock(header, Dock.Top);

            // Only an anchorable's header gets a button here, and that button only hides it.
            // AvalonDock's anchorable title also has auto-hide and a menu, and its document tabs
            // can be closed; this stub gives documents no close button.
            LayoutAnchorable anchorable = selected as LayoutAnchorable;
            if (anchorable != null)
            {
                Path cross = new Path();
                cross.Data = Geometry.Parse("M 0,0 L 7,7 M 7,0 L 0,7");
                cross.Stroke = SystemColors.ControlTextBrush;
                cross.StrokeThickness = 1.5;
                Button hide = new Button();
                hide.Content = cross;
                hide.Padding = new Thickness(3);
                hide.Margin = new Thickness(2);
                hide.Focusable = false;
                hide.VerticalAlignment = VerticalAlignment.Center;
                hide.Click += delegate(object sender, RoutedEventArgs e) { anchorable.Hide(); };
                DockPanel.SetDock(hide, Dock.Right);
                header.Children.Add(hide);
            }

            StackPanel titles = new StackPanel();
            titles.Orientation = Orientation.Horizontal;
            foreach (LayoutContent content in contents)
            {
                titles.Children.Add(BuildTitle(pane, content, content == selected, contents.Count > 1));
            }
            header.Children.Add(titles);

            Border host = new Border();
            UIElement element = selected.Content as UIElement;
            if (element != null)
            {
                host.Child = element;
                _hosts.Add(host);
            }
            else if (selected.Content != null)
            {
                ContentPresenter presenter = new ContentPresenter();
                presenter.Content = selected.Content;
                host.Child = presenter;
            }

            DockPanel dock = new DockPanel();
            dock.Children.Add(header);
            dock.Children.Add(host);

            Border frame = new Border();
            frame.BorderBrush = SystemColors.ActiveBorderBrush;
            frame.BorderThickness = new Thickness(1);
            frame.Child = dock;
            return frame;
        }

        /// <summary>
        /// A title in a pane's header, following the content's Title. With more than one content
        /// in the pane, clicking a title shows that content.
        /// </summary>
        private static UIElement BuildTitle(LayoutPane pane, LayoutContent content, bool selected, bool selectable)
        {
            TextBlock text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = content });
            text.VerticalAlignment = VerticalAlignment.Center;
            text.Foreground = SystemColors.InactiveCaptionTextBrush;
            if (selected)
            {
                text.FontWeight = FontWeights.Bold;
            }

            Border title = new Border();
            title.Padding = new Thickness(5, 3, 5, 3);
            title.Child = text;
            if (selectable)
            {
                title.Background = selected ? SystemColors.ControlLightLightBrush : Brushes.Transparent;
                title.Cursor = Cursors.Hand;
                // A title here only selects its content on click. Dragging it does not undock the
                // content, float it in its own window or dock it elsewhere, as dragging a title or
                // tab does in AvalonDock.
                title.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs e)
                {
                    pane.SelectedContent = content;
                    e.Handled = true;
                };
            }
            return title;
        }
    }
}
