namespace Evrinor.Service.Refit.Converters
{
    using Core.Models;

    using RestObjects;

    public class TimeConstraintTypeConverter
    {
        public ConstraintType Convert(TimeConstraintType type)
        {
            // Any server value not listed, including ones added later, maps to UNDEFINED rather than
            // throwing.
            switch (type)
            {
                case TimeConstraintType.PROPOSED:
                    return ConstraintType.PROPOSED;
                case TimeConstraintType.CONTRACT:
                    return ConstraintType.CONTRACT;
                case TimeConstraintType.COMMUNICATED:
                    return ConstraintType.COMMUNICATED;
                default:
                    return ConstraintType.UNDEFINED;
            }
        }
    }
}
