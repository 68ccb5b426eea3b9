namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// Specifies the origin of the results of an operations performed
    /// </summary>
    public enum OperationResultSource : byte
    {
        /// <summary>
        /// Results are from an unknown origin
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Results are from a cached source
        /// </summary>
        Cache = 1,
        /// <summary>
        /// Results are fresh from the Web Services, and should be up to date.
        /// </summary>
        Fresh = 2
    }
}
