using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Completion data for an upload or overwrite, carrying the uploaded file's description.
    /// </summary>
    public class UploadFileObjectOperationEventArg : RemoteOperationEventArg
    {
        private FileSystemObject _UploadedFileSystemObject;

        public FileSystemObject UploadedFileSystemObject
        {
            get { return _UploadedFileSystemObject; }
            set { _UploadedFileSystemObject = value; }
        }
    }
}
