using System.IO;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Uploads a new version of a file: an upload of UploadFileObjectOperation into the target
    /// that the service gets as the folder (a folder, where a file of the same name becomes its
    /// next version, or the file itself), handed on to onOverwriteCompleted.
    /// </summary>
    public class OverwriteFileObjectOperation : UploadFileObjectOperation
    {
        public FileSystemObjectOverwriteCompletedEventHandler onOverwriteCompleted;

        public OverwriteFileObjectOperation(string cSpace, int cShareID, int cTargetID, FileInfo FileToUpload, string APIKey, string cBucket, string cAWSAccessKey, string cAWSSecretKey)
            : base(cSpace, cShareID, cTargetID, FileToUpload, APIKey, cBucket, cAWSAccessKey, cAWSSecretKey)
        {
            TaskType = OperationType.OverwriteFile;
            onUploadCompleted = delegate(UploadFileObjectOperationEventArg Result)
            {
                TaskCompleted(onOverwriteCompleted, Result);
            };
        }
    }
}
