/*
 * Caches stop answers and publishes them through IStopAnswersProvider. Answers are cached from
 * their parts or whole, looked up by completed stop, listed, and deleted in batches.
 */
using Courier.Models;
using Courier.Models.Survey.Answer;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IStopAnswersCachingService : IStopAnswersProvider
    {
        /// <summary>
        /// Cache form that takes a stop's ids, a survey id, the answers and a device location.
        /// </summary>
        IObservable<Unit> Cache(
            string routeId,
            string companyId,
            string stopId,
            string assignmentId,
            string surveyId,
            IReadOnlyCollection<Answer> answers,
            DeviceLocation deviceLocation);

        IObservable<Unit> Cache(StopAnswers answers);

        StopAnswers Get(CompletedStop stop);

        IReadOnlyCollection<StopAnswers> GetAll();

        IObservable<Unit> Delete(IReadOnlyCollection<StopAnswers> stopAnswers);
    }
}
