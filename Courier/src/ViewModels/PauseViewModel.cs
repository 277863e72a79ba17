/*
 * Presents one pause in a list of stops, built from PauseParameters. Identity and state fields
 * read straight through to the parameters. The time range and duration text are formatted once in
 * the constructor. A command opens the details page for this pause and emits the route, company
 * and item ids that identify it.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Converters.Interfaces;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Services.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using Splat;

namespace Courier.ViewModels
{
    public class PauseViewModel : BaseViewModel, IStopsItem
    {
        public PauseViewModel(PauseParameters parameters,
                              INavigationService navigationService = null,
                              IRouteItemDetailsViewModelFactory routeItemDetailsViewModelFactory = null,
                              IDurationConverter durationConverter = null)
        {
            durationConverter = durationConverter ?? Locator.Current.GetService<IDurationConverter>();
            
            Parameters = parameters;
            // The planned duration is read once and feeds both the fallback end time and the
            // Duration text.
            var duration = Parameters.Duration;

            navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
            routeItemDetailsViewModelFactory = routeItemDetailsViewModelFactory ??
                                               Locator.Current.GetService<IRouteItemDetailsViewModelFactory>();
            // The factory is called inside the lambda, so each execution builds a fresh details
            // view model, and one RouteItemDetailsArgs is emitted for each value Navigate emits.
            ShowDetailsCommand = ReactiveCommand.CreateFromObservable(() =>
                navigationService
                    .Navigate(routeItemDetailsViewModelFactory.CreateRouteItemDetailsViewModel(Parameters))
                    .Select(_ => new RouteItemDetailsArgs(parameters.RouteId,
                                                          parameters.CompanyId,
                                                          parameters.Id)));

            // Time is set only when a start time exists; without one it stays null.
            if (Parameters.StartTimeUtc is DateTimeOffset timeUtc)
            {
                // A recorded completion time is preferred over the planned end.
                if (Parameters.CompletionTimeUtc is DateTimeOffset completionUtc)
                {
                    Time = $"{Utils.ToLocalTimeString(timeUtc)} - {Utils.ToLocalTimeString(completionUtc)}";
                }
                else
                {
                    // With no completion time the end is start plus planned duration; a 10:00
                    // start with a 15-minute duration gives an end of 10:15.
                    var completion = timeUtc + duration;
                    Time = $"{Utils.ToLocalTimeString(timeUtc)} - {Utils.ToLocalTimeString(completion)}";
                }
            }

            // This text always shows the planned duration, even when an actual completion time is
            // known.
            Duration = durationConverter.ToString(duration);
        }

        public PauseParameters Parameters { get; }

        public string Id => Parameters.Id;

        public int SequenceNumber => Parameters.SequenceNumber;

        public bool Completed => Parameters.Completed;

        public bool IsNext => Parameters.IsNext;

        public string Time { get; }

        public string Duration { get; }

        public ReactiveCommand<Unit, RouteItemDetailsArgs> ShowDetailsCommand { get; }
    }
}
