/*
 * Builds a display string for an Address on one line or two; both public methods pass a separator
 * format to one shared private builder.
 */
using System;
using System.Text;
using Courier.Converters.Interfaces;
using Courier.Models;

namespace Courier.Converters
{
    /// <inheritdoc />
    public class AddressConverter : IAddressConverter
    {
        /// <inheritdoc />
        public string ConvertToString(Address address)
        {
            return ConvertToString(address, ", {0}");
        }

        /// <inheritdoc />
        public string ConvertToStringWithLinebreak(Address address)
        {
            return ConvertToString(address, "\n{0}");
        }

        /// <summary>
        /// For example street Main, number 12, addition A, postcode 1234 AB and city Town give
        /// "Main 12-A, 1234 AB Town", or a line break in place of the comma.
        /// </summary>
        private static string ConvertToString(Address address, string separatorFormat)
        {
            var sb = new StringBuilder(address.StreetName);

            if (!string.IsNullOrWhiteSpace(address.HouseNumber))
            {
                sb.AppendFormat(" {0}", address.HouseNumber);
            }
            if (!string.IsNullOrWhiteSpace(address.HouseNumberAddition))
            {
                sb.AppendFormat("-{0}", address.HouseNumberAddition);
            }

            var hasCityName = !string.IsNullOrWhiteSpace(address.CityName);
            // Without a postcode the city takes the separator itself; with neither, nothing
            // follows the street part.
            if (!string.IsNullOrWhiteSpace(address.Postcode))
            {
                sb.AppendFormat(separatorFormat, address.Postcode);
                if (hasCityName)
                {
                    sb.AppendFormat(" {0}", address.CityName);
                }
            }
            else if (hasCityName)
            {
                sb.AppendFormat(separatorFormat, address.CityName);
            }

            // Drops the leading space left when the street name is empty.
            return sb.ToString().TrimStart();
        }
    }
}
