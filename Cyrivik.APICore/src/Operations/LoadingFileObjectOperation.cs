/*
 * Lists the contents of one folder. It sends a GET with the folder's area, share and id, checks
 * the JSON status, and turns each entry under result.folders into a FileSystemObject in
 * _ListedObjects. Progress steps through 0, 25 and 100. Success, failure and cancellation all go
 * through HintEvent and then LoadingTaskCompleted, which hand the handler the collection and the
 * everything flag.
 */
using System;
using System.Collections.Generic;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.HelperExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyrivik.APICore.Operations
{
    public class LoadingFileObjectOperation : BaseOperation
    {
        /// <summary>
        /// Holds the raw response body after the call; it stays empty if the request fails before a
        /// reply arrives.
        /// </summary>
        private string ObtainedJSONResult = string.Empty;
        private readonly FileSystemObject _ParentFolderDefination;
        /// <summary>
        /// Set from the constructor's IsOverwrite argument. It is sent as everything=1 or
        /// everything=0 and passed back to the handler unchanged.
        /// </summary>
        private readonly bool _GetEverything;
        /// <summary>
        /// One collection per operation, handed to the handler on every outcome. If the third entry
        /// fails to parse, the two already added still reach the handler alongside the error.
        /// </summary>
        private readonly FileSystemObjectCollection _ListedObjects = new FileSystemObjectCollection();
        /// <summary>
        /// Called with the event argument and the everything flag, and run on a Control's thread
        /// when a Control is its target.
        /// </summary>
        public FileSystemObjectLoadingCompletedEventHandler onLoadingCompleted;

        public LoadingFileObjectOperation(FileSystemObject ListingObjectDefination, bool IsOverwrite, string APIKey)
            : base(APIKey)
        {
            TaskType = OperationType.List;
            _ParentFolderDefination = ListingObjectDefination;
            _GetEverything = IsOverwrite;
        }

        /// <summary>
        /// Accepts an entry in two shapes: an object, when folders is an array, or a property whose
        /// value is the object, when folders is a keyed object. Any other token type aborts the
        /// whole listing with an exception.
        /// </summary>
        private void AddListedObject(JToken CurrentNode)
        {
            Support.FSOIntermSharedRoot fsoNode = null;
            if (CurrentNode.Type == JTokenType.Object)
                fsoNode = new Support.FSOIntermSharedRoot((JObject)CurrentNode);
            else if (CurrentNode.Type == JTokenType.Property)
                fsoNode = new Support.FSOIntermSharedRoot((JObject)((JProperty)CurrentNode).Value);
            else
                throw new ApplicationException(String.Format("Received JSON Type was unexpected: {0}", CurrentNode.Type));

            // Any type id other than the folder's is mapped to File. The file system area is taken
            // from the parent folder, not from the entry.
            FileSystemObject ListedFSO = new FileSystemObject()
            {
                Id = fsoNode.ObjectId,
                ObjectType = fsoNode.ObjectTypeId == (int)FileSystemObjectType.Folder ? FileSystemObjectType.Folder : FileSystemObjectType.File,
                ObjectTitle = fsoNode.ObjectTitle,
                FileType = fsoNode.FileType,
                FileSystemType = _ParentFolderDefination.FileSystemType,
                CanRead = fsoNode.CanRead,
                CanWrite = fsoNode.CanWrite,
                CanShare = fsoNode.CanShare,
                CanPrint = fsoNode.CanPrint,
                CanDownload = fsoNode.CanDownload,
                CreatedOn = fsoNode.CreateOn,
                CreatedBy = fsoNode.CreatedBy,
                LastModified = fsoNode.LastModifiedOn,
                LastModifiedBy = fsoNode.LastModifiedBy,
                FolderId = fsoNode.FolderId,
                ObjectVersion = fsoNode.ObjectVersion,
                FileCount = fsoNode.FileCount,
                FolderCount = fsoNode.FolderCount,
                FileSize = fsoNode.FileSize,
                TaskCount = fsoNode.TaskCount,
                ShareCount = fsoNode.ShareCount,
                ActiveShareCount = fsoNode.ActiveCount,
                PendingShareCount = fsoNode.PendingCount,
                FileHash = fsoNode.FileHash
            };

            // Share details are copied only for listings in the Shared area; in other areas these
            // fields keep their defaults.
            if (_ParentFolderDefination.FileSystemType == TypeSafeEnums.FileSystemType.Shared)
            {
                ListedFSO.ShareId = fsoNode.ShareId;
                ListedFSO.SharedById = fsoNode.SharedById;
                ListedFSO.SharedBy = fsoNode.SharedBy;
                ListedFSO.SharedOn = fsoNode.ShareDateUtc;
            }
            _ListedObjects.Add(ListedFSO);
        }

        protected override void PerformWork()
        {
            try
            {
                // The single cancellation check in this method, made before the request; once the
                // call is under way it runs to the end.
                ReportProgress(0);
                InnerCancelToken.ThrowIfCancellationRequested();
                // The parent's Id is sent as the folder parameter, and the flag becomes
                // everything=1 or everything=0.
                string PostData = String.Format(
                    "{0}{1}{2}&share={3}&folder={4}&everything={5}&x=y",
                     Properties.Settings.Default.ServiceBaseURL,
                     Properties.Settings.Default.Interface_FolderList,
                     Properties.Settings.Default.ServiceCommonParams.FormatInvariant(APIKey, _ParentFolderDefination.FileSystemType.ToLowerString()),
                     _ParentFolderDefination.ShareId, _ParentFolderDefination.Id, _GetEverything ? 1 : 0);
                Support.PostSubmitter Submitter = new Support.PostSubmitter();
                Submitter.Url = PostData;
                Submitter.Type = PostTypeEnum.Get;
                ReportProgress(25);
                ObtainedJSONResult = Submitter.Post();
                JObject JSONNode = JObject.Parse(ObtainedJSONResult);
                // A case-sensitive match against the fail constant. Any other status, or none at
                // all, counts as success and parsing continues.
                if (string.Compare((string)JSONNode["status"], Support.Constants._CONST_RESTRESPONSE_STATUS_VALUE_FAIL, false) == 0)
                    throw new ApplicationException("Listing response failed. " + (string)JSONNode["result"]["message"]);
                // A missing folders node makes this loop throw and end in the Error path; an empty
                // one yields a successful, empty listing.
                foreach (JToken cf in JSONNode["result"]["folders"])
                {
                    AddListedObject(cf);
                }
                ReportProgress(100);
                HintEvent(null, OperationResultSource.Fresh, OperationExitStatus.Success);
            }
            catch (OperationCanceledException ex)
            {
                HintEvent(ex, OperationResultSource.Fresh, OperationExitStatus.Canceled);
            }
            catch (Exception ex)
            {
                HintEvent(ex, OperationResultSource.Fresh, OperationExitStatus.Error);
            }
        }

        /// <summary>
        /// Packs the outcome with the parent folder's id and area so the handler can tell which
        /// listing finished, and the objects listed.
        /// </summary>
        private void HintEvent(Exception SourceExp, OperationResultSource ResultSource, OperationExitStatus StatusSource)
        {
            LoadingTaskCompleted(new EventArguments.LoadObjectOperationEventArg()
                {
                    Error = SourceExp,
                    ResultSource = ResultSource,
                    Status = StatusSource,
                    TaskId = TaskId,
                    ParentFolderID = _ParentFolderDefination.Id,
                    ParentFileSystemType = _ParentFolderDefination.FileSystemType,
                    FileSystemObjects = _ListedObjects,
                }, _GetEverything);
        }

        protected void LoadingTaskCompleted(EventArguments.LoadObjectOperationEventArg arg, bool GetEverything)
        {
            if (onLoadingCompleted != null)
            {
                // A Control target is invoked synchronously on its own thread; any other target,
                // including a null one, is called directly.
                if (onLoadingCompleted.Target is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control TargetControl = (onLoadingCompleted.Target as System.Windows.Forms.Control);
                    TargetControl.Invoke(onLoadingCompleted, new object[] { arg, GetEverything });
                }
                else
                    onLoadingCompleted(arg, GetEverything);
                // Completed is set only when a handler is attached.
                Status = OperationRunningStatus.Completed;
            }
        }
    }
}
