// Stand-in for Microsoft PowerPoint's object model (namespace Microsoft.Office.Interop.PowerPoint):
// the application with its presentations and Save As dialog, only the members that the add-in
// calls.
using Microsoft.Office.Core;
using OfficeStandIn;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsPresentation = 1,
        ppSaveAsDefault = 11
    }

    public interface _Application
    {
        Presentation ActivePresentation { get; }

        Presentations Presentations { get; }

        FileDialog get_FileDialog(MsoFileDialogType Type);
    }

    public class Application : _Application
    {
        private readonly HostDocuments<Presentation> Opened = new HostDocuments<Presentation>(f => new Presentation(f), "Presentation1");

        public Presentation ActivePresentation { get { return Opened.Active; } }

        public Presentations Presentations { get { return new Presentations(Opened); } }

        public FileDialog get_FileDialog(MsoFileDialogType Type)
        {
            return new FileDialog(ActivePresentation.Name + ".pptx");
        }
    }

    public class Presentations
    {
        private readonly HostDocuments<Presentation> Opened;

        internal Presentations(HostDocuments<Presentation> Opened)
        {
            this.Opened = Opened;
        }

        /// <summary>
        /// Opens the file as the active presentation; the window and read-only states are
        /// PowerPoint's and change nothing here.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            return Opened.Open(FileName);
        }
    }

    public class Presentation : HostDocument
    {
        internal Presentation(string FileName) : base(FileName) { }

        public MsoTriState Saved { get { return IsSaved ? MsoTriState.msoTrue : MsoTriState.msoFalse; } set { IsSaved = value == MsoTriState.msoTrue; } }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            SaveTo(FileName);
        }
    }
}
