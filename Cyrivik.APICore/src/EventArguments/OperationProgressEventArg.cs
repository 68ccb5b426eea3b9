using System;

namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// A progress report of a running operation, in percent.
    /// </summary>
    public class OperationProgressEventArg : EventArgs
    {
        private int _Progress;

        public int Progress { get => _Progress; set => _Progress = value; }
    }
}
