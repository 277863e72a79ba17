/*
 * Presents one route from a RouteDescription as a read-only item in a list of available routes.
 * The constructor copies the description's fields into properties, derives a localized status text
 * and builds a header view model from the start time, which also supplies Today. Services that are
 * not passed in are resolved from Splat's locator. Of the three commands, one navigates to a route
 * preparation screen built from the description. The stop and continue commands come from the
 * caller or fall back to inert defaults.
 */
namespace Courier.ViewModels
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;
	using Courier.Factory.ViewModel.Interfaces;
	using Courier.Models;
	using Courier.Models.Navigation;
	using Courier.Resources;
	using Courier.Services.Interfaces;
	using ReactiveUI;
	using EvriNor.Mobile.Core.Services.Interfaces;
	using Splat;

	public class AvailableRouteViewModel : BaseViewModel
	{
		public AvailableRouteViewModel(RouteDescription routeDescription, bool isDriving, bool groupHead, ReactiveCommand<Unit, bool> stopRouteCommand, ReactiveCommand<Unit, RouteItemDetailsArgs> backToRouteCommand, INavigationService navigationService = null, ILoggingService logService = null, IViewModelsFactory viewModelsFactory = null)
		{
			navigationService ??= Locator.Current.GetService<INavigationService>();

			RouteDescription = routeDescription;
			IsDriving = isDriving;
			GroupHead = groupHead;
			Id = RouteDescription.Id;
			CompanyId = RouteDescription.CompanyId;
			Name = RouteDescription.Name;
			StartTimeUtc = RouteDescription.StartTimeUtc;
			EndTimeUtc = RouteDescription.EndTimeUtc;
			RouteStatus = RouteDescription.Status;
			VehicleType = RouteDescription.VehicleType;

			// Must run after IsDriving and RouteStatus are assigned, because GetStatusText reads
			// both; a status it does not map throws here and aborts construction.
			StatusText = GetStatusText();

			HeaderViewModel = new AvailableRoutesHeaderViewModel(StartTimeUtc);

			logService ??= Locator.Current.GetService<ILoggingService>();

			viewModelsFactory ??= Locator.Current.GetService<IViewModelsFactory>();

			// Each execution creates a new preparation view model and maps the navigation result
			// to args carrying this same description.
			ShowRouteOverviewCommand = ReactiveCommand.CreateFromObservable(() =>
				navigationService.Navigate(viewModelsFactory.CreateRoutePreparationViewModel(RouteDescription))
					.Select(_ => new RoutePreparationArgs(RouteDescription)));

			// Runs once for each result the command emits, so the log entry follows every
			// completed navigation.
			ShowRouteOverviewCommand.Subscribe(_ => logService.Information("Navigating to the details of {routeName}", Name));

			// The fallback reports false, so a missing stop command still leaves a working,
			// harmless command.
			StopRouteCommand = stopRouteCommand ??= ReactiveCommand.Create(() => false);

			// The fallback's canExecute is a constant false, so without a caller-supplied command
			// Continue stays disabled.
			ContinueRouteCommand = backToRouteCommand ??= ReactiveCommand.Create(() => new RouteItemDetailsArgs(string.Empty, string.Empty, null), Observable.Return(false));
		}

		public RouteDescription RouteDescription { get; }

		public bool IsDriving { get; }

		public string StatusText { get; }

		public bool GroupHead { get; }

		/// <summary>
		/// Delegates to the header, which was built from StartTimeUtc.
		/// </summary>
		public bool Today => HeaderViewModel.Today;

		public AvailableRoutesHeaderViewModel HeaderViewModel { get; }

		public string Id { get; }

		public string CompanyId { get; }

		public string Name { get; }

		public DateTimeOffset StartTimeUtc { get; }

		public DateTimeOffset EndTimeUtc { get; }

		public RouteStatus RouteStatus { get;  }

		public VehicleType VehicleType { get; }

		public ReactiveCommand<Unit, RoutePreparationArgs> ShowRouteOverviewCommand { get; }

		public ReactiveCommand<Unit, bool> StopRouteCommand { get; }

		public ReactiveCommand<Unit, RouteItemDetailsArgs> ContinueRouteCommand { get; }


		private string GetStatusText()
		{
			// The driving flag overrides whatever status the route itself carries.
			if (IsDriving)
			{
				return AppResources.AvailableRouteStatusDriving;
			}

			// Without the flag, a Driving route shows the assigned text rather than the driving
			// text.
			return RouteStatus switch
			{
				RouteStatus.Available => AppResources.AvailableRouteStatusAvailable,
				RouteStatus.Driving => AppResources.AvailableRouteStatusAssigned,
				RouteStatus.Completed => AppResources.AvailableRouteStatusCompleted,
				_ => throw new ArgumentOutOfRangeException(nameof(RouteStatus), RouteStatus, null)
			};
		}
	}
}
