/*
 * Stores and reads simple named values as XML child elements. Each element's tag is the name, its
 * ID attribute repeats the name, and its text holds the value. Bools are written as "True" or
 * "False" and ints with ToString. The readers return the text of the first element with that tag
 * anywhere below the root and convert it. Each reader returns false when the element is missing
 * or, for int, cannot be parsed.
 */
using System.Xml;

namespace DRANEVIO
{
    /// <summary>
    /// XML帮助类
    /// </summary>
    public class xmlHelper
    {
        public static XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, string strValue)
        {
            // An empty or null name adds nothing and returns null.
            if (string.IsNullOrEmpty(strName))
                return null;
            XmlElement el = xmlDoc.CreateElement(strName);
            el.SetAttribute("ID", strName);
            el.InnerText = strValue;
            xmlRoot.AppendChild(el);
            return el;
        }

        public static XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, bool bValue)
        {
            return CreateElement(xmlDoc, xmlRoot, strName, bValue ? "True" : "False");
        }

        public static XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, int nValue)
        {
            return CreateElement(xmlDoc, xmlRoot, strName, nValue.ToString());
        }

        public static bool GetElementValue(XmlElement xmlRoot, string strName ,out string strValue)
        {
            strValue = "";
            // A root with no children returns false with an empty string.
            if (!xmlRoot.HasChildNodes)
                return false;
            // This search covers all descendants, not just direct children, and takes the first
            // match in document order.
            XmlNodeList xnl = xmlRoot.GetElementsByTagName(strName);
            if (xnl.Count > 0)
            {
                strValue = (xnl[0] as XmlElement).InnerText;
                return true;
            }
            return false;
        }
        public static bool GetElementValue(XmlElement xmlRoot, string strName, out bool bValue)
        {
            string strText;
            if (GetElementValue(xmlRoot, strName, out strText))
            {
                // Only the exact text "True" means true. "true" or any other text gives false, but
                // the method still returns true because the element was found.
                if (strText == "True") bValue = true;
                else bValue = false;
                return true;
            }
            else
            {
                bValue = false;
                return false;
            }
        }
        public static bool GetElementValue(XmlElement xmlRoot, string strName, out int nValue)
        {
            string strText;
            if (GetElementValue(xmlRoot, strName, out strText))
           {
               if (int.TryParse(strText, out nValue)) return true;
           }
           // -999999 marks a missing element or text that is not an integer.
           nValue = -999999;
           return false;
        }
    }
}
