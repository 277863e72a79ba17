namespace Courier.Models.Auth
{
    /// <summary>
    /// The app imports this namespace; no type of it is used yet.
    /// </summary>
    public static class AuthNamespace
    {
    }
}
