namespace EvriNor.Mobile.Core.ViewModels.Util
{
    /// <summary>
    /// Helpers for view models. The app imports this namespace; no helper of it is called yet.
    /// </summary>
    public static class ViewModelUtil
    {
    }
}
