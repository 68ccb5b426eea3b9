namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// A comment on a file system object; the comment cache of the Cyrivik class holds these.
    /// </summary>
    public class FileSystemObjectComment
    {
    }
}
