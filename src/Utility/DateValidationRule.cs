/*
 * Accepts WPF binding input only when it parses as a DateTime; a non-string value becomes null and
 * fails, and parsing uses the thread's culture rather than the cultureInfo argument.
 */
using System;
using System.Windows.Controls;

namespace SymeNia.Utility
{
    public class DateValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            DateTime newDate;

            if (DateTime.TryParse(value as string, out newDate))
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "تاریخ معتبر نیست");
        }
    }
}
