using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for File System Object Move Completion
    /// </summary>
    /// <param name="Result"></param>
    public delegate void MoveCompletedEventHandler(MoveCompletedEventArg Result);
}
