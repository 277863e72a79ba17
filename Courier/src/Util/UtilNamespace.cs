namespace Courier.Util
{
    /// <summary>
    /// The app imports this namespace; no type of it is used yet.
    /// </summary>
    public static class UtilNamespace
    {
    }
}
