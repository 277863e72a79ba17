/*
 * Static helpers shared by the model classes: an order-independent hash over a sequence,
 * conversions between dates and Unix seconds or milliseconds, a great-circle distance between two
 * coordinates, and a seconds-to-TimeSpan conversion. The helpers keep no state and can be called
 * in any order.
 */
namespace Evrinor.Core.Models.Utils
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Utility functions for models in the core layer.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Multiplies element hashes into a seed of 17, and because multiplication is commutative
        /// the input order does not matter. For example, hashes 2 and 3 give 102 in either order.
        /// An empty source returns 17.
        /// </summary>
        public static int GetOrderIndependentHashCode<T>(IEnumerable<T> source)
        {
            var hash = 17;
            foreach (var element in source)
            {
                // Strings use the run-stable hash so the result is repeatable across runs. A null
                // element does not match the string pattern and gets hash 0 from the default
                // comparer.
                var hashElement = element is string text ? GetStableHashCode(text) : EqualityComparer<T>.Default.GetHashCode(element);
                // Zero hashes are skipped, because multiplying by zero would force the result to 0
                // for every set that contains such an element.
                if(hashElement != 0)
                { 
                    hash *= hashElement;
                }
            }
            return hash;
        }

        /// <summary>
        /// A string's hash that is the same in every run, unlike string.GetHashCode on .NET, so an
        /// identifier cached by an earlier run still matches the one made now.
        /// </summary>
        private static int GetStableHashCode(string text)
        {
            unchecked
            {
                var hash = 17;
                foreach (var character in text)
                {
                    // Each character's code is added after scaling by 31. For "ab" this gives
                    // 17*31+97 = 624, then 624*31+98 = 19442. Long strings wrap around silently
                    // inside unchecked.
                    hash = hash * 31 + character;
                }
                return hash;
            }
        }

        public static long ConvertToUnixTimeInSecondsUtc(DateTimeOffset utc)
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The DateTime origin converts implicitly to a zero-offset DateTimeOffset before
            // subtracting. The cast truncates toward zero, so 1.9 s after the epoch gives 1.
            return (long)(utc - origin).TotalSeconds;
        }

        public static Int64 ConvertToUnixTimeInMillisecondsUtc(DateTime datetime)
        {
            // ToUniversalTime treats a value of unspecified kind as local time and leaves a UTC
            // value unchanged. Convert.ToInt64 rounds fractional milliseconds to the nearest
            // integer.
            return Convert.ToInt64(datetime.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
        }

        public static Int64? ConvertToUnixTimeInMillisecondsUtc(DateTimeOffset? dateTimeUtc)
        {
            if (dateTimeUtc == null)
            {
                return null;
            }
            // UtcDateTime has kind Utc, so the overload below applies no further time-zone shift.
            return ConvertToUnixTimeInMillisecondsUtc(dateTimeUtc.Value.UtcDateTime);
        }

        public static DateTime UnixTimeInSecondsToDateTimeUtc(long unixtime)
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Negative values give dates before 1970.
            return origin.AddSeconds(unixtime);
        }

        public static DateTime UnixTimeInMilisecondsToDateTimeUtc(UInt64 unixtime)
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return origin.AddMilliseconds(unixtime);
        }

        public static DateTime? UnixTimeInMilisecondsToDateTimeUtc(UInt64? unixtime)
        {
            if (unixtime == null)
            {
                return null;
            }
            return UnixTimeInMilisecondsToDateTimeUtc(unixtime.Value);
        }


        /// <summary>
        /// Computes the spherical-law-of-cosines angle between the points and scales it to meters.
        /// </summary>
        public static double DistanceInMetres(GeoLocation location1, GeoLocation location2)
        {
            // Identical points return 0 at once, because rounding can push the cosine term just
            // above 1, where Acos yields NaN.
            if (location1.Latitude == location2.Latitude && location1.Longitude == location2.Longitude)
            {
                return 0;
            }

            var theta = location1.Longitude - location2.Longitude;
            var dist = Math.Sin(DegToRad(location1.Latitude)) * Math.Sin(DegToRad(location2.Latitude)) + 
                       Math.Cos(DegToRad(location1.Latitude)) * Math.Cos(DegToRad(location2.Latitude)) * Math.Cos(DegToRad(theta));
            dist = Math.Acos(dist);
            // Returns 0 when rounding still leaves the cosine outside [-1, 1], such as for points
            // almost on top of each other.
            if (double.IsNaN(dist))
            {
                return 0;
            }
            dist = RadToDeg(dist);
            // Multiplies the arc in degrees by 60, 1.1515 and 1609.344 (meters per statute mile).
            // One degree of arc comes out at about 111,190 m.
            dist = dist * 60 * 1.1515 * 1609.344;

            return dist;
        }

        private static double DegToRad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }

        private static double RadToDeg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        public static TimeSpan? SecondsToTimeSpan(int? timespanInSeconds)
        {
            if (timespanInSeconds == null) return null;
            // Seconds above 59 roll into minutes and hours, so 3700 gives 01:01:40. Null input
            // returns null.
            return new TimeSpan(0, 0, timespanInSeconds.Value);
        }
    }
}
