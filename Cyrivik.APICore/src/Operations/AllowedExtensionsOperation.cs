/*
 * Makes one post to the allowed-extensions interface with an empty area and no query, then walks
 * the reply's "result" array. Each entry adds its "extension" to AllowedExtensions and its
 * "description" to AllowedExtensionsPretty, so both lists share positions. Whatever the outcome,
 * the completion goes to onAllowedExtensionsCompleted once.
 */
using System;
using System.Collections.Generic;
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
    /// Fetches the file extensions that the service lets this client download, each with its
    /// display name.
    /// </summary>
    public class AllowedExtensionsOperation : BaseOperation
    {
        public AllowedExtensionsCompletedEventHandler onAllowedExtensionsCompleted;

        public AllowedExtensionsOperation(string APIKey)
            : base(APIKey)
        {
            TaskType = OperationType.GetAllowedExtensions;
        }

        /// <summary>
        /// Every path ends in one HintEvent call, with Success, Canceled or Error.
        /// </summary>
        protected override void PerformWork()
        {
            // The lists exist before the try, so a failed or canceled run still passes non-null
            // lists, partly filled if an entry failed midway.
            AllowedExtensionsCompletedEventArg Result = new AllowedExtensionsCompletedEventArg() { AllowedExtensions = new List<string>(), AllowedExtensionsPretty = new List<string>() };
            try
            {
                ReportProgress(0);
                // Cancellation is checked only here; once the post starts, a cancel request has no
                // effect.
                InnerCancelToken.ThrowIfCancellationRequested();
                JObject Reply = PostToService(Settings.Default.Interface_AllowedExtensions, string.Empty, string.Empty, "Allowed extensions failed.");
                // Each element is cast to JObject; a non-object element, or a missing result,
                // throws and ends as Error.
                foreach (JObject Extension in Reply["result"])
                {
                    Result.AllowedExtensions.Add(JsonClassHelper.ReadString(Extension["extension"]));
                    Result.AllowedExtensionsPretty.Add(JsonClassHelper.ReadString(Extension["description"]));
                }
                ReportProgress(100);
                HintEvent(Result, null, OperationExitStatus.Success);
            }
            catch (OperationCanceledException ex)
            {
                HintEvent(Result, ex, OperationExitStatus.Canceled);
            }
            catch (Exception ex)
            {
                HintEvent(Result, ex, OperationExitStatus.Error);
            }
        }

        private void HintEvent(AllowedExtensionsCompletedEventArg Result, Exception SourceExp, OperationExitStatus StatusSource)
        {
            Result.Error = SourceExp;
            Result.ResultSource = OperationResultSource.Fresh;
            Result.Status = StatusSource;
            Result.TaskId = TaskId;
            // With no handler attached, TaskCompleted does nothing and the status stays Working.
            TaskCompleted(onAllowedExtensionsCompleted, Result);
        }
    }
}
