using System.Threading.Tasks;

namespace QualaDor.Plugins.Queue
{
    /// <summary>
    /// A unit of work kept in the queue until it has run: Start does the work and Behavior tells
    /// the queue what a failed run does.
    /// </summary>
    public interface IQueuedTask
    {
        Task<TaskResult> Start();

        TaskBehavior Behavior { get; set; }
    }
}
