using System;
using Cyrivik.APICore.EventArguments;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File Overwrite
    /// </summary>
    /// <param name="Result"></param>
    public delegate void FileSystemObjectOverwriteCompletedEventHandler(UploadFileObjectOperationEventArg Result);
}
