/*
 * Details view model for a single stop. It passes stop data and commands to
 * LocationRouteItemDetailsViewModel and adds a display name, a contact phone number and a call
 * command.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.Services.Interfaces;
using ReactiveUI;
using Splat;

namespace Courier.ViewModels.RouteItemDetails
{
    public class StopDetailsViewModel : LocationRouteItemDetailsViewModel
    {
        public StopDetailsViewModel(
            StopParameters parameters,
            bool isForDriving,
            bool hasSurvey,
            IObservable<bool> completed,
            ReactiveCommand<Unit, INavigationArgs> arrivalCommand,
            ReactiveCommand<Unit, SurveyArgs> changeSurveyCommand,
            ReactiveCommand<Unit, INavigationArgs> completeStopCommand,
            ReactiveCommand<Unit, Unit> navigateCommand,
            ICallService callService = null)
            : base(
                parameters,
                isForDriving,
                hasSurvey,
                completed,
                arrivalCommand,
                changeSurveyCommand,
                completeStopCommand,
                navigateCommand)
        {
            StopParameters = parameters;

            // Resolved once here and captured by the command lambda.
            callService ??= Locator.Current.GetService<ICallService>();

            // A blank receiver name on the last stop shows the end-location title instead. A blank
            // name on any other stop is kept as it is.
            ReceiverName =
                string.IsNullOrWhiteSpace(StopParameters.ReceiverName) && StopParameters.IsLast
                    ? AppResources.StopDetailsEndLocationTitle
                    : StopParameters.ReceiverName;

            // Takes the first assignment whose number is non-null. If no assignment has one,
            // PhoneNumber is null. An empty or whitespace number can still be picked, and it
            // disables calling.
            PhoneNumber = StopParameters.Assignments.FirstOrDefault(assignment => assignment.PhoneNumber != null)
                ?.PhoneNumber;

            // The can-execute observable emits one value computed at construction. Since
            // PhoneNumber never changes, the command stays enabled only when a non-blank number
            // was found.
            CallCommand = ReactiveCommand.Create(
                () => { callService.Dial(PhoneNumber); },
                Observable.Return(!string.IsNullOrWhiteSpace(PhoneNumber)).ObserveOn(RxApp.MainThreadScheduler));
        }

        public StopParameters StopParameters { get; }

        public string ReceiverName { get; }

        public string PhoneNumber { get; }

        public ReactiveCommand<Unit, Unit> CallCommand { get; }
    }
}
