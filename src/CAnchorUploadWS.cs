/*
 * Uploads one pile test record to a web service as JSON, in four POST requests made in order:
 * login, basic information, sampled points and analysis data. SetValue must run first, because it
 * builds the three payload objects from the current project and experiment data. Send then calls
 * UploadData, which logs in for a token and posts each payload with that token as a header. It
 * stops at the first reply whose code maps to an error, or once RequestStop has raised the stop
 * flag. The basic-info reply supplies an id that is copied into the points and analysis payloads,
 * so that order is required. Send turns the outcome into an eUpLoadRes, stores a message readable
 * through GetLastError and passes the same message to ReturnParam subscribers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Threading;
using Aspose.Words;

namespace DRANEVIO
{
    /// <summary>
    /// Holds the credentials, the payloads built by SetValue and the stop flag for a single upload
    /// run.
    /// </summary>
    public class CAnchorUploadWS
    {
		/// <summary>
		/// 上传服务地址，上传前由CSystemSetData.StrUploadServerUrl设置
		/// </summary>
		public string BaseUrl { get; set; }

        public string User
        {
            set { _strUser = value; }
            get { return _strUser; }
        }
        public string PassWord
        {
            set { _strPassWord = value; }
            get { return _strPassWord; }
        }
        public string SerialNumber
        {
            set { _strSerialNumber = value; }
            get { return _strSerialNumber; }
        }
        public string DeveceNumber
        {
            set { _strDeveceNumber = value; }
            get { return _strDeveceNumber; }
        }
        /// <summary>
        /// Status text for the last run: UploadData or Send sets it on each outcome, and
        /// GetLastError and the ReturnParam event hand it out.
        /// </summary>
        private string _strLastError = String.Empty;

        private string _strUser = String.Empty;
        private string _strPassWord = String.Empty;
        private string _strSerialNumber = String.Empty;
        private string _strDeveceNumber = String.Empty;

		//API地址
        private Uri u_login { get { return new Uri(string.Format("{0}/api/login", BaseUrl)); } }
        /// <summary>
        /// Each access builds a new Uri from the current BaseUrl followed by the API path, so
        /// BaseUrl must hold an absolute URL by the time UploadData runs.
        /// </summary>
        private Uri u_sedimentBasicinfo { get { return new Uri(string.Format("{0}/api/sedimentBasicinfo", BaseUrl)); } }
        private Uri u_sedimentPointsdata { get { return new Uri(string.Format("{0}/api/sedimentPointsdata", BaseUrl)); } }
        private Uri u_sedimentAnalysisdata { get { return new Uri(string.Format("{0}/api/sedimentAnalysisdata", BaseUrl)); } }

        //基本信息数据
        private Basicinfo m_basicinfo;

        //采样数据
        private PointsdataInfo m_pointsdataInfo;

        //曲线分析数据
        private Analysisdata m_analysisdata;

        //事件处理
        private event UploadReturnMsgHandler OnReturnMsgEvent = null;
        public event UploadReturnMsgHandler ReturnParam
        {
            add { OnReturnMsgEvent += new UploadReturnMsgHandler(value); }
            remove { OnReturnMsgEvent -= new UploadReturnMsgHandler(value); }
        }

        public CAnchorUploadWS()
        {
        }
        ~CAnchorUploadWS()
        {
        }

        public string GetLastError()
        {
            return _strLastError;
        }

        /// <summary>
        /// Volatile so that a RequestStop call from another thread is seen by the thread running
        /// Send. The flag is read only between requests, so a request already under way still
        /// completes.
        /// </summary>
        private volatile bool _requestStop = false;

        public void RequestStop()
        {
            _requestStop = true;
        }

        /// <summary>
        /// Copies the project and experiment values into fresh payload objects, replacing any from
        /// an earlier call. It must run before Send, or UploadData will dereference a null
        /// m_basicinfo.
        /// </summary>
        public void SetValue()
        {
            m_basicinfo = new Basicinfo();
            m_basicinfo.vendorld = "IXREMEX";
            m_basicinfo.pileNo = App.FileProject.BoltNumber; //桩编号
            m_basicinfo.testtime = App.FileProject.TestDate + " " + App.FileProject.TestTime; //测试时间
            m_basicinfo.testUnit = App.FileProject.TestUnits; //测试单位
            m_basicinfo.projectName = App.FileProject.ProName; //工程名称
            // Depths are divided by 1000, so a Holedeep of 25000 is sent as 25.
            m_basicinfo.depth = App.AppFile.ExpParameter.Holedeep / 1000.0f; //孔深,单位 米
            m_basicinfo.diameter = App.AppFile.ExpParameter.HoleDiameter; //桩径,单位 毫米
            m_basicinfo.beginDepth = App.AppFile.ExpParameter.InitDepth / 1000.0f; //测试起始深度
            m_basicinfo.drillingtime = App.FileProject.TestDate + " " + App.FileProject.TestTime; //成孔时间
            m_basicinfo.moveStep = App.AppFile.ExpParameter.Distance; //采样间隔,单位 米
            m_basicinfo.pulleyDiameter = App.AppFile.ExpParameter.PulleyDiameter; //测试滑轮直径
            m_basicinfo.isSignalFilt = 0;  //是否滤波
            m_basicinfo.gpsValid = 1; //GPS是否有效
            // Formatting to six decimals and parsing back rounds the coordinate, so 113.1234567 is
            // sent as 113.123457.
            m_basicinfo.gpsLongitude = Convert.ToDouble(App.AppFile.ExpParameter.Longitude.ToString("0.000000")); //GPS经度
            m_basicinfo.gpsLatitude = Convert.ToDouble(App.AppFile.ExpParameter.Latitude.ToString("0.000000")); //GPS纬度

            m_pointsdataInfo = new PointsdataInfo();
			
            DataCollection datas = App.AppFile.Datas;
            int nCount = datas.Count;
            // Only points marked valid are sent, in collection order. Depth/1000 rounded to two
            // places goes into angle and resistivity rounded to two places goes into pressure, so
            // a Depth of 1234 is sent as an angle of 1.23.
            for (int nIndex = 0; nIndex < nCount; nIndex++)
            {
                if (!datas[nIndex].IsValid) continue;
                Pointsdata pd = new Pointsdata();
                pd.length = 0;
                pd.angle = Convert.ToDouble((datas[nIndex].Depth/1000.0).ToString("0.00"));
                pd.pressure = Convert.ToDouble(datas[nIndex].Resistivity.ToString("0.00"));
                m_pointsdataInfo.pointsData.Add(pd);
            }

            //曲线分析数据
            m_analysisdata = new Analysisdata();
            m_analysisdata.sdtImage = "";
            // Multiplied by 10 before sending, so a CZPly of 3 is sent as 30.
            m_analysisdata.thickness = App.AppFile.ExpParameter.CZPly * 10; //沉渣, 厚度单位: 毫米
        }

        /// <summary>
        /// Clears the stop flag first, so a stop requested during an earlier run does not cancel
        /// this one.
        /// </summary>
        public eUpLoadRes Send()
        {
            _requestStop = false;

            eUpLoadRes res = eUpLoadRes.RES_SEND_FAILED;
            try
            {

                bool bSuccessed = true;

                if (!UploadData())
                {
                    bSuccessed = false;
                }

                // A plain failure leaves the message that UploadData set and returns
                // RES_SEND_FAILED. A failure after a stop request overwrites that message and
                // returns RES_SEND_PAUSE instead.
                if (bSuccessed)
                {
                    _strLastError = "上传完成";
                    res = eUpLoadRes.RES_SEND_SUCCESSED;
                }
                else if (_requestStop)
                {
                    _strLastError = "用户强制退出";
                    res = eUpLoadRes.RES_SEND_PAUSE;
                }

                SendReturnMsg();

                return res;
            }
            catch (Exception exc)
            {
                // Reached on any thrown exception, for example a WebException when GetResponse
                // meets a connection failure or an error status. The result stays RES_SEND_FAILED
                // and the specific cause is replaced by a generic message.
                Console.WriteLine(exc.Message);
                _strLastError = "上传异常:请检查服务器是否已经打开！";
                SendReturnMsg();
            }
            return res;
        }

        /// <summary>
        /// Invokes subscribers synchronously on the thread that called Send, then pauses for 2 ms.
        /// </summary>
        private void SendReturnMsg()
        {
            if (OnReturnMsgEvent != null)
            {
                OnReturnMsgEvent(_strLastError);
            }
            Thread.Sleep(2);
        }

        /// <summary>
        /// Runs the four requests, returning false at the first failure or stop check, with
        /// _strLastError describing the failed step. Serial and device numbers are copied here
        /// rather than in SetValue, so changes to those properties up to the moment of sending are
        /// included.
        /// </summary>
        private bool UploadData()
        {
            m_basicinfo.serialNo = _strSerialNumber;
            m_basicinfo.machineld = _strDeveceNumber;

			//调用登录接口
            HttpWebRequest request = WebRequest.Create(u_login) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";

            // The login body carries only the user name and password. Its reply supplies the token
            // used by the later three requests.
            string strUserLogin = JsonNewtonsoft.ToJSON(new User { loginName = _strUser, password = _strPassWord });
            byte[] bs = Encoding.UTF8.GetBytes(strUserLogin);
            request.ContentLength = bs.Length;
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
            }
            // Reads the whole reply line by line and rejoins the lines with commas, trimming the
            // last comma. A one-line body passes through unchanged.
            var resultList = new List<string>();
            using (var resStream = request.GetResponse() as HttpWebResponse)
            using (var sr = new StreamReader(resStream.GetResponseStream()))
            {
                var txtResponse = sr.ReadLine();
                while (txtResponse != null)
                {
                    resultList.Add(txtResponse);
                    txtResponse = sr.ReadLine();
                }
            }

            string resultString = resultList.Aggregate("", (current, s) => current + (s + ",")).TrimEnd(',');
            var resultUserLogin = new ReslutMessage();
            resultUserLogin = JsonNewtonsoft.FromJSON<ReslutMessage>(resultString);

            // Aborting after the response is fully read releases the request. The same pattern
            // follows each later step.
            if (request != null)
            {
                request.Abort();
            }

            //读取token值
            string token = (resultUserLogin.data != null && resultUserLogin.data.token != null) ? resultUserLogin.data.token : "";

            //判断登录是否成功
            string sReturnCode = ReadReturnCode(resultUserLogin.code);
            // Success is judged only by the mapped code text, so an unlisted code counts as
            // success. In that case the token may be empty and the next call is made anyway.
            if (sReturnCode != "成功")
            {
                _strLastError = "上传异常:调用登录接口异常，错误原因：" + sReturnCode;
                return false;
            }

            // Stop checks sit between requests, so a stop leaves the server with the steps already
            // sent.
            if (_requestStop) return false;
            //调用基本数据接口
            HttpWebRequest requestBasicinfo = WebRequest.Create(u_sedimentBasicinfo) as HttpWebRequest;
            requestBasicinfo.Method = "POST";
            requestBasicinfo.ContentType = "application/json";
            //添加报头
            requestBasicinfo.Headers.Add("token", token);

			//上传基本数据
			string strBasicinfo = JsonNewtonsoft.ToJSON(m_basicinfo);
            byte[] bsBasicinfo = Encoding.UTF8.GetBytes(strBasicinfo);
            requestBasicinfo.ContentLength = bsBasicinfo.Length;
            using (Stream reqStream = requestBasicinfo.GetRequestStream())
            {
                reqStream.Write(bsBasicinfo, 0, bsBasicinfo.Length);
            }
            var resultListBasicinfo = new List<string>();
            using (var resStream = requestBasicinfo.GetResponse() as HttpWebResponse)
            using (var sr = new StreamReader(resStream.GetResponseStream()))
            {
                var txtResponse = sr.ReadLine();
                while (txtResponse != null)
                {
                    resultListBasicinfo.Add(txtResponse);
                    txtResponse = sr.ReadLine();
                }
            }

            string resultStringBasicinfo = resultListBasicinfo.Aggregate("", (current, s) => current + (s + ",")).TrimEnd(',');
            var resultBasicinfo = new ReslutBasicinfo();
            resultBasicinfo = JsonNewtonsoft.FromJSON<ReslutBasicinfo>(resultStringBasicinfo);

            // Stays empty if the reply has no data. The points and analysis payloads then go out
            // with an empty id.
            string basicinfoId = "";
            if(resultBasicinfo.data != null)
            {
              basicinfoId = resultBasicinfo.data.basicinfoId;
            }
          
            if (requestBasicinfo != null)
            {
                requestBasicinfo.Abort();
            }
            
            // The error text adds the server's msg to the mapped code text.
            string sReturnCodeBasicinfo = ReadReturnCode(resultBasicinfo.code);
            if (sReturnCodeBasicinfo != "成功")
            {
                _strLastError = "上传异常:调用基本信息数据接口异常，错误原因：" + sReturnCodeBasicinfo + "  具体原因：" + resultBasicinfo.msg;
                return false;
            }

            if (_requestStop) return false;
            //调用采样接口
            HttpWebRequest requestPoint = WebRequest.Create(u_sedimentPointsdata) as HttpWebRequest;
            requestPoint.Method = "POST";
            requestPoint.ContentType = "application/json";
			//添加报头
            requestPoint.Headers.Add("token", token);

            //上传采样数据
            m_pointsdataInfo.basicinfoId = basicinfoId;

            // Serialised only after basicinfoId is set, so the points belong to the record just
            // created.
            string strPoints = JsonNewtonsoft.ToJSON(m_pointsdataInfo);
            byte[] bsPoints = Encoding.UTF8.GetBytes(strPoints);
            requestPoint.ContentLength = bsPoints.Length;
            using (Stream reqStream = requestPoint.GetRequestStream())
            {
                reqStream.Write(bsPoints, 0, bsPoints.Length);
            }
            var resultListPoints = new List<string>();
            using (var resStream = requestPoint.GetResponse() as HttpWebResponse)
            using (var sr = new StreamReader(resStream.GetResponseStream()))
            {
                var txtResponse = sr.ReadLine();
                while (txtResponse != null)
                {
                    resultListPoints.Add(txtResponse);
                    txtResponse = sr.ReadLine();
                }
            }

            string resultStringPoints = resultListPoints.Aggregate("", (current, s) => current + (s + ",")).TrimEnd(',');
            var resultPoints = new ReslutMessage();
            resultPoints = JsonNewtonsoft.FromJSON<ReslutMessage>(resultStringPoints);
            if (requestPoint != null)
            {
                requestPoint.Abort();
            }

            string sReturnCodePoints = ReadReturnCode(resultPoints.code);
            if (sReturnCodePoints != "成功")
            {
                _strLastError = "上传异常:调用采样数据接口异常，错误原因：" + sReturnCodePoints + "  具体原因：" + resultPoints.msg;
                return false;
                }


            // Last stop check. After this the analysis upload always runs to its reply.
            if (_requestStop) return false;
			//调用曲线分析接口
            HttpWebRequest requestAnalysis = WebRequest.Create(u_sedimentAnalysisdata) as HttpWebRequest;
            requestAnalysis.Method = "POST";
            requestAnalysis.ContentType = "application/json";
			//添加报头
            requestAnalysis.Headers.Add("token", token);

			//上传曲线分析数据
            m_analysisdata.basicinfoId = basicinfoId;

            // sdtImage is always an empty string here, so only the thickness and the id carry
            // data.
            string strAnalysis = JsonNewtonsoft.ToJSON(m_analysisdata);
            byte[] bsAnalysis = Encoding.UTF8.GetBytes(strAnalysis);
            requestAnalysis.ContentLength = bsAnalysis.Length;
            using (Stream reqStream = requestAnalysis.GetRequestStream())
            {
                reqStream.Write(bsAnalysis, 0, bsAnalysis.Length);
            }
            var resultListAnalysis = new List<string>();
            using (var resStream = requestAnalysis.GetResponse() as HttpWebResponse)
            using (var sr = new StreamReader(resStream.GetResponseStream()))
            {
                var txtResponse = sr.ReadLine();
                while (txtResponse != null)
                {
                    resultListAnalysis.Add(txtResponse);
                    txtResponse = sr.ReadLine();
                }
            }

            string resultStringAnalysis = resultListAnalysis.Aggregate("", (current, s) => current + (s + ",")).TrimEnd(',');
            var resultAnalysis = new ReslutMessage();
            resultAnalysis = JsonNewtonsoft.FromJSON<ReslutMessage>(resultStringAnalysis);
            if (requestAnalysis != null)
            {
                requestAnalysis.Abort();
            }

            string sReturnCodeAnalysis = ReadReturnCode(resultAnalysis.code);
            if (sReturnCodeAnalysis != "成功")
            {
                _strLastError = "上传异常:调用分析数据接口异常，错误原因：" + sReturnCodeAnalysis + "  具体原因：" + resultAnalysis.msg;
                return false;
            }

            // Also set by Send on success. Setting it here keeps the message correct when
            // UploadData is called from elsewhere.
            _strLastError = "上传完成";

            return true;
        }

        //解析返回码
        private string ReadReturnCode(string sCode)
        {
            // Starts as the success text and keeps it for any code not listed, including null.
            // Callers compare against this exact string to decide success.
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
                    strErr = "成功";
                    break;
            }
            return strErr;
        }

        /// <summary>
        /// PAUSE is -1, FAILED is 0 and SUCCESSED is 1. Send starts from FAILED, so every path it
        /// does not mark otherwise reports a failure.
        /// </summary>
        public enum eUpLoadRes
        {
            RES_SEND_PAUSE = -1,
            RES_SEND_FAILED,
            RES_SEND_SUCCESSED
        };

    }
}
