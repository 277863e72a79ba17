/*
 * Two value converters turn a ReadableAddress into display text. FullAddressConverter writes a
 * fixed three-line layout, while AddressConverter fills a template passed as the binding
 * parameter. A null address gives an empty string in both.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    public class FullAddressConverter : MvxValueConverter<ReadableAddress, string>
    {
        protected override string Convert(ReadableAddress value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!CanConvert(value))
                return "";

            // Street comes first, then house number and addition with no space between them, so
            // number 12 with addition "A" gives "Main 12A".
            var address = $@"{value.StreetName} {value.HouseNumber}{value.HouseNumberAddition}";

            // Each line break has a space on both sides, so every line after the first starts with
            // a space.
            return $@"{address} {Environment.NewLine} {value.Zipcode} {Environment.NewLine} {value.City}";
        }

        protected bool CanConvert(ReadableAddress value)
        {
            return value != null;
        }
    }

    public class AddressConverter : MvxValueConverter<ReadableAddress, string>
    {
        protected bool CanConvert(ReadableAddress value)
        {
            return value != null;
        }

        protected override string Convert(ReadableAddress address, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is a template, then a ';', then comma-separated field codes, and the
            // n-th code fills placeholder {n}. Example: "{0} {1};s,h" gives the street, a space
            // and the house number.
            var rewrite = parameter?.ToString();
            if (!CanConvert(address) || string.IsNullOrWhiteSpace(rewrite))
                return "";

            var result = string.Empty;
            
            // Without a ';' the result stays empty, even when the parameter is not blank.
            if (rewrite.Contains(";"))
            {
                var index = 0;
                var partIndex = rewrite.IndexOf(';');
                result = rewrite.Substring(0, partIndex);
                var arguments = rewrite.Substring(partIndex + 1, rewrite.Length - 1 - partIndex).Split(',');
                for (var i = 0; i < arguments.Length; i++)
                {
                    var argument = arguments[i];
                    var insertValue = string.Empty;
                    // An unknown code leaves insertValue empty, so its placeholder is removed
                    // rather than kept.
                    switch (argument)
                    {
                        case "s":
                            insertValue = address.StreetName;
                            break;
                        case "h":
                            insertValue = address.HouseNumber;
                            break;
                        case "ha":
                            insertValue = address.HouseNumberAddition;
                            break;
                        case "z":
                            insertValue = address.Zipcode;
                            break;
                        case "c":
                            insertValue = address.City;
                            break;
                    }
                    result = result.Replace("{" + index + "}", insertValue);
                    index++;
                }
            }
            return result;
        }
    }
}
