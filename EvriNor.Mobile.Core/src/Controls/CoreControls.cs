namespace EvriNor.Mobile.Core.Controls
{
    /// <summary>
    /// The core's shared controls. The app imports this namespace; its controls are platform ones,
    /// none of which live on this platform-neutral side.
    /// </summary>
    public static class CoreControls
    {
    }
}
