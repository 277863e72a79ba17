namespace Courier.Models.Location
{
    /// <summary>
    /// Where a stop or an assignment is: its coordinates, which are null when the server sent no
    /// geolocation, and its address.
    /// </summary>
    public class Location
    {
        public Location(Coordinates coordinates, Address address)
        {
            Coordinates = coordinates;
            Address = address;
        }

        public Coordinates Coordinates { get; }

        public Address Address { get; }
    }
}
