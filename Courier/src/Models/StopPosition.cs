namespace Courier.Models
{
    /// <summary>
    /// Where an open item stands among the route's open items.
    /// </summary>
    public enum StopPosition
    {
        Other,
        PreLast,
        Last
    }
}
