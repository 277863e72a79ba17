namespace QualaDor.Plugins.Queue
{
    /// <summary>
    /// What the queue does with a task whose run did not succeed.
    /// </summary>
    public enum TaskBehavior
    {
        /// <summary>Remove the task.</summary>
        DontRetry,
        /// <summary>Put the task at the back of its queue.</summary>
        RetryIfFailed,
        /// <summary>Leave the task at the head, so it runs again before the others.</summary>
        RetryAndKeepQueueIfFailed,
        /// <summary>Put the task at the back only when its condition failed; else remove it.</summary>
        RetryIfConditionFailed
    }
}
