// Stand-in for Microsoft Word's object model (namespace Microsoft.Office.Interop.Word): the
// application with its documents, only the members that the add-in calls.
using OfficeStandIn;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word's application keeps the documents opened through Documents, the latest one being
    /// ActiveDocument, and starts with one untitled Document1.
    /// </summary>
    public interface _Application
    {
        Document ActiveDocument { get; }

        Documents Documents { get; }
    }

    public class Application : _Application
    {
        private readonly HostDocuments<Document> Opened = new HostDocuments<Document>(f => new Document(f), "Document1");

        public Document ActiveDocument { get { return Opened.Active; } }

        public Documents Documents { get { return new Documents(Opened); } }
    }

    public class Documents
    {
        private readonly HostDocuments<Document> Opened;

        internal Documents(HostDocuments<Document> Opened)
        {
            this.Opened = Opened;
        }

        public Document Open(object FileName)
        {
            return Opened.Open((string)FileName);
        }
    }

    public class Document : HostDocument
    {
        internal Document(string FileName) : base(FileName) { }

        public bool Saved { get { return IsSaved; } set { IsSaved = value; } }
    }
}
