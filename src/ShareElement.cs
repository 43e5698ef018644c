/*
 * Static helpers shared across the program: invariant-culture date formatting and parsing, taking
 * the directory part of a backslash path, tolerance-based double comparison and decimal-place
 * counting, WPF text-height measurement, Roman numerals, manual binding refresh and a forwarded
 * memset. The methods hold no state and only GreaterThanOrEqual calls another of them
 * (DoubleEqual), so each can be used on its own.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 公用函数
    /// </summary>
    public static class ShareElement
    {
        /// <summary>
        /// 日期时间转字符串: 1 时间 "HH:mm:ss", 2 日期 "yyyy-MM-dd", 3 记录表日期 "yyyy年MM月dd日",
        /// 其他为日期加时间
        /// </summary>
        public static string DateTimeToStr(DateTime dt, int type)
        {
            switch (type)
            {
                // InvariantCulture keeps ':' a colon; under the current culture the ':' in a
                // custom format becomes that culture's time separator.
                case 1: return dt.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                case 2: return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case 3: return dt.ToString("yyyy年MM月dd日", CultureInfo.InvariantCulture);
                default: return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 字符串转日期时间(日期或 "HH:mm:ss" 时间); 无法解析时为 DateTime.MinValue, 不抛出异常
        /// </summary>
        public static DateTime StrToDateTime(string str)
        {
            DateTime dt;
            // Surrounding spaces are accepted, a string holding only a time gets today's date, and
            // null or unparsable text makes TryParse return false, giving MinValue.
            if (!DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
            {
                return DateTime.MinValue;
            }
            return dt;
        }

        /// <summary>
        /// 文件所在目录: 最后一个 '\' 之前的部分, 没有 '\' 时为空
        /// </summary>
        public static string toFileDir(string path)
        {
            // Only backslashes count: "C:\a\b.txt" gives "C:\a", while a path written with '/'
            // gives an empty string.
            int nPos = path.LastIndexOf('\\');
            return nPos < 0 ? "" : path.Substring(0, nPos);
        }

        /// <summary>
        /// 步长需要的小数位数: 0.1 为 1, 0.25 为 2, 1 为 0 (最多 6 位)
        /// </summary>
        public static int GetDecimalNum(double value)
        {
            double v = Math.Abs(value);
            for (int n = 0; n < 6; n++, v *= 10)
            {
                // Trace for 0.25: 0.25 and 2.5 miss, 25 hits at n = 2; the 1e-5 tolerance absorbs
                // binary rounding left after scaling, and a value such as 1/3 never hits and ends
                // at 6.
                if (Math.Abs(v - Math.Round(v)) < 1e-5)
                {
                    return n;
                }
            }
            return 6;
        }

        public static string ToString(double value, int decimals)
        {
            // A negative count is clamped to 0 so the format never becomes "F-1"; (3.14159, 2)
            // gives "3.14" with a '.' decimal point.
            return value.ToString("F" + Math.Max(0, decimals), CultureInfo.InvariantCulture);
        }

        public static bool DoubleEqual(double a, double b)
        {
            return Math.Abs(a - b) < 1e-6;
        }

        public static bool GreaterThanOrEqual(double a, double b)
        {
            return a > b || DoubleEqual(a, b);
        }

        /// <summary>
        /// 文字按 maxWidth 换行后的高度, 单位与 fontSize 相同
        /// </summary>
        public static double MeasureStringHeight(string text, double fontSize, string fontFamily, double maxWidth)
        {
            FormattedText ft = new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily), fontSize, Brushes.Black, 1.0);
            // With maxWidth of 0 or less no width limit is set, so the text breaks only at its own
            // line breaks.
            if (maxWidth > 0)
            {
                ft.MaxTextWidth = maxWidth;
            }
            return ft.Height;
        }

        /// <summary>
        /// 深度取步长的整数倍(向下取整)
        /// </summary>
        public static int ToMulripleStepDepth(int step, int depth)
        {
            // A step of 0 returns depth unchanged instead of dividing by zero.
            if (step == 0)
            {
                return depth;
            }
            // Integer division truncates: step 5 and depth 23 give 20.
            return depth / step * step;
        }

        public static string DecToRoman(int number)
        {
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            string result = "";
            for (int i = 0; i < values.Length; i++)
            {
                // Greedy: each value is taken as often as it fits, so 1994 becomes M, CM, XC, IV =
                // "MCMXCIV"; 0 or less gives an empty string.
                while (number >= values[i])
                {
                    result += numerals[i];
                    number -= values[i];
                }
            }
            return result;
        }

        /// <summary>
        /// 更新绑定: true 把控件的值写回绑定源, false 从绑定源刷新控件
        /// </summary>
        public static void UpdateTargetData(DependencyObject obj, DependencyProperty dp, bool toSource)
        {
            BindingExpression be = BindingOperations.GetBindingExpression(obj, dp);
            if (be == null)
            {
                return;
            }
            if (toSource)
            {
                be.UpdateSource();
            }
            else
            {
                be.UpdateTarget();
            }
        }

        public static void memset(Array buffer, int val, int bytessize)
        {
            ArrayInitialize.memset(buffer, val, bytessize);
        }
    }
}
