/*
 * Turns a downloaded tour workload into the app's Route model. The summary becomes the route
 * description, the start location and its first assignment become a StartLocation, and the tour's
 * locations plus the end location become numbered route items. Each route item is a Pause or a
 * Stop depending on its assignments, and assignments, units, tags and time constraints are
 * converted along the way. Addresses, surveys, summaries and time-constraint types go through
 * injected converters taken from the Splat locator when not passed in, while task and tag types
 * use private switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Dto;
using Courier.Models;
using Splat;

namespace Courier.Converters.Dto
{
    public class TourWorkloadDtoConverter : ITourWorkloadDtoConverter
    {
        private readonly IAvailableRouteDtoConverter _availableRouteDtoConverter;
        private readonly ITimeConstraintTypeDtoConverter _timeConstraintTypeDtoConverter;
        private readonly IAddressDtoConverter _addressDtoConverter;
        private readonly ISurveyDtoConverter _surveyDtoConverter;

        public TourWorkloadDtoConverter(
            IAvailableRouteDtoConverter? availableRouteDtoConverter = null,
            ITimeConstraintTypeDtoConverter? timeConstraintTypeDtoConverter = null,
            IAddressDtoConverter? addressDtoConverter = null,
            ISurveyDtoConverter? surveyDtoConverter = null)
        {
            _availableRouteDtoConverter = availableRouteDtoConverter ?? Locator.Current.GetService<IAvailableRouteDtoConverter>()!;
            _timeConstraintTypeDtoConverter = timeConstraintTypeDtoConverter ?? Locator.Current.GetService<ITimeConstraintTypeDtoConverter>()!;
            _addressDtoConverter = addressDtoConverter ?? Locator.Current.GetService<IAddressDtoConverter>()!;
            _surveyDtoConverter = surveyDtoConverter ?? Locator.Current.GetService<ISurveyDtoConverter>()!;
        }

        /// <summary>
        /// Surveys are indexed by id. A null survey list gives a null dictionary, and two surveys
        /// with the same id make ToDictionary throw. When the start location has no assignments,
        /// the start gets an empty id and no survey.
        /// </summary>
        public Route ToRoute(string companyId, TourWorkloadDto tourWorkloadDto)
        {
            var surveys = tourWorkloadDto.Surveys?
                .Select(_surveyDtoConverter.ToSurvey)
                .ToDictionary(survey => survey.Id);
            var firstStartAssignment = tourWorkloadDto.StartLocation.Assignments.FirstOrDefault();
            var startLocation = new StartLocation(
                id: firstStartAssignment?.Identifier ?? string.Empty,
                location: _addressDtoConverter.ToLocation(tourWorkloadDto.StartLocation.Location),
                survey: firstStartAssignment?.SurveyId);

            return new Route(
                routeDescription: _availableRouteDtoConverter.ToRouteDescription(companyId, tourWorkloadDto.Summary),
                startLocation: startLocation,
                items: CreateRouteItems(tourWorkloadDto),
                usedAsBaseForCalculation: tourWorkloadDto.TimeUsedAsBaseForCalculation,
                surveys: surveys);
        }

        /// <summary>
        /// The end location is appended after the tour, and nulls are dropped before Select, so the
        /// index passed to ToRouteItem counts only the items kept. For example, three tour
        /// locations plus an end location get sequence numbers 0 to 3.
        /// </summary>
        private List<RouteItem> CreateRouteItems(TourWorkloadDto tourWorkloadDto)
        {
            return tourWorkloadDto
                .Tour
                .Append(tourWorkloadDto.EndLocation)
                .Where(tourLocationDto => tourLocationDto != null)
                .Select(ToRouteItem)
                .ToList();
        }

        /// <summary>
        /// An item counts as completed when it has a completion time. Pauses carry no location,
        /// driving time or time constraints. Stops start with no actual arrival time and no
        /// notification before execution.
        /// </summary>
        private RouteItem ToRouteItem(TourLocationDto tourLocationDto, int index)
        {
            return IsPause(tourLocationDto)
                ? new Pause(
                    id: tourLocationDto.Identifier,
                    serviceTime: tourLocationDto.ServiceTime,
                    completionTime: tourLocationDto.CompletionTime,
                    completed: tourLocationDto.CompletionTime != null,
                    assignments: tourLocationDto.Assignments.Select(ToAssignment).ToList(),
                    sequenceNumber: index)
                : new Stop(
                    id: tourLocationDto.Identifier,
                    location: _addressDtoConverter.ToLocation(tourLocationDto.Location),
                    drivingTime: tourLocationDto.DrivingTime,
                    serviceTime: tourLocationDto.ServiceTime,
                    timeConstraints: tourLocationDto.TimeConstraints.Select(ToTimeConstraint).ToList(),
                    actualArrivalTime: null,
                    notifyBeforeStopExecution: false,
                    completionTime: tourLocationDto.CompletionTime,
                    isCompleted: tourLocationDto.CompletionTime != null,
                    assignments: tourLocationDto.Assignments.Select(ToAssignment).ToList(),
                    sequenceNumber: index,
                    onRouteInstructions: tourLocationDto.OnRouteInstructions,
                    companyName: tourLocationDto.ContactInfo?.Name);
        }

        /// <summary>
        /// hasSurvey is true exactly when a survey id is present. Null units stay null rather than
        /// becoming an empty list. The last two positional arguments are the contact's name and
        /// mobile phone.
        /// </summary>
        private Assignment ToAssignment(TourAssignmentDto assignmentDto)
        {
            return new Assignment(
                id: assignmentDto.Identifier,
                type: ToAssignmentType(assignmentDto.Type),
                surveyId: assignmentDto.SurveyId,
                hasSurvey: assignmentDto.SurveyId != null,
                completed: assignmentDto.Completed,
                units: assignmentDto.Units?.Select(ToUnits).ToList(),
                alcoholCheckRequired: assignmentDto.Interactions.AlcoholCheckRequired,
                onRouteInstructions: assignmentDto.OnRouteInstructions,
                onSiteInstructions: assignmentDto.OnSiteInstructions,
                location: _addressDtoConverter.ToLocation(assignmentDto.Location),
                assignmentDto.ContactInfo?.Name,
                assignmentDto.ContactInfo?.MobilePhone);
        }

        /// <summary>
        /// Null tags stay null. Each tag keeps its id and has its type mapped through ToTagType.
        /// </summary>
        private static Units ToUnits(UnitsDto unit)
        {
            return new Units(
                unitName: unit.Name,
                amount: unit.Amount,
                tags: unit.Tags?.Select(tag => new Tag(tag.Id, ToTagType(tag.Type))).ToList());
        }

        /// <summary>
        /// Copies the delivery window unchanged into the UTC-suffixed properties and maps the type
        /// through the injected converter.
        /// </summary>
        private TimeConstraint ToTimeConstraint(TimeConstraintDto timeConstraintDto)
        {
            return new TimeConstraint
            {
                DeliverAfterUtc = timeConstraintDto.DeliverAfter,
                DeliverBeforeUtc = timeConstraintDto.DeliverBefore,
                Type = _timeConstraintTypeDtoConverter.ToTimeConstraintType(timeConstraintDto.Type)
            };
        }

        /// <summary>
        /// This is a private counterpart of the task type converter that also maps Service.
        /// Unlisted values throw ArgumentOutOfRangeException.
        /// </summary>
        private static AssignmentType ToAssignmentType(TourTaskTypeDto tourTaskTypeDto)
        {
            return tourTaskTypeDto switch
            {
                TourTaskTypeDto.Pickup => AssignmentType.Pickup,
                TourTaskTypeDto.Delivery => AssignmentType.Delivery,
                TourTaskTypeDto.Pause => AssignmentType.Pause,
                TourTaskTypeDto.Recharge => AssignmentType.Recharge,
                TourTaskTypeDto.Scan => AssignmentType.Scan,
                TourTaskTypeDto.Service => AssignmentType.Service,
                _ => throw new ArgumentOutOfRangeException(nameof(tourTaskTypeDto), tourTaskTypeDto, null)
            };
        }

        /// <summary>
        /// Only Barcode, Nfc and Ble are accepted, and anything else throws.
        /// </summary>
        private static TagType ToTagType(TagTypeDto tagTypeDto)
        {
            return tagTypeDto switch
            {
                TagTypeDto.Barcode => TagType.Barcode,
                TagTypeDto.Nfc => TagType.Nfc,
                TagTypeDto.Ble => TagType.Ble,
                _ => throw new ArgumentOutOfRangeException(nameof(tagTypeDto), tagTypeDto, null)
            };
        }

        /// <summary>
        /// One Pause assignment is enough to make the whole location a Pause, even if it has other
        /// assignments too. A location with no assignments is a Stop.
        /// </summary>
        private bool IsPause(TourLocationDto location)
        {
            return location
                .Assignments
                .Any(assignment => assignment.Type == TourTaskTypeDto.Pause);
        }
    }
}
