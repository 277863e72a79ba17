/*
 * Maps route status DTOs onto the app's route states, turning InProgress into Driving and Done
 * into Completed.
 */
using System;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto
{
    public class RouteStatusDtoConverter : IRouteStatusDtoConverter
    {
        /// <summary>
        /// Any other value throws an ArgumentException that carries no message.
        /// </summary>
        public RouteStatus ToRouteStatus(RouteStatusDto routeStatusDto)
        {
            return routeStatusDto switch
            {
                RouteStatusDto.Available => RouteStatus.Available,
                RouteStatusDto.InProgress => RouteStatus.Driving,
                RouteStatusDto.Done => RouteStatus.Completed,
                _ => throw new ArgumentException()
            };
        }
    }
}
