/*
 * Whole-survey service that navigates like ISurveyNavigator and streams page presentation changes
 * as DynamicData change sets. It signals finishing with a SurveyResult and signals closing
 * separately, and as an IDisposable it must be disposed.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Survey.Models.Basic;
using Survey.Presentation.Interfaces;

namespace Survey.Services.Interfaces
{
    public interface ISurveyService : ISurveyNavigator, IDisposable
    {
        IObservable<IChangeSet<IPagePresentation>> Pages { get; }

        IObservable<SurveyResult> Finished { get; }

        IObservable<System.Reactive.Unit> Closed { get; }

        IReadOnlyList<string> GetPageIds();

        IReadOnlyCollection<IPagePresentation> GetPresentations();
    }
}
