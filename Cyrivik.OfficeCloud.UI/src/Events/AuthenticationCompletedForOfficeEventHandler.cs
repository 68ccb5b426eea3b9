using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.OfficeCloud.UI.Events
{
    /// <summary>
    /// EventHandler for a sign-in through the login dialog, with the state of its remember box
    /// </summary>
    public delegate void AuthenticationCompletedForOfficeEventHandler(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser, bool remember);
}
