using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File System Download
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="FileSystem"></param>
    public delegate void FileSystemFetchCompletedEventHandler(RemoteOperationEventArg Result, FileSystemObjectCollection FileSystem);
}
