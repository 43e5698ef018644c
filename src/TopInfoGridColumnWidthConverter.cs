/*
 * A one-way WPF converter that scales a double by a number of twelfths given as the converter
 * parameter. This lets a binding give a column a share of a total width.
 */
using System;
using System.Text;
using System.Windows.Data;


namespace DRANEVIO
{
    public class TopInfoGridColumnWidthConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int nTwelfths = 1;
                // With value 600.0 and parameter "3", the result is 600 × 3 / 12 = 150. A missing
                // or non-numeric parameter returns the value unchanged.
                if(int.TryParse(parameter as String, out nTwelfths))
                {
                    return (double)value*nTwelfths*1.0/12;
                }
            }
            catch(Exception exec)
            {
                System.Console.WriteLine(exec.Message);
             }
            return (double)value;
        }

        /// <summary>
        /// Only the source-to-target direction is supported.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
