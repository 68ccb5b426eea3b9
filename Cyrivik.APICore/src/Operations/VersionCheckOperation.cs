/*
 * Builds its own GET request instead of using PostToService, so the URL carries no API key or
 * area, and sends the app id and version as items. It reads upgrade_available, release_link and
 * release_notes from the reply's result into the completion for onVersionCheckCompleted.
 */
using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.Support;
using Cyrivik.APICore.TypeSafeEnums;
using Newtonsoft.Json.Linq;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Asks the web service whether a newer version of the client application exists; needs no
    /// sign-in.
    /// </summary>
    public class VersionCheckOperation : BaseOperation
    {
        private readonly string _AppId;
        private readonly string _Version;

        public VersionCheckCompletedEventHandler onVersionCheckCompleted;

        public VersionCheckOperation(string AppId, string Version)
            : base(string.Empty)
        {
            TaskType = OperationType.VersionCheck;
            _AppId = AppId;
            _Version = Version;
        }

        /// <summary>
        /// Every path ends in one HintEvent call, with Success, Canceled or Error.
        /// </summary>
        protected override void PerformWork()
        {
            try
            {
                ReportProgress(0);
                // Cancellation is checked only before the request.
                InnerCancelToken.ThrowIfCancellationRequested();
                PostSubmitter Submitter = new PostSubmitter() { Url = Settings.Default.ServiceBaseURL + Settings.Default.Interface_VersionCheck, Type = PostTypeEnum.Get };
                Submitter.PostItems.Add("app", _AppId);
                Submitter.PostItems.Add("version", _Version);
                JObject Reply = JsonClassHelper.ReadReply(Submitter.Post(), "Version check failed.");
                // A missing result casts to null and the next read throws; a non-object result
                // throws on the cast; both end as Error without the 100 percent report.
                JObject Result = (JObject)Reply["result"];
                ReportProgress(100);
                HintEvent(new VersionCheckCompletedEventArg()
                {
                    UpgradeAvailable = JsonClassHelper.ReadBoolean(Result["upgrade_available"]),
                    ReleaseLink = JsonClassHelper.ReadString(Result["release_link"]),
                    ReleaseNotes = JsonClassHelper.ReadString(Result["release_notes"])
                }, null, OperationExitStatus.Success);
            }
            catch (OperationCanceledException ex)
            {
                // A fresh empty result means UpgradeAvailable is false and the link and notes
                // null, so handlers must check Status before trusting them.
                HintEvent(new VersionCheckCompletedEventArg(), ex, OperationExitStatus.Canceled);
            }
            catch (Exception ex)
            {
                HintEvent(new VersionCheckCompletedEventArg(), ex, OperationExitStatus.Error);
            }
        }

        /// <summary>
        /// Fills the shared fields; ResultSource is always Fresh here.
        /// </summary>
        private void HintEvent(VersionCheckCompletedEventArg Result, Exception SourceExp, OperationExitStatus StatusSource)
        {
            Result.Error = SourceExp;
            Result.ResultSource = OperationResultSource.Fresh;
            Result.Status = StatusSource;
            Result.TaskId = TaskId;
            TaskCompleted(onVersionCheckCompleted, Result);
        }
    }
}
