using System;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// The outcome of a remote operation: its task id, exit status, where the result came from and
    /// the exception of a failed or canceled run.
    /// </summary>
    public class RemoteOperationEventArg : EventArgs
    {
        private Exception _Error;
        private OperationResultSource _ResultSource;
        private OperationExitStatus _Status;
        private int _TaskId;

        public Exception Error { get => _Error; set => _Error = value; }

        public OperationResultSource ResultSource { get => _ResultSource; set => _ResultSource = value; }

        public OperationExitStatus Status { get => _Status; set => _Status = value; }

        public int TaskId { get => _TaskId; set => _TaskId = value; }
    }
}
