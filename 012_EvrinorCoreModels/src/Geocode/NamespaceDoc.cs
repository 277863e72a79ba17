namespace Evrinor.Core.Models.Geocode
{
    /// <summary>
    /// The namespace that the REST services of Evrinor.Service.Refit import. It holds no model
    /// that they use, so this class only declares it.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
