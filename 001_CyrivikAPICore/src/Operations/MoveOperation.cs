using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Moves folders and files into a holder folder of the same area (0 for the top). The source
    /// definition names the objects to move as their ids separated by commas, for example
    /// "12,15".
    /// </summary>
    public class MoveOperation : BaseOperation
    {
        private readonly string Space;
        private readonly int ShareID;
        private readonly string SourceDefination;
        private readonly int HolderFolderID;

        public MoveCompletedEventHandler onMoveCompleted;

        public MoveOperation(string cSpace, int cShareID, string cSourceDefination, int cHolderFolderID, string APIKey)
            : base(APIKey)
        {
            TaskType = OperationType.Move;
            Space = cSpace;
            ShareID = cShareID;
            SourceDefination = cSourceDefination;
            HolderFolderID = cHolderFolderID;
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
                PostToService(Settings.Default.Interface_Move, Space, "&share={0}&folder={1}".FormatInvariant(ShareID, HolderFolderID), "Move failed.", "objects", SourceDefination);
                ReportProgress(100);
                HintEvent(null, OperationExitStatus.Success);
            }
            catch (OperationCanceledException ex)
            {
                HintEvent(ex, OperationExitStatus.Canceled);
            }
            catch (Exception ex)
            {
                HintEvent(ex, OperationExitStatus.Error);
            }
        }

        private void HintEvent(Exception SourceExp, OperationExitStatus StatusSource)
        {
            TaskCompleted(onMoveCompleted, new MoveCompletedEventArg()
            {
                Error = SourceExp,
                ResultSource = OperationResultSource.Fresh,
                Status = StatusSource,
                TaskId = TaskId
            });
        }
    }
}
