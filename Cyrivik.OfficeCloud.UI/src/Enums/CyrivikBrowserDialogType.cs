namespace Cyrivik.OfficeCloud.UI.Enums
{
    /// <summary>
    /// What the browser dialog is for: picking a cloud file to open, or a cloud folder to save a
    /// document into.
    /// </summary>
    public enum CyrivikBrowserDialogType
    {
        Open,
        Save
    }
}
