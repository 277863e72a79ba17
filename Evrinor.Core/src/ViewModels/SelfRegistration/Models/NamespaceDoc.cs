namespace Evrinor.Core.ViewModels.SelfRegistration.Models
{
    /// <summary>
    /// The namespace that AvailableRoutesViewModel imports. It holds nothing that it uses, so this class only
    /// declares it.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
