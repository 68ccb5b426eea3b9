using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.OfficeCloud.UI.Logica
{
    /// <summary>
    /// A task that a dialog has started on the API core: its type, a description for the user and
    /// the task id the API core returned.
    /// </summary>
    class TaskQueue
    {
        public TaskQueue(OperationType TaskType, string TaskDescription)
        {
            this.TaskType = TaskType;
            this.TaskDescription = TaskDescription;
        }

        public OperationType TaskType { get; private set; }

        public string TaskDescription { get; private set; }

        public int TaskID { get; set; }
    }
}
