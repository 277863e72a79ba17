/*
 * Presents one route stop in the stops list by copying display values out of a StopParameters
 * instance once, at construction. Id, SequenceNumber, Completed and IsNext read straight through
 * to the parameters for ordering and filtering, while the display fields are fixed snapshots.
 * ShowDetailsCommand opens the stop's detail screen.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Resources;
using Courier.Services.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using ReactiveUI;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.ViewModels
{
    public class StopViewModel : BaseViewModel, IStopsItem
    {
        /// <summary>
        /// Navigation service and details factory fall back to Splat's Locator.Current when passed
        /// null; only the ShowDetailsCommand lambda uses them.
        /// </summary>
        public StopViewModel(
            StopParameters stopParameters,
            INavigationService navigationService = null,
            IRouteItemDetailsViewModelFactory routeItemDetailsViewModelFactory = null)
        {
            StopParameters = stopParameters;

            EtaUtc = stopParameters.EtaUtc;
            IsLast = stopParameters.IsLast;

            navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
            routeItemDetailsViewModelFactory = routeItemDetailsViewModelFactory ?? Locator.Current.GetService<IRouteItemDetailsViewModelFactory>();

            // A blank receiver name on the final stop is replaced by the localized end-location
            // title; on any other stop the name is used unchanged, even when blank.
            ReceiverName = string.IsNullOrWhiteSpace(StopParameters.ReceiverName) && IsLast
                ? AppResources.StopDetailsEndLocationTitle
                : StopParameters.ReceiverName!;

            Address = StopParameters.AddressDescription ?? string.Empty;

            var timeConstraint = StopParameters.TimeConstraint;

            // Both bounds are null when the stop carries no time constraint.
            ArriveAfterUtc = timeConstraint?.DeliverAfterUtc;
            ArriveBeforeUtc = timeConstraint?.DeliverBeforeUtc;

            // Each execution asks the factory for a new details view model, navigates to it, and
            // maps every value the navigation emits to arguments holding this stop's route,
            // company and stop ids.
            ShowDetailsCommand = ReactiveCommand.CreateFromObservable(() => navigationService.Navigate(routeItemDetailsViewModelFactory.CreateRouteItemDetailsViewModel(StopParameters))
                                                                             .Select(_ => new RouteItemDetailsArgs(stopParameters.RouteId,
                                                                                                                   stopParameters.CompanyId,
                                                                                                                   stopParameters.Id)));
        }

        public StopParameters StopParameters { get; }

        //Ordering
        public string Id => StopParameters.Id;

        public int SequenceNumber => StopParameters.SequenceNumber;

        //Filtering
        public bool Completed => StopParameters.Completed;

        public bool IsNext => StopParameters.IsNext;

        //Data context
        public DateTimeOffset? EtaUtc { get; }

        public string ReceiverName { get; }

        public string Address { get; }

        public DateTimeOffset? ArriveAfterUtc { get; }

        public DateTimeOffset? ArriveBeforeUtc { get; }

        private bool IsLast { get; }

        //Commands
        public ReactiveCommand<Unit, RouteItemDetailsArgs> ShowDetailsCommand { get; }
    }
}
