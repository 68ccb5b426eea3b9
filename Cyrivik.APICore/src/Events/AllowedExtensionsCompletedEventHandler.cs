using System;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for Allowed Extensions Retrieval
    /// </summary>
    /// <param name="Result"></param>
    public delegate void AllowedExtensionsCompletedEventHandler(AllowedExtensionsCompletedEventArg Result);
}
