namespace Courier.Models.Fields
{
    /// <summary>
    /// The app imports this namespace; no type of it is used yet.
    /// </summary>
    public static class FieldsNamespace
    {
    }
}
