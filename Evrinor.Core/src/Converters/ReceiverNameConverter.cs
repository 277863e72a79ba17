/*
 * Two converters read fields of RawAddressDetails for display. When there is nothing usable to
 * show they throw ArgumentNullException rather than return empty text. ReceiverNameConverter
 * cleans and capitalises the receiver name, and AddressLinesConverter joins the address lines with
 * spaces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MvvmCross.Converters;
using Evrinor.Core.Extensions;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    public class ReceiverNameConverter : MvxValueConverter<RawAddressDetails, string>
    {
        protected override string Convert(RawAddressDetails value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!CanConvert(value))
                throw new ArgumentNullException(nameof(value), "Cannot convert rawaddress, because this value was null");

            if (string.IsNullOrEmpty(value.ReceiverName))
                throw new ArgumentNullException(nameof(value.ReceiverName), "Cannot convert rawaddress, because this value was null");

            const string pattern = "[^a-z0-9 ]";
            // Lower-cases the name, then removes everything except a–z, digits and spaces, so
            // accented letters are dropped too. "J. de Vries-Bakker" becomes "j de vriesbakker",
            // which Titelize with "NL" turns into "J de Vriesbakker".
            var replacedLowerValue = Regex.Replace(value.ReceiverName.ToLowerInvariant(), pattern, "");

            // A name that is blank after cleaning, or that equals "na", is treated as missing.
            if (string.IsNullOrWhiteSpace(replacedLowerValue) || replacedLowerValue == "na")
                throw new ArgumentNullException(nameof(replacedLowerValue), "Cannot convert rawaddress, because this value was null");

            return replacedLowerValue.Titelize("NL");
        }

        protected bool CanConvert(RawAddressDetails value)
        {
            return value != null;
        }
    }

    public class AddressLinesConverter : MvxValueConverter<RawAddressDetails, string>
    {
        protected override string Convert(RawAddressDetails value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!CanConvert(value))
                throw new ArgumentNullException(nameof(value), "Cannot convert rawaddress, because this value was null");

            // An empty sequence throws. Otherwise the lines are joined as they are.
            if(value.AddressLines.Count() == 0) throw new ArgumentNullException(nameof(value.AddressLines), "Cannot convert rawaddress, because this value was empty");

            return string.Join(" ", value.AddressLines);
        }

        protected bool CanConvert(RawAddressDetails value)
        {
            return value != null;
        }
    }
}
