/*
 * Turns a UTC timestamp into local 24-hour "HH:mm" text, for example 12:30 UTC at UTC+2 gives
 * "14:30".
 */
using System;
using System.Globalization;

namespace Courier.ViewModels
{
    public static class Utils
    {
        public static string ToLocalTimeString(DateTimeOffset dateTimeOffsetUtc)
        {
            return dateTimeOffsetUtc
                .ToLocalTime()
                .ToString("HH:mm", CultureInfo.CurrentCulture);
        }
    }
}
