/*
 * Decides the first screen at launch. The constructor starts the page initializer on the task pool
 * and shares its completion. Each activation waits for that completion and then reads the stored
 * user. A missing account counts as logged out. The chain then sets the App Center user id from
 * the Firebase email and navigates to the main view model when a user exists, or to login
 * otherwise. Every subscription is disposed with the activation.
 */
namespace Courier.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Reactive;
	using System.Reactive.Disposables;
	using System.Reactive.Linq;
	using Courier.Factory.ViewModel.Interfaces;
	using Courier.Services.Interfaces;
	using Courier.Storage.Interfaces;
	using Courier.ViewModels.Initializers.Interfaces;
	using ReactiveUI;
	using ReactiveUI.Fody.Helpers;
	using EvriNor.Mobile.Core.Extensions;
	using EvriNor.Mobile.Core.Services.Exception.Interfaces;
	using EvriNor.Mobile.Core.Services.Interfaces;
	using EvriNor.Mobile.Core.ViewModels.Interfaces;
	using Splat;

	public class LaunchViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel
	{
		private readonly INavigationService _navigationService;
		private readonly IViewModelsFactory _viewModelsFactory;

		public LaunchViewModel(IUserStorage userStorage = null, IPageViewModelInitializer pageViewModelInitializer = null, IFirebaseAuthService firebaseAuthService = null, IAppCenterService appCenterService = null, IViewModelsFactory viewModelsFactory = null, INavigationService navigationService = null)
		{
			_navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
			_viewModelsFactory = viewModelsFactory ?? Locator.Current.GetService<IViewModelsFactory>();

			// PublishLast shares a single run of the initializer and replays its final value to
			// later subscribers, so a repeated activation does not rerun it.
			var creationInit = (pageViewModelInitializer ??= Locator.Current.GetService<IPageViewModelInitializer>())
				.InitAsync(this, RxApp.TaskpoolScheduler)
				.Do(_ =>
				{
					// Services that were not injected are resolved only after initialization has
					// produced its value.
					userStorage ??= Locator.Current.GetService<IUserStorage>();

					firebaseAuthService ??= Locator.Current.GetService<IFirebaseAuthService>();

					appCenterService ??= Locator.Current.GetService<IAppCenterService>();
				})
				.PublishLast()
				.PermanentConnect();

			this.WhenActivated(disposables =>
			{
				creationInit
					.ObserveOn(RxApp.TaskpoolScheduler)
					.Do(__ => userStorage.Get()
						.Catch<Models.User, KeyNotFoundException>(_ =>
						{
							// A missing stored user is not an error: it becomes null and leads to
							// the login screen.
							LoggingService.Information("User account not found");

							return Observable.Return<Models.User>(null);
						})
						.Do(user =>
						{
							// If the auth service is null, SetUserId receives null; the id is set
							// whether or not a stored user was found.
							appCenterService
								?.SetUserId(firebaseAuthService?.CurrentUserEmail);
						})
						.Select(user => user != null)
						.SelectMany(isLoggedIn => isLoggedIn ? NavigateMain() : NavigateLogin())
						.Subscribe(__ => LoggingService.Information("Navigated to the first screen"), e => LoggingService.Error(e, "Failed to navigate"))
						.DisposeWith(disposables))
					.Subscribe()
					.DisposeWith(disposables);
			});
		}

		private IObservable<Unit> NavigateLogin()
		{
			return _navigationService.Navigate(_viewModelsFactory.CreateLoginViewModel()).Select(_ => Unit.Default);
		}

		private IObservable<Unit> NavigateMain()
		{
			// Main is reached by type, while login uses an instance from the factory.
			return _navigationService.Navigate<MainViewModel>().Select(_ => Unit.Default);
		}

		/// <summary>
		/// The launch chain calls this with no null check, so it must be assigned before the user
		/// lookup finishes.
		/// </summary>
		[Reactive] public ILoggingService LoggingService { get; set; }

		[Reactive] public IExceptionService ExceptionService { get; set; }
	}
}
