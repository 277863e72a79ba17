using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaDor.Plugins.Queue
{
    /// <summary>
    /// Runs the stored tasks one at a time on a worker loop.
    /// </summary>
    public interface IQueueService
    {
        Task<Queue<IQueuedTask>> GetTasks();

        Task Enqueue(QueuedTask task);

        void Start(bool stopIfNoTasks = false, int timeOutAfterTasksInSeconds = 30, int timeOutAfterTaskFailedInSeconds = 30);

        void Stop();
    }
}
