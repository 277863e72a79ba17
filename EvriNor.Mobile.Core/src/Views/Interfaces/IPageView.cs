using ReactiveUI;

namespace EvriNor.Mobile.Core.Views.Interfaces
{
    /// <summary>
    /// The view of a whole screen.
    /// </summary>
    public interface IPageView<TViewModel> : IViewFor<TViewModel>, ILoggingView
        where TViewModel : class
    {
    }
}
