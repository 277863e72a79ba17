/*
 * Holds one destination for a map view. Init stores the address, coordinates and vehicle type,
 * loads the marker image and fills the bindable address and location properties. The
 * NavigateToEndAddress command later passes the stored raw values to the route navigation service.
 * NavigationService and AssetService are filled by MvvmCross property injection, so they must be
 * set before Init or the command runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Core.Helpers
{
    public class EndLocationNavigationHelper : MvxNotifyPropertyChanged, IEndLocationNavigationHelper
    {
        private string _readableAddress;
        private double _latitude;
        private double _longitude;
        private VehicleType _vehicleType;

        private byte[] _markerIcon;
        public byte[] MarkerIcon
        {
            get => _markerIcon;
            set => this.RaiseAndSetIfChanged(ref _markerIcon, value);
        }

        private string rawAddress;
        public string RawAddress
        {
            get => rawAddress;
            set => this.RaiseAndSetIfChanged(ref rawAddress, value);
        }

        private GeoLocation geoLocation;
        public GeoLocation GeoLocation
        {
            get => geoLocation;
            set => this.RaiseAndSetIfChanged(ref geoLocation, value);
        }

        [MvxInject]
        public IRouteNavigationService  NavigationService { get; set; }

        [MvxInject]
        public IAssetService AssetService { get; set; }


        /// <summary>
        /// Created on first get and reused afterwards.
        /// </summary>
        private ICommand _navigateToEndAddress;
        public ICommand NavigateToEndAddress
        {
            get
            {
                return _navigateToEndAddress ??
                    (_navigateToEndAddress = new MvxAsyncCommand(async () =>
                    {
                        // A null or blank address does nothing, so executing before Init is a
                        // no-op.
                        if (!String.IsNullOrWhiteSpace(_readableAddress))
                        {
                            // Runs the navigation call on the thread pool rather than on the
                            // thread that executed the command.
                            await Task.Run(() =>
                            {
                                NavigationService.NagivateToAddress(_readableAddress, _latitude, _longitude, _vehicleType);
                            });
                        }
                    }));
            }
        }

        public void Init(string readableAddress, double latitude, double longitude, VehicleType vehicleType)
        {
            // The private fields keep the inputs for the command; the properties below are their
            // bindable copies.
            _readableAddress = readableAddress;
            _latitude = latitude;
            _longitude = longitude;
            _vehicleType = vehicleType;

            MarkerIcon = this.AssetService.GetImageBytes("marker.png");
            this.RawAddress = _readableAddress;
            this.GeoLocation = new GeoLocation(_latitude, _longitude);
        }

    }
}
