namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// Specifies the running status of an operation
    /// </summary>
    public enum OperationRunningStatus : byte
    {
        /// <summary>
        /// Operation is in the 'Idle' state but has not yet been started
        /// </summary>
        Idle = 0,
        /// <summary>
        /// Operations is in the running state. 
        /// </summary>
        Working = 1,
        /// <summary>
        /// The operation has completed.
        /// </summary>
        Completed = 2,
        /// <summary>
        /// The background worker has been terminated, and can no longer be resumed.
        /// In this case, the operation completed event handler will return a null with a 
        /// OperationCanceled exception and the "Canceled" value for Status.
        /// </summary>
        Dead = 3
    }
}
