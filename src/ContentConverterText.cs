/*
 * Passes bound values through unchanged toward the view, and sends back only string values toward
 * the source.
 */
using System;

namespace DRANEVIO
{
    public class ContentConverterText : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter,
            System.Globalization.CultureInfo cultue)
        {
            // A value that is not a string comes back as null rather than throwing.
            return value as string;
        }

        #endregion
    }
}
