namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of a move operation
    /// </summary>
    public class MoveCompletedEventArg : RemoteOperationEventArg
    {
        /// <summary>
        /// Initilaizes a new instance of the MoveCompletedEventArg class
        /// </summary>
        public MoveCompletedEventArg()
            : base()
        { }
    }
}
