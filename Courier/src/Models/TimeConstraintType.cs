/*
 * Lists the kinds of time constraint; StopContext stores them as 0, 1 and 2.
 */
namespace Courier.Models
{
    public enum TimeConstraintType
    {
        Proposed,
        Contract,
        Communicated
    }
}
