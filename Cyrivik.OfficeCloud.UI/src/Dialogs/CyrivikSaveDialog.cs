/*
 * A modal save dialog that uploads a local file over an existing Cyrivik document and shows the
 * upload's progress. On load it either shows a login dialog first or starts right away with the
 * user it was given. It then copies the file into a fresh temporary folder and passes that copy to
 * SessionLifetimeStuff.APICore.OverwriteFile. The progress and completion callbacks are routed
 * through InvokeEx on this form before they touch the progress bar or close the dialog. The
 * returned TaskId is what Cancel uses.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Cyrivik.APICore.Objects;
using Cyrivik.OfficeCloud.UI.Events;
using Cyrivik.APICore.EventArguments;
using Cyrivik.OfficeCloud.UI.Logica;
using Cyrivik.APICore;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.TypeSafeEnums;
 

namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    public partial class CyrivikSaveDialog : Form
    {
        /// <summary>
        /// Raised from LetsStart only when sign-in happened inside this dialog, passing the login
        /// result and the new user.
        /// </summary>
        public event AuthenticationCompletedEventHandler onAuthenticationCompleted = null;
        /// <summary>
        /// Raised with the overwrite result and true after a successful overwrite, just before the
        /// temporary copy is deleted.
        /// </summary>
        public event OfficeDocumentUploadCompletedEventHandler onFileSystemObjectUploadCompleted = null;
        

        private AuthenticatedUser theUser = null;
        /// <summary>
        /// Path of the temporary copy that is actually uploaded; it is set in LetsStart and deleted
        /// after a successful overwrite.
        /// </summary>
        private string theUploadCopy = null;

        #region private members
        

        int ShareId;
        int FolderId;
        int DocumentId;
        /// <summary>
        /// The overwrite's task id, which Cancel cancels.
        /// </summary>
        int TaskId;
        private string Space = null;
        private string LocalFilePath = null;
        
        #endregion

        /// <summary>
        /// Pass a null user to make the dialog ask for a login when it loads.
        /// </summary>
        public CyrivikSaveDialog(string cSpace, int cShareId, int cDocumentID,  int cFolderId,string localFilePath, AuthenticatedUser user = null)
        {
            InitializeComponent();

            ShareId = cShareId;
            Space = cSpace;
            DocumentId = cDocumentID;
            LocalFilePath = localFilePath;
            theUser = user;
            FolderId = cFolderId;
            // Fills the designer title "Office Cloud | Saving {0}" with the file's name, for
            // example "Office Cloud | Saving report.docx".
            this.Text = string.Format(this.Text, LocalFileInfo.Name);
        }

        #region Private functions
        /// <summary>
        /// Creates a fresh subfolder per call under %TEMP%\cyrivik, so two saves of the same file
        /// name never collide in File.Copy.
        /// </summary>
        private string LocalStoreFolder()
        {
            string theCyrivikFolder = Path.GetTempPath() + "cyrivik\\";
            if (!Directory.Exists(theCyrivikFolder))
                Directory.CreateDirectory(theCyrivikFolder);
            
            theCyrivikFolder += Guid.NewGuid().ToString();
            if (!Directory.Exists(theCyrivikFolder))
                Directory.CreateDirectory(theCyrivikFolder);

            return theCyrivikFolder;
        }

        #region events stuff
        private void OverwriteFile(string cSpace,int cShareID, int cDocumentID,int cFolderId, FileInfo DraggedFileInfo)
        {
            // The returned task id is stored so that btnCancel_Click can cancel this upload.
            TaskId = SessionLifetimeStuff.APICore.OverwriteFile(cSpace, cShareID, cDocumentID, cFolderId,DraggedFileInfo,
                new OperationProgressReportEventHandler(delegate(Cyrivik.APICore.EventArguments.OperationProgressEventArg PercentageCompleted)
                {
                    this.InvokeEx(delegate(CyrivikSaveDialog f)
                    {
                        UpdateTaskProgress(PercentageCompleted.Progress);
                    });
                }),
                new FileSystemObjectOverwriteCompletedEventHandler(delegate(UploadFileObjectOperationEventArg Result)
                {
                    this.InvokeEx(delegate(CyrivikSaveDialog f)
                    {
                        // The bar is reset on every outcome, so an error leaves an empty bar while
                        // the dialog stays open.
                        progressBar1.Value = 0;
                        if (Result.Status == OperationExitStatus.Success)
                        {
                            
                            if(onFileSystemObjectUploadCompleted != null)
                                onFileSystemObjectUploadCompleted(Result, true);
                            // The copy is removed only on success; a failed delete is swallowed so
                            // that the dialog still closes.
                            try
                            {
                                System.IO.File.Delete(theUploadCopy);
                            }
                            catch (Exception)
                            { }
                            this.Close();
                        }
                        else if (Result.Status == OperationExitStatus.Canceled)
                        {
                            this.Close();
                        }
                        else if (Result.Status == OperationExitStatus.Error)
                        {
                            // On error the dialog stays open, leaving the user to close it with
                            // Cancel.
                            MessageBox.Show(this, "An error has occured while processing your request.\n" + Result.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    });
                }));
            
        }

        /// <summary>
        /// A new FileInfo is built on each access, so it reflects the file's current state.
        /// </summary>
        private FileInfo LocalFileInfo { get { return new FileInfo(LocalFilePath); } }
        
        private void UpdateTaskProgress(int ProgressValue)
        {
            progressBar1.Value = ProgressValue;
        }
        #endregion

        #region Intern events stuff

        private void CyrivikSaveDialog_Load(object sender, EventArgs e)
        {
            // Without a user, the login dialog is shown modally; success continues in
            // lgd_onAuthenticationCompleted and cancellation closes this dialog.
            if (theUser == null)
            {
                using (CyrivikLoginDialog lgd = new CyrivikLoginDialog())
                {
                    lgd.onLoginCancelled += new Cyrivik.OfficeCloud.UI.Events.LoginCancelledEventHandler(lgd_onLoginCancelled);
                    lgd.onAuthenticationCompleted += new AuthenticationCompletedForOfficeEventHandler(lgd_onAuthenticationCompleted);
                    lgd.ShowDialog(this);
                }
            }
            else
            {
                LetsStart();
            }
        }

        void lgd_onAuthenticationCompleted(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser, bool remember)
        {
            theUser = CurrentAuthenticatedUser;
            LetsStart(Result);
        }

        private void LetsStart(RemoteOperationEventArg Result = null)
        {
            // Result is null when a user was passed to the constructor, so the event is raised
            // only for a login done here.
            if (onAuthenticationCompleted != null && Result != null)
                onAuthenticationCompleted(Result , theUser);  
            string theUploadFolder = LocalStoreFolder();
            // The original file is never uploaded directly; the copy keeps the original's name
            // inside the per-call GUID folder.
            theUploadCopy = theUploadFolder + "\\" + LocalFileInfo.Name;
            System.IO.File.Copy(LocalFilePath, theUploadCopy);
            OverwriteFile(Space, ShareId, DocumentId, FolderId, new FileInfo(theUploadCopy));
        }

        void lgd_onLoginCancelled()
        {
            Close();
        }

        //Private function
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel stops an overwrite that is still running, so it never replaces the document.
            // With no sign-in there is no API core and nothing to stop.
            if (SessionLifetimeStuff.APICore != null) SessionLifetimeStuff.APICore.CancelTask(TaskId);
            Close();
        }
        #endregion
        #endregion
    }
}
