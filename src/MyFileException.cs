/*
 * Exception for file read and write failures whose message always starts with a fixed prefix. The
 * string and enum constructors append either the caller's text or a localized message looked up
 * for an ixremexFileException value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace DRANEVIO
{
    public class MyFileException : Exception
    {
        const string _smessage = "RSM旁孔测试分析软件文件读/取异常:";


        public MyFileException()
            : base(_smessage)
        { }
        /// <summary>
        /// 初始化文件异常类
        /// </summary>
        /// <param name="_message">异常的文件</param>
        public MyFileException(string _message)
            : base(string.Format("{0} - {1}", _smessage, _message))
        { }

        /// <summary>
        /// 错误拉出异常信息
        /// </summary>
        /// <param name="_exception">异常类型</param>
        public MyFileException(ixremexFileException _exception)
            : base(string.Format("{0} - {1}", _smessage, GetErrorMsg(_exception)))
        { }

        /// <summary>
        /// 异常信息
        /// </summary>
        static string GetErrorMsg(ixremexFileException _exception)
        {
            // Each case maps an ixremexFileException value to a resource key read through
            // CLanguageHelper.FromResourceDictionary. Any value not listed falls back to the same
            // key as UNKNOW.
            switch (_exception)
            {
                case ixremexFileException.UNKNOW: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.Unknow");
                case ixremexFileException.OPENFILE_FAIL: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.Failed");
                case ixremexFileException.EXCEPTION_PATH: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.Exist");
                case ixremexFileException.EXCEPTION_HEADER: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.HeaderException");
                case ixremexFileException.EXCEPTION_READ: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.ReadException");
                case ixremexFileException.SAVEFILE_FAIL: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.SaveException");
                default: return CLanguageHelper.FromResourceDictionary("MessageBox.OpenFileInvalid.Unknow");
            }
        }

        /// <summary>
        /// 打印异常信息
        /// </summary>
        void PrintErrorMsg()
        {
            // Shows only the fixed prefix through myMessageBox, not the text a constructor
            // appended.
            if (!string.IsNullOrEmpty(_smessage))
            {
                myMessageBox.Show(_smessage);
            }
        } 
    }
}
