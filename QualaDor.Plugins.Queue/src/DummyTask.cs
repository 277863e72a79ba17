/*
 * A queued task whose Start completes at once with TaskResult.Successful, so QueueService dequeues
 * it after its first run.
 */
using System.Threading.Tasks;

namespace QualaDor.Plugins.Queue
{
    public class DummyTask : QueuedTask, IQueuedTask
    {
        /// <summary>
        /// Starts as DontRetry until set.
        /// </summary>
        private TaskBehavior behavior = TaskBehavior.DontRetry;

        public override Task<TaskResult> Start()
        {
            return Task.FromResult(TaskResult.Successful);
        }

        public TaskBehavior Behavior
        {
            get
            {
                return behavior;
            }

            set
            {
                behavior = value;
            }
        }

    }
}
