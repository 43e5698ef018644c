// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written to the members this program uses.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Two small stacked repeat buttons, up and down. Each press (and each repeat while held)
    /// raises the bubbling routed event Spin with the matching SpinDirection. The Up and Down keys
    /// do the same while the control has the keyboard focus. The visuals are built in code.
    /// </summary>
    public class ButtonSpinner : Control
    {
        public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent(
            "Spin", RoutingStrategy.Bubble, typeof(EventHandler<SpinEventArgs>), typeof(ButtonSpinner));

        private readonly Grid _root;

        static ButtonSpinner()
        {
            FocusableProperty.OverrideMetadata(typeof(ButtonSpinner), new FrameworkPropertyMetadata(true));
        }

        public ButtonSpinner()
        {
            _root = new Grid();
            _root.RowDefinitions.Add(new RowDefinition());
            _root.RowDefinitions.Add(new RowDefinition());

            RepeatButton up = CreateButton("M 0,5 L 4,0 L 8,5 Z", SpinDirection.Increase);
            RepeatButton down = CreateButton("M 0,0 L 8,0 L 4,5 Z", SpinDirection.Decrease);
            Grid.SetRow(down, 1);
            _root.Children.Add(up);
            _root.Children.Add(down);

            AddVisualChild(_root);
        }

        /// <summary>
        /// Raised once for every press of a button (repeating while it is held down).
        /// </summary>
        public event EventHandler<SpinEventArgs> Spin
        {
            add { AddHandler(SpinEvent, value); }
            remove { RemoveHandler(SpinEvent, value); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _root;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            if (e.Key == Key.Up)
            {
                OnSpin(SpinDirection.Increase);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                OnSpin(SpinDirection.Decrease);
                e.Handled = true;
            }
        }

        private void OnSpin(SpinDirection direction)
        {
            RaiseEvent(new SpinEventArgs(SpinEvent, direction));
        }

        private RepeatButton CreateButton(string arrowGeometry, SpinDirection direction)
        {
            Path arrow = new Path();
            arrow.Data = Geometry.Parse(arrowGeometry);
            arrow.Fill = SystemColors.ControlTextBrush;
            arrow.HorizontalAlignment = HorizontalAlignment.Center;
            arrow.VerticalAlignment = VerticalAlignment.Center;

            RepeatButton button = new RepeatButton();
            button.Content = arrow;
            button.Width = 17;
            button.MinHeight = 9;
            button.Padding = new Thickness(0);
            button.Focusable = false;
            button.Click += delegate(object sender, RoutedEventArgs e)
            {
                if (IsEnabled)
                {
                    OnSpin(direction);
                }
            };
            return button;
        }
    }
}
