/*
 * Holds one open Office file, which may be a Word document, an Excel workbook or a PowerPoint
 * presentation, and gives it a hash code taken from whichever of the three is set.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;

namespace Cyrivik.OfficeCloud
{
    public class DocumentObject
    {
        public Microsoft.Office.Interop.Word.Document Doc = null;
        public Microsoft.Office.Interop.Excel.Workbook WorkBook = null;
        public Microsoft.Office.Interop.PowerPoint.Presentation Presentation = null;

        /// <summary>
        /// Checks Doc first, then Presentation, then WorkBook, so when several are set the first
        /// non-null one decides the hash. With none set, the hash is -1.
        /// </summary>
        public override int GetHashCode()
        {
            if (Doc != null) return Doc.GetHashCode();
            if (Presentation != null) return Presentation.GetHashCode();
            if (WorkBook != null) return WorkBook.GetHashCode();
            return -1;
        }
    }
}
