/*
 * A header/footer settings control that edits the shared App.PrintPageInfo object. The IsHead
 * property decides whether the Head* or the Foot* properties are edited and which localized labels
 * are shown. When the control loads, it builds the bindings from its check box, text boxes and
 * combo boxes to the chosen properties. The spinner changes the chosen height directly on the same
 * object, so the bound text box follows it. The bindings are built only in the Loaded handler, so
 * IsHead must be set before the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace DRANEVIO
{
    /// <summary>
    /// printheaderfoot.xaml 的交互逻辑
    /// </summary>
    public partial class PrintHeaderFoot : UserControl
    {
        /// <summary>
        /// The default is true, so a control that never sets IsHead edits the header settings.
        /// </summary>
        public static readonly DependencyProperty IsHeadProperty =
          DependencyProperty.Register("IsHead", typeof(bool), typeof(PrintHeaderFoot),
          new UIPropertyMetadata(true));

        public bool IsHead
        {
            get { return (bool)GetValue(IsHeadProperty); }
            set { SetValue(IsHeadProperty, value); }
        }

        public PrintHeaderFoot()
        {
            InitializeComponent();
        }

        private void btnsH_Spin(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Decrease)
            {
                if (IsHead)
                {
                    // A decrease stops at zero, because a height below 1 is left unchanged. An
                    // increase has no upper limit in this control.
                    if (App.PrintPageInfo.HeadHeight >= 1)
                        App.PrintPageInfo.HeadHeight--;
                }
                else if (App.PrintPageInfo.FootHeight >= 1)
                    App.PrintPageInfo.FootHeight--;
            }
            else
            {
                if (IsHead)
                    App.PrintPageInfo.HeadHeight++;
                else
                    App.PrintPageInfo.FootHeight++;
            }
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Each widget needs its own Binding because each path differs. All of them share
            // App.PrintPageInfo as their source, and the paths are filled in below depending on
            // IsHead.
            var bdIsCheck=new Binding{Source = App.PrintPageInfo};
            var bdHeight = new Binding { Source = App.PrintPageInfo };
            var bdPosIndex = new Binding { Source = App.PrintPageInfo };
            var bdFontIndex = new Binding { Source = App.PrintPageInfo };
            var bdContent = new Binding { Source = App.PrintPageInfo };

            if (IsHead)
            {
                group.Header = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.Header");
                check1.Content = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.PrintHeader");
                labelContent.Content = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.HeaderContent");
                bdIsCheck.Path = new PropertyPath("IsCheckHead");
                bdHeight.Path = new PropertyPath("HeadHeight");
                bdPosIndex.Path = new PropertyPath("HeadPosIndex");
                bdFontIndex.Path = new PropertyPath("HeadFontIndex");
                bdContent.Path = new PropertyPath("HeadContent");
            }
            else
            {
                group.Header = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.Footer");
                check1.Content = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.PrintFooter");
                labelContent.Content = CLanguageHelper.FromResourceDictionary("PrintPageSetting.HeaderFooter.FooterContent");
                bdIsCheck.Path = new PropertyPath("IsCheckFoot");
                bdHeight.Path = new PropertyPath("FootHeight");
                bdPosIndex.Path = new PropertyPath("FootPosIndex");
                bdFontIndex.Path = new PropertyPath("FootFontIndex");
                bdContent.Path = new PropertyPath("FootContent");
            }

            this.check1.SetBinding(CheckBox.IsCheckedProperty, bdIsCheck);
            // Shows the same height property that btnsH_Spin changes, so spinner clicks appear in
            // this box.
            txtHeight.SetBinding(TextBox.TextProperty, bdHeight);
            cmbBoxPos.SetBinding(ComboBox.SelectedIndexProperty, bdPosIndex);
            // The font list is assigned before the index binding, so the bound SelectedIndex
            // points into FontFamilyNames entries that already exist.
            cmbBoxFontName.ItemsSource = App.PrintPageInfo.FontFamilyNames;
            cmbBoxFontName.SetBinding(ComboBox.SelectedIndexProperty, bdFontIndex);
            txtContent.SetBinding(TextBox.TextProperty,bdContent);
            
      
        }
    }
}
