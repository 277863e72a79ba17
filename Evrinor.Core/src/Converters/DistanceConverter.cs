/*
 * Formats a route's relative distance in kilometres, or in miles for cultures that are not metric,
 * using the factor in ConvertDistance. A missing route or missing distance shows as "--:--".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Evrinor.Core.Extensions;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    public class DistanceConverter : MvxValueConverter<RouteD, string>
    {
        private const string EMPTY_DISTANCE = "--:--";

        protected override string Convert(RouteD value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.RelativeDistance == null)
            {
                return EMPTY_DISTANCE;
            }

            if (!culture.IsMetric())
            {
                return $"{ToPrettyDistance(ConvertDistance.KmToMiles(value.RelativeDistance.Kilometers))} {"mi"}";
            }
            return $"{ToPrettyDistance(value.RelativeDistance.Kilometers)} {"km"}";
        }

        /// <summary>
        /// Below 1 the value keeps two decimals (0.456 gives "0.46"). From 1 up it is rounded to a
        /// whole number (12.6 gives "13").
        /// </summary>
        private static string ToPrettyDistance(double value)
        {
            return value < 1.0
                ? value.ToString("####0.00")
                : $"{value:0}";
        }
    }

    static class ConvertDistance
    {
        public static double MilesToKm(double miles)
        {
            return miles * 1.609344;
        }
        public static double MilesToKm(long miles)
        {
            return MilesToKm((double) miles);
        }
        public static double KmToMiles(double kilometers)
        {
            // Miles per kilometre, so 10 km gives about 6.21 mi.
            return kilometers * 0.621371192;
        }
        public static double KmToMiles(long kilometers)
        {
            return KmToMiles((double) kilometers);
        }

    }
}
