namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of deleting a file system object
    /// </summary>
    public class DeleteFileSystemOperationEventArg : RemoteOperationEventArg
    {
    }
}
