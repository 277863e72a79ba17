/*
 * Turns a REST time constraint into a core Constraint. The deliver-after and deliver-before bounds
 * are copied as they are, and the constraint type is passed to a TimeConstraintTypeConverter.
 */
namespace Evrinor.Service.Refit.Converters
{
    using Dtos;
    using RestObjects;
    using Core.Models;

    public class TimeConstraintConverter
    {
        private readonly TimeConstraintTypeConverter _constraintTypeConverter;

        public TimeConstraintConverter(TimeConstraintTypeConverter constraintTypeConverter = null)
        {
            // With no converter passed in, a default instance is created.
            _constraintTypeConverter = constraintTypeConverter ?? new TimeConstraintTypeConverter();
        }

        public Constraint Convert(TimeConstraint constraint)
        {
            return new Constraint(
                constraint.DeliverAfter,
                constraint.DeliverBefore,
                _constraintTypeConverter.Convert(constraint.TimeConstraintType));
        }
    }
}
