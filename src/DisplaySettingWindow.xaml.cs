/*
 * Edits the display settings in a dialog. The constructor loads the current curve colour, line
 * style and language into combo boxes. OK writes them back into App.DisplaySetting and returns
 * true; Cancel returns false and leaves the settings untouched.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 显示设置：曲线颜色、线型和界面语言（由“语言”命令应用）
    /// </summary>
    public partial class DisplaySettingWindow : WindowBase
    {
        public DisplaySettingWindow(Window owner)
        {
            InitializeComponent();
            Owner = owner;

            CurveStyleItem item = App.DisplaySetting.CurveStyleItems[0];
            groupCurve.Header = item.Name;
            // The colour choices are the names of the public static Colors properties, read by
            // reflection.
            PropertyInfo[] colors = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static);
            cmbColor.ItemsSource = colors.Select(p => p.Name).ToList();
            // Selects the first colour name whose value equals the current colour; a colour with
            // no named match leaves nothing selected.
            cmbColor.SelectedItem = colors.Where(p => (Color)p.GetValue(null) == item.clrValue).Select(p => p.Name).FirstOrDefault();
            cmbLineStyle.ItemsSource = App.DisplaySetting.LineStyleNames;
            cmbLineStyle.SelectedIndex = item.lineStyleIndex;
            cmbLanguage.SelectedIndex = (int)App.DisplaySetting.Language;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            YesButton.Click += delegate
            {
                CurveStyleItem item = App.DisplaySetting.CurveStyleItems[0];
                // With nothing selected the current colour is kept; a selected name converts back
                // to its colour.
                if (cmbColor.SelectedItem != null)
                    item.clrValue = (Color)ColorConverter.ConvertFromString((string)cmbColor.SelectedItem);
                item.lineStyleIndex = cmbLineStyle.SelectedIndex;
                App.DisplaySetting.Language = (ELanguage)cmbLanguage.SelectedIndex;
                DialogResult = true;
            };
            NoButton.Click += delegate
            {
                DialogResult = false;
            };
        }
    }
}
