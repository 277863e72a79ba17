/*
 * Base for queued tasks: subclasses supply Start; QueueService reads Behavior when a run fails.
 */
using System.Threading.Tasks;

namespace QualaDor.Plugins.Queue
{
    public abstract class QueuedTask : IQueuedTask
    {
		TaskBehavior _behavior;

		public abstract Task<TaskResult> Start();

		public TaskBehavior Behavior
		{
			get
			{
				return _behavior;
			}
			set
			{
				_behavior = value;
			}
		}

	}
}
