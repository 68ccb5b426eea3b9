using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for Ticket Authentication
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="CurrentAuthenticatedUser"></param>
    public delegate void AuthenticationCompletedEventHandler(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser);
}
