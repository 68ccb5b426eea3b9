using System;

using Cyrivik.APICore.EventArguments;

namespace Cyrivik.APICore.Events
{
    /// <summary>
    /// EventHandler for Upload/Download Progress Reports for long operations.
    /// </summary>
    /// <param name="PercentageCompleted"></param>
    public delegate void OperationProgressReportEventHandler(OperationProgressEventArg PercentageCompleted);
}
