/*
 * An id plus an optional minimum and maximum, either of which may be null.
 */
namespace Survey.Validation.Basic.Interfaces
{
    public interface INumberValidatable
    {
        string Id { get; }

        double? Min { get; }

        double? Max { get; }
    }
}
