using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DRANEVIO
{
    /// <summary>
    /// content is the text of the clicked button, and nKey is its 1-based key, parsed from the
    /// button name.
    /// </summary>
    public delegate void ChangeTextHandler(string content, int nKey);

    /// <summary>
    /// Interaction logic for HeaderCustom.xaml
    /// </summary>
    public partial class HeaderCustom : Window
    {
        public event ChangeTextHandler ChangeTextEvent;
        public HeaderCustom()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 按键被按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            String strBtnContent = button.Content as String;

            //获取Button按键的整数Key
            int nKey = Convert.ToInt32(button.Name.Substring(3));

            //将Button中的值通过ChangeTextEvent返回给主窗口
            //主窗口调用这个函数来改变相应表头的值
            if (ChangeTextEvent != null)
            {
                ChangeTextEvent(strBtnContent, nKey);
            }
            // Handled stops the Click from bubbling further, because the window closes right
            // after.
            e.Handled = true;

            this.Close();
        }

        /// <summary>
        /// 将多个按键添加到Grid控件中
        /// </summary>
        private void AddButtonToGrid()
        {
            //取得设置的表头选项
            Dictionary<int, string> dictParameter = CReportContents.ReportParameterDictionary();
            int nColumnCount = gridBtn.ColumnDefinitions.Count;
            int nRowCount = gridBtn.RowDefinitions.Count;

            // The first 12 slots show report parameters, and the last two show the fixed Modified
            // and Customized options.
            const int MaxButtonCount = 14;
            for (int i = 0; i < MaxButtonCount; ++i)
            {
                
                Button btn = new Button();
                btn.Name = string.Format("btn{0}", i + 1);
                if (i < (MaxButtonCount-2))
                {
                    // Dictionary keys are read as 0..Count-1. With fewer than 12 parameters the
                    // missing slots are skipped; the last two buttons are still added.
                    if (i>= dictParameter.Count)
                    {
                        continue;
                    }
                    btn.Content = dictParameter[i];
                }
                else
                {
                    btn.Content = (i == (MaxButtonCount-2))? CLanguageHelper.FromResourceDictionary("ParameterBar.CustomTableHeaderOption.Modified") : 
                                                        CLanguageHelper.FromResourceDictionary("ParameterBar.CustomTableHeaderOption.Customized");
                }
                // Only the last button is the default, so Enter picks Customized.
                btn.IsDefault = (i == (MaxButtonCount - 1));
                //计算Button控件所在Grid控件的位置
                int row = i / nColumnCount;
                int column = i % nColumnCount;
                if (row> nRowCount)
                {
                    break;
                }
                // The implicit Button style attaches OnBtnClick to these generated buttons as
                // well.
                gridBtn.Children.Add(btn);
                btn.SetValue(Grid.RowProperty, row);
                btn.SetValue(Grid.ColumnProperty, column);
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AddButtonToGrid();
        }
    }
}
