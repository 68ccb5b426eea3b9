using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for renaming a file system object
    /// </summary>
    /// <param name="Result"></param>
    public delegate void RenameFileSystemObjectCompletedEventHandler(RenameFileSystemOperationEventArg Result);
}
