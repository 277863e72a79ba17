/*
 * Stop-level operations, each identified by stop id, completing with Unit and cancellable through
 * an optional token: arriving, going back to driving, completing one or several assignments, and
 * changing answers.
 */
using Courier.Models.Survey.Answer;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IStopCompletionManager
    {
        /// <summary>
        /// Arrival records the stop together with the assignment ids present there.
        /// </summary>
        IObservable<Unit> Arrive(string stopId, List<string> assignmentIds, CancellationToken cancellationToken = default);

        IObservable<Unit> BackToDriving(string stopId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Completes one assignment with its survey id and answers.
        /// </summary>
        IObservable<Unit> CompleteAssignment(string stopId,
            string assignmentId,
            string surveyId,
            IReadOnlyCollection<Answer>
            answers, CancellationToken cancellationToken = default);

        /// <summary>
        /// Completes several assignments, with no survey answers attached.
        /// </summary>
        IObservable<Unit> CompleteAssignments(string stopId,
            IReadOnlyCollection<string> assignmentIds,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Submits new survey answers for a single assignment.
        /// </summary>
        IObservable<Unit> ChangeAnswers(string stopId, string assignmentId, string surveyId, IReadOnlyCollection<Answer> newAnswers, CancellationToken cancellationToken = default);
    }
}
