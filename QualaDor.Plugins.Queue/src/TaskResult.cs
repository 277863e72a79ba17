namespace QualaDor.Plugins.Queue
{
    /// <summary>
    /// The outcome of one run of a queued task.
    /// </summary>
    public enum TaskResult
    {
        Successful,
        Failed,
        ConditionFailed
    }
}
