using System;

namespace Courier.Models.Util
{
    /// <summary>
    /// Where a row stands in the stops list, for drawing the route path beside it; Pause is added
    /// for pause rows. A single row is both first and last.
    /// </summary>
    [Flags]
    public enum StopViewType
    {
        Middle = 0,
        First = 1,
        Last = 2,
        Single = First | Last,
        Pause = 4
    }
}
