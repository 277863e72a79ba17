using Courier.Models;

namespace Courier.Storage.Interfaces
{
    /// <summary>
    /// Keeps the stop answers that wait to be uploaded.
    /// </summary>
    public interface IStopAnswersStorage : IMultiItemStorage<StopAnswers>
    {
    }
}
