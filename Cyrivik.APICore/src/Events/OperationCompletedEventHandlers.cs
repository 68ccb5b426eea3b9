using System;

using Cyrivik.APICore.EventArguments;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for Generic Completion Events
    /// </summary>
    /// <param name="Result"></param>
    public delegate void OperationCompletedEventHandler(RemoteOperationEventArg Result);
}
