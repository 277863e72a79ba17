using Courier.Dto;
using Courier.Models.Location;

namespace Courier.Converters.Dto.Interfaces
{
    public interface IAddressDtoConverter
    {
        /// <summary>
        /// The location of an address; its coordinates are null without a geolocation.
        /// </summary>
        Location ToLocation(AddressDto addressDto);
    }
}
