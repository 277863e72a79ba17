/*
 * Adds the entries of a location item to the dictionary built by RouteItemContext.FromParameters.
 * Coordinates, address, ETA, vehicle type and arrival time are added for every location item.
 * On-route instructions and receiver name are added only when the parameters are StopParameters.
 * Enum values are cast to double before they are stored.
 */
using System.Collections.Generic;

namespace Courier.Models.Survey
{
    /// <summary>
    /// The context of a survey opened at a stop. The time constraint type and the vehicle type are
    /// numbers (doubles), as number conditions compare them.
    /// </summary>
    public class StopContext : RouteItemContext
    {
        public StopContext(IReadOnlyDictionary<string, object> values) : base(values)
        {
        }

        internal static StopContext Create(Dictionary<string, object> values, LocationRouteItemParameters parameters)
        {
            AddCoordinates(values, parameters.Coordinates);
            // Other location items leave these two keys out entirely, so GetValue returns the
            // type's default for them.
            if (parameters is StopParameters stopParameters)
            {
                values["context_on_route_instructions"] = stopParameters.OnRouteInstructions;
                values["context_receiver_name"] = stopParameters.ReceiverName;
            }

            values["context_address"] = parameters.Address;
            values["context_address_description"] = parameters.AddressDescription;
            AddOptional(values, "context_has_eta", "context_eta_utc", parameters.EtaUtc);
            // Without a time constraint only this false flag is written; the bound keys and the
            // type key are absent.
            values["context_has_time_constraint"] = parameters.TimeConstraint != null;
            if (parameters.TimeConstraint is { } timeConstraint)
            {
                AddOptional(values, "context_has_time_constraint_after", "context_time_constraint_after_utc", timeConstraint.DeliverAfterUtc);
                AddOptional(values, "context_has_time_constraint_before", "context_time_constraint_before_utc", timeConstraint.DeliverBeforeUtc);
                // Stored as the enum's number, so with TimeConstraintType's order Proposed is 0.0,
                // Contract 1.0 and Communicated 2.0.
                values["context_time_constraint_type"] = (double)timeConstraint.Type;
            }

            values["context_vehicle_type"] = (double)parameters.VehicleType;
            AddOptional(values, "context_has_arrival_time", "context_arrival_time_utc", parameters.ArrivalTimeUtc);
            return new StopContext(values);
        }
    }
}
