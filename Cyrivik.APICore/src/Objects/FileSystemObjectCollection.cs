using System.Collections.Generic;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.EventArguments;


namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// A collection of FileSystemObject
    /// </summary>
    public class FileSystemObjectCollection : List<FileSystemObject>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemObjectCollection"/> class.
        /// </summary>
        public FileSystemObjectCollection()
            : base()
        {
        }
    }
}
