using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.OfficeCloud.UI.Events
{
    /// <summary>
    /// EventHandler for the download of a cloud file for Office, saved as LocalFolder/FileName;
    /// impart tells whether the opened document is to be tagged with its Cyrivik properties
    /// </summary>
    public delegate void OfficeDocumentDownloadCompletedEventHandler(DownloadObjectOperationEventArg Result, string LocalFolder, string FileName, bool impart);
}
