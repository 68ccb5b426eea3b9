using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for version checking
    /// </summary>
    /// <param name="Result"></param>
    public delegate void VersionCheckCompletedEventHandler(VersionCheckCompletedEventArg Result);
}
