// Stand-in for Microsoft Excel's object model (namespace Microsoft.Office.Interop.Excel): the
// application with its workbooks and Save As dialog, only the members that the add-in calls.
using Microsoft.Office.Core;
using OfficeStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3
    }

    public interface _Application
    {
        Workbook ActiveWorkbook { get; }

        Workbooks Workbooks { get; }

        FileDialog get_FileDialog(MsoFileDialogType fileDialogType);
    }

    public class Application : _Application
    {
        private readonly HostDocuments<Workbook> Opened = new HostDocuments<Workbook>(f => new Workbook(f), "Book1");

        public Workbook ActiveWorkbook { get { return Opened.Active; } }

        public Workbooks Workbooks { get { return new Workbooks(Opened); } }

        public FileDialog get_FileDialog(MsoFileDialogType fileDialogType)
        {
            return new FileDialog(ActiveWorkbook.Name + ".xlsx");
        }
    }

    public class Workbooks
    {
        private readonly HostDocuments<Workbook> Opened;

        internal Workbooks(HostDocuments<Workbook> Opened)
        {
            this.Opened = Opened;
        }

        public Workbook Open(string Filename)
        {
            return Opened.Open(Filename);
        }
    }

    public class Workbook : HostDocument
    {
        internal Workbook(string FileName) : base(FileName) { }

        public bool Saved { get { return IsSaved; } set { IsSaved = value; } }

        /// <summary>
        /// Writes the workbook to Filename; the other arguments are Excel's and change nothing
        /// here.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            SaveTo((string)Filename);
        }
    }
}
