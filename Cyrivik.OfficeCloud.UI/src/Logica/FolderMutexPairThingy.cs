using Cyrivik.APICore.TypeSafeEnums;
namespace Cyrivik.OfficeCloud.UI.Logica
{
    /// <summary>
    /// Immutable pair of a file system type and a folder id. Both values are fixed at construction,
    /// and two pairs with the same values are equal, so the dialog finds and removes a pair by a new
    /// instance.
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

        public override bool Equals(object obj)
        {
            FolderMutexPairThingy Other = obj as FolderMutexPairThingy;
            return Other != null && Other._PairFileSystemType == _PairFileSystemType && Other._PairFolderID == _PairFolderID;
        }

        public override int GetHashCode()
        {
            return _PairFolderID;
        }
    }
}
