using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File System Object Loading
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="GetEverything"></param>
    public delegate void FileSystemObjectLoadingCompletedEventHandler(LoadObjectOperationEventArg Result, Boolean GetEverything);
}
