/*
 * Type-safe enumeration of fifteen operation kinds. The private constructor means only these
 * static instances exist, so operations compare them by reference.
 */
using System;
using System.Collections.Generic;

namespace Cyrivik.APICore.TypeSafeEnums
{
    public sealed class OperationType 
    {
        /// <summary>
        /// The numbers run from 1 to 15 without gaps, and each name string matches its field name,
        /// which ToString returns.
        /// </summary>
        public static readonly OperationType FetchFileSystem = new OperationType(1, "FetchFileSystem");
        public static readonly OperationType DownloadFile = new OperationType(2, "DownloadFile");
        public static readonly OperationType UploadFile = new OperationType(3, "UploadFile");
        public static readonly OperationType UploadFiles = new OperationType(4, "UploadFiles");
        public static readonly OperationType UploadFolder = new OperationType(5, "UploadFolder");
        public static readonly OperationType CreateFolder = new OperationType(6, "CreateFolder");
        public static readonly OperationType RenameFileSystemObject = new OperationType(7, "RenameFileSystemObject");
        public static readonly OperationType Comment = new OperationType(8, "Comment");
        public static readonly OperationType Authenticate = new OperationType(9, "Authenticate");
        public static readonly OperationType List = new OperationType(10, "List");
        public static readonly OperationType DeleteFileSystemObject = new OperationType(11, "DeleteFileSystemObject");
        public static readonly OperationType GetAllowedExtensions = new OperationType(12, "GetAllowedExtensions");
        public static readonly OperationType Move = new OperationType(13, "Move");
        public static readonly OperationType OverwriteFile = new OperationType(14, "OverwriteFile");
        public static readonly OperationType VersionCheck = new OperationType(15, "VersionCheck");

        // NOTE: Nothing of our code should ever see this "actual value".
        private readonly byte value;
        private readonly string name;

        /// <summary>
        /// Private, so no instance beyond the fixed list can be created. The numeric value is
        /// stored, but nothing here exposes it.
        /// </summary>
        private OperationType(byte value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Lowercases the name, so List gives list and DownloadFile gives downloadfile.
        /// </summary>
        public string ToLowerString()
        {
            return name.ToLower();
        }
    }
}
