using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for Folder Upload
    /// </summary>
    /// <param name="Result"></param>
    public delegate void FolderObjectUploadCompletedEventHandler(UploadFolderObjectOperationEventArg Result);
}
