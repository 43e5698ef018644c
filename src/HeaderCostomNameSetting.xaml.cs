/*
 * Dialog that asks for a mode name and reports the outcome through IResult and ModeName, which the
 * caller reads after the window has closed.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRANEVIO
{
    /// <summary>
    /// Interaction logic for HeaderCostomNameSetting.xaml
    /// </summary>
    public partial class HeaderCostomNameSetting : Window
    {
        /// <summary>
        /// Starts at 0 and only OK sets it to 1, so closing the window any other way reads the same
        /// as Cancel.
        /// </summary>
        private int _iresult = 0;
        private string _modeName = null;

        public int IResult
        {
            get { return _iresult; }
            set { _iresult = value; }
        }

        public string ModeName
        {
            get { return _modeName; }
            set { _modeName = value; }
        }

        public HeaderCostomNameSetting()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 点击OK的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnOK(object sender, RoutedEventArgs e)
        {
            // The text is taken as typed, empty text included, and only here; Cancel leaves
            // ModeName as it was.
            _modeName = txtModeName.Text;
            _iresult = 1;//返回1
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnCancel(object sender, RoutedEventArgs e)
        {
            _iresult = 0;//返回0
            this.Close();
        }
    }
}
