/*
 * Type-safe enumeration of the three file system areas. Each area is one shared instance compared
 * by reference, and callers see only its name text.
 */
using System;

namespace Cyrivik.APICore.TypeSafeEnums
{
    /// <summary>
    /// The file system area an object belongs to
    /// </summary>
    public sealed class FileSystemType
    {
        public static readonly FileSystemType Personal = new FileSystemType(1, "Personal");
        public static readonly FileSystemType Shared = new FileSystemType(2, "Shared");
        public static readonly FileSystemType Company = new FileSystemType(3, "Company");

        // NOTE: Nothing of our code should ever see this "actual value".
        private readonly int value;
        private readonly string name;

        private FileSystemType(int value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name;
        }

        public string ToLowerString()
        {
            return name.ToLower();
        }

        /// <summary>
        /// Matches case-sensitively and falls back to Company, so shared, null or any unknown name
        /// all return Company.
        /// </summary>
        public static FileSystemType GetFileSystemType(string FileSystemTypeName)
        {
            return string.Compare(FileSystemTypeName, "Personal", false) == 0 ? Personal : string.Compare(FileSystemTypeName, "Shared", false) == 0 ? Shared : Company;
        }
    }
}
