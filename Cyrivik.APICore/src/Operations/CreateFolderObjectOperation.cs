/*
 * Posts the name as the "name" form item to the create-folder interface, with the share and parent
 * folder in the query. Unlike the command operations it reads the reply, taking result.folder_id
 * as a string and passing it to onCreateCompleted as a second argument after the event data;
 * canceled and failed runs pass null there.
 */
using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.Support;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Creates a folder under a parent folder (0 for the top of the area) and reports the new
    /// folder's id.
    /// </summary>
    public class CreateFolderObjectOperation : BaseOperation
    {
        private readonly string Space;
        private readonly int ShareID;
        private readonly string NewFolderName;
        private readonly int ParentID;

        public CreateFolderObjectCompletedEventHandler onCreateCompleted;

        public CreateFolderObjectOperation(string cSpace, int cShareID, string cNewFolderName, int cParentID, string APIKey)
            : base(APIKey)
        {
            TaskType = OperationType.CreateFolder;
            Space = cSpace;
            ShareID = cShareID;
            NewFolderName = cNewFolderName;
            ParentID = cParentID;
        }

        /// <summary>
        /// Every path ends in one HintEvent call, with Success, Canceled or Error.
        /// </summary>
        protected override void PerformWork()
        {
            try
            {
                ReportProgress(0);
                InnerCancelToken.ThrowIfCancellationRequested();
                // ShareID 5 and ParentID 0 give the query "&share=5&folder=0", a new folder at the
                // top of the area.
                var Reply = PostToService(Settings.Default.Interface_CreateFolder, Space, "&share={0}&folder={1}".FormatInvariant(ShareID, ParentID), "Create folder failed.", "name", NewFolderName);
                ReportProgress(100);
                // If the reply lacks result, indexing null throws after 100 percent was already
                // reported, and the run ends as Error.
                HintEvent(null, OperationExitStatus.Success, JsonClassHelper.ReadString(Reply["result"]["folder_id"]));
            }
            catch (OperationCanceledException ex)
            {
                HintEvent(ex, OperationExitStatus.Canceled, null);
            }
            catch (Exception ex)
            {
                HintEvent(ex, OperationExitStatus.Error, null);
            }
        }

        /// <summary>
        /// The handler must accept both the event data and the id, since TaskCompleted passes them
        /// as its argument array.
        /// </summary>
        private void HintEvent(Exception SourceExp, OperationExitStatus StatusSource, string NewFolderID)
        {
            TaskCompleted(onCreateCompleted, new CreateFolderOperationEventArg()
            {
                Error = SourceExp,
                ResultSource = OperationResultSource.Fresh,
                Status = StatusSource,
                TaskId = TaskId
            }, NewFolderID);
        }
    }
}
