/*
 * Recalculation states; the zero default reads as NeedsRecalculation, not as Unknown.
 */
namespace Evrinor.Core.Models
{
    public enum RecalculationState
    {
        NeedsRecalculation = 0, 
        Started = 1, 
        Completed = 2,
        Unknown = 3
    }
}
