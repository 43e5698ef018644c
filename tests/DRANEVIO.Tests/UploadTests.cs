/*
 * Tests the upload control and its worker thread against a stub server process started on a
 * loopback port with the account user/pass. StartServer and NewControl set up each network test,
 * each of which kills the server in a finally block. The private Run method of CWSThread is
 * reached through reflection and invoked directly, so no STA thread is needed. The tests check the
 * result and message of a login with a wrong password, that messages reach only the subscribers of
 * the running control and thread, and that a stop request ends a run paused before it began.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// Starts stubs/UploadServer on a free loopback port with the account user/pass.
        /// </summary>
        private static Process StartServer(out string baseUrl)
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped so the server
            // process can bind that port itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port;
            ProcessStartInfo psi = new ProcessStartInfo("dotnet");
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UploadServer.dll"));
            // The server gets the address with a trailing slash, while baseUrl, used by the
            // controls, keeps none.
            psi.ArgumentList.Add(baseUrl + "/");
            psi.ArgumentList.Add("user");
            psi.ArgumentList.Add("pass");
            // Standard output is redirected so the server's ready line can be read; redirection
            // requires UseShellExecute to be false.
            psi.RedirectStandardOutput = true;
            psi.UseShellExecute = false;
            Process server = Process.Start(psi);
            // The server prints its first line once it listens.
            server.StandardOutput.ReadLine();
            return server;
        }

        /// <summary>
        /// Looked up once; Run is an instance method that takes one argument, so each call passes a
        /// one-element array.
        /// </summary>
        private static readonly MethodInfo RunMethod =
            typeof(CWSThread).GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// A control for user/password at baseUrl. SetValue reads the open file through App (WPF);
        /// the login comes first, so an empty basic-info block is enough.
        /// </summary>
        private static CAnchorUploadWS NewControl(string baseUrl, string password)
        {
            CAnchorUploadWS ws = new CAnchorUploadWS();
            // Sets the private basic-info field to an empty Basicinfo; the login runs first, so no
            // file data is needed.
            typeof(CAnchorUploadWS).GetField("m_basicinfo", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(ws, new Basicinfo());
            ws.BaseUrl = baseUrl;
            ws.User = "user";
            ws.PassWord = password;
            return ws;
        }

        [Fact]
        public void WrongPasswordEndsWithTheLoginMessage()
        {
            string baseUrl;
            using (Process server = StartServer(out baseUrl))
            {
                try
                {
                    CAnchorUploadWS ws = NewControl(baseUrl, "wrong");
                    string message = null;
                    // The handler keeps only the last message raised.
                    ws.ReturnParam += delegate(string s) { message = s; };

                    Assert.Equal(CAnchorUploadWS.eUpLoadRes.RES_SEND_FAILED, ws.Send());
                    Assert.Equal("上传异常:调用登录接口异常，错误原因：登录账号、密码错误", message);
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void MessagesReachOnlyTheSendersSubscribers()
        {
            string baseUrl;
            using (Process server = StartServer(out baseUrl))
            {
                try
                {
                    // The handlers of an upload window closed earlier.
                    List<string> old = new List<string>();
                    CAnchorUploadWS oldWs = NewControl(baseUrl, "wrong");
                    oldWs.ReturnParam += delegate(string s) { old.Add(s); };
                    // This thread is never run; only its subscriber matters.
                    new CWSThread(oldWs).ReturnParam += delegate(string s) { old.Add(s); };

                    CAnchorUploadWS ws = NewControl(baseUrl, "wrong");
                    // Running the new thread with the wrong password raises the login error, which
                    // must not reach either earlier handler.
                    RunMethod.Invoke(new CWSThread(ws), new object[] { ws });
                    Assert.Empty(old);
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void StopEndsAPausedRun()
        {
            CWSThread thread = new CWSThread(new CAnchorUploadWS());
            // The pause is requested before Run starts.
            thread.RequestPause();
            // Start cannot run here (it asks for an STA thread), so Run runs on a thread of its own.
            Thread worker = new Thread(delegate() { RunMethod.Invoke(thread, new object[] { null }); });
            // A background thread cannot keep the test process alive if Run never returns.
            worker.IsBackground = true;
            worker.Start();
            Assert.True(SpinWait.SpinUntil(() => thread.GetState() == CWSThread.eWSThreadState.THREAD_PAUSE, 5000));

            thread.RequestStop();
            // Join returns false if the worker is still running after five seconds, which fails
            // the test.
            Assert.True(worker.Join(5000));
        }
    }
}
