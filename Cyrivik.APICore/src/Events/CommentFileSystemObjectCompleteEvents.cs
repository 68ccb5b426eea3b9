using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for adding a comment to a file system object
    /// </summary>
    /// <param name="Result"></param>
    public delegate void CommentFileSystemObjectCompletedEventHandler(CommentFileSystemOperationEventArg Result);
}
