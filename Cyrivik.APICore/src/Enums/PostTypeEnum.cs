namespace Cyrivik.APICore.Enums
{
    /// <summary>
    /// Web POST types
    /// </summary>
    public enum PostTypeEnum
    {
        /// <summary>
        /// GET type
        /// </summary>
        Get,
        /// <summary>
        /// POST type
        /// </summary>
        Post
    }
}
