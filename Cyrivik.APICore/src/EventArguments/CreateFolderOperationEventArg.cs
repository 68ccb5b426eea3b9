namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Contains the results of creating a folder
    /// </summary>
    public class CreateFolderOperationEventArg : RemoteOperationEventArg
    {
    }
}
