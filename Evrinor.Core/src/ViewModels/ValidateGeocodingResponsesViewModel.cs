/*
 * Lets the user pick one geocoding result and apply it in one of three ways: edit a start or end
 * location, add a new stop, or update an existing stop's address. Prepare unpacks the navigation
 * parameters, deserializing the results and constraints from JSON and choosing the mode. Start
 * loads the localized texts and sets the title. The AddOrUpdateStop command sends the selection to
 * the delivery service, shows a toast, waits three seconds and closes. A single result is selected
 * automatically, and the button is enabled only while a result is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using QualaDor.Plugins.Logger;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.ViewModels.InitParams;

namespace Evrinor.Core.ViewModels
{
    public class ValidateGeocodingResponsesViewModel : BaseAsyncViewModel<IDeliveryService>, IMvxViewModel<ValidateGeocodingResponsesViewModelInitParams>
    {
        private string _stopId;
        /// <summary>
        /// True when no stop id was given, so the selection becomes a new stop instead of an
        /// address update.
        /// </summary>
        private bool _addAddress;
        /// <summary>
        /// Only its DeliverBeforeUtc and DeliverAfterUtc are used, and only when adding a stop.
        /// </summary>
        private Constraint _constraints;
        private DeliveryType _deliveryType;
        private string _startEndLocationType;
        /// <summary>
        /// Checked before _addAddress, so when it is set the selection edits a start or end
        /// location whatever the stop id.
        /// </summary>
        private bool _editStartEndLocation;

        #region string resources
        private const string locAddOrUpdatedFailed = "AddOrUpdateFailed";
        private const string locUpdateAddress = "UpdateAddress";
        private const string locAddAddress = "AddAddress";
        private const string locNoGeolocationSelected = "NoGeolocationSelected";
        private const string locLoadingMessage = "LoadingMessage";
        private const string locAddOrUpdateSuccessful = "AddOrUpdateSuccessful";
        /// <summary>
        /// Filled in Start, so these stay null until Start runs.
        /// </summary>
        private string _addOrUpdateFailed;
        private string _addAddressTitle;
        private string _updateAddressTitle;
        private string _noGeolocationSelected;
        private string _addOrUpdateSuccessfull;
        #endregion
        
        public void Prepare(ValidateGeocodingResponsesViewModelInitParams param)
        {
            _stopId = param.StopId;
            _addAddress = string.IsNullOrEmpty(_stopId);
            
            _deliveryType = param.SelectedDeliveryType;
            _editStartEndLocation = !string.IsNullOrEmpty(param.StartEndLocationType);
            _startEndLocationType = param.StartEndLocationType;

            // NullValueHandling.Ignore skips JSON nulls, leaving those members at their defaults.
            var geocodingResults = JsonConvert.DeserializeObject<IEnumerable<GeocodingResult>>(param.GeocodingResultsAsJsonList, new JsonSerializerSettings
            {
                    NullValueHandling = NullValueHandling.Ignore
                }
            );
                
            _constraints = JsonConvert.DeserializeObject<Constraint>(param.ConstraintsAsString,
                new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

            // Assigned through the property so its setter can preselect a lone result.
            GeocodingResults = new ObservableCollection<GeocodingResult>(geocodingResults);
        }

        public override void Start()
        {
            // The texts are read before Title is set, because AddOrUpdateAddressTitle returns one
            // of the two title fields, which are null until loaded.
            RunWithBusyIndicator(() =>
            {
                base.Start();
                _addOrUpdateFailed = TextSource.GetText(locAddOrUpdatedFailed);
                _addOrUpdateSuccessfull = TextSource.GetText(locAddOrUpdateSuccessful);
                _addAddressTitle = TextSource.GetText(locAddAddress);
                _updateAddressTitle = TextSource.GetText(locUpdateAddress);
                _noGeolocationSelected = TextSource.GetText(locNoGeolocationSelected);

                Title = AddOrUpdateAddressTitle;
            }, LoadingMessage);
        }

        public string AddOrUpdateAddressTitle => _addAddress ? _addAddressTitle : _updateAddressTitle;

        private ObservableCollection<GeocodingResult> _geocodingResults;

        public ObservableCollection<GeocodingResult> GeocodingResults
        {
            get { return _geocodingResults;}
            set
            {
                this.RaiseAndSetIfChanged(ref _geocodingResults, value, () => GeocodingResults);
                // With exactly one result it is preselected, which also enables the button through
                // SelectedResult's setter. With several results the user must choose.
                if (GeocodingResults.Count == 1)
                {
                    SelectedResult = GeocodingResults.First();
                }
            }
        }
            
        private GeocodingResult _selectedResult;
        public GeocodingResult SelectedResult
        {
            get
            {
                return _selectedResult;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedResult, value, () => SelectedResult);
                // ButtonEnabled derives from SelectedResult, so it must be raised on every
                // selection change.
                RaisePropertyChanged(() => ButtonEnabled);

            }
        }

        public bool ButtonEnabled => SelectedResult != null;

        public virtual ICommand AddOrUpdateStop => new MvxAsyncCommand(AddOrUpdateStopInformation);

        private async Task AddOrUpdateStopInformation()
        {
            // The alert text is the one loaded in Start.
            if (SelectedResult == null)
            {
                DialogService.Alert(_noGeolocationSelected);
                return;
            }

            await RunWithBusyIndicator(async () =>
            {
                // An exception from a service call leaves this lambda before the toast, so the
                // view stays open. Reporting the error is left to RunWithGenericErrorHandeling.
                await RunWithGenericErrorHandeling(async () =>
                {
                    if (_editStartEndLocation)
                    {
                        StartEndLocationType startEndLocationType;
                        // If the text does not parse, TryParse leaves the enum's default value,
                        // and the edit proceeds with that value.
                        Enum.TryParse(_startEndLocationType, out startEndLocationType);
                        
                        await Service.EditStartEndLocation(startEndLocationType, SelectedResult);
                    }
                    else if (_addAddress)
                    {
                        // The null-conditionals pass null deadlines when no constraints object was
                        // deserialized.
                        await Service.AddNewStop(SelectedResult, _constraints?.DeliverBeforeUtc, _constraints?.DeliverAfterUtc, _deliveryType);
                    }
                    else
                    {
                        // The existing stop named by _stopId gets the selected result.
                        await Service.CleanseAddress(_stopId, SelectedResult);
                    }

                    DialogService.Toast(_addOrUpdateSuccessfull);
                    // The delay runs inside the busy indicator, so the indicator stays up for
                    // these three seconds before Close.
                    await Task.Delay(TimeSpan.FromSeconds(3));
                    Close(this);
                });
            }, TextSource.GetText(locLoadingMessage));
        }
    }
}
