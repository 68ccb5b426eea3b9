using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// Signature for file download completion events
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="LocalFolder"></param>
    /// <param name="FileName"></param>
    public delegate void FileSystemObjectDownloadCompletedEventHandler(DownloadObjectOperationEventArg Result, String LocalFolder, String FileName);
}
