/*
 * Converts a bound vehicle type into an MvvmCross visibility value, with a single check deciding
 * between Collapsed and Visible.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    /// <summary>
    /// Hides the vehicle view only for VehicleType.Unknown.
    /// </summary>
    public class VehicleTypeToVisibilityConverter : MvxValueConverter<VehicleType, MvxVisibility>
    {
        protected override MvxVisibility Convert(VehicleType value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == VehicleType.Unknown) return MvxVisibility.Collapsed;
            // Any other value, including one without a named enum member, shows the view.
            return MvxVisibility.Visible;
        }
    }
}
