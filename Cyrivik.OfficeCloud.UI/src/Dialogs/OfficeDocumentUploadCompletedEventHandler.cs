using Cyrivik.APICore.EventArguments;

namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    /// <summary>
    /// EventHandler for the upload of an Office document to the cloud; impart tells whether the
    /// document is to be tagged with the uploaded file's Cyrivik properties
    /// </summary>
    public delegate void OfficeDocumentUploadCompletedEventHandler(UploadFileObjectOperationEventArg Result, bool impart);
}
