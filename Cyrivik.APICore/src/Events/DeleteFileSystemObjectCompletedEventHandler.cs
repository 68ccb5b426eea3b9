using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for deleting a file system object
    /// </summary>
    /// <param name="Result"></param>
    public delegate void DeleteFileSystemObjectCompletedEventHandler(DeleteFileSystemOperationEventArg Result);
}
