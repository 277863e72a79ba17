/*
 * Shows a list of service centres and lets the user pick one. LoadData and ReloadData both fill
 * ServiceCentres through GetAvailableServiceCenters; only ReloadData passes forceRefresh, which
 * asks the service for its latest list. SelectServiceCentre passes the chosen centre to
 * SetServiceCentreAndNavigate while a busy indicator shows LoadingMessage. ShowMaps asks the user
 * at most once whether maps should be shown and stores the answer in the settings.
 */
using System;

using System.Windows.Input;

using System.Threading.Tasks;

using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using QualaDor.Plugins.Logger;

using Evrinor.Core.Models;
using System.Collections.ObjectModel;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Messages;
using Acr.UserDialogs;

namespace Evrinor.Core.ViewModels
{
	public class ServiceCentresViewModel : UserStateBaseViewModel<IServiceCentreService>
    {
		internal const string locLoadingMessage = "LoadingMessage";

		const string locShowMapsTitle = "ShowMapsTitle";
		const string locShowMapsMessage = "ShowMapsMessage";

		ObservableCollection<ServiceCentre> _serviceCentres;

		string _title;

		/// <summary>
		/// Start fills LoadingMessage, which SelectServiceCentre later shows in its busy indicator.
		/// </summary>
		public override void Start()
		{
			base.Start();
			Title = TextSource.GetText("SelectMessage");
			LoadingMessage = TextSource.GetText(locLoadingMessage);
        }


		public ObservableCollection<ServiceCentre> ServiceCentres
		{
			get => _serviceCentres;
			set
			{
				_serviceCentres = value;
				RaisePropertyChanged(() => ServiceCentres);
            }
		}

		public string Title
        {
			get => _title;
			set
			{
				_title = value;
				RaisePropertyChanged(() => Title);
			}
		}

		public async override Task LoadData()
		{
			await RunWithGenericErrorHandeling(async () =>
			{
				ServiceCentres = await GetAvailableServiceCenters();
			});
		}

		public async override Task ReloadData()
		{
			await RunWithGenericErrorHandeling(async () =>
			{
				ServiceCentres = await GetAvailableServiceCenters(true);
			});
		}

		/// <summary>
		/// Each read of this property builds a new command instance.
		/// </summary>
		public ICommand SelectServiceCentre =>
			new MvxAsyncCommand<ServiceCentre>(async (ServiceCentre serviceCentre) =>
			{
				await RunWithBusyIndicator(() => SetServiceCentreAndNavigate(serviceCentre), LoadingMessage);
            });



		/// <summary>
		/// The dialog appears only when the profile allows maps and the settings still say to ask.
		/// </summary>
		public virtual ICommand ShowMaps => new MvxAsyncCommand(async () =>
			{
				if (ProfileService.AllowShowingOfMap && SettingsService.AskShowMap)
				{
					try
					{
						bool result = await DialogService.ConfirmAsync(new ConfirmConfig
						{
							Title = TextSource.GetText(locShowMapsTitle),
							Message = TextSource.GetText(locShowMapsMessage),
							OkText = TextSource.GetText("YesText"),
							CancelText = TextSource.GetText("NoText"),
						}, _viewModelLifeCycleCanellationTokenSource.Token);

						// AskShowMap is cleared after the answer is stored, so later calls skip
						// the dialog. If the lifecycle token cancels the dialog, the
						// TaskCanceledException is swallowed and neither setting changes.
						SettingsService.ShowMap = result;
						SettingsService.AskShowMap = false;
					}
					catch (TaskCanceledException) { }
				}
			});


		/// <summary>
		/// With forceRefresh true this calls GetLatestGetServiceCentres, and with false it calls
		/// GetServiceCentres. The count is logged, and the result is wrapped in a new collection,
		/// so the ServiceCentres setter always receives a fresh instance.
		/// </summary>
		async Task<ObservableCollection<ServiceCentre>> GetAvailableServiceCenters(bool forceRefresh = false)
		{
		    var list = forceRefresh ? await Service.GetLatestGetServiceCentres(ViewModelLifeCycleCanellationTokenSource.Token) : await Service.GetServiceCentres(ViewModelLifeCycleCanellationTokenSource.Token);

			LogService.InfoFormat("Retrieve centres with force param. Number of SVCs {0} with param {1}", list.Count, forceRefresh);

            return new ObservableCollection<ServiceCentre>(list);
		}
	}
}
