/*
 * A plain mutable record that links one file-system object, identified by ID and
 * FileSystemObjectType, to one subject, identified by ID and SubjectType, with five independent
 * permission flags.
 */
using Cyrivik.APICore.Enums;

namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// Holds no logic and checks nothing, so every combination of IDs, types and flags can be set;
    /// a new instance starts with zero IDs, the enums' zero values and all flags false.
    /// </summary>
    public class ACL
    {
        private int objectId;
        private FileSystemObjectType objectType;
        private int subjectId;
        private SubjectType subjectType;
        /// <summary>
        /// Each flag is set on its own, and no flag implies or clears another.
        /// </summary>
        private bool canRead;
        private bool canWrite;
        private bool canShare;
        private bool canPrint;
        private bool canDownload;

        public int ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }

        public FileSystemObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        public int SubjectId
        {
            get { return subjectId; }
            set { subjectId = value; }
        }

        public SubjectType SubjectType
        {
            get { return subjectType; }
            set { subjectType = value; }
        }

        public bool CanRead
        {
            get { return canRead; }
            set { canRead = value; }
        }

        public bool CanWrite
        {
            get { return canWrite; }
            set { canWrite = value; }
        }

        public bool CanShare
        {
            get { return canShare; }
            set { canShare = value; }
        }

        public bool CanPrint
        {
            get { return canPrint; }
            set { canPrint = value; }
        }

        public bool CanDownload
        {
            get { return canDownload; }
            set { canDownload = value; }
        }
    }
}
