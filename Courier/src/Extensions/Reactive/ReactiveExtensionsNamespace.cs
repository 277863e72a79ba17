namespace Courier.Extensions.Reactive
{
    /// <summary>
    /// The app imports this namespace; no type of it is used yet.
    /// </summary>
    public static class ReactiveExtensionsNamespace
    {
    }
}
