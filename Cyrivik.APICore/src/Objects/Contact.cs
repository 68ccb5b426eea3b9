namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// The contact that a file system object is shared with.
    /// </summary>
    public class Contact
    {
    }
}
