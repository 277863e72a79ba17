/*
 * Shows either the start or the end location of the current delivery route on a map. Prepare must
 * run first: it picks the title text key from the init type, copies the vehicle type and the
 * StillHasLocations flag, and reads the profile's permission to change the end location. LoadData
 * reads the cached simple route, uses its name, code and date code to fetch the full Route, then
 * takes the location matching the type. ReloadData asks the service to update the route and then
 * calls LoadData again. NavigateToAddress and EditAddress act on the loaded Location and the
 * values stored in Prepare.
 */
using System;

using System.Windows.Input;

using System.Threading.Tasks;

using MvvmCross.Commands;

using QualaDor.Plugins.Logger;

using MvvmCross.IoC;
using Evrinor.Core.Interfaces;

using Evrinor.Core.Models;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Messages;
using MvvmCross;
using Acr.UserDialogs;
using Evrinor.Core.ViewModels.InitParams;
using MvvmCross.ViewModels;

namespace Evrinor.Core.ViewModels
{
	public class StartEndLocationViewModel : BaseMapsViewModel<IDeliveryService>, IMvxViewModel<StartEndLocationViewModelInitParams>
    {
		const string locTypeStartLocation = "TypeStartLocation";
		const string locTypeEndLocation = "TypeEndLocation";
		const string locNavigateToEndLocation = "NavigateToEndLocation";
		const string locLastLocationDone = "LastLocationDone";

		IDeliveryService _deliveryService;
		StartEndLocationType _type;
		string locType;
		bool _changeEndLocation;

		VehicleType _vehicleType;

		[MvxInject]
		public IRouteNavigationService NavigationService { get; set; }

        /// <summary>
        /// The service is resolved from the Mvx container on first access and cached in the field.
        /// </summary>
        public IDeliveryService DeliveryService
		{
			get
			{
				if (_deliveryService == null)
				{
					_deliveryService = Mvx.Resolve<IDeliveryService>();
				}
				return _deliveryService;
			}
		}


		public bool ChangeEndLocation
		{
			get => _changeEndLocation;
			set
			{
				RaiseAndSetIfChanged(ref _changeEndLocation, value, () => ChangeEndLocation);
			}
		}

		public string LastLocationDoneText => TextSource.GetText(locLastLocationDone);

		public bool StillHasLocations { get; private set; }

		public StartEndLocationViewModel()
		{
			LoadingMessage = TextSource.GetText("LoadingMessage");
		}

        public void Prepare(StartEndLocationViewModelInitParams initParams)
		{
            // Any type other than StartLocation uses the end-location text key.
            if(initParams.Type == StartEndLocationType.StartLocation){
                locType = locTypeStartLocation;
            } else {
                locType = locTypeEndLocation;
            }
			Title = TextSource.GetText(locType);
			_type = initParams.Type;

			StillHasLocations = initParams.StillHasLocations;

			// The field is written directly rather than through the setter, so no
			// ChangeEndLocation change notification is raised here.
			_changeEndLocation = ProfileService.ChangeEndLocation;

			_vehicleType = initParams.VehicleType;

			// Setup to use map related to TransportType
			SetVehicleType(_vehicleType);
		}

		StartEndLocation _location;
		public StartEndLocation Location
		{
			get => _location;
			set
			{
				RaiseAndSetIfChanged(ref _location, value, () => Location);
			}
		}

		/// <summary>
		/// Base start-up and loading of the house marker icon both run under the busy indicator
		/// that shows the text set in the constructor.
		/// </summary>
		public override void Start()
		{
			RunWithBusyIndicator(() => {
				base.Start();
				MarkerIcon = AssetService.GetImageBytes("ic_marker_house.png");
			}, LoadingMessage);
		}

		Route _route;
		public Route Route
		{
			get => _route;
			set
			{

				// The title is set before the equality check, so it updates even when the same
				// route is assigned again. For example, a route with RouteDescription "R12" gives
				// the localized start or end text followed by " R12", and a null route gives the
				// plain text.
				Title = value == null ? TextSource.GetText(locType) : TextSource.GetText(locType) + " " + value.RouteDescription;

				RaiseAndSetIfChanged(ref _route, value, () => Route);
			}
		}


		byte[] markerIcon;
		public byte[] MarkerIcon
		{
			get => markerIcon;
			set
			{
				RaiseAndSetIfChanged(ref markerIcon, value, () => MarkerIcon);

			}
	    }

		public async override Task LoadData()
		{
			await RunWithGenericErrorHandeling(async () =>
			{
				var simpleRoute = await DeliveryService.GetCachedSimpleRoute();
				Route = await DeliveryService.GetRoute(simpleRoute.Name, simpleRoute.Code, simpleRoute.RouteDateCode, ViewModelLifeCycleCanellationTokenSource.Token);

				// Location is taken from the route according to the type stored in Prepare.
				if (_type == StartEndLocationType.StartLocation)
				{
					Location = Route.StartLocation;
				}
				else
				{
					Location = Route.EndLocation;

				}
			}, CreateErrorConfig("", "", "", () => LogOutUnauthorizedUserWithMessage()));
		}

		public async override Task ReloadData()
		{
			await RunWithGenericErrorHandeling(async () =>
			{
				// The second argument identifies the caller, here
				// "StartEndLocationViewModel.ReloadData".
				await DeliveryService.UpdateRoute(ViewModelLifeCycleCanellationTokenSource.Token, nameof(StartEndLocationViewModel) + "." + nameof(ReloadData));
			}, CreateErrorConfig("", "", "", () => LogOutUnauthorizedUserWithMessage()));
			await LoadData();
		}

		public override ICommand NavigateToAddress => new MvxAsyncCommand(NavigateToAddressAsync);

		async Task NavigateToAddressAsync()
		{
			// Navigating to the end location while stops remain needs confirmation. Confirm is not
			// awaited, so the command completes before the user answers, and navigation then
			// happens in the callback only if the user confirms.
			if(StillHasLocations && _type == StartEndLocationType.EndLocation)
			{
				DialogService.Confirm(new ConfirmConfig()
				{
					Message = TextSource.GetText(locNavigateToEndLocation),
					OkText = BaseTextSource.GetText("YesText"),
					CancelText = BaseTextSource.GetText("NoText"),
					OnAction = async (confirm) =>
						{
							if (confirm)
							{
								await Task.Run(() => NavigationService.NagivateToAddress(Location, _vehicleType));
							}
						}
				});
			} else
			{
				// In every other case navigation starts at once, with the call run on a
				// thread-pool task.
				await Task.Run(() => NavigationService.NagivateToAddress(Location, _vehicleType));

			}
		}
    
		public ICommand EditAddress => new MvxCommand(() =>
			{
				// When the profile disallows changing the end location, the command does nothing.
				// Otherwise the type is passed as its enum name, such as "EndLocation".
				if (_changeEndLocation)
				{
					ShowViewModel<AddOrEditStopInformationViewModel, AddOrEditStopInformationInitArguments>(new AddOrEditStopInformationInitArguments
					{
						StartEndLocationType = _type.ToString(),
					});
				}
			});
	}
}
