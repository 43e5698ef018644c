/*
 * Two WPF validation rules accept a binding's input only when it parses as a float or as an int,
 * and return a fixed error message otherwise.
 */
using System;
using System.Windows.Controls;

namespace DRANEVIO
{
    /// <summary>
    /// 输入的数据验证(是否是浮点数据)
    /// </summary>
    public class FloatValueValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A non-string value becomes null, which TryParse rejects, so it fails validation.
            // Parsing uses the current culture, not the cultureInfo argument.
            String str = value as String;
            float result = 0.0f;
            if (float.TryParse(str, out result))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, "请输入合法的浮点数据!");
        }
    }
    /// <summary>
    /// 输入的数据验证(是否是整型数据)
    /// </summary>
    public class IntValueValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            String str = value as String;
            int result = 0;
            if (int.TryParse(str, out result))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, "请输入合法的整型数据!");
        }
    }
}
