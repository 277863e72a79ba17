/*
 * Screen for entering an address for a stop, either adding a new one or editing an existing one.
 * Prepare keeps the navigation arguments and chooses add mode when no stop ID is given. Start
 * loads the localized texts and the title, and LoadData fetches the stop's raw address in edit
 * mode. The command geocodes the typed address fields and, if there are matches, passes them
 * serialized to ValidateGeocodingResponsesViewModel.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.ViewModels.InitParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static Evrinor.Core.Interfaces.IEvrinorProfile;
using Mvx = MvvmCross.Mvx;

namespace Evrinor.Core.ViewModels
{
    public class AddOrEditStopInformationViewModel : BaseAsyncViewModel<IDeliveryService>, IMvxViewModel<AddOrEditStopInformationInitArguments>
    {
        private AddOrEditStopInformationInitArguments _arguments;

        #region TextSource

        /// <summary>
        /// Keys looked up in TextSource during Start.
        /// </summary>
        private const string locAddOrUpdatedFailed = "AddOrUpdateFailed";
        private const string locNoResultsFound = "NoResultsFoundForAddress";
        private const string locUpdateAddress = "UpdateAddress";
        private const string locAddAddress = "AddAddress";
        private const string locValidatingAddressInput = "ValidateAddressInput";

        private string _addOrUpdateFailed;
        private string _noResultsFound;
        private string _addAddressTitle;
        private string _updateAddressTitle;
        private string _validatingAddressInput;

        #endregion

        /// <summary>
        /// True when StopID is null or empty; it selects which title is shown.
        /// </summary>
        private bool _addAddress;

        private IEvrinorGeocodingService _geocodingService;
        /// <summary>
        /// Resolved on first use and then kept, so it gets whichever implementation App had
        /// registered last at that moment, stub or live.
        /// </summary>
        public IEvrinorGeocodingService GeocodingService
        {
            get
            {
                if (_geocodingService == null)
                {
                    _geocodingService = Mvx.Resolve<IEvrinorGeocodingService>();
                }
                return _geocodingService;
            }
        }

        public AddOrEditStopInformationViewModel()
        { }

        /// <summary>
        /// initArguments must not be null, because StopID is read directly here.
        /// </summary>
        public void Prepare(AddOrEditStopInformationInitArguments initArguments)
        {
            _arguments = initArguments;
            _addAddress = string.IsNullOrEmpty(_arguments.StopID);
        }

        public override void Start()
        {
            // The title is set after the texts load, because AddOrUpdateAddressTitle returns one
            // of those loaded texts.
            RunWithBusyIndicator(() =>
            {
                base.Start();

                _addOrUpdateFailed = TextSource.GetText(locAddOrUpdatedFailed);
                _noResultsFound = TextSource.GetText(locNoResultsFound);
                _addAddressTitle = TextSource.GetText(locAddAddress);
                _updateAddressTitle = TextSource.GetText(locUpdateAddress);
                _validatingAddressInput = TextSource.GetText(locValidatingAddressInput);

                this.Title = this.AddOrUpdateAddressTitle;
            }, LoadingMessage);
        }

        public override async Task LoadData()
        {
            // In add mode, or without arguments, there is nothing to load.
            if (string.IsNullOrEmpty(_arguments?.StopID))
            {
                await Task.FromResult(0);
                return;
            }

            try
            {
                // The request uses the view model's lifecycle token, so it can be cancelled along
                // with the screen.
                UncleansedStop = await this.Service.RetreiveTanglingLegById(this._arguments.RouteName, this._arguments.RouteCode, _arguments.StopID, ViewModelLifeCycleCanellationTokenSource.Token);
                this.Title = this.AddOrUpdateAddressTitle;
            }
            catch (Exception ex)
            {
                // Failures are only logged; UncleansedStop keeps its previous value.
                this.LogService.Error("Error while retrieving tangling item", ex);
            }
        }

        private IUncleansedStop _uncleansedStop;
        public IUncleansedStop UncleansedStop
        {
            get { return _uncleansedStop; }
            set
            {
                _uncleansedStop = value;
                // UncleansedStopRawDetails is derived from this stop, so its change is raised as
                // well.
                this.RaisePropertyChanged(() => UncleansedStop);
                this.RaisePropertyChanged(() => UncleansedStopRawDetails);
            }
        }

        public String UncleansedStopRawDetails
        {
            get
            {
                // Null until a stop has been loaded.
                return _uncleansedStop?.RawAddress;
            }
        }

        private string _streetName;

        public string StreetName
        {
            get { return _streetName; }
            set { this.RaiseAndSetIfChanged(ref _streetName, value, () => StreetName); }
        }

        private string _houseNumber;

        public string HouseNumber
        {
            get { return _houseNumber; }
            set { this.RaiseAndSetIfChanged(ref _houseNumber, value, () => HouseNumber); }
        }

        private string _houseNumberAddition;

        public string HouseNumberAddition
        {
            get { return _houseNumberAddition; }
            set { this.RaiseAndSetIfChanged(ref _houseNumberAddition, value, () => HouseNumberAddition); }
        }

        private string _city;

        public string City
        {
            get { return _city; }
            set { this.RaiseAndSetIfChanged(ref _city, value, () => City); }
        }

        private string _zipcode;
        public string Zipcode
        {
            get { return _zipcode; }
            set { this.RaiseAndSetIfChanged(ref _zipcode, value, () => Zipcode); }
        }

        public string AddOrUpdateAddressTitle
        {
            get
            {
                // Null until Start has loaded the texts.
                return _addAddress ? _addAddressTitle : _updateAddressTitle;
            }
        }

        /// <summary>
        /// Expression-bodied, so every read of this property creates a new MvxAsyncCommand.
        /// </summary>
        public virtual ICommand AddOrUpdateStop => new MvxAsyncCommand(AddOrUpdateStopInformation);

        private async Task AddOrUpdateStopInformation()
        {
            // The error config passes empty connection and unauthorized texts, with the
            // add-or-update failure text as the third.
            await RunWithGenericErrorHandeling(async () =>
            {
                var addressToSearch = new ReadableAddress(City, Zipcode, StreetName, HouseNumber, HouseNumberAddition);
                var searchResult = await RunWithBusyIndicator(() =>
                {
                    // The geocoder gets the country from the current profile, and the address
                    // fields as typed, including empty ones.
                    return GeocodingService.GetAddressesAsync(addressToSearch, ProfileService.GeocodeCountry);
                }, _validatingAddressInput);

                // With no matches, the user is alerted and no navigation happens.
                if (!searchResult.Any())
                {
                    DialogService.Alert(_noResultsFound);
                    return;
                }

                // NullValueHandling.Ignore leaves null members out of both JSON strings. The
                // constraint is built with two null values and the Duration type.
                var serializedResult = JsonConvert.SerializeObject(searchResult, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                var constraintJson = JsonConvert.SerializeObject(new Constraint(null, null, ConstraintType.Duration), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                // In add mode the StopID passed on here is null or empty.
                ShowViewModel<ValidateGeocodingResponsesViewModel, ValidateGeocodingResponsesViewModelInitParams>(new ValidateGeocodingResponsesViewModelInitParams(_arguments.StopID, constraintJson, DeliveryType.Delivery, serializedResult, _arguments.StartEndLocationType));
            }, CreateErrorConfig("", "", _addOrUpdateFailed, null));
        }
    }
}
