// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written to the members this program uses.
using System;
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Data of ButtonSpinner.Spin: the direction of the button that was pressed.
    /// </summary>
    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(RoutedEvent routedEvent, SpinDirection direction)
            : base(routedEvent)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; private set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            EventHandler<SpinEventArgs> handler = genericHandler as EventHandler<SpinEventArgs>;
            if (handler != null)
            {
                handler(genericTarget, this);
            }
            else
            {
                base.InvokeEventHandler(genericHandler, genericTarget);
            }
        }
    }
}
