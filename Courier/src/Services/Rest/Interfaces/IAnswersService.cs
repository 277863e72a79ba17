/*
 * REST contract that sends changed stop answers and emits a list of StopAnswers; the cancellation
 * token defaults to none.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IAnswersService
    {
        IObservable<List<StopAnswers>> ChangeAnswers(
            IEnumerable<StopAnswers> newAnswers,
            CancellationToken cancellationToken = default);
    }
}
