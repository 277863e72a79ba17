/*
 * Maps each AssignmentType value to its display text from the app resources.
 */
using System;
using Courier.Converters.Interfaces;
using Courier.Models;
using Courier.Resources;

namespace Courier.Converters
{
    /// <inheritdoc />
    public class AssignmentTypeConverter : IAssignmentTypeConverter
    {
        /// <inheritdoc />
        public string ConvertToString(AssignmentType assignmentType)
        {
            switch (assignmentType)
            {
                case AssignmentType.Pickup:
                    return AppResources.AssignmentTypePickup;
                case AssignmentType.Delivery:
                    return AppResources.AssignmentTypeDelivery;
                case AssignmentType.Pause:
                    return AppResources.AssignmentTypePause;
                case AssignmentType.Recharge:
                    return AppResources.AssignmentTypeRecharge;
                case AssignmentType.Scan:
                    return AppResources.AssignmentTypeScan;
                // Any value outside the five handled cases, such as an undefined integer cast to
                // the enum or a member not listed here, throws instead of returning a blank label.
                default:
                    throw new ArgumentOutOfRangeException(nameof(assignmentType), assignmentType, null);
            }
        }
    }
}
