using System.Collections.Generic;
using Courier.Models.Survey.Answer;

namespace Courier.Models.Interfaces
{
    /// <summary>
    /// A completion sent with survey answers; the files of those answers are uploaded first.
    /// </summary>
    public interface ICompletionUploadable : IRouteGrouped
    {
        /// <summary>
        /// Null when nothing was answered.
        /// </summary>
        IReadOnlyCollection<Answer> Answers { get; }
    }
}
