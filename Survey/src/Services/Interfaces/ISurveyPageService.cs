/*
 * Holds one page and its component presentations; Submit and Discard report their outcome through
 * observables, while CollectAnswers returns the answers synchronously.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Survey.Models.Basic;
using Survey.Presentation.Interfaces;

namespace Survey.Services.Interfaces
{
    public interface ISurveyPageService
    {
        Page Page { get; }

        IReadOnlyCollection<IComponentPresentation> Components { get; }

        IObservable<IReadOnlyCollection<Answer>> Submit();

        IObservable<Unit> Discard();

        IReadOnlyCollection<Answer> CollectAnswers();
    }
}
