/*
 * Wraps WPF message boxes so prompts and OK/Cancel questions carry the application name as
 * caption, and gives design-mode and DPI scale checks used by controls.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 消息框
    /// </summary>
    public static class myMessageBox
    {
        public static void Show(string strMessage)
        {
            MessageBox.Show(strMessage, myAppVersionInfo.AppName);
        }

        public static void Show(string strMessage, string strCaption)
        {
            MessageBox.Show(strMessage, strCaption);
        }
    }

    public static class MyHelper
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public static void ShowPromptMessage(string strMessage)
        {
            MessageBox.Show(strMessage, myAppVersionInfo.AppName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 询问信息：确定或取消
        /// </summary>
        public static IxremexMessageBoxResult ShowQuesitionMessage(string strMessage)
        {
            MessageBoxResult result = MessageBox.Show(strMessage, myAppVersionInfo.AppName, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            // Any result other than OK, including closing the box, maps to Result_Cancel, so
            // callers only need to test for Result_Ok.
            return (result == MessageBoxResult.OK) ? IxremexMessageBoxResult.Result_Ok : IxremexMessageBoxResult.Result_Cancel;
        }

        public static bool IsInDesignMode(DependencyObject obj)
        {
            // Lets controls skip work that needs the running application when they are shown in
            // the designer.
            return DesignerProperties.GetIsInDesignMode(obj);
        }

        /// <summary>
        /// 屏幕缩放比例（1.0为96 DPI）
        /// </summary>
        public static double GetScreenScaleRate()
        {
            Window wnd = Application.Current.MainWindow;
            // DpiScaleX is the main window's horizontal scale, e.g. 1.5 at 144 DPI; before a main
            // window exists the rate falls back to 1.0.
            return (wnd == null) ? 1.0 : VisualTreeHelper.GetDpi(wnd).DpiScaleX;
        }
    }
}
