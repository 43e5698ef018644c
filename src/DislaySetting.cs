/*
 * Holds the user's curve style and language choice. The names stay null until UpdateLanguage loads
 * them from the current language resources. The line style index selects both the display name
 * here and the dash pattern used when drawing.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace DRANEVIO
{
    /// <summary>
    /// 曲线样式：颜色和线型
    /// </summary>
    public class CurveStyleItem
    {
        /// <summary>
        /// 显示名称（随语言更新）
        /// </summary>
        public string Name { get; set; }

        public Color clrValue { get; set; }

        /// <summary>
        /// 线型索引：0实线 1虚线 2点线 3点划线 4双点划线（与System.Drawing.Drawing2D.DashStyle顺序一致）
        /// </summary>
        public int lineStyleIndex { get; set; }
    }

    /// <summary>
    /// 显示设置：曲线样式和界面语言
    /// </summary>
    public class DislaySetting
    {
        public ELanguage Language { get; set; }

        /// <summary>
        /// [0]为深度-电阻率曲线
        /// </summary>
        public List<CurveStyleItem> CurveStyleItems { get; private set; }

        /// <summary>
        /// 线型名称，下标即lineStyleIndex
        /// </summary>
        public string[] LineStyleNames { get; private set; }

        public DislaySetting()
        {
            CurveStyleItems = new List<CurveStyleItem>();
            CurveStyleItems.Add(new CurveStyleItem { clrValue = Colors.Blue, lineStyleIndex = 0 });
            // Five slots, one per line style index 0..4, filled by UpdateLanguage.
            LineStyleNames = new string[5];
        }

        /// <summary>
        /// 从语言资源更新名称
        /// </summary>
        public void UpdateLanguage()
        {
            // Must be called again after a language switch for the names to follow.
            CurveStyleItems[0].Name = CLanguageHelper.FromResourceDictionary("DisplaySetting.Curve.Resistivity");
            for (int i = 0; i < LineStyleNames.Length; i++)
            {
                LineStyleNames[i] = CLanguageHelper.FromResourceDictionary("DisplaySetting.LineStyle." + i);
            }
        }
    }
}
