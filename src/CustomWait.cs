/*
 * Shows a wait window on a separate STA thread with its own dispatcher loop, so the window keeps
 * redrawing while the calling thread is busy. Start blocks until the window is shown, and Stop
 * hands the closing back to that thread.
 */
using System.Threading;
using System.Windows.Threading;

namespace DRANEVIO
{
    /// <summary>
    /// 等待窗口。窗口运行在自己的线程上，UI线程忙于导出时它仍能显示和刷新。
    /// </summary>
    public static class CustomWait
    {
        private static WaitWindow _waitWindow;

        public static void Start()
        {
            // A second Start while the window is up does nothing.
            if (_waitWindow != null)
                return;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                _waitWindow = new WaitWindow() { ShowActivated = false, Topmost = true };
                _waitWindow.Show();
                shown.Set();
                Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Waiting here ensures that a Stop right after Start finds the window already
            // assigned.
            shown.WaitOne();
        }

        public static void Stop()
        {
            WaitWindow wnd = _waitWindow;
            // The field is cleared first so a later Start can open a new window. InvokeShutdown
            // ends Dispatcher.Run, and the thread then exits; Stop itself does not wait.
            _waitWindow = null;
            if (wnd == null)
                return;
            wnd.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                wnd.Close();
                wnd.Dispatcher.InvokeShutdown();
            }));
        }
    }
}
