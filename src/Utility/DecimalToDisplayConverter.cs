/*
 * One-way WPF converter that formats a boxed double with group separators: whole numbers get no
 * decimals, and other numbers keep as many places as their decimal form holds.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace SymeNia.Utility
{
    public class DecimalToDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double number = (double)value;
            if (number % 1 == 0)
            {
                return number.ToString("N0");
            }
            else
            {
                // Byte 2 of the decimal's flags word is its scale on little-endian hosts; for
                // example, 1.25 has scale 2, which gives the format "N2".
                int decimalPlaces = BitConverter.GetBytes(decimal.GetBits((decimal)number)[3])[2];
                return number.ToString("N" + decimalPlaces);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
