/*
 * Drives the real login, browser, new-version and save dialogs against the test service that
 * TestService starts on first use, and checks their controls, message boxes and events, and the
 * service's own listings and downloads. Forms are built and read through Run. Clicks that raise a
 * message box or close the form are sent with Post and then followed by AnswerMessageBox or a
 * wait. LogIn, SignedInUser, OpenNode and SelectFile are the shared steps, and the tests chain
 * them: sign in, show a browser, open tree nodes until the grid is bound, then pick a row.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.OfficeCloud.UI.Dialogs;
using Cyrivik.OfficeCloud.UI.Enums;
using Xunit;
using static Cyrivik.Tests.Ui;

namespace Cyrivik.Tests
{
    /// <summary>
    /// The dialogs, driving the real forms against the
    /// stand-in service.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Each test starts with no form open, whatever an earlier one left behind.
        /// </summary>
        public DialogTests()
        {
            // ToList copies the open forms first, because closing a form removes it from
            // Application.OpenForms, and that would change the collection while it is being
            // enumerated.
            Run(() => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()));
        }

        /// <summary>
        /// The tests pick these by index on cboExt: index 2 (txt) empties a folder that holds only
        /// a .docx, and index 0 lets a .txt file show again.
        /// </summary>
        static FileTypes WordTypes()
        {
            return new FileTypes()
            {
                new FileType() { Description = "All Word Documents", Ext = "" },
                new FileType() { Description = "Word Documents", Ext = "docx" },
                new FileType() { Description = "Text Files", Ext = "txt" }
            };
        }

        /// <summary>
        /// Fills in the login dialog and presses Log in.
        /// </summary>
        internal static void LogIn(CyrivikLoginDialog Dialog, string UserName, string Password)
        {
            // CanSelect is false while the button is hidden or disabled, so the fields are not
            // filled before the dialog can take input.
            WaitUntil(() => Find<Button>(Dialog, "btnLogin").CanSelect, "the login dialog to take input");
            // The fill and click are posted rather than run, because the click may raise a message
            // box that the caller then answers.
            Post(() =>
            {
                Find<TextBox>(Dialog, "txtUserName").Text = UserName;
                Find<TextBox>(Dialog, "txtPassword").Text = Password;
                Find<Button>(Dialog, "btnLogin").PerformClick();
            });
        }

        /// <summary>
        /// Signs in through the login dialog, as the add-in does before it hands the user to later
        /// dialogs.
        /// </summary>
        public static AuthenticatedUser SignedInUser()
        {
            // The service must be running before the dialog is built, because starting it is what
            // points the API settings at its port.
            TestService.Ensure();
            AuthenticatedUser User = null;
            var Dialog = Run(() =>
            {
                var Created = new CyrivikLoginDialog();
                // The handler only stores the user, so the returned user comes from the dialog's
                // own completion event rather than from a separate sign-in.
                Created.onAuthenticationCompleted += (r, u, remember) => User = u;
                Created.Show();
                return Created;
            });
            LogIn(Dialog, "anna", "Cloud#2026");
            return WaitFor(() => User, "the sign-in");
        }

        /// <summary>
        /// Building runs synchronously so the caller gets the instance, while Show is posted; when
        /// no user is given, the browser then opens its own login dialog, which the tests find with
        /// OpenForm.
        /// </summary>
        static CyrivikBrowserDialog ShowBrowser(Func<CyrivikBrowserDialog> Create)
        {
            var Browser = Run(Create);
            Post(() => Browser.Show());
            return Browser;
        }

        static string[] GridFiles(CyrivikBrowserDialog Browser)
        {
            // Each row's bound item is cast to FileSystemObject, and names come back in grid
            // order, which the array comparisons in the tests rely on.
            return Find<DataGridView>(Browser, "dgFiles").Rows.Cast<DataGridViewRow>().Select(r => ((FileSystemObject)r.DataBoundItem).DocumentFullname).ToArray();
        }

        /// <summary>
        /// Clicks the node at the path and waits until the grid is filled again for it.
        /// </summary>
        internal static void OpenNode(CyrivikBrowserDialog Browser, params string[] Path)
        {
            var Tree = Find<TreeView>(Browser, "tvFolders");
            // The listings that the dialog starts for the spaces refresh the grid when they end.
            WaitUntil(() => Tree.Nodes.Count > 0 && Tree.Nodes.Cast<TreeNode>().All(n => n.Nodes.Count > 0), "the listings of the spaces");
            // WaitFor keeps trying until the node exists, because deeper folders appear only after
            // their parent's listing arrives.
            var Target = WaitFor(() => Node(Tree, Path), string.Join("/", Path));
            Run(() => ClickNode(Tree, Target));
            // Both conditions are needed: the grid must be enabled again and bound, so that the
            // rows read afterwards belong to the clicked node.
            WaitUntil(() => Find<DataGridView>(Browser, "dgFiles").Enabled && Find<DataGridView>(Browser, "dgFiles").DataSource != null, "the grid of " + string.Join("/", Path));
        }

        internal static void SelectFile(CyrivikBrowserDialog Browser, string DocumentFullname)
        {
            Run(() =>
            {
                var Grid = Find<DataGridView>(Browser, "dgFiles");
                // Single throws when no row or more than one row has the name, so a missing or
                // duplicated file fails here rather than at the later click.
                Grid.Rows.Cast<DataGridViewRow>().Single(r => ((FileSystemObject)r.DataBoundItem).DocumentFullname == DocumentFullname).Selected = true;
            });
        }

        [Fact]
        public void LoginDialogSignsInAndRefusesEmptyWrongAndGuestInput()
        {
            TestService.Ensure();
            AuthenticatedUser User = null;
            bool Remember = false, Cancelled = false;
            var Dialog = Run(() =>
            {
                var Created = new CyrivikLoginDialog();
                Created.onAuthenticationCompleted += (r, u, remember) => { User = u; Remember = remember; };
                Created.onLoginCancelled += () => Cancelled = true;
                Created.Show();
                return Created;
            });

            // Each refused attempt leaves the dialog open on the same form, which the Visible
            // check below confirms before the valid sign-in.
            LogIn(Dialog, "anna", "");
            Assert.Equal("Please enter your user name and password.", AnswerMessageBox());
            LogIn(Dialog, "anna", "wrong");
            Assert.Equal("Authentication response failed. Invalid user name or password.", AnswerMessageBox());
            // A guest account with a correct password is still refused.
            LogIn(Dialog, "gus", "Guest#2026");
            Assert.Equal("Application is not available for guests.", AnswerMessageBox());
            Assert.True(Run(() => Dialog.Visible));

            // Remember me is checked before the valid sign-in so that the event's third argument
            // can be asserted true.
            Run(() => Find<CheckBox>(Dialog, "chkRemember").Checked = true);
            LogIn(Dialog, "anna", "Cloud#2026");
            Assert.Equal("Lind", WaitFor(() => User, "the sign-in").LastName);
            WaitUntil(() => Dialog.IsDisposed, "the login dialog to close");
            Assert.True(Remember);
            Assert.False(Cancelled);

            // Cancel in the login that a dialog opens for itself closes that dialog too.
            var Browser = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes()));
            // The browser was given no user, so the login dialog it opened is the one found here;
            // cancelling that login must also close the browser.
            var Login = OpenForm<CyrivikLoginDialog>();
            Post(() => Find<Button>(Login, "btnCancel").PerformClick());
            WaitUntil(() => Browser.IsDisposed, "the browser dialog to close");
        }

        [Fact]
        public void NewVersionShownAfterAnInteractiveSignIn()
        {
            TestService.Ensure();
            var Browser = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes()));
            // The browser has no user, so this sign-in goes through the dialog, and the NewVersion
            // notice appears after it.
            LogIn(OpenForm<CyrivikLoginDialog>(), "anna", "Cloud#2026");
            var Notice = OpenForm<NewVersion>();
            // The link text is the installer address that the service reports for the newer
            // release.
            Assert.Equal("http://localhost:8090/downloads/officeplugin-1.1.0.0.msi", Run(() => Find<LinkLabel>(Notice, "lnkRelease").Text));
            Assert.StartsWith("Office Cloud 1.1", Run(() => Find<TextBox>(Notice, "txtReleaseNotes").Text));
            Run(() => Notice.Close());
            Run(() => Browser.Close());
        }

        [Fact]
        public void BrowserListsTheSpacesFoldersAndTheFilteredFilesOfASharedSubfolder()
        {
            var User = SignedInUser();
            var Browser = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes(), User));
            var Tree = Find<TreeView>(Browser, "tvFolders");
            // For a signed-in user the root nodes are exactly these three spaces, in this order;
            // the guest case in the next test leaves only one.
            Assert.Equal(new[] { "Company Space", "My Space", "Shared Space" }, Run(() => Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

            // A space that is listed already can be opened again and again.
            OpenNode(Browser, "Company Space");
            OpenNode(Browser, "Company Space");
            // Nested folders are opened parent first, since each click lists the children that the
            // next, longer path needs.
            OpenNode(Browser, "Shared Space", "Project Apollo");
            OpenNode(Browser, "Shared Space", "Project Apollo", "Specs");
            Assert.Equal(new[] { "Requirements.docx" }, Run(() => GridFiles(Browser)));

            // Index 2 is the txt filter, and the folder holds only a .docx, so the grid becomes
            // empty.
            Run(() => Find<ComboBox>(Browser, "cboExt").SelectedIndex = 2);
            Assert.Empty(Run(() => GridFiles(Browser)));

            // A file that arrives later shows after Refresh, not from the cache.
            Run(() => Find<ComboBox>(Browser, "cboExt").SelectedIndex = 0);
            // A separate API instance uploads into the same shared folder outside the dialog, so
            // the open browser's cached listing does not include the new file.
            var Api = TestService.SignIn("anna", "Cloud#2026", out AuthenticatedUser Anna, out RemoteOperationEventArg Result);
            string Local = Path.Combine(TestService.TempFolder(), "Glossary.txt");
            File.WriteAllText(Local, "Apollo: the project.");
            TestService.Await<UploadFileObjectOperationEventArg>(Done => Api.UploadFile("Shared", 1, 41, new FileInfo(Local), null, r => Done(r)));
            // Reopening the folder serves the cached listing, which the next assertion proves by
            // the missing file.
            OpenNode(Browser, "Shared Space", "Project Apollo", "Specs");
            Assert.DoesNotContain("Glossary.txt", Run(() => GridFiles(Browser)));
            // Items[0] of the selected node's context menu is the Refresh command, which fetches
            // the listing again.
            Run(() => Find<TreeView>(Browser, "tvFolders").SelectedNode.ContextMenuStrip.Items[0].PerformClick());
            WaitUntil(() => GridFiles(Browser).Contains("Glossary.txt"), "the refreshed listing");
            Run(() => Browser.Close());
        }

        [Fact]
        public void BrowserShowsOnlyTheFoldersThatTheModeAllowsAndNoCompanySpaceForGuests()
        {
            var User = SignedInUser();
            string Local = Path.Combine(TestService.TempFolder(), "Plan.docx");
            File.WriteAllText(Local, "plan");
            // Passing a local path makes this a save browser, and its tree leaves out the
            // read-only share.
            var Saving = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes(), Local, User));
            var Tree = Find<TreeView>(Saving, "tvFolders");
            // Waiting for a sibling share first ensures that the shared listing has arrived, so
            // the null check below is not passing just because nothing is loaded yet.
            WaitFor(() => Node(Tree, "Shared Space", "Project Apollo"), "the shared listing");
            Assert.Null(Run(() => Node(Tree, "Shared Space", "Read Only Docs")));
            Run(() => Saving.Close());

            // In Open mode, with no local path, the read-only share is listed.
            var Opening = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes(), User));
            WaitFor(() => Node(Find<TreeView>(Opening, "tvFolders"), "Shared Space", "Read Only Docs"), "the read-only share in Open mode");
            Run(() => Opening.Close());

            // A guest built locally, without a personal space, sees only the shared space.
            var Guest = new AuthenticatedUser() { IsGuest = true, HasPersonalSpace = false };
            var GuestBrowser = ShowBrowser(() => new CyrivikBrowserDialog(WordTypes(), Guest));
            Assert.Equal(new[] { "Shared Space" }, Run(() => Find<TreeView>(GuestBrowser, "tvFolders").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
            Run(() => GuestBrowser.Close());
        }

        [Fact]
        public void OpenDownloadsThePickedFileAndRaisesTheDownloadEvent()
        {
            var User = SignedInUser();
            string Folder = null, Name = null;
            var Browser = ShowBrowser(() =>
            {
                var Created = new CyrivikBrowserDialog(WordTypes(), User);
                Created.onFileSystemObjectDownloadCompleted += (r, f, n, impart) => { Folder = f; Name = n; };
                return Created;
            });
            OpenNode(Browser, "Company Space");
            // In Open mode btnSave acts as the open button; with no row selected it refuses.
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            Assert.Equal("Please select a file to open.", AnswerMessageBox());

            SelectFile(Browser, "Company Handbook.docx");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            WaitFor(() => Name, "the download");
            Assert.Equal("Company Handbook.docx", Name);
            // The event reports the folder and name of the downloaded file, and the check reads
            // the file's content from that place on disk.
            Assert.StartsWith("Welcome to Acme", File.ReadAllText(Path.Combine(Folder, Name)));
            WaitUntil(() => Browser.IsDisposed, "the browser dialog to close");
        }

        [Fact]
        public void SaveUploadsUnderTheTypedNameAndChecksNameFolderAndOverwrite()
        {
            var User = SignedInUser();
            string Local = Path.Combine(TestService.TempFolder(), "Minutes.docx");
            File.WriteAllText(Local, "Minutes of the board meeting.");
            // With the single docx type, the typed name gets its extension added: "Board Minutes"
            // is uploaded as "Board Minutes.docx".
            var SaveTypes = new FileTypes() { new FileType() { Description = "Word Document", Ext = "docx" } };
            UploadFileObjectOperationEventArg Uploaded = null;
            // The dialog is built by a factory so the same setup can show a second dialog for the
            // overwrite case.
            Func<CyrivikBrowserDialog> Create = () =>
            {
                var Created = new CyrivikBrowserDialog(SaveTypes, Local, User);
                Created.onFileSystemObjectUploadCompleted += (r, impart) => Uploaded = r;
                return Created;
            };
            var Browser = ShowBrowser(Create);
            // The name box starts with the local file name without its extension.
            Assert.Equal("Minutes", Run(() => Find<TextBox>(Browser, "txtFileName").Text));

            // Once the Drafts subfolder is present, My Space's listing is in; clearing the
            // selection then makes the missing-folder check fire.
            WaitFor(() => Node(Find<TreeView>(Browser, "tvFolders"), "My Space", "Drafts"), "the listing of My Space");
            Post(() =>
            {
                Find<TreeView>(Browser, "tvFolders").SelectedNode = null;
                Find<Button>(Browser, "btnSave").PerformClick();
            });
            Assert.Equal("Please select a folder to save.", AnswerMessageBox());
            OpenNode(Browser, "My Space");
            // An empty name is refused after a folder has been chosen.
            Run(() => Find<TextBox>(Browser, "txtFileName").Text = "");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            Assert.Equal("Please enter file name.", AnswerMessageBox());

            Run(() => Find<TextBox>(Browser, "txtFileName").Text = "Board Minutes");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            Assert.Equal("Board Minutes.docx", WaitFor(() => Uploaded, "the upload").UploadedFileSystemObject.DocumentFullname);
            Assert.Equal(OperationExitStatus.Success, Uploaded.Status);
            WaitUntil(() => Browser.IsDisposed, "the browser dialog to close");

            // Picking the same file again asks before it is overwritten; No keeps the dialog open.
            Uploaded = null;
            Browser = ShowBrowser(Create);
            OpenNode(Browser, "My Space");
            SelectFile(Browser, "Board Minutes.docx");
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            // Answering No must leave the upload unstarted and the dialog open, so the same button
            // can be pressed again.
            Assert.Equal("Are you sure that you want to overwrite this file?", AnswerMessageBox("No"));
            Assert.Null(Uploaded);
            Post(() => Find<Button>(Browser, "btnSave").PerformClick());
            AnswerMessageBox("Yes");
            WaitFor(() => Uploaded, "the overwrite");
            var Api = TestService.SignIn("anna", "Cloud#2026", out AuthenticatedUser Anna, out RemoteOperationEventArg Result);
            // Single would throw on two entries with this name, so version 2 shows that the first
            // upload was replaced rather than duplicated.
            var Listing = TestService.Await<ListObjectOperationEventArg>(Done => Api.GetListing("Personal", 0, 0, true, null, (r, all) => Done(r)));
            Assert.Equal(2, Listing.FileSystemObjects.Single(o => o.DocumentFullname == "Board Minutes.docx").ObjectVersion);
        }

        [Fact]
        public void SaveDialogOverwritesTheRecordedFileAsItsNextVersion()
        {
            var User = SignedInUser();
            string Local = Path.Combine(TestService.TempFolder(), "Letter.docx");
            File.WriteAllText(Local, "Dear customer, your order has shipped.");
            UploadFileObjectOperationEventArg Uploaded = null;
            var Dialog = Run(() =>
            {
                // The numbers match the listing below: 21 is the Id of the checked object, and 20
                // is the folder that is listed.
                var Created = new CyrivikSaveDialog("Personal", 0, 21, 20, Local, User);
                Created.onFileSystemObjectUploadCompleted += (r, impart) => Uploaded = r;
                Created.Show();
                return Created;
            });
            // The upload starts on Show without any button being pressed, and the dialog closes by
            // itself once it is done.
            Assert.Equal(OperationExitStatus.Success, WaitFor(() => Uploaded, "the overwrite").Status);
            WaitUntil(() => Dialog.IsDisposed, "the save dialog to close");

            var Api = TestService.SignIn("anna", "Cloud#2026", out AuthenticatedUser Anna, out RemoteOperationEventArg Result);
            var Letter = TestService.Await<ListObjectOperationEventArg>(Done => Api.GetListing("Personal", 0, 20, true, null, (r, all) => Done(r)))
                .FileSystemObjects.Single(o => o.Id == 21);
            Assert.Equal(2, Letter.ObjectVersion);
            string Folder = TestService.TempFolder();
            TestService.Await<DownloadObjectOperationEventArg>(Done => Api.DownloadFileSystemObject(Letter, Folder, true, null, (r, f, n) => Done(r)));
            // The downloaded content equals the local file, which confirms that the new version
            // holds the new text.
            Assert.Equal("Dear customer, your order has shipped.", File.ReadAllText(Path.Combine(Folder, "Letter.docx")));
        }
    }
}
