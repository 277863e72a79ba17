/*
 * Turns a pause's parameters into display-ready values for its route item details, passing the
 * shared survey and completion arguments to the base details view model. The constructor reads the
 * parameters once and stores formatted duration, local clock time and next-stop figures in
 * read-only properties.
 */
using System;
using System.Globalization;
using System.Reactive;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Converters.Interfaces;
using ReactiveUI;
using Splat;

namespace Courier.ViewModels.RouteItemDetails
{
    public class PauseDetailsViewModel : BaseDetailsViewModel
    {
        public PauseDetailsViewModel(PauseParameters parameters, bool isForDriving, bool hasSurvey,
                                     IObservable<bool> completed,
                                     ReactiveCommand<Unit, SurveyArgs> changeSurveyCommand,
                                     ReactiveCommand<Unit, INavigationArgs> completeStopCommand,
                                     IDurationConverter? durationConverter = null)
            : base(parameters, isForDriving, hasSurvey, completed, changeSurveyCommand, completeStopCommand)
        {
            // When no converter is passed in, one is taken from the Splat service locator.
            durationConverter ??= Locator.Current.GetService<IDurationConverter>();

            PauseParameters = parameters;

            var duration = PauseParameters.Duration;
            Duration = durationConverter.ToString(duration);
            NextStopEtaUtc = PauseParameters.NextStopEtaUtc;
            NextStopTimeConstraint = PauseParameters.NextStopConstraint;

            // Time prefers the recorded completion time. Otherwise it estimates the end as start
            // plus duration: a 14:00 UTC start with a 15-minute duration gives 14:15 UTC before
            // local conversion. With neither time set, Time stays null.
            if (PauseParameters.CompletionTimeUtc is { } completionTime)
            {
                Time = Utils.ToLocalTimeString(completionTime);
            }
            else if (PauseParameters.StartTimeUtc is { } startTime)
            {
                Time = Utils.ToLocalTimeString(startTime + duration);
            }

            // Each next-stop count is formatted with the current culture, and stays null when the
            // parameters lack it.
            if (PauseParameters.NextStopsOnTime is { } onTime)
            {
                OnTime = onTime.ToString(CultureInfo.CurrentCulture);
            }

            if (PauseParameters.NextStopsEarly is { } early)
            {
                Early = early.ToString(CultureInfo.CurrentCulture);
            }

            if (PauseParameters.NextStopsLate is { } late)
            {
                Late = late.ToString(CultureInfo.CurrentCulture);
            }
        }

        public PauseParameters PauseParameters { get; }
        public string Time { get; }
        public string Duration { get; }
        public DateTimeOffset? NextStopEtaUtc { get; }
        public TimeConstraint NextStopTimeConstraint { get; }
        public string? OnTime { get; }
        public string? Early { get; }
        public string? Late { get; }
    }
}
