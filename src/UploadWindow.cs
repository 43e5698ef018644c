/*
 * Upload dialog that gathers account and device fields, saves them to the app settings and starts
 * or stops a background upload through CWSThread. The single button toggles on its caption: "停止"
 * means a run is active. Worker messages come back through OnReturnMsg, which moves them to the UI
 * thread. There, LableShow resets the controls on the end message or shows a box for any other
 * message. Window_Loaded must run before the button is used, because it creates the control and
 * the thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace DRANEVIO
{
    public partial class UploadWindow : WindowBase
    {
        /// <summary>
        /// 控制对象
        /// </summary>
        private CAnchorUploadWS _uploadCtrl;
        /// <summary>
        /// 线程
        /// </summary>
        private CWSThread _uploadThread;
        /// <summary>
        /// 标记线程是否结束
        /// </summary>
        private bool _bThreadStopped = true;
        /// <summary>
        /// Fields are prefilled from the saved settings, so the last used credentials appear again.
        /// </summary>
        public UploadWindow()
        {
            InitializeComponent();
            txtUser.Text = App.SystemSetData.StrUploadUserName;
            txtPassWord.Text = App.SystemSetData.StrUploadUserPassWord;
            txtSerial.Text = App.SystemSetData.StrSerialNumber;
            txtDevece.Text = App.SystemSetData.StrDeveceNumber;
        }
        private void OnTranslateClick(object sender, RoutedEventArgs e)
        {
            // The button caption doubles as the run state; renaming the caption text without
            // changing this comparison would break stopping.
            if(btnTranslate.Content as String == "停止")
            {
                _bThreadStopped = true;
                _uploadThread.RequestStop();
            }
            else
            {
                string strUser, strPassWord, strSerialNumber, strDeveceNumber;
                strUser = txtUser.Text.Trim();
                strPassWord = txtPassWord.Text.Trim();
                strSerialNumber = txtSerial.Text.Trim();
                strDeveceNumber = txtDevece.Text.Trim();

                // Checks run after Trim, so fields holding only spaces are rejected too.
                if (String.IsNullOrEmpty(strUser) || string.IsNullOrEmpty(strPassWord)
                    || string.IsNullOrEmpty(strSerialNumber) || string.IsNullOrEmpty(strDeveceNumber))
                {
                    myMessageBox.Show("输入不合法,请检查!!!");
                    return;
                }
                App.SystemSetData.StrUploadUserName = strUser;
                App.SystemSetData.StrUploadUserPassWord = strPassWord;
                App.SystemSetData.StrSerialNumber = strSerialNumber;
                App.SystemSetData.StrDeveceNumber = strDeveceNumber;
                // Settings are saved before the upload starts, so valid input is kept even if the
                // upload later fails.
                CSystemSetData.WriteOptionConfig(App.SystemSetData);

                // SetValue is called before the credentials and URL are assigned, so the fields
                // set below are the ones in force when Send runs.
                _uploadCtrl.SetValue();
                _uploadCtrl.User = strUser;
                _uploadCtrl.PassWord = strPassWord;
                _uploadCtrl.SerialNumber = strSerialNumber;
                _uploadCtrl.DeveceNumber = strDeveceNumber;
                _uploadCtrl.BaseUrl = App.SystemSetData.StrUploadServerUrl;

                // Inputs stay disabled until LableShow receives "上传结束" from the thread.
                EnablePartControl(false);
                btnTranslate.Content = "停止";
                _bThreadStopped = false;
                // Start on a finished thread joins it and creates a new worker; the first call
                // always takes that path because no thread exists yet.
                _uploadThread.Start();
            }
        }
        private void OnReturnMsg(string strMsg)
        {
            // Called on the worker thread; BeginInvoke queues LableShow on the UI dispatcher
            // without waiting, so the worker is not blocked by a message box.
            this.Dispatcher.BeginInvoke(new UploadReturnMsgHandler(LableShow), new object[] { strMsg });
        }
        private void LableShow(string strShow)
        {
            // "上传结束" is the text CWSThread raises when a run ends, whatever its result, so this
            // branch is the one place the UI returns to idle.
            if(strShow.CompareTo("上传结束") == 0)
            {
                _bThreadStopped = true;
                btnTranslate.Content = "传输";
                EnablePartControl(true);
            }
            else if (strShow.CompareTo("上传完成") == 0)
            {
                myMessageBox.Show("上传成功！");
            }
            else if(strShow != "")
            {
                myMessageBox.Show(strShow);
            }
            else
            {
                // An empty message is treated as an error report.
                myMessageBox.Show("上传异常！");
            }
        }
        private void DoClosed()
        {
            // Only waits when a run was started and not stopped from the button; it polls every
            // 100 ms on the UI thread until the worker reports FINISHED.
            if (!_bThreadStopped)
            {
                if (_uploadThread != null)
                {
                    if (_uploadThread.GetState() != CWSThread.eWSThreadState.THREAD_FINISHED)
                    {
                        // 有粘连风险
                        _uploadThread.RequestStop();
                        while (_uploadThread != null && _uploadThread.GetState() != CWSThread.eWSThreadState.THREAD_FINISHED)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
            }
        }
        private void EnablePartControl(bool bEnable)
        {
            txtUser.IsEnabled = bEnable;
            txtPassWord.IsEnabled = bEnable;
            txtSerial.IsEnabled = bEnable;
            txtDevece.IsEnabled = bEnable;
        }
        /// <summary>
        /// Maps a server result code string to a display message; "0" and any code not listed keep
        /// the default "成功", so "-7" would also read as success.
        /// </summary>
        private string ReadReturnCode(string sCode)
        {
            string strErr = "成功";
            switch (sCode)
            {
                case "-1":
                    strErr = "token不能为空";
                    break;
                case "-2":
                    strErr = "token失效，重新登录";
                    break;
                case "-3":
                    strErr = "试验方法值范围错误";
                    break;
                case "-4":
                    strErr = "参数错误";
                    break;
                case "-5":
                    strErr = "重复数据，不能上传";
                    break;  
                case "-6":
                    strErr = "桩基本信息未上传";
                    break;
                case "-10":
                    strErr = "登录账号、密码错误";
                    break;
                case "500":
                    strErr = "服务器内部错误，联系管理员";
                    break;
                case "0":
                    break;
            }
            return strErr;
        }

        private void OnQuitClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            YesButton.Visibility = System.Windows.Visibility.Collapsed;
            NoButton.Visibility = System.Windows.Visibility.Collapsed;

            // Both the control and the thread report through OnReturnMsg.
            _uploadCtrl = new CAnchorUploadWS();
            // Both the control and the thread report through OnReturnMsg, so messages from Send
            // and the end message arrive by the same path.
            _uploadCtrl.ReturnParam += OnReturnMsg;
            _uploadThread = new CWSThread(_uploadCtrl);
            _uploadThread.ReturnParam += OnReturnMsg;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            DoClosed();
        }
    }
}
