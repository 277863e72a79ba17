using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MvvmCross.Converters;

namespace Evrinor.Core.Converters
{
    /// <summary>
    /// Formats amounts with a comma decimal separator by regrouping the digits of the amount
    /// written with two decimals.
    /// </summary>
    public class CurrencyConverter : MvxValueConverter<decimal, string>
    {
        protected override string Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writes two decimals and drops all non-digits, so 12.5 gives "1250" and shows as
            // "12,50".
            var onlyDigits = Regex.Replace(value.ToString("F2", CultureInfo.InvariantCulture), "\\D", "");

            var sign = value < 0m ? "-" : "";

            if (onlyDigits.Length == 0)
            {
                // This branch has no sign.
                return $"{"0,00"}";
            }
            if (onlyDigits.Length == 1)
            {
                return $"{sign}{"0,0"}{onlyDigits.ToString()}";
            }
            if (onlyDigits.Length == 2)
            {
                return $"{sign}{"0,"}{onlyDigits.ToString()}";
            }
            // Example: 1234.56 gives "123456" and shows as "1234,56".
            return $"{sign}{onlyDigits.Substring(0, onlyDigits.Length - 2)},{onlyDigits.Substring(onlyDigits.Length - 2, 2)}";
        }

        protected override decimal ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input with fewer than two digits is padded with zeros, so "5" gives 0.05; a leading
            // minus, as Convert writes it, keeps the amount negative.
            var onlyDigits = Regex.Replace(value, "\\D", "").PadLeft(2, '0');
            return decimal.Parse(
                $"{(value.TrimStart().StartsWith("-") ? "-" : "")}{onlyDigits.Substring(0, onlyDigits.Length - 2)}.{onlyDigits.Substring(onlyDigits.Length - 2, 2)}", NumberStyles.Currency, CultureInfo.InvariantCulture);
        }
    }
}
