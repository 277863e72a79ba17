namespace Evrinor.Core.Models.Navigation
{
    /// <summary>
    /// Navigation key values, separate from the enum of the same name in Evrinor.Core.Models.
    /// </summary>
    public static class NavigationMode
    {
        public const string ClearStack = "ClearStack";
    }
}
