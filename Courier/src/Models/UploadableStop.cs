using System.Collections.Generic;
using Courier.Models.Interfaces;
using Courier.Models.Survey.Answer;

namespace Courier.Models
{
    /// <summary>
    /// A completed stop together with the answers sent with it, which may be null.
    /// </summary>
    public class UploadableStop : ICompletionUploadable
    {
        public UploadableStop(CompletedStop completedStop, StopAnswers stopAnswers)
        {
            CompletedStop = completedStop;
            StopAnswers = stopAnswers;
        }

        public CompletedStop CompletedStop { get; }

        public StopAnswers StopAnswers { get; }

        public string RouteId => CompletedStop.RouteId;

        public string CompanyId => CompletedStop.CompanyId;

        public IReadOnlyCollection<Answer> Answers => StopAnswers?.Answers;
    }
}
