using Cyrivik.APICore.TypeSafeEnums;
namespace Cyrivik.OfficeCloud.UI.Logica
{
    /// <summary>
    /// Immutable pair of a file system type and a folder id. Both values are fixed at construction.
    /// </summary>
    class FolderMutexPairThingy
    {
        public FolderMutexPairThingy(FileSystemType PairFileSystemType, int PairFolderID)
        {
            _PairFileSystemType = PairFileSystemType;
            _PairFolderID = PairFolderID;
        }
        private readonly FileSystemType _PairFileSystemType;
        public FileSystemType PairFileSystemType { get { return _PairFileSystemType; } }
        private readonly int _PairFolderID;
        public int PairFolderID { get { return _PairFolderID; } }
    }
}
