namespace Courier.Events
{
    /// <summary>
    /// Sent on the message bus when a back press must be ignored.
    /// </summary>
    public class OnBackClickBlockEvent
    {
    }
}
