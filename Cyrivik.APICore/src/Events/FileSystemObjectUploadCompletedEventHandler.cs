using System;
using Cyrivik.APICore.EventArguments;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File Upload
    /// </summary>
    /// <param name="Result"></param>
    public delegate void FileSystemObjectUploadCompletedEventHandler(UploadFileObjectOperationEventArg Result);
}
