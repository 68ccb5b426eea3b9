namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Completion data for loading a folder, the same as for a listing.
    /// </summary>
    public class LoadObjectOperationEventArg : ListObjectOperationEventArg
    {
    }
}
