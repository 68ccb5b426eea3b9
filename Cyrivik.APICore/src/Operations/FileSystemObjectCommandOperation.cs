using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// An operation on folders or files that posts to one interface of the service for an area and
    /// reports only how it ended: rename, delete, comment and move.
    /// </summary>
    public abstract class FileSystemObjectCommandOperation<TResult> : BaseOperation where TResult : RemoteOperationEventArg, new()
    {
        private readonly string _Space;
        private readonly string _Query;
        private readonly string _Interface;
        private readonly string _FailureText;
        private readonly string[] _FormItems;

        /// <summary>
        /// The query is what follows the common parameters, such as ObjectQuery's.
        /// </summary>
        protected FileSystemObjectCommandOperation(string Space, string Query, string APIKey, string Interface, string FailureText, params string[] FormItems)
            : base(APIKey)
        {
            _Space = Space;
            _Query = Query;
            _Interface = Interface;
            _FailureText = FailureText;
            _FormItems = FormItems;
        }

        /// <summary>
        /// The query that names one folder or file: its share and its id.
        /// </summary>
        protected static string ObjectQuery(FileSystemObject TargetObject)
        {
            return "&share={0}&object={1}".FormatInvariant(TargetObject.ShareId, TargetObject.Id);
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
                PostToService(_Interface, _Space, _Query, _FailureText, _FormItems);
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
