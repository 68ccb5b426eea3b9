using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Lists one folder given by area, share and folder id; the listing itself is
    /// LoadingFileObjectOperation's, and its completion is handed on to onListingCompleted.
    /// </summary>
    public class ListingFileObjectOperation : LoadingFileObjectOperation
    {
        public FileSystemObjectListingCompletedEventHandler onListingCompleted;

        public ListingFileObjectOperation(string cSpace, int cShareID, int cParentID, bool GetEverything, string APIKey)
            : base(new FileSystemObject() { FileSystemType = FileSystemType.GetFileSystemType(cSpace), ShareId = cShareID, Id = cParentID }, GetEverything, APIKey)
        {
            onLoadingCompleted = delegate(LoadObjectOperationEventArg Result, bool Everything)
            {
                TaskCompleted(onListingCompleted, Result, Everything);
            };
        }
    }
}
