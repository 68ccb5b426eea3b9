using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.Support;
using Cyrivik.APICore.TypeSafeEnums;
using Newtonsoft.Json.Linq;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Base of every operation that the Cyrivik class starts: a task id, a type, a running status
    /// and an inner task that runs PerformWork once Start is called.
    /// </summary>
    public abstract class BaseOperation
    {
        /// <summary>
        /// Task ids are unique within the process, so CancelTask finds exactly one operation.
        /// </summary>
        private static int LastTaskId;
        private readonly CancellationTokenSource InnerCancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// on progress report event handler
        /// </summary>
        public OperationProgressReportEventHandler onProgressReport;

        /// <summary>
        /// The inner task exists from construction, so callers can attach continuations before it
        /// has started.
        /// </summary>
        protected BaseOperation(string cAPIKey)
        {
            TaskId = Interlocked.Increment(ref LastTaskId);
            APIKey = cAPIKey;
            Status = OperationRunningStatus.Idle;
            InnerCancelToken = InnerCancelTokenSource.Token;
            InnerTask = new Task(PerformWork);
        }

        public int TaskId { get; private set; }
        public OperationType TaskType { get; protected set; }
        public OperationRunningStatus Status { get; protected set; }
        public string APIKey { get; private set; }
        public Task InnerTask { get; private set; }
        protected CancellationToken InnerCancelToken { get; private set; }

        /// <summary>
        /// Runs the inner task on the calling thread; it is Running and the operation Working until
        /// PerformWork returns.
        /// </summary>
        public void Start()
        {
            Status = OperationRunningStatus.Working;
            InnerTask.RunSynchronously();
        }

        /// <summary>
        /// Requests cancellation; the operation stops where it next checks InnerCancelToken.
        /// </summary>
        public void Cancel()
        {
            InnerCancelTokenSource.Cancel();
        }

        protected void ReportProgress(int Progress)
        {
            if (onProgressReport != null)
                onProgressReport(new OperationProgressEventArg() { Progress = Progress });
        }

        /// <summary>
        /// Raises a completion handler, on the UI thread of a control that owns it, and marks the
        /// operation Completed; with no handler nothing changes.
        /// </summary>
        protected void TaskCompleted(Delegate Handler, params object[] Args)
        {
            if (Handler != null)
            {
                if (Handler.Target is Control)
                    (Handler.Target as Control).Invoke(Handler, Args);
                else
                    Handler.DynamicInvoke(Args);
                Status = OperationRunningStatus.Completed;
            }
        }

        /// <summary>
        /// Posts to one interface of the service for an area, with the query that follows the
        /// common parameters and the form items as name, value pairs; a failed reply throws with
        /// its message.
        /// </summary>
        protected JObject PostToService(string Interface, string Space, string Query, string FailureText, params string[] FormItems)
        {
            PostSubmitter Submitter = new PostSubmitter()
            {
                Url = Settings.Default.ServiceBaseURL + Interface + Settings.Default.ServiceCommonParams.FormatInvariant(APIKey, Space.ToLower()) + Query + "&x=y",
                Type = PostTypeEnum.Post
            };
            for (int i = 0; i + 1 < FormItems.Length; i += 2)
                Submitter.PostItems.Add(FormItems[i], FormItems[i + 1]);
            return JsonClassHelper.ReadReply(Submitter.Post(), FailureText);
        }

        /// <summary>
        /// The operation's own work; every path ends in one completion with Success, Canceled or
        /// Error.
        /// </summary>
        protected abstract void PerformWork();
    }
}
