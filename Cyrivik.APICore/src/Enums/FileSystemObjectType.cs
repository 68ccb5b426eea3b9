using System;

namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// Represents a file system object as defined in the Cyrivik Web Services.
    /// Object Types will be either folders or files. 
    /// </summary>
    public enum FileSystemObjectType : byte
    {
        /// <summary>
        /// A folder item
        /// </summary>
        Folder = 1,
        /// <summary>
        /// A file item
        /// </summary>
        File = 2
    }
}
