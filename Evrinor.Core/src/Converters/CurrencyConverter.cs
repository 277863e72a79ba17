using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MvvmCross.Converters;

namespace Evrinor.Core.Converters
{
    /// <summary>
    /// Formats amounts with a comma decimal separator by regrouping all digits, so it assumes
    /// exactly two decimals.
    /// </summary>
    public class CurrencyConverter : MvxValueConverter<decimal, string>
    {
        protected override string Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the current culture and drops all non-digits, so 12.5 gives "125" and shows as
            // "1,25", not "12,50".
            var onlyDigits = Regex.Replace(value.ToString(), "\\D", "");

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
            // Input with fewer than two digits makes Substring throw.
            var onlyDigits = Regex.Replace(value, "\\D", "");
            return decimal.Parse(
                $"{onlyDigits.Substring(0, onlyDigits.Length - 2)}.{onlyDigits.Substring(onlyDigits.Length - 2, 2)}", NumberStyles.Currency, CultureInfo.InvariantCulture);
        }
    }
}
