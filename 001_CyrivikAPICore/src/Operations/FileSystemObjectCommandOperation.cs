using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// An operation on one folder or file that posts to one interface of the service and reports
    /// only how it ended: rename, delete and comment.
    /// </summary>
    public abstract class FileSystemObjectCommandOperation<TResult> : BaseOperation where TResult : RemoteOperationEventArg, new()
    {
        private readonly FileSystemObject _TargetObject;
        private readonly string _Interface;
        private readonly string _FailureText;
        private readonly string[] _FormItems;

        protected FileSystemObjectCommandOperation(FileSystemObject TargetObject, string APIKey, string Interface, string FailureText, params string[] FormItems)
            : base(APIKey)
        {
            _TargetObject = TargetObject;
            _Interface = Interface;
            _FailureText = FailureText;
            _FormItems = FormItems;
        }

        /// <summary>
        /// The subclass's completion handler.
        /// </summary>
        protected abstract Delegate CompletedHandler { get; }

        /// <summary>
        /// Every path ends in one HintEvent call, with Success, Canceled or Error.
        /// </summary>
        protected override void PerformWork()
        {
            try
            {
                ReportProgress(0);
                InnerCancelToken.ThrowIfCancellationRequested();
                PostToService(_Interface, _TargetObject.FileSystemType.ToLowerString(), "&share={0}&object={1}".FormatInvariant(_TargetObject.ShareId, _TargetObject.Id), _FailureText, _FormItems);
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
            TaskCompleted(CompletedHandler, new TResult()
            {
                Error = SourceExp,
                ResultSource = OperationResultSource.Fresh,
                Status = StatusSource,
                TaskId = TaskId
            });
        }
    }
}
