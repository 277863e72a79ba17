using System;
using System.Globalization;
using MvvmCross.Converters;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    /// <summary>
    /// Maps a vehicle type to an icon resource name; any other type, including Unknown, gets the car
    /// icon.
    /// </summary>
    public class VehicleTypeToIconConverter : MvxValueConverter<VehicleType, string>
    {
        private const string CarIcon = "ic_car";
        private const string BikeIcon = "ic_bike";
        private const string TruckIcon = "ic_truck";
        protected override string Convert(VehicleType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case VehicleType.Bike:
                    return BikeIcon;
                case VehicleType.Truck:
                    return TruckIcon;
                default:
                    return CarIcon;
            }
        }
    }
}
