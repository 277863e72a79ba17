using System;
using System.Globalization;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace Evrinor.Core.Converters
{
    /// <summary>
    /// Collapses for null, non-string, empty or whitespace values.
    /// </summary>
    public class StringToVisibilityConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;
            if (string.IsNullOrWhiteSpace(stringValue))
                return MvxVisibility.Collapsed;
            return MvxVisibility.Visible;
        }
    }
}
