/*
 * Loads and stores the upload and device settings as one XML document under the working directory.
 * ReadOptionConfig falls back to defaults when the file is missing or unreadable.
 * WriteOptionConfig rebuilds the whole document from the current values and overwrites the file.
 */
using System;
using System.IO;
using System.Xml;

namespace DRANEVIO
{
    /// <summary>
    /// 系统设置(上传账号、序列号、设备编号、上传服务地址)，保存在工作路径下的SystemSetData.xml
    /// </summary>
    public class CSystemSetData
    {
        public string StrUploadUserName = "";
        public string StrUploadUserPassWord = "";
        public string StrSerialNumber = "";
        public string StrDeveceNumber = "";
        /// <summary>
        /// 上传服务地址
        /// </summary>
        public string StrUploadServerUrl = "http://203.0.113.10:8698";

        /// <summary>
        /// The path is rebuilt from App.WorkingDir on every access, so it uses the value current at
        /// each call.
        /// </summary>
        private static string ConfigFilePath
        {
            get { return App.WorkingDir + "\\SystemSetData.xml"; }
        }

        /// <summary>
        /// 读取设置；文件不存在或无法读取时返回默认设置
        /// </summary>
        public static CSystemSetData ReadOptionConfig()
        {
            CSystemSetData data = new CSystemSetData();
            if (!File.Exists(ConfigFilePath))
            {
                return data;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ConfigFilePath);
                XmlElement root = xmlDoc.DocumentElement;
                xmlHelper.GetElementValue(root, "UploadUserName", out data.StrUploadUserName);
                xmlHelper.GetElementValue(root, "UploadUserPassWord", out data.StrUploadUserPassWord);
                xmlHelper.GetElementValue(root, "SerialNumber", out data.StrSerialNumber);
                xmlHelper.GetElementValue(root, "DeveceNumber", out data.StrDeveceNumber);
                string strUrl;
                // An absent or empty UploadServerUrl keeps the built-in default instead of
                // clearing it.
                if (xmlHelper.GetElementValue(root, "UploadServerUrl", out strUrl) && !string.IsNullOrEmpty(strUrl))
                {
                    data.StrUploadServerUrl = strUrl;
                }
            }
            catch (Exception)
            {
                // Any load or parse error discards the values read so far and returns a fresh
                // default object rather than a mix.
                return new CSystemSetData();
            }
            return data;
        }

        public static void WriteOptionConfig(CSystemSetData data)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xmlDoc.CreateElement("SystemSetData");
            xmlDoc.AppendChild(root);
            xmlHelper.CreateElement(xmlDoc, root, "UploadUserName", data.StrUploadUserName);
            xmlHelper.CreateElement(xmlDoc, root, "UploadUserPassWord", data.StrUploadUserPassWord);
            xmlHelper.CreateElement(xmlDoc, root, "SerialNumber", data.StrSerialNumber);
            xmlHelper.CreateElement(xmlDoc, root, "DeveceNumber", data.StrDeveceNumber);
            xmlHelper.CreateElement(xmlDoc, root, "UploadServerUrl", data.StrUploadServerUrl);
            // Exceptions from Save, such as a missing directory, are not caught here and reach the
            // caller.
            xmlDoc.Save(ConfigFilePath);
        }
    }
}
