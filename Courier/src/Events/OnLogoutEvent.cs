namespace Courier.Events
{
    /// <summary>
    /// Sent on the message bus when the user chose to log out.
    /// </summary>
    public class OnLogoutEvent
    {
    }
}
