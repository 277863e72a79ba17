namespace Courier.Converters.Interfaces
{
    public interface IDistanceConverter
    {
        /// <summary>
        /// The distance in kilometres for display, e.g. 12345 gives "12.3 km".
        /// </summary>
        string ToStringKm(int meters);
    }
}
