using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for New Folder Creation
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="NewFolderID"></param>
    public delegate void CreateFolderObjectCompletedEventHandler(CreateFolderOperationEventArg Result, String NewFolderID);
}
