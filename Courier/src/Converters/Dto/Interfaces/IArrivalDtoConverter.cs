/*
 * Contract for turning a recorded arrival into its upload DTO.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface IArrivalDtoConverter
    {
        ArrivalDto FromArrival(Arrival arrival);
    }
}
