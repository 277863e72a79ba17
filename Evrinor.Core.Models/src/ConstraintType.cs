/*
 * Constraint kinds with fixed int values, so the default is UNDEFINED.
 */
namespace Evrinor.Core.Models
{
    public enum ConstraintType : int
    {
        UNDEFINED = 0,
        PROPOSED = 1,
        CONTRACT = 2,
        COMMUNICATED = 3,
        Duration = 4
    }
}
