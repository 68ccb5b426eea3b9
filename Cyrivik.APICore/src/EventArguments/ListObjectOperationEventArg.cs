using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Completion data for a listing: the listed folder's id and area, and the objects in it.
    /// </summary>
    public class ListObjectOperationEventArg : RemoteOperationEventArg
    {
        private int _ParentFolderID;
        private FileSystemType _ParentFileSystemType;
        private FileSystemObjectCollection _FileSystemObjects;

        public int ParentFolderID { get => _ParentFolderID; set => _ParentFolderID = value; }

        public FileSystemType ParentFileSystemType { get => _ParentFileSystemType; set => _ParentFileSystemType = value; }

        public FileSystemObjectCollection FileSystemObjects { get => _FileSystemObjects; set => _FileSystemObjects = value; }
    }
}
