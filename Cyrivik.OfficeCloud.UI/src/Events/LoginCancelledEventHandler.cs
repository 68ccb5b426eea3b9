using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.OfficeCloud.UI.Events
{
    /// <summary>
    /// EventHandler for a login dialog closed without signing in
    /// </summary>
    public delegate void LoginCancelledEventHandler();
}
