namespace Evrinor.Core.ValueConverters
{
    /// <summary>
    /// The namespace that GroupedStopViewModel imports. It holds nothing that it uses, so this class only
    /// declares it.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
