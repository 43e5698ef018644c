/*
 * Builds the two lookup tables for the report header: display names from the language resources
 * and matching values from the open file. Both use keys 0 to 11, so a name's key finds its value.
 * FindValueIndex maps a text back to its key.
 */
using System;
using System.Collections.Generic;

namespace DRANEVIO
{
    /// <summary>
    /// 报表表头可选的参数: 名称和当前文件的取值使用相同的键 0..11
    /// </summary>
    public static class CReportContents
    {
        public static Dictionary<int, string> ReportParameterDictionary()
        {
            Dictionary<int, string> dict = new Dictionary<int, string>();
            for (int i = 0; i < 12; i++)
            {
                dict[i] = CLanguageHelper.FromResourceDictionary("ReportContent.Parameter" + i);
            }
            return dict;
        }

        /// <summary>
        /// 文件未打开(null)时各项取值为空
        /// </summary>
        public static Dictionary<int, string> ReportValueDictionary(CAppFile af)
        {
            Dictionary<int, string> dict = new Dictionary<int, string>();
            for (int i = 0; i < 12; i++)
            {
                dict[i] = "";
            }
            // With no file, the twelve empty strings are returned as they are.
            if (null == af)
                return dict;
            dict[0] = af.ProPara.ProName;
            dict[1] = af.ProPara.Holenum;
            dict[2] = af.ProPara.DetectUnit;
            dict[3] = af.ProPara.ConstructUnit;
            dict[4] = af.ProPara.DetectPerson;
            dict[5] = af.ProPara.DetectDate;
            dict[6] = af.ProPara.DetectDate + " " + af.ProPara.DetectTime;
            // The depth is scaled by 0.001 and shown with one decimal, so 12345 becomes 12.3.
            dict[7] = string.Format("{0:F1}", af.ExpParameter.Holedeep * 0.001f);
            dict[8] = string.Format("{0}", af.ExpParameter.HoleDiameter);
            dict[9] = string.Format("{0}", af.ExpParameter.CZPly);
            // The span between the deepest and shallowest record: 15000 and 3000 give 12.0. Abs
            // keeps the result positive whichever is larger.
            dict[10] = string.Format("{0:F1}", Math.Abs(af.Datas.MaxDepth - af.Datas.MinDetph) * 0.001f);
            // The vertical scale is shown as a ratio, so 200 becomes 1:200.
            dict[11] = string.Format("1:{0}", App.CommonOptions.CurrentVerticalScale);
            return dict;
        }

        public static int FindValueIndex(string strLabel, Dictionary<int, string> dict)
        {
            foreach (KeyValuePair<int, string> pair in dict)
            {
                // Returns the key of a value that matches exactly, or -1 when none matches; it
                // works on either dictionary.
                if (pair.Value == strLabel)
                    return pair.Key;
            }
            return -1;
        }
    }
}
