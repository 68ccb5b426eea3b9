using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;

namespace Cyrivik.OfficeCloud.UI.Events
{
    /// <summary>
    /// EventHandler for the upload of an Office document to the cloud; impart tells whether the
    /// document is to be tagged with the uploaded file's Cyrivik properties
    /// </summary>
    public delegate void OfficeDocumentUploadCompletedEventHandler(UploadFileObjectOperationEventArg Result, bool impart);
}
