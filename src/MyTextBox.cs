/*
 * Tracks whether a cell was last pressed with the right button, so focus handling can tell
 * context-menu clicks from edits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRANEVIO
{
    /// <summary>
    /// 表格中的电阻率单元格：记录最近一次按下的是否为右键，右键点击获得焦点时不进入编辑
    /// </summary>
    public class MyTextBox : TextBox
    {
        public bool IsRightBtnClick { get; set; }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Set before base handling, which may move focus.
            IsRightBtnClick = (e.ChangedButton == MouseButton.Right);
            base.OnPreviewMouseDown(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // 键盘等其他方式再获得焦点时不算右键
            IsRightBtnClick = false;
            base.OnLostFocus(e);
        }
    }
}
