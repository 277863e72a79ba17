/*
 * Details view model for a stop at a location, adding arrival and navigation commands to the
 * shared details base. The constructor keeps the parameters and picks which time to show. It then
 * binds completion state and the availability of the arrival and survey commands to reactive
 * properties.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;

namespace Courier.ViewModels.RouteItemDetails
{
    public class LocationRouteItemDetailsViewModel : BaseDetailsViewModel
    {
        public LocationRouteItemDetailsViewModel(
            Models.LocationRouteItemParameters parameters,
            bool isForDriving,
            bool hasSurvey,
            IObservable<bool> completed,
            ReactiveCommand<Unit, Models.Navigation.Interfaces.INavigationArgs> arrivalCommand,
            ReactiveCommand<Unit, Models.Navigation.SurveyArgs> changeSurveyCommand,
            ReactiveCommand<Unit, Models.Navigation.Interfaces.INavigationArgs> completeStopCommand,
            ReactiveCommand<Unit, Unit> navigateCommand)
            : base(parameters, isForDriving, hasSurvey, completed, changeSurveyCommand, completeStopCommand)
        {
            LocationRouteItemParameters = parameters;
            // Completion time wins over the ETA, so a stop with a completion time shows it
            // instead; with neither set, EtaUtc is null.
            EtaUtc = LocationRouteItemParameters.CompletionTimeUtc ?? LocationRouteItemParameters.EtaUtc;

            ArrivalCommand = arrivalCommand;
            NavigateCommand = navigateCommand;

            // Completed follows the given observable, while CanArrive and CanChangeSurvey follow
            // the commands' CanExecute; ChangeSurveyCommand is set by the base constructor.
            completed.BindTo(this, x => x.Completed);

            ArrivalCommand.CanExecute.BindTo(this, x => x.CanArrive);
            ChangeSurveyCommand.CanExecute.BindTo(this, x => x.CanChangeSurvey);
        }

        public DateTimeOffset? EtaUtc { get; }

        public Models.LocationRouteItemParameters LocationRouteItemParameters { get; }

        [Reactive]
        public bool CanArrive { get; private set; }

        public ReactiveCommand<Unit, Models.Navigation.Interfaces.INavigationArgs> ArrivalCommand { get; }

        public ReactiveCommand<Unit, Unit> NavigateCommand { get; }
    }
}
