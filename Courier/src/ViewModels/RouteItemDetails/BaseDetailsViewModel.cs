/*
 * Holds the fixed inputs of a route item's detail view and turns three observable streams into
 * bindable flags. Those streams are an external completion stream and the CanExecute streams of
 * the survey-change and stop-completion commands. The caller builds both commands and passes them
 * in, so their enablement rules and results come from the caller.
 */
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.ViewModels.RouteItemDetails.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;

namespace Courier.ViewModels.RouteItemDetails
{
    public class BaseDetailsViewModel : BaseViewModel, 
        IRouteItemViewModel
    {
        public BaseDetailsViewModel(
            RouteItemParameters parameters,
            bool isForDriving,
            bool hasSurvey,
            IObservable<bool> completed,
            ReactiveCommand<Unit, SurveyArgs> changeSurveyCommand, 
            ReactiveCommand<Unit, INavigationArgs> completeStopCommand)
        {
            Parameters = parameters;
            IsForDriving = isForDriving;
            HasSurvey = hasSurvey;

            ChangeSurveyCommand = changeSurveyCommand;
            CompleteStopCommand = completeStopCommand;

            // Each BindTo writes every value its source emits into the matching property, and the
            // Reactive attributes raise change notifications for views.
            completed.BindTo(this, x => x.Completed);
            ChangeSurveyCommand.CanExecute.BindTo(this, x => x.CanChangeSurvey);
            CompleteStopCommand.CanExecute.BindTo(this, x => x.CanCompleteStop);
        }

        #region Properties

        public bool IsForDriving { get; }
        public RouteItemParameters Parameters { get; }
        public bool HasSurvey { get; }
        public ReactiveCommand<Unit, SurveyArgs> ChangeSurveyCommand { get; }
        public ReactiveCommand<Unit, INavigationArgs> CompleteStopCommand { get; }

        /// <summary>
        /// The flags start false, so the stop shows as not completed and both actions stay disabled
        /// until each source emits its first value.
        /// </summary>
        [Reactive] public bool Completed { get; private set; } = false;
        [Reactive] public bool CanChangeSurvey { get; private set; } = false;
        [Reactive] public bool CanCompleteStop { get; private set; } = false;

        #endregion
    }
}
