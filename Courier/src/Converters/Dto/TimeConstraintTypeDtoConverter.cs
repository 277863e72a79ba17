/*
 * Translates time-constraint type DTOs to model values by name: Proposed, Contract and
 * Communicated each map to the value of the same name.
 */
using System;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto
{
    public class TimeConstraintTypeDtoConverter : ITimeConstraintTypeDtoConverter
    {
        /// <summary>
        /// An unlisted value throws ArgumentOutOfRangeException, which names the parameter and
        /// carries the value.
        /// </summary>
        public TimeConstraintType ToTimeConstraintType(TimeConstraintTypeDto timeConstraintTypeDto)
        {
            return timeConstraintTypeDto switch
            {
                TimeConstraintTypeDto.Proposed => TimeConstraintType.Proposed,
                TimeConstraintTypeDto.Contract => TimeConstraintType.Contract,
                TimeConstraintTypeDto.Communicated => TimeConstraintType.Communicated,
                _ => throw new ArgumentOutOfRangeException(nameof(timeConstraintTypeDto), timeConstraintTypeDto, null)
            };
        }
    }
}
