/*
 * Static helpers that look values up by key in the running WPF application's resources. One
 * returns the resource as text and the other as a double. Both need Application.Current to exist,
 * so they only work inside a running WPF app.
 */
namespace DRANEVIO
{
    public class CLanguageHelper
    {
        /// <summary>
        /// 从资源文件中读取指定资源
        /// <例如：MessageBox.Show(CLanguageHelper.FromResourceDictionary("str_Message_HammerNotColLock"));/>
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string FromResourceDictionary(string strKey)
        {
            // FindResource searches the application's resource dictionaries for the key.
            object ob = System.Windows.Application.Current.FindResource(strKey);
            if (ob != null)
            {
                return ob.ToString();
            }
            // A null lookup result yields an empty string rather than null, so callers can display
            // it directly.
            return "";
        }

        /// <summary>
        /// 从资源文件中读取指定资源
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static double FromDigitalDictionary(string strKey)
        {
            //NOTE:此类资源文件中存的Double型类型的资源强制转换成string类型时会报查找不到资源文件，
            object ob = System.Windows.Application.Current.FindResource(strKey);
            if (ob != null)
            {
                // This is an unboxing cast, so it only succeeds when the stored resource is a
                // boxed double; a string or int resource throws InvalidCastException here.
                return (double)ob;
            }
            return 0.0;
        }
    }
}
