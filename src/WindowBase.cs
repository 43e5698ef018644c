/*
 * Base for dialog windows: takes WindowBaseStyle by resource reference, centres on its owner and
 * exposes the template's Yes and No buttons.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRANEVIO
{
    /// <summary>
    /// 对话框基类：样式WindowBaseStyle在内容下方放置确定（YesButton）和取消（NoButton）按钮
    /// </summary>
    public class WindowBase : Window
    {
        public WindowBase()
        {
            this.SetResourceReference(StyleProperty, "WindowBaseStyle");
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public Button YesButton
        {
            get { return GetTemplateButton("YesButton"); }
        }

        public Button NoButton
        {
            get { return GetTemplateButton("NoButton"); }
        }

        private Button GetTemplateButton(string strName)
        {
            // Builds the template first so the buttons can be fetched before the window is shown;
            // a missing or non-Button part gives null.
            ApplyTemplate();
            return GetTemplateChild(strName) as Button;
        }
    }
}
