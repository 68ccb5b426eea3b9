/*
 * Describes one folder or file with settable properties and no logic apart from the
 * DocumentFullname getter. Operations that act on an object read only a few of them: Id and
 * ShareId form the query, and FileSystemType.ToString() becomes the area, which PostToService
 * lowercases. A listing can therefore be started from a bare instance that sets just the area,
 * share and id. The nullable members mark values that may be absent, while the plain value-type
 * members fall back to their defaults.
 */
using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// A folder or file in one of the file system areas, as a listing reply describes it.
    /// </summary>
    public class FileSystemObject
    {
        /// <summary>
        /// With ShareId it names the object in queries: ShareId 3 and Id 12 give
        /// "&amp;share=3&amp;object=12".
        /// </summary>
        private int _Id;
        private FileSystemObjectType _ObjectType;
        private string _ObjectTitle;
        private string _FileType;
        /// <summary>
        /// Nullable, so no value (null) stays distinct from a size of 0.
        /// </summary>
        private int? _FileSize;
        private int? _ObjectVersion;
        /// <summary>
        /// All permission flags default to false; nothing in this class enforces them.
        /// </summary>
        private bool _CanRead;
        private bool _CanWrite;
        private bool _CanShare;
        private bool _CanPrint;
        private bool _CanDownload;
        private bool _Subscribed;
        /// <summary>
        /// Not nullable: an unset creation time is DateTime.MinValue, whereas an unset
        /// _LastModified is null.
        /// </summary>
        private DateTime _CreatedOn;
        private string _CreatedBy;
        private DateTime? _LastModified;
        private string _LastModifiedBy;
        private int? _FolderId;
        private int? _FileCount;
        private int? _FolderCount;
        private string _VisualReference;
        /// <summary>
        /// The counts are independent ints defaulting to 0; none is derived from another here, so
        /// ShareCount is not kept equal to the active plus pending counts.
        /// </summary>
        private int _TaskCount;
        private int _UnreadCommentCount;
        private int _ShareCount;
        private int _ActiveShareCount;
        private int _PendingShareCount;
        private int _CommentCount;
        /// <summary>
        /// Default 0 when unset; its value goes into the share parameter of every object query.
        /// </summary>
        private int _ShareId;
        private int _SharedById;
        private string _SharedBy;
        /// <summary>
        /// A type-safe enum whose ToString() is the area name sent to the service; a null value
        /// makes the operation constructors throw when they call ToString().
        /// </summary>
        private FileSystemType _FileSystemType;
        private DateTime _SharedOn;
        private string _FileHash;

        public int Id { get => _Id; set => _Id = value; }

        public FileSystemObjectType ObjectType { get => _ObjectType; set => _ObjectType = value; }

        public string ObjectTitle { get => _ObjectTitle; set => _ObjectTitle = value; }

        public string FileType { get => _FileType; set => _FileType = value; }

        /// <summary>
        /// The file name: the title and the file type, for example "Report" and "docx" give
        /// "Report.docx"; a file with no type keeps its bare title.
        /// </summary>
        public string DocumentFullname
        {
            // String concatenation treats a null title as empty, so a null title with type "docx"
            // gives ".docx", while a null or empty type returns the title itself, possibly null.
            get { return string.IsNullOrEmpty(_FileType) ? _ObjectTitle : _ObjectTitle + "." + _FileType; }
        }

        public int? FileSize { get => _FileSize; set => _FileSize = value; }

        public int? ObjectVersion { get => _ObjectVersion; set => _ObjectVersion = value; }

        public bool CanRead { get => _CanRead; set => _CanRead = value; }

        public bool CanWrite { get => _CanWrite; set => _CanWrite = value; }

        public bool CanShare { get => _CanShare; set => _CanShare = value; }

        public bool CanPrint { get => _CanPrint; set => _CanPrint = value; }

        public bool CanDownload { get => _CanDownload; set => _CanDownload = value; }

        public bool Subscribed { get => _Subscribed; set => _Subscribed = value; }

        public DateTime CreatedOn { get => _CreatedOn; set => _CreatedOn = value; }

        public string CreatedBy { get => _CreatedBy; set => _CreatedBy = value; }

        public DateTime? LastModified { get => _LastModified; set => _LastModified = value; }

        public string LastModifiedBy { get => _LastModifiedBy; set => _LastModifiedBy = value; }

        /// <summary>
        /// The id of the folder that holds the object; 0 at the top of an area.
        /// </summary>
        public int? FolderId { get => _FolderId; set => _FolderId = value; }

        public int? FileCount { get => _FileCount; set => _FileCount = value; }

        public int? FolderCount { get => _FolderCount; set => _FolderCount = value; }

        public string VisualReference { get => _VisualReference; set => _VisualReference = value; }

        public int TaskCount { get => _TaskCount; set => _TaskCount = value; }

        public int UnreadCommentCount { get => _UnreadCommentCount; set => _UnreadCommentCount = value; }

        public int ShareCount { get => _ShareCount; set => _ShareCount = value; }

        public int ActiveShareCount { get => _ActiveShareCount; set => _ActiveShareCount = value; }

        public int PendingShareCount { get => _PendingShareCount; set => _PendingShareCount = value; }

        public int CommentCount { get => _CommentCount; set => _CommentCount = value; }

        public int ShareId { get => _ShareId; set => _ShareId = value; }

        public int SharedById { get => _SharedById; set => _SharedById = value; }

        public string SharedBy { get => _SharedBy; set => _SharedBy = value; }

        public FileSystemType FileSystemType { get => _FileSystemType; set => _FileSystemType = value; }

        public DateTime SharedOn { get => _SharedOn; set => _SharedOn = value; }

        public string FileHash { get => _FileHash; set => _FileHash = value; }
    }
}
