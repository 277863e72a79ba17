/*
 * Shows a nullable integer as text, with null shown as empty, and parses edited text back.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Evrinor.Core.Converters
{
    public class IntegerQuestionConverter : MvxValueConverter<int?, string>
    {
        protected override string Convert(int? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.HasValue)
                return string.Empty;

            return value.Value.ToString();
        }

        protected override int? ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            int parsedValue;
            // Text that does not parse, such as an empty string or "12a", becomes null rather than
            // an error.
            if (int.TryParse(value, out parsedValue))
                return parsedValue;

            return null;
        }
    }
}
