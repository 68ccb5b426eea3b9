namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// Represents types of subjects available for security assignments
    /// </summary>
    public enum SubjectType : byte
    {
        /// <summary>
        /// Identifies the subject as a user
        /// </summary>
        User = 1,
        /// <summary>
        /// Identifies the subject as a group
        /// </summary>
        Group = 2
    }
}
