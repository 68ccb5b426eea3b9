using System;

namespace Cyrivik.APICore.TypeSafeEnums
{
    /// <summary>
    /// The return status of the operation
    /// </summary>
    public sealed class OperationExitStatus
    {
        /// <summary>
        /// Only these three instances exist; callers compare against them by reference.
        /// </summary>
        public static readonly OperationExitStatus Error = new OperationExitStatus(1, "Error");
        public static readonly OperationExitStatus Success = new OperationExitStatus(2, "Success");
        public static readonly OperationExitStatus Canceled = new OperationExitStatus(3, "Canceled");

        // NOTE: Nothing of our code should ever see this "actual value".
        private readonly byte value;
        private readonly string name;

        private OperationExitStatus(byte value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Lower-case name, e.g. "canceled" for Canceled.
        /// </summary>
        public string ToLowerString()
        {
            return name.ToLower();
        }
    }
}
