/*
 * Opens turn-by-turn navigation to a delivery stop or a start/end location through the satnav
 * plugin. Every overload ends in the one that takes a readable address and optional coordinates.
 * When both latitude and longitude are present it navigates to the coordinates, otherwise to the
 * address text, and a setting chooses between Google navigation and the plugin's default
 * navigation. Both services are set by MvvmCross property injection and must be in place before
 * any call.
 */
namespace Evrinor.Core.Services
{
    using QualaDor.Plugins.Satnav;
    using MvvmCross.IoC;
    using Evrinor.Core.Interfaces;
    using Evrinor.Core.Models;

    public class RouteNavigationService : IRouteNavigationService
    {
        [MvxInject]
        public ISatNavService NavService { get; set; }

        [MvxInject]
        public IEvrinorSettingsService SettingsService { get; set; }

        public void NagivateToAddress(DeliveryAddress address, VehicleType vehicleType)
        {
            // A null stop is ignored without opening navigation.
            if (address is null)
            {
                return;
            }

            // Without a readable address the text is null, which still matters when coordinates
            // are missing, because then navigation is by text alone.
            var readableAddress = address.Location?.ReadableAddress is ReadableAddress a ?
                $"{a.StreetName} {a.HouseNumber + a.HouseNumberAddition}, {a.City}"
                : null;

            NagivateToAddress(
                readableAddress,
                address.Location?.GeoLocation?.Latitude,
                address.Location?.GeoLocation?.Longitude,
                vehicleType);
        }

        public void NagivateToAddress(StartEndLocation startEndLocation, VehicleType vehicleType) => NagivateToAddress(
            startEndLocation.RawAddress,
            startEndLocation.GeoLocation?.Latitude,
            startEndLocation.GeoLocation?.Longitude,
            vehicleType);

        public void NagivateToAddress(string readableAddress, double? latitude, double? longitude, VehicleType vehicleType)
        {
            // Coordinates are used only when both are present; one alone falls back to the address
            // text.
            if (latitude != null && longitude != null)
            {
                NavigateToCoordinates(readableAddress, latitude.Value, longitude.Value, vehicleType);
                return;
            }

            NavigateToAddress(readableAddress);
        }

        private void NavigateToCoordinates(string readableAddress, double latitude, double longitude, VehicleType vehicleType)
        {
            if (SettingsService.GoogleNavigationByDefault)
            {
                // Google navigation gets a travel mode from the vehicle type but not the address
                // text, while the default navigator gets the text but no mode.
                NavService.NavigateWithGoogle(latitude, longitude, GetNavigationMode(vehicleType));
            }
            else
            {
                NavService.Navigate(latitude, longitude, readableAddress);
            }
        }

        private void NavigateToAddress(string readableAddress)
        {
            if (SettingsService.GoogleNavigationByDefault)
            {
                // Address-only Google navigation always starts in driving mode, whatever the
                // vehicle type.
                NavService.NavigateWithGoogle(readableAddress, NavigationMode.AutomaticallyStartDriving);
            }
            else
            {
                NavService.Navigate(readableAddress);
            }
        }

        private NavigationMode GetNavigationMode(VehicleType vehicleType)
        {
            // For example, Bike gives cycling and Walker gives walking; every other vehicle type
            // gives driving.
            switch (vehicleType)
            {
                case VehicleType.Bike:
                    return NavigationMode.AutomaticallyStartCycling;
                case VehicleType.Walker:
                    return NavigationMode.AutomaticallyStartWalking;
                default:
                    return NavigationMode.AutomaticallyStartDriving;
            }
        }
    }
}
