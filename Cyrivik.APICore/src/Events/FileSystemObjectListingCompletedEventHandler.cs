using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File System Object Listing
    /// </summary>
    /// <param name="Result">Listing operation event arguments</param>
    /// <param name="GetEverything">Flag requesting whether 'list all items' or only child items</param>
    public delegate void FileSystemObjectListingCompletedEventHandler(ListObjectOperationEventArg Result, Boolean GetEverything);
}
