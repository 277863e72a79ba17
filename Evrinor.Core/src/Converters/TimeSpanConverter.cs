/*
 * Four converters format TimeSpan values: a clock-style time, a compact duration, and nullable
 * variants that delegate to those two and show "--:--" for null. The binding parameter is passed
 * through, as a format string for times and as a condensed flag for durations.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Evrinor.Core.Converters
{
    public class TimeSpanConverter : MvxValueConverter<TimeSpan, string>
    {
        /// <summary>
        /// Converts the timespan to a readable 24hour text format.
        /// </summary>
        protected override string Convert(TimeSpan value, Type targetType, object parameter, CultureInfo culture)
        {
            // Shows hours and minutes only, two digits each, so 1 h 5 min gives "01:05" and days
            // are not shown.
            var result = value.ToString(@"hh\:mm");
            if (parameter != null)
            {
                var formatOverride = parameter.ToString();
                // A non-null parameter replaces the default format entirely, and an invalid format
                // string makes ToString throw.
                result = value.ToString(formatOverride);
            }
            return result;
        }
    }

    public class NullableTimeSpanConverter : MvxValueConverter<TimeSpan?, string>
    {
        protected override string Convert(TimeSpan? value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = "--:--";

            if (value.HasValue)
            {
                result = new TimeSpanConverter().Convert(value.Value, targetType, parameter, culture).ToString();
            }
            return result;
        }
    }

    public class NullableDurationConverter : MvxValueConverter<TimeSpan?, string>
    {
        private const string EMPTY_DURATION = "--:--";

        protected override string Convert(TimeSpan? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.HasValue)
            {
                return new DurationConverter().Convert(value.Value, targetType, parameter, culture).ToString();
            }
            return EMPTY_DURATION;
        }
    }

    public class DurationConverter : MvxValueConverter<TimeSpan, string>
    {
        /// <summary>
        /// Converts the timespan to a readable duration text.
        /// </summary>
        protected override string Convert(TimeSpan value, Type targetType, object parameter, CultureInfo culture)
        {
            bool condensed = false;
            if (parameter != null)
            {
                // Only "true" or "false" text is understood. Anything else keeps the full form.
                bool.TryParse(parameter.ToString(), out condensed);
            }

            var hours = string.Empty;
            var minutes = string.Empty;
            var minuteShortCut = "min";

            if (condensed)
            {
                var condensedHours = value.Hours;
                // Condensed mode rounds to whole hours and adds no unit: 1 h 40 min gives "2", 0 h
                // 45 min gives "1", and 0 h 20 min gives "<1".
                if (value.Minutes >= 30) condensedHours++;

                if (condensedHours == 0)
                {
                    hours = "<1";
                }
                else
                {
                    hours = condensedHours.ToString();
                }
            }
            else if (value.Hours != 0)
            {
                // When there are hours, the minute unit shortens to "m": 1 h 5 min gives "1u 5m",
                // 2 h 0 min gives "2u", and 5 min alone gives "5min".
                hours = $"{ value.Hours }u";
                minuteShortCut = @"m";
            }

            if (value.Minutes != 0 && !condensed)
            {
                minutes = $"{value.Minutes}{minuteShortCut}";
            }

            // A zero duration gives "0m", and Trim removes the space left when one part is empty.
            // Days are ignored throughout, since only Hours and Minutes are read.
            var result = "0m";
            if (!string.IsNullOrWhiteSpace(minutes) || !string.IsNullOrWhiteSpace(hours))
            {
                result = string.Format($"{hours} {minutes}");
            }
            return result.Trim();
        }
    }
}
