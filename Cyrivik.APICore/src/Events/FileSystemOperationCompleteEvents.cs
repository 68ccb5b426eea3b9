using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File System Access
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="FileSystemObject"></param>
    public delegate void FileSystemOperationCompletedEventHandler(RemoteOperationEventArg Result, FileSystemObject FileSystemObject);
}
