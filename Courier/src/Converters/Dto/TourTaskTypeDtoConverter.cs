/*
 * Maps tour task type DTOs to assignment types, each of the five listed cases to the model value
 * of the same name.
 */
using System;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto
{
    public class TourTaskTypeDtoConverter : ITourTaskTypeDtoConverter
    {
        /// <summary>
        /// Service has no arm here, so it falls through to the throw. TourWorkloadDtoConverter uses
        /// its own private mapping, which does include Service.
        /// </summary>
        public AssignmentType ToAssignmentType(TourTaskTypeDto tourTaskTypeDto)
        {
            return tourTaskTypeDto switch
            {
                TourTaskTypeDto.Pickup => AssignmentType.Pickup,
                TourTaskTypeDto.Delivery => AssignmentType.Delivery,
                TourTaskTypeDto.Pause => AssignmentType.Pause,
                TourTaskTypeDto.Recharge => AssignmentType.Recharge,
                TourTaskTypeDto.Scan => AssignmentType.Scan,
                _ => throw new ArgumentOutOfRangeException(nameof(tourTaskTypeDto), tourTaskTypeDto, null)
            };
        }
    }
}
