namespace Evrinor.Plugins.Location.Fused
{
    /// <summary>
    /// MainApplication imports the fused location plug-in's namespace; it uses none of its types (the
    /// last fix is read by Services.Location.LastLocationProvider).
    /// </summary>
    internal static class FusedLocationNamespace
    {
    }
}
