/*
 * Posts to the delete interface in the target's area with its share and object query and no form
 * items; the shared base run reports only the exit status to onDeleteCompleted, with no reply
 * data.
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
    /// Deletes a file, or a folder with everything in it.
    /// </summary>
    public class DeleteFileSystemObjectOperation : FileSystemObjectCommandOperation<DeleteFileSystemOperationEventArg>
    {
        public DeleteFileSystemObjectCompletedEventHandler onDeleteCompleted;

        /// <summary>
        /// A null TargetObject throws while the base arguments are built.
        /// </summary>
        public DeleteFileSystemObjectOperation(FileSystemObject TargetObject, string APIKey)
            : base(TargetObject.FileSystemType.ToString(), ObjectQuery(TargetObject), APIKey, Settings.Default.Interface_Delete, "Delete failed.")
        {
            TaskType = OperationType.DeleteFileSystemObject;
        }

        protected override Delegate CompletedHandler { get { return onDeleteCompleted; } }
    }
}
