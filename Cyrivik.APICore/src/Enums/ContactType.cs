namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// specifies the contset types for a remote connection in the Cyrivik CSSDK.
    /// </summary>
    public enum ContactType : byte
    {
        /// <summary>
        /// Public contact targets your client machine.
        /// </summary>
        Public = 1,
        /// <summary>
        /// Private Contact types target your private client machine.
        /// </summary>
        Private = 2,
        /// <summary>
        /// User contact type is used to target Cyrivik's web servers.
        /// </summary>
        User = 3
    }
}
