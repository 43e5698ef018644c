// Stand-in for the upload web service that the program's upload (src/CAnchorUploadWS.cs) posts
// to: the four endpoints, the checks they make and what they keep, in memory.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UploadServer
{
    /// <summary>One reply: the HTTP status and the JSON {code, msg[, data]}.</summary>
    internal class Reply
    {
        public Reply(int status, string code, string message, JObject data)
        {
            Status = status;
            Code = code;
            Message = message;
            Data = data;
        }

        public int Status { get; private set; }
        public string Code { get; private set; }
        public string Message { get; private set; }
        public JObject Data { get; private set; }

        /// <summary>The reply as one line of JSON. The code is a string, as the program reads it.</summary>
        public string ToJsonLine()
        {
            JObject json = new JObject();
            json["code"] = Code;
            json["msg"] = Message;
            if (null != Data)
            {
                json["data"] = Data;
            }
            return json.ToString(Formatting.None) + "\n";
        }
    }

    /// <summary>What one pile's upload has delivered so far.</summary>
    internal class PileRecord
    {
        public JObject Basicinfo;
        public JArray PointsData;
        public JObject Analysisdata;
    }

    internal class UploadService
    {
        // The codes the program knows (CAnchorUploadWS.ReadReturnCode) and the texts it shows.
        private const string Success = "0";
        private const string TokenEmpty = "-1";
        private const string TokenInvalid = "-2";
        private const string ParameterError = "-4";
        private const string BasicinfoMissing = "-6";
        private const string WrongLogin = "-10";

        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(2);

        private static readonly string[] IdentifierFields = { "vendorld", "serialNo", "machineld", "pileNo" };
        private static readonly string[] TextFields = { "testtime", "testUnit", "projectName", "drillingtime" };
        private static readonly string[] NumberFields = { "depth", "beginDepth", "pulleyDiameter", "gpsLongitude", "gpsLatitude" };
        private static readonly string[] IntegerFields = { "diameter", "moveStep", "isSignalFilt", "gpsValid" };

        private readonly string _loginName;
        private readonly string _password;
        private readonly string _basePath;
        private readonly Dictionary<string, DateTime> _tokens = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, PileRecord> _piles = new Dictionary<string, PileRecord>();
        private int _lastBasicinfoId;

        /// <param name="basePath">Path of the listening address; the endpoints lie below it.</param>
        public UploadService(string loginName, string password, string basePath)
        {
            _loginName = loginName;
            _password = password;
            _basePath = basePath.TrimEnd('/');
        }

        /// <summary>Answers one request; outcome tells the console what happened.</summary>
        public Reply Handle(string method, string path, string contentType, string token, string body,
            out string outcome)
        {
            // The program joins its base address and "/api/..." itself, so doubled slashes may come.
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            string endpoint = path.StartsWith(_basePath + "/", StringComparison.Ordinal)
                ? path.Substring(_basePath.Length) : null;
            if (endpoint != "/api/login" && endpoint != "/api/sedimentBasicinfo"
                && endpoint != "/api/sedimentPointsdata" && endpoint != "/api/sedimentAnalysisdata")
            {
                outcome = "no such endpoint";
                return new Reply(404, "404", "接口不存在", null);
            }
            if (method != "POST")
            {
                outcome = "only POST is served";
                return new Reply(405, ParameterError, "参数错误：只接受 POST", null);
            }
            if (null == contentType || !contentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                outcome = "Content-Type is not application/json";
                return new Reply(415, ParameterError, "参数错误：Content-Type 须为 application/json", null);
            }

            JObject json = ParseObject(body);
            if (null == json)
            {
                return Fail(ParameterError, "参数错误：请求体不是 JSON 对象", out outcome, "body is not a JSON object");
            }

            if (endpoint == "/api/login")
            {
                return Login(json, out outcome);
            }

            if (string.IsNullOrWhiteSpace(token))
            {
                return Fail(TokenEmpty, "token不能为空", out outcome, "no token header");
            }
            DateTime expires;
            if (!_tokens.TryGetValue(token, out expires) || expires <= DateTime.Now)
            {
                _tokens.Remove(token);
                return Fail(TokenInvalid, "token失效，重新登录", out outcome, "token not issued here or expired");
            }

            if (endpoint == "/api/sedimentBasicinfo")
            {
                return UploadBasicinfo(json, out outcome);
            }
            if (endpoint == "/api/sedimentPointsdata")
            {
                return UploadPointsdata(json, out outcome);
            }
            return UploadAnalysisdata(json, out outcome);
        }

        private Reply Login(JObject json, out string outcome)
        {
            string loginName = StringOf(json["loginName"]);
            string password = StringOf(json["password"]);
            if (string.IsNullOrEmpty(loginName) || string.IsNullOrEmpty(password))
            {
                return Fail(ParameterError, "参数错误：loginName 与 password 不能为空", out outcome,
                    "loginName or password missing");
            }
            if (loginName != _loginName || password != _password)
            {
                return Fail(WrongLogin, "登录账号、密码错误", out outcome, "wrong login name or password for \"" + loginName + "\"");
            }

            string token = Guid.NewGuid().ToString("N");
            DateTime expires = DateTime.Now + TokenLifetime;
            _tokens[token] = expires;
            JObject data = new JObject();
            data["expireDate"] = expires.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            data["token"] = token;
            outcome = "\"" + loginName + "\" logged in, token " + token + " until " + data["expireDate"];
            return new Reply(200, Success, "成功", data);
        }

        private Reply UploadBasicinfo(JObject json, out string outcome)
        {
            foreach (string name in IdentifierFields)
            {
                if (string.IsNullOrEmpty(StringOf(json[name])))
                {
                    return Fail(ParameterError, "参数错误：" + name + " 不能为空", out outcome, name + " missing");
                }
            }
            foreach (string name in TextFields)
            {
                JToken value = json[name];
                if (null == value || (value.Type != JTokenType.String && value.Type != JTokenType.Null))
                {
                    return Fail(ParameterError, "参数错误：缺少文本 " + name, out outcome, name + " missing or not text");
                }
            }
            foreach (string name in NumberFields)
            {
                JToken value = json[name];
                if (null == value || (value.Type != JTokenType.Float && value.Type != JTokenType.Integer))
                {
                    return Fail(ParameterError, "参数错误：缺少数值 " + name, out outcome, name + " missing or not a number");
                }
            }
            foreach (string name in IntegerFields)
            {
                JToken value = json[name];
                if (null == value || value.Type != JTokenType.Integer)
                {
                    return Fail(ParameterError, "参数错误：缺少整数 " + name, out outcome, name + " missing or not an integer");
                }
            }

            string range = null;
            if ((double)json["depth"] < 0 || (double)json["beginDepth"] < 0 || (double)json["pulleyDiameter"] < 0
                || (long)json["diameter"] < 0)
            {
                range = "depth, beginDepth, diameter and pulleyDiameter cannot be negative";
            }
            else if ((long)json["moveStep"] <= 0)
            {
                range = "moveStep must be positive";
            }
            else if (!IsFlag(json["isSignalFilt"]) || !IsFlag(json["gpsValid"]))
            {
                range = "isSignalFilt and gpsValid are 0 or 1";
            }
            else if ((long)json["gpsValid"] == 1 && (Math.Abs((double)json["gpsLongitude"]) > 180
                || Math.Abs((double)json["gpsLatitude"]) > 90))
            {
                range = "gpsLongitude/gpsLatitude out of range";
            }
            if (null != range)
            {
                return Fail(ParameterError, "参数错误：" + range, out outcome, range);
            }

            _lastBasicinfoId++;
            string basicinfoId = _lastBasicinfoId.ToString(CultureInfo.InvariantCulture);
            PileRecord record = new PileRecord();
            record.Basicinfo = json;
            _piles.Add(basicinfoId, record);

            JObject data = new JObject();
            data["basicinfoId"] = basicinfoId;
            outcome = string.Format(CultureInfo.InvariantCulture,
                "basicinfoId {0}: pile \"{1}\" of project \"{2}\", serial {3}, machine {4}, tested {5}, depth {6} m from {7} m, step {8}",
                basicinfoId, json["pileNo"], json["projectName"], json["serialNo"], json["machineld"], json["testtime"],
                json["depth"], json["beginDepth"], json["moveStep"]);
            return new Reply(200, Success, "成功", data);
        }

        private Reply UploadPointsdata(JObject json, out string outcome)
        {
            PileRecord record;
            Reply refused = FindPile(json, out record, out outcome);
            if (null != refused)
            {
                return refused;
            }

            JArray points = json["pointsData"] as JArray;
            if (null == points || 0 == points.Count)
            {
                return Fail(ParameterError, "参数错误：pointsData 不能为空", out outcome, "pointsData missing or empty");
            }
            for (int i = 0; i < points.Count; i++)
            {
                JObject point = points[i] as JObject;
                if (null == point || !IsType(point["length"], JTokenType.Integer)
                    || !IsNumber(point["angle"]) || !IsNumber(point["pressure"]))
                {
                    return Fail(ParameterError, "参数错误：pointsData[" + i + "] 须有 length, angle, pressure", out outcome,
                        "pointsData[" + i + "] malformed");
                }
            }

            record.PointsData = points;
            outcome = string.Format(CultureInfo.InvariantCulture,
                "basicinfoId {0}: {1} points, depth {2} .. {3} m, resistivity {4} .. {5}",
                json["basicinfoId"], points.Count, points[0]["angle"], points[points.Count - 1]["angle"],
                points[0]["pressure"], points[points.Count - 1]["pressure"]);
            return new Reply(200, Success, "成功", null);
        }

        private Reply UploadAnalysisdata(JObject json, out string outcome)
        {
            PileRecord record;
            Reply refused = FindPile(json, out record, out outcome);
            if (null != refused)
            {
                return refused;
            }

            JToken image = json["sdtImage"];
            if (null == image || (image.Type != JTokenType.String && image.Type != JTokenType.Null))
            {
                return Fail(ParameterError, "参数错误：缺少 sdtImage", out outcome, "sdtImage missing or not text");
            }
            if (!IsNumber(json["thickness"]) || (double)json["thickness"] < 0)
            {
                return Fail(ParameterError, "参数错误：thickness 须为非负数值", out outcome, "thickness missing or negative");
            }

            record.Analysisdata = json;
            string imageText = StringOf(image) ?? string.Empty;
            outcome = string.Format(CultureInfo.InvariantCulture, "basicinfoId {0}: thickness {1}, image of {2} characters",
                json["basicinfoId"], json["thickness"], imageText.Length);
            return new Reply(200, Success, "成功", null);
        }

        /// <summary>The pile named by basicinfoId, or the refusal when it is missing or unknown.</summary>
        private Reply FindPile(JObject json, out PileRecord record, out string outcome)
        {
            record = null;
            outcome = null;
            string basicinfoId = StringOf(json["basicinfoId"]);
            if (string.IsNullOrEmpty(basicinfoId))
            {
                return Fail(ParameterError, "参数错误：basicinfoId 不能为空", out outcome, "basicinfoId missing");
            }
            if (!_piles.TryGetValue(basicinfoId, out record))
            {
                return Fail(BasicinfoMissing, "桩基本信息未上传", out outcome, "basicinfoId " + basicinfoId + " unknown");
            }
            return null;
        }

        private static Reply Fail(string code, string message, out string outcome, string why)
        {
            outcome = "refused: " + why;
            return new Reply(200, code, message, null);
        }

        /// <summary>The body as a JSON object, or null. Date-like text stays text.</summary>
        private static JObject ParseObject(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(body)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    JObject json = JToken.ReadFrom(reader) as JObject;
                    // Anything after the object makes the body malformed.
                    return reader.Read() ? null : json;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string StringOf(JToken token)
        {
            return (null != token && token.Type == JTokenType.String) ? (string)token : null;
        }

        private static bool IsType(JToken token, JTokenType type)
        {
            return null != token && token.Type == type;
        }

        private static bool IsNumber(JToken token)
        {
            return IsType(token, JTokenType.Integer) || IsType(token, JTokenType.Float);
        }

        private static bool IsFlag(JToken token)
        {
            long value = (long)token;
            return 0 == value || 1 == value;
        }
    }
}
