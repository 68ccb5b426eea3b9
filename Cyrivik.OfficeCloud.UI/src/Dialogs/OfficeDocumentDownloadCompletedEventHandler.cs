using Cyrivik.APICore.EventArguments;

namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    /// <summary>
    /// EventHandler for the download of a cloud file for Office, saved as LocalFolder/FileName;
    /// impart tells whether the opened document is to be tagged with its Cyrivik properties
    /// </summary>
    public delegate void OfficeDocumentDownloadCompletedEventHandler(DownloadObjectOperationEventArg Result, string LocalFolder, string FileName, bool impart);
}
