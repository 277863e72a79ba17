using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaDor.Plugins.Queue
{
    /// <summary>
    /// Where the queue keeps its tasks between runs of the app.
    /// </summary>
    public interface IQueueStorage
    {
        Task<Queue<IQueuedTask>> GetTasks();

        Task<IQueuedTask> PeekTask();

        Task EnqueueTask(IQueuedTask task);

        Task<IQueuedTask> DequeueTask(IQueuedTask task);

        Task ReQueueTask(IQueuedTask task);

        Task<int> AmountOfTasks();
    }
}
