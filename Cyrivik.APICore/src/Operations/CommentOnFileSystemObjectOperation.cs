/*
 * Sends the text as the "comment" form item to the comment interface, in the target's area and
 * with its share and object query; the shared base run reports only how it ended to
 * onCommentCompleted.
 */
using System;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Posts a comment on a folder or file.
    /// </summary>
    public class CommentOnFileSystemObjectOperation : FileSystemObjectCommandOperation<CommentFileSystemOperationEventArg>
    {
        public CommentFileSystemObjectCompletedEventHandler onCommentCompleted;

        /// <summary>
        /// A null TargetObject throws while the base arguments are built.
        /// </summary>
        public CommentOnFileSystemObjectOperation(FileSystemObject TargetObject, string Comment, string APIKey)
            : base(TargetObject.FileSystemType.ToString(), ObjectQuery(TargetObject), APIKey, Settings.Default.Interface_Comment, "Comment failed.", "comment", Comment)
        {
            TaskType = OperationType.Comment;
        }

        protected override Delegate CompletedHandler { get { return onCommentCompleted; } }
    }
}
