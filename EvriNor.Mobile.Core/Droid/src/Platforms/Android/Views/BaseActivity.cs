using ReactiveUI.AndroidX;

namespace EvriNor.Mobile.Core.Platforms.Android.Views
{
    /// <summary>
    /// The base of every screen's activity: a reactive activity for its view model.
    /// </summary>
    public abstract class BaseActivity<TViewModel> : ReactiveAppCompatActivity<TViewModel>
        where TViewModel : class
    {
    }
}
