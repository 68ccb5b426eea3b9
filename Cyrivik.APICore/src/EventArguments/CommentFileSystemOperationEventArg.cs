namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of commenting on a file system object
    /// </summary>
    public class CommentFileSystemOperationEventArg : RemoteOperationEventArg
    {
    }
}
