/*
 * Adds the file system object involved to an operation result; the download operation sets it on
 * success, cancellation and error alike.
 */
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.EventArguments
{
    public class DownloadObjectOperationEventArg : RemoteOperationEventArg
    {
        private FileSystemObject _ObtainedFileSystemObject;

        public FileSystemObject ObtainedFileSystemObject
        {
            get { return _ObtainedFileSystemObject; }
            set { _ObtainedFileSystemObject = value; }
        }
    }
}
