namespace EvriNor.Mobile.Core.Constants
{
    /// <summary>
    /// The core's shared constants. The app imports this namespace; no constant of it is called
    /// yet.
    /// </summary>
    public static class CoreConstants
    {
    }
}
