using Courier.Models;

namespace Courier.Converters.Interfaces
{
    /// <summary>
    /// Writes an address for display.
    /// </summary>
    public interface IAddressConverter
    {
        /// <summary>
        /// One line, e.g. "Main 1-A, 1234 Town".
        /// </summary>
        string ConvertToString(Address address);

        /// <summary>
        /// Postcode and city on a second line.
        /// </summary>
        string ConvertToStringWithLinebreak(Address address);
    }
}
