namespace Evrinor.Core.Factories
{
    /// <summary>
    /// The namespace that FinishViewModel imports. It holds nothing that it uses, so this class only
    /// declares it.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
