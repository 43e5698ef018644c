/*
 * Runs the upload control's Send on a dedicated worker thread and reports completion through an
 * event. Callers use Start, RequestPause, RequestContinue and RequestStop. The worker reads the
 * volatile stop and pause flags, and the UI can poll GetState. Each run performs at most one Send
 * and then stops itself. As its final act it raises the "上传结束" message and then marks itself
 * finished. A later Start therefore joins the old thread and creates a new one.
 */
using System.Windows;
using System.Threading;

namespace DRANEVIO
{
    public class CWSThread
    {
        public enum eWSThreadState
        {
            /// <summary>
            /// WORKING is -1 and FINISHED is 1, so callers should compare against the named values,
            /// not against zero or positive numbers.
            /// </summary>
            THREAD_WORKING = -1,
            THREAD_PAUSE = 0,
            THREAD_FINISHED = 1
        };

        /// <summary>
        /// 是否停止
        /// </summary>
        private volatile bool _shouldStop = true;

        /// <summary>
        /// 是否暂停
        /// </summary>
        private volatile bool _shouldPause = false;

        /// <summary>
        /// 当前线程状态
        /// </summary>
        private volatile eWSThreadState _state = eWSThreadState.THREAD_FINISHED;

        /// <summary>
        /// 上传控件
        /// </summary>
        private CAnchorUploadWS _uploadCtrl;

        /// <summary>
        /// 工作线程
        /// </summary>
        private Thread _workThread;

        // 定义事件返回的处理器原形，返回信息到调用者
        private event UploadReturnMsgHandler OnReturnEvent;
        public event UploadReturnMsgHandler ReturnParam
        {
            // The handler is stored as a new delegate wrapping value.Invoke rather than value
            // itself.
            add { OnReturnEvent += value.Invoke; }
            remove { OnReturnEvent -= value.Invoke; }
        }
        public CWSThread(CAnchorUploadWS wsCtrl)
        {
            _uploadCtrl = wsCtrl;
            _workThread = null;
            _shouldPause = false;
            _shouldStop = false;
            _state = eWSThreadState.THREAD_FINISHED;
        }
        /// <summary>
        /// Only drops the reference to the control; it does not stop or join the worker thread.
        /// </summary>
        ~CWSThread()
        {
            _uploadCtrl = null;
        }

        public void RequestStop()
        {
            _shouldStop = true;
            // Also asks the control itself to stop, so a Send already in progress gets the
            // request, not just the loop.
            if (_uploadCtrl != null)
                _uploadCtrl.RequestStop();

        }

        public void RequestPause()
        {
            _shouldPause = true;
        }

        public void RequestContinue()
        {
            _shouldPause = false;
        }

        /// <summary>
        /// Resumes a paused run while a thread exists and no stop was requested. Otherwise it stops
        /// the control, waits for the earlier run to end and starts a fresh run.
        /// </summary>
        public void Start()
        {
            // Resuming is only valid while a thread object exists and no stop was requested; a run
            // that ended has set _shouldStop, so it falls to the else branch.
            if (_workThread != null && !_shouldStop)
            {
                RequestContinue();
            }
            else
            {
                RequestStop();
                // This pause gives the stopping run a moment to see the flag before Join blocks
                // the calling thread until it exits.
                System.Threading.Thread.Sleep(100);
                // The earlier run must end before the flags are reset for a new one.
                if (_workThread != null)
                {
                    _workThread.Join();
                }
                _workThread = null;
                _shouldPause = false;
                _shouldStop = false;
                // The lambda captures this, so the new thread uses whatever control _uploadCtrl
                // holds when Run starts.
                _workThread = new Thread(new ThreadStart(delegate() { this.Run(_uploadCtrl); }));
                // Single-threaded apartment must be set before Start; the thread is not a
                // background thread, so an unfinished run keeps the process alive.
                _workThread.SetApartmentState(ApartmentState.STA);
                _workThread.IsBackground = false;
                _workThread.Start();
            }
        }

        public eWSThreadState GetState()
        {
            return _state;
        }



        protected void Run(CAnchorUploadWS objCtrl)
        {
            _state = eWSThreadState.THREAD_WORKING;
            // The loop body always ends in a break after one Send, so each Start performs at most
            // one upload pass.
            while (!_shouldStop)
            {
                // Polls every 100 ms while paused, and a stop request also ends the wait, so a
                // paused thread can still be stopped.
                while (_shouldPause && !_shouldStop)
                {
                    _state = eWSThreadState.THREAD_PAUSE;
                    System.Threading.Thread.Sleep(100);
                }
                if (_shouldStop)
                {
                    break;
                }

                _state = eWSThreadState.THREAD_WORKING;

                // Blocks on this thread for as long as the upload takes; progress and errors reach
                // the caller through the control's own event.
                CAnchorUploadWS.eUpLoadRes res = objCtrl.Send();

                if (res == CAnchorUploadWS.eUpLoadRes.RES_SEND_PAUSE)
                {
                    RequestStop();
                    break;
                }
                // A pause result and every other result both end the run the same way, via
                // RequestStop and break.
                RequestStop();
                break;
            }

            // The end message is raised before the state becomes FINISHED, so a listener reacting
            // to it may still read a non-finished state.
            if (OnReturnEvent != null)
            {
                OnReturnEvent("上传结束");
            }
            _state = eWSThreadState.THREAD_FINISHED;

        }
    }
}
