namespace Cyrivik.OfficeCloud.UI.Enums
{
    /// <summary>
    /// One entry of the browser dialog's type combo: its text and the extension it filters on
    /// (without the dot; empty for all the allowed types). The combo binds both properties.
    /// </summary>
    public class FileType
    {
        public string Description { get; set; }

        public string Ext { get; set; }
    }
}
