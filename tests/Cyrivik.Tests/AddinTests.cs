using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.OfficeCloud.UI.Dialogs;
using OfficeHost;
using Xunit;
using static Cyrivik.Tests.DialogTests;
using static Cyrivik.Tests.Ui;

namespace Cyrivik.Tests
{
    /// <summary>
    /// The add-in as the stand-in host joins the add-in and its application.
    /// </summary>
    public class AddinTests
    {
        public AddinTests()
        {
            TestService.Ensure();
            // The forms are copied to a list first, because closing a form removes it from
            // Application.OpenForms, and changing that collection while enumerating it throws.
            Run(() => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()));
        }

        static HostWindow ShowHost(string HostName, string FileName)
        {
            return Run(() => { var Host = new HostWindow(HostName, FileName); Host.Show(); return Host; });
        }

        static void ClickRibbon(HostWindow Host, string Caption)
        {
            // Looks only at the host's direct child pnlRibbon; Single throws when the panel, or a
            // button with this caption, is missing or appears twice.
            Post(() => Host.Controls.Find("pnlRibbon", false).Single().Controls.OfType<Button>().Single(b => b.Text == Caption).PerformClick());
        }

        /// <summary>
        /// The sign-in that the add-in's first dialog asks for, and the new-version notice after it.
        /// </summary>
        static void SignInForTheAddin()
        {
            LogIn(OpenForm<CyrivikLoginDialog>(), "anna", "Cloud#2026");
            var Notice = OpenForm<NewVersion>();
            Run(() => Notice.Close());
        }

        [Fact]
        public void OpenFromCloudMakesTheDownloadedFileTheActiveDocument()
        {
            // A null file name starts Word on its untitled document, so only the add-in can make
            // ActiveDocument a named file.
            var Host = ShowHost("word", null);
            var Word = (Microsoft.Office.Interop.Word.Application)Host.HostApplication;
            ClickRibbon(Host, "Open from Cloud");
            SignInForTheAddin();
            var Browser = OpenForm<CyrivikBrowserDialog>();
            Run(() => Find<CheckBox>(Browser, "chkAssociate").Checked = false);
            OpenNode(Browser, "Company Space", "Contracts");
            SelectFile(Browser, "NDA Template.docx");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            WaitUntil(() => Word.ActiveDocument.FullName.EndsWith("NDA Template.docx"), "the downloaded document to open");
            Assert.Equal("Mutual non-disclosure agreement template, second edition.", File.ReadAllText(Run(() => Word.ActiveDocument.FullName)));
            Run(() => Host.Close());
        }

        [Fact]
        public void SaveAsInWordUploadsTheDocumentUnderTheTypedName()
        {
            string Local = Path.Combine(TestService.TempFolder(), "Agenda.docx");
            File.WriteAllText(Local, "Agenda for Monday: budget, hiring.");
            var Host = ShowHost("word", Local);
            ClickRibbon(Host, "Save as");
            SignInForTheAddin();
            var Browser = OpenForm<CyrivikBrowserDialog>();
            // Opening a saved document fills the name box with the document's name without its
            // extension.
            Assert.Equal("Agenda", Run(() => Find<TextBox>(Browser, "txtFileName").Text));
            OpenNode(Browser, "My Space", "Drafts");
            Run(() => Find<TextBox>(Browser, "txtFileName").Text = "Agenda 2027");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            // Only the base name was typed, and the upload keeps the local .docx extension; the
            // test treats the browser's disposal as the end of the upload.
            WaitUntil(() => Browser.IsDisposed, "the upload");

            // A separate session as the same user checks the service side, where My Space's Drafts
            // is folder 20 of the Personal space.
            var Api = TestService.SignIn("anna", "Cloud#2026", out AuthenticatedUser User, out RemoteOperationEventArg Result);
            var Agenda = TestService.Await<ListObjectOperationEventArg>(Done => Api.GetListing("Personal", 0, 20, true, null, (r, all) => Done(r)))
                .FileSystemObjects.Single(o => o.DocumentFullname == "Agenda 2027.docx");
            string Folder = TestService.TempFolder();
            TestService.Await<DownloadObjectOperationEventArg>(Done => Api.DownloadFileSystemObject(Agenda, Folder, true, null, (r, f, n) => Done(r)));
            Assert.Equal("Agenda for Monday: budget, hiring.", File.ReadAllText(Path.Combine(Folder, "Agenda 2027.docx")));
            Run(() => Host.Close());
        }

        [Fact]
        public void AnUnsavedWorkbookGoesThroughTheHostsSaveAsFirst()
        {
            var Host = ShowHost("excel", null);
            var Excel = (Microsoft.Office.Interop.Excel.Application)Host.HostApplication;
            Func<Form> SaveAs = () => OpenForm<Form>(f => f.Text == "Save As");

            // Only forms that appear after this snapshot count in the check below.
            var Before = Run(() => Application.OpenForms.Cast<Form>().ToList());
            ClickRibbon(Host, "Save as");
            var Dialog = SaveAs();
            Run(() => Find<Button>(Dialog, b => b.Text == "Cancel").PerformClick());
            WaitUntil(() => Dialog.IsDisposed || !Dialog.Visible, "the host's Save As to close");
            // The pause leaves time for a sign-in or browser dialog to appear; none may follow a
            // cancelled Save As, and the workbook keeps its untitled name.
            System.Threading.Thread.Sleep(500);
            Assert.Empty(Run(() => Application.OpenForms.Cast<Form>().Except(Before).Where(f => f is CyrivikBrowserDialog || f is CyrivikLoginDialog).ToList()));
            Assert.Equal("Book1", Run(() => Excel.ActiveWorkbook.FullName));

            string Chosen = Path.Combine(TestService.TempFolder(), "Forecast.xlsx");
            ClickRibbon(Host, "Save as");
            Dialog = SaveAs();
            Run(() =>
            {
                // The name box starts as the untitled name plus .xlsx; typing a full path chooses
                // where the workbook is written.
                Find<ComboBox>(Dialog, c => c.Text == "Book1.xlsx").Text = Chosen;
                Find<Button>(Dialog, b => b.Text == "Save").PerformClick();
            });
            // Sign-in is asked for only after the host's Save As succeeds, when the workbook
            // already carries the chosen path and its file exists.
            var Login = OpenForm<CyrivikLoginDialog>();
            Assert.Equal(Chosen, Run(() => Excel.ActiveWorkbook.FullName));
            Assert.True(File.Exists(Chosen));
            Post(() => Find<Button>(Login, "btnCancel").PerformClick());
            Run(() => Host.Close());
        }
    }
}
