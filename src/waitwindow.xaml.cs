using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DRANEVIO
{
    /// <summary>
    /// waitwindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            InitializeComponent();
        }
       
        private Storyboard showClockFaceStoryboard;
        private Storyboard hideClockFaceStoryboard;
        private string Prompt = "正在执行任务中,请稍后.....";
        /// <summary>
        /// Runs once the window is loaded: it looks up both storyboards, shows the starting prompt,
        /// starts the show animation and then starts the one-second prompt updates.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Find the storyboards in the window's resources
            showClockFaceStoryboard = (Storyboard)Resources["ShowClockFaceStoryboard"];
            hideClockFaceStoryboard = (Storyboard)Resources["HideClockFaceStoryboard"];

            // Stop the storyboards once this window is closed
            this.Closed += delegate(object s, EventArgs ev)
            {
                showClockFaceStoryboard.Stop(this);
                hideClockFaceStoryboard.Stop(this);
            };
            this.tbPrompt.Text = Prompt;
            showClockFaceStoryboard.Begin(this);
            StartClock();
           
        }

        

        private void HideClockFaceStoryboard_Completed(object sender, EventArgs e)
        {
        }

        public void StartClock()
        {
            System.Threading.Tasks.Task.Run(new Action(ContinueFetch));
        }
        /// <summary>
        /// 继续
        /// </summary>
        private void ContinueFetch()
        {
            // This runs on a thread-pool thread through Task.Run. It waits one second, then
            // passes the text change to the UI thread through the Dispatcher, because WPF controls
            // may only be touched on their own thread.
            System.Threading.Thread.Sleep(1000);
            // The window's dispatcher shuts down when CustomWait.Stop closes it; the passes end there.
            if (this.tbPrompt.Dispatcher.HasShutdownStarted)
                return;
            this.tbPrompt.Dispatcher.BeginInvoke(new Action(() => {
                   Prompt = NewPrompt;
                 this.tbPrompt.Text = Prompt;
            }), null);
            // Queues the next one-second pass as another asynchronous call.
            System.Threading.Tasks.Task.Run(new Action(ContinueFetch));
        }
        /// <summary>
        /// Counts the trailing dots of Prompt, or returns -1 when Prompt is null or empty. For
        /// example, "请稍后....." gives 5.
        /// </summary>
        private int PromptWaitNum
        {
            get
            {
                if (string.IsNullOrEmpty(Prompt))
                    return -1;
                string tmp = Prompt.TrimEnd(new char[] { '.' });
                return Prompt.Length - tmp.Length;
            }
        }
        /// <summary>
        /// Adds one dot per pass until there are five, then strips them so the cycle starts again.
        /// So 4 dots become 5, and 5 become none.
        /// </summary>
        private string NewPrompt
        {
            get
            {
                int nDots = PromptWaitNum;
                if (nDots == -1)
                    return "正在执行任务中,请稍后";
                if (nDots >= 5)
                {
                    return Prompt.TrimEnd(new char[] { '.' });
                }
                return Prompt + ".";
            }
        }
    }
}
