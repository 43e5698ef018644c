/*
 * Base user control that takes its style from the application resource UserControlStaticStyle when
 * it is constructed and looks up UserControlBaseTemplate when it loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRANEVIO
{
    public class UserControlBase : System.Windows.Controls.UserControl
    {
        public UserControlBase()
        {
            InitializeStyle();
            this.Loaded += delegate
            {
                // Loaded fires again whenever the control re-enters the visual tree, so this
                // lookup runs on every such load.
                InitializeEvent();
            };
        }

        private void InitializeStyle()
        {
            this.Style = (Style)Application.Current.Resources["UserControlStaticStyle"];
        }

        private void InitializeEvent()
        {
            ControlTemplate cTemplate = (ControlTemplate)Application.Current.Resources["UserControlBaseTemplate"];
        }
    }
}
