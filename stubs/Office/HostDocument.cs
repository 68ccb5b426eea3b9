// Stand-in for the documents of Word, Excel and PowerPoint: a document is a local file, or an
// untitled one until it is saved; its custom properties are a real collection kept in memory.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace OfficeStandIn
{
    public abstract class HostDocument
    {
        private byte[] Content;

        protected HostDocument(string FileName)
        {
            FullName = File.Exists(FileName) ? Path.GetFullPath(FileName) : FileName;
            Content = File.Exists(FileName) ? File.ReadAllBytes(FileName) : new byte[0];
            CustomDocumentProperties = new DocumentProperties();
        }

        /// <summary>
        /// The file's path, or the untitled name (such as "Book1") of a document never saved.
        /// </summary>
        public string FullName { get; private set; }

        public string Name { get { return Path.GetFileName(FullName); } }

        public object CustomDocumentProperties { get; private set; }

        protected bool IsSaved { get; set; }

        /// <summary>
        /// Writes the document to its file; a document never saved asks for one first, and
        /// cancelling fails the command as Office does.
        /// </summary>
        public void Save()
        {
            if (!Path.IsPathRooted(FullName))
            {
                var Dialog = new FileDialog(FullName);
                if (Dialog.Show() == 0) throw new COMException("Command failed");
                FullName = Dialog.SelectedItems.Item(1);
            }
            File.WriteAllBytes(FullName, Content);
            IsSaved = true;
        }

        protected void SaveTo(string FileName)
        {
            FullName = Path.GetFullPath(FileName);
            Save();
        }
    }

    /// <summary>
    /// The documents open in a host; Open makes the opened one the active one. A host starts with
    /// one untitled document.
    /// </summary>
    internal class HostDocuments<T> where T : HostDocument
    {
        private readonly Func<string, T> Create;

        public HostDocuments(Func<string, T> Create, string UntitledName)
        {
            this.Create = Create;
            Open(UntitledName);
        }

        public T Active { get; private set; }

        public T Open(string FileName)
        {
            Active = Create(FileName);
            return Active;
        }
    }
}
