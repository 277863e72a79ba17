/*
 * Names four kinds of time constraint; UNDEFINED, as zero, is the default.
 */
namespace Evrinor.Service.Refit.RestObjects
{
    public enum TimeConstraintType
    {
        UNDEFINED,
        PROPOSED,
        CONTRACT,
        COMMUNICATED
    }
}
