namespace Evrinor.Ui.Droid.Cloud.Layouts
{
    /// <summary>
    /// The reporter fragments import this namespace of custom layouts; they use none of its types.
    /// </summary>
    internal static class LayoutsNamespace
    {
    }
}
