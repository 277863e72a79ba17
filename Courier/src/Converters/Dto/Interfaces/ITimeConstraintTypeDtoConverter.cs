/*
 * Contract mapping a time-constraint type DTO onto the app's TimeConstraintType.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ITimeConstraintTypeDtoConverter
    {
        TimeConstraintType ToTimeConstraintType(TimeConstraintTypeDto timeConstraintTypeDto);
    }
}
