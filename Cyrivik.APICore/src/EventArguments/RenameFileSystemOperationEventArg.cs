namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of renaming a file system object
    /// </summary>
    public class RenameFileSystemOperationEventArg : RemoteOperationEventArg
    {
    }
}
