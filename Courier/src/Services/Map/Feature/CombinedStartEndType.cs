/*
 * Three states for a combined start and end feature: default, start completed, and end completed.
 */
namespace Courier.Services.Map.Feature
{
    public enum CombinedStartEndType
    {
        Default,
        StartCompleted,
        EndCompleted
    }
}
