using ReactiveUI;

namespace EvriNor.Mobile.Core.ViewModels.Interfaces
{
    /// <summary>
    /// The view model of a whole screen: it logs, handles its failures and is activated with its
    /// view.
    /// </summary>
    public interface IPageViewModel : ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
    }
}
