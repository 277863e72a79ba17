/*
 * Contract mapping a tour task type DTO onto an AssignmentType.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ITourTaskTypeDtoConverter
    {
        AssignmentType ToAssignmentType(TourTaskTypeDto tourTaskTypeDto);
    }
}
