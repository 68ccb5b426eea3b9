/*
 * Posts the new title as the "name" form item to the rename interface, in the target's area with
 * its share and object query; only the exit status reaches onRenameCompleted.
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
    /// Gives a folder or file a new title; a file keeps its file type.
    /// </summary>
    public class RenameFileSystemObjectOperation : FileSystemObjectCommandOperation<RenameFileSystemOperationEventArg>
    {
        public RenameFileSystemObjectCompletedEventHandler onRenameCompleted;

        /// <summary>
        /// NewName is sent unchanged, with no check or trimming here; a null TargetObject throws
        /// while the base arguments are built.
        /// </summary>
        public RenameFileSystemObjectOperation(FileSystemObject TargetObject, string NewName, string APIKey)
            : base(TargetObject.FileSystemType.ToString(), ObjectQuery(TargetObject), APIKey, Settings.Default.Interface_Rename, "Rename failed.", "name", NewName)
        {
            TaskType = OperationType.RenameFileSystemObject;
        }

        protected override Delegate CompletedHandler { get { return onRenameCompleted; } }
    }
}
