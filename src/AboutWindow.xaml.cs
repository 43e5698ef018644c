/*
 * Shows a modal about box: the static Show builds the window, fills the name, version and
 * description text blocks, and blocks until the box closes. The Loaded handler turns the
 * two-button layout into one close button.
 */
using System.Windows;

namespace DRANEVIO
{
    /// <summary>
    /// 关于：软件名称和版本
    /// </summary>
    public partial class AboutWindow : WindowBase
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        public static void Show(Window owner, string title, string appName, string version, string description)
        {
            AboutWindow dlg = new AboutWindow() { Owner = owner, Title = title };
            dlg.tbAppName.Text = appName;
            dlg.tbVersion.Text = version;
            dlg.tbDescription.Text = description;
            // A null or empty description collapses its text block, so no blank line is left.
            dlg.tbDescription.Visibility = string.IsNullOrEmpty(description) ? Visibility.Collapsed : Visibility.Visible;
            dlg.ShowDialog();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NoButton.Visibility = Visibility.Collapsed;
            YesButton.Click += delegate { Close(); };
        }
    }
}
