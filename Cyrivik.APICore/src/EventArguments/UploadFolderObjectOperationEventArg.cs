namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of a folder upload
    /// </summary>
    public class UploadFolderObjectOperationEventArg : RemoteOperationEventArg
    {
    }
}
