namespace Evrinor.Service.Refit.Converters
{
    using Core.Models;

    using RestObjects;

    public class TimeConstraintTypeConverter
    {
        public ConstraintType Convert(TimeConstraintType type)
        {
            // Any server value not listed, including ones added later, maps to Unknown rather than
            // throwing.
            switch (type)
            {
                case TimeConstraintType.PROPOSED:
                    return ConstraintType.Proposed;
                case TimeConstraintType.CONTRACT:
                    return ConstraintType.Contract;
                case TimeConstraintType.COMMUNICATED:
                    return ConstraintType.Communicated;
                default:
                    return ConstraintType.Unknown;
            }
        }
    }
}
