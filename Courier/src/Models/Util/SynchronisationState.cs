namespace Courier.Models.Util
{
    public enum SynchronisationState
    {
        /// <summary>
        /// No synchronisation has run yet.
        /// </summary>
        Idle,
        Syncing,
        SyncSucceeded,
        SyncFailed
    }
}
