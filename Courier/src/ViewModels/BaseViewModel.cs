/*
 * Base view model that gives every subclass a ReactiveUI activator.
 */
namespace Courier.ViewModels
{
	using ReactiveUI;

	public abstract class BaseViewModel : ReactiveObject, IActivatableViewModel
	{
		public ViewModelActivator Activator { get; } = new ViewModelActivator();
	}
}
