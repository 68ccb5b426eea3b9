/*
 * Lets a signed-in user browse cloud spaces and either download a chosen remote file (Open mode)
 * or upload the local document into a chosen folder (Save mode). On load it signs in or takes a
 * passed user. LetsStart then adds one root node per space and lists each one through
 * RetrieveFolderMutexCheck, whose static FolderRefreshMonitor list blocks duplicate listings.
 * Listing callbacks, moved onto the UI thread with InvokeEx, add folder nodes, cache the full
 * listing in fsc, release the guard and rebuild the grid from that cache. Transfers write into a
 * fresh temp folder, and their callbacks raise the public events and close the form, or unlock it
 * on error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyrivik.APICore;
using Cyrivik.OfficeCloud.UI.Enums;
using Cyrivik.APICore.Enums;
using Cyrivik.OfficeCloud.UI.Events;
using Cyrivik.OfficeCloud.UI.Logica;
using Cyrivik.APICore.Objects;
using System.IO;
using Cyrivik.OfficeCloud.UI.Properties;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using System.Reflection;


namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    /// <summary>
    /// The form runs in one of two modes, chosen by which constructor is called and held in dType.
    /// The mode decides the main button's text, whether the name box is editable, which permission
    /// a folder or file needs to be shown, and which transfer the main button starts.
    /// </summary>
    public class CyrivikBrowserDialog : Form
    {
        /// <summary>
        /// Root nodes carry a string tag naming their space and a fixed Name key. Every other node
        /// carries a folder's FileSystemObject as its tag. TreeNodeClickMain, ExtractFSO and
        /// RefreshGridSourceWithNode all branch on which of the two the tag is.
        /// </summary>
        private System.Windows.Forms.TreeView tvFolders;
        /// <summary>
        /// The grid is read-only and single-select, so SelectedRows holds at most one row. Its
        /// Enabled flag also marks a rebuild in progress, which dgFiles_SelectionChanged reads.
        /// </summary>
        private System.Windows.Forms.DataGridView dgFiles;
        /// <summary>
        /// In Open mode it only echoes the selected file's title. In Save mode it holds the base
        /// name, without extension, that the uploaded copy will get.
        /// </summary>
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Items come from the ext list bound in initScreen. SelectedValue is the item's Ext
        /// member, used both to filter the grid in Open mode and as the extension appended to the
        /// saved file name.
        /// </summary>
        private System.Windows.Forms.ComboBox cboExt;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// Its state is handed to every completion event. After a successful transfer or a
        /// cancelled download it is also written back to Settings, so the next dialog starts with
        /// it.
        /// </summary>
        private System.Windows.Forms.CheckBox chkAssociate;
        /// <summary>
        /// This is the grid's first data source. The first grid rebuild replaces it with a plain
        /// filtered list, and after that it no longer feeds the grid.
        /// </summary>
        private System.Windows.Forms.BindingSource fileSystemObjectCollectionBindingSource;
        /// <summary>
        /// It is attached to every folder node built from a listing but not to the three root
        /// nodes, so Refresh is offered only on folders.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem refrToolStripMenuItem;
        /// <summary>
        /// Only the File, FileSize, Version, creation and modification columns are visible. The
        /// others stay bound to FileSystemObject properties but are hidden.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn objectTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn objectTitleDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn documentFullnameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileSizeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn objectVersionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canReadDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canWriteDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canShareDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canPrintDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canDownloadDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn subscribedDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn createdOnDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn createdByDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastModifiedDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastModifiedByDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn folderIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn folderCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn visualReferenceDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn taskCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn unreadCommentCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn shareCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn activeShareCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pendingShareCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn commentCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn shareIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sharedByIdDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sharedByDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileSystemTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sharedOnDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileHashDataGridViewTextBoxColumn;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// UpdateTaskProgress drives it during transfers, and each transfer's completion callback
        /// resets it to 0 before it checks the outcome.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        /// <summary>
        /// Shows the last transfer outcome. Listings do not change it.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// The tree shows image 0 for unselected nodes and image 1 for the selected node.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// Only the constructors and SetupDialog write it, and SetupDialog receives the value the
        /// constructor stored, so it stays fixed for the life of the form.
        /// </summary>
        private CyrivikBrowserDialogType dType;

        /// <summary>
        /// LetsStart raises it with the login result and the user, and only when the login dialog
        /// was used.
        /// </summary>
        public event AuthenticationCompletedEventHandler onAuthenticationCompleted;
        /// <summary>
        /// Raised on a successful upload or overwrite with the API result and the checkbox state,
        /// before the form closes.
        /// </summary>
        public event OfficeDocumentUploadCompletedEventHandler onFileSystemObjectUploadCompleted;
        /// <summary>
        /// Raised on a successful download with the result, the GUID folder the file was written
        /// to, the name reported by the server and the checkbox state.
        /// </summary>
        public event OfficeDocumentDownloadCompletedEventHandler onFileSystemObjectDownloadCompleted;
        /// <summary>
        /// Null until either the constructor receives a user or the login dialog reports one.
        /// LetsStart reads IsGuest and HasPersonalSpace from it, so it must be set before LetsStart
        /// runs.
        /// </summary>
        private AuthenticatedUser theUser = null;

        /// <summary>
        /// Owns the binding source, context menu, tooltip and image list created in
        /// InitializeComponent. Dispose releases them with it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The owned components are disposed only on an explicit dispose, which the disposing flag
        /// marks, and not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds every control, binds the grid columns to FileSystemObject property names and
        /// wires the handlers, including Load. The tree is anchored on all four sides, while the
        /// grid and the bottom controls are anchored to the right so they move with a resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CyrivikBrowserDialog));
            this.tvFolders = new System.Windows.Forms.TreeView();
            this.dgFiles = new System.Windows.Forms.DataGridView();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.objectTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.objectTitleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.documentFullnameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileSizeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.objectVersionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.canReadDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.canWriteDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.canShareDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.canPrintDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.canDownloadDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.subscribedDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.createdOnDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.createdByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastModifiedDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastModifiedByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.folderIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.folderCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visualReferenceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.taskCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.unreadCommentCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.shareCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.activeShareCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pendingShareCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.commentCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.shareIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sharedByIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sharedByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileSystemTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sharedOnDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileHashDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileSystemObjectCollectionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cboExt = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkAssociate = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refrToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemObjectCollectionBindingSource)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvFolders
            // 
            this.tvFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvFolders.FullRowSelect = true;
            this.tvFolders.HideSelection = false;
            this.tvFolders.ImageIndex = 0;
            this.tvFolders.ImageList = this.imageList1;
            this.tvFolders.Location = new System.Drawing.Point(4, 4);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.SelectedImageIndex = 1;
            this.tvFolders.ShowNodeToolTips = true;
            this.tvFolders.Size = new System.Drawing.Size(256, 572);
            this.tvFolders.TabIndex = 0;
            this.tvFolders.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvFolders_NodeMouseClick);
            // 
            // dgFiles
            // 
            this.dgFiles.AllowUserToAddRows = false;
            this.dgFiles.AllowUserToDeleteRows = false;
            this.dgFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgFiles.AutoGenerateColumns = false;
            this.dgFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idDataGridViewTextBoxColumn,
            this.objectTypeDataGridViewTextBoxColumn,
            this.objectTitleDataGridViewTextBoxColumn,
            this.fileTypeDataGridViewTextBoxColumn,
            this.documentFullnameDataGridViewTextBoxColumn,
            this.fileSizeDataGridViewTextBoxColumn,
            this.objectVersionDataGridViewTextBoxColumn,
            this.canReadDataGridViewCheckBoxColumn,
            this.canWriteDataGridViewCheckBoxColumn,
            this.canShareDataGridViewCheckBoxColumn,
            this.canPrintDataGridViewCheckBoxColumn,
            this.canDownloadDataGridViewCheckBoxColumn,
            this.subscribedDataGridViewCheckBoxColumn,
            this.createdOnDataGridViewTextBoxColumn,
            this.createdByDataGridViewTextBoxColumn,
            this.lastModifiedDataGridViewTextBoxColumn,
            this.lastModifiedByDataGridViewTextBoxColumn,
            this.folderIdDataGridViewTextBoxColumn,
            this.fileCountDataGridViewTextBoxColumn,
            this.folderCountDataGridViewTextBoxColumn,
            this.visualReferenceDataGridViewTextBoxColumn,
            this.taskCountDataGridViewTextBoxColumn,
            this.unreadCommentCountDataGridViewTextBoxColumn,
            this.shareCountDataGridViewTextBoxColumn,
            this.activeShareCountDataGridViewTextBoxColumn,
            this.pendingShareCountDataGridViewTextBoxColumn,
            this.commentCountDataGridViewTextBoxColumn,
            this.shareIdDataGridViewTextBoxColumn,
            this.sharedByIdDataGridViewTextBoxColumn,
            this.sharedByDataGridViewTextBoxColumn,
            this.fileSystemTypeDataGridViewTextBoxColumn,
            this.sharedOnDataGridViewTextBoxColumn,
            this.fileHashDataGridViewTextBoxColumn});
            this.dgFiles.DataSource = this.fileSystemObjectCollectionBindingSource;
            this.dgFiles.Location = new System.Drawing.Point(264, 4);
            this.dgFiles.MinimumSize = new System.Drawing.Size(766, 472);
            this.dgFiles.MultiSelect = false;
            this.dgFiles.Name = "dgFiles";
            this.dgFiles.ReadOnly = true;
            this.dgFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgFiles.Size = new System.Drawing.Size(766, 472);
            this.dgFiles.TabIndex = 1;
            this.dgFiles.SelectionChanged += new System.EventHandler(this.dgFiles_SelectionChanged);
            this.dgFiles.DoubleClick += new System.EventHandler(this.dgFiles_DoubleClick);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            this.idDataGridViewTextBoxColumn.HeaderText = "Id";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            this.idDataGridViewTextBoxColumn.Visible = false;
            this.idDataGridViewTextBoxColumn.Width = 41;
            // 
            // objectTypeDataGridViewTextBoxColumn
            // 
            this.objectTypeDataGridViewTextBoxColumn.DataPropertyName = "ObjectType";
            this.objectTypeDataGridViewTextBoxColumn.HeaderText = "ObjectType";
            this.objectTypeDataGridViewTextBoxColumn.Name = "objectTypeDataGridViewTextBoxColumn";
            this.objectTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.objectTypeDataGridViewTextBoxColumn.Visible = false;
            this.objectTypeDataGridViewTextBoxColumn.Width = 87;
            // 
            // objectTitleDataGridViewTextBoxColumn
            // 
            this.objectTitleDataGridViewTextBoxColumn.DataPropertyName = "ObjectTitle";
            this.objectTitleDataGridViewTextBoxColumn.HeaderText = "ObjectTitle";
            this.objectTitleDataGridViewTextBoxColumn.Name = "objectTitleDataGridViewTextBoxColumn";
            this.objectTitleDataGridViewTextBoxColumn.ReadOnly = true;
            this.objectTitleDataGridViewTextBoxColumn.Visible = false;
            this.objectTitleDataGridViewTextBoxColumn.Width = 83;
            // 
            // fileTypeDataGridViewTextBoxColumn
            // 
            this.fileTypeDataGridViewTextBoxColumn.DataPropertyName = "FileType";
            this.fileTypeDataGridViewTextBoxColumn.HeaderText = "FileType";
            this.fileTypeDataGridViewTextBoxColumn.Name = "fileTypeDataGridViewTextBoxColumn";
            this.fileTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileTypeDataGridViewTextBoxColumn.Visible = false;
            this.fileTypeDataGridViewTextBoxColumn.Width = 72;
            // 
            // documentFullnameDataGridViewTextBoxColumn
            // 
            this.documentFullnameDataGridViewTextBoxColumn.DataPropertyName = "DocumentFullname";
            this.documentFullnameDataGridViewTextBoxColumn.HeaderText = "File";
            this.documentFullnameDataGridViewTextBoxColumn.Name = "documentFullnameDataGridViewTextBoxColumn";
            this.documentFullnameDataGridViewTextBoxColumn.ReadOnly = true;
            this.documentFullnameDataGridViewTextBoxColumn.Width = 190;
            // 
            // fileSizeDataGridViewTextBoxColumn
            // 
            this.fileSizeDataGridViewTextBoxColumn.DataPropertyName = "FileSize";
            this.fileSizeDataGridViewTextBoxColumn.HeaderText = "FileSize";
            this.fileSizeDataGridViewTextBoxColumn.Name = "fileSizeDataGridViewTextBoxColumn";
            this.fileSizeDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileSizeDataGridViewTextBoxColumn.Width = 55;
            // 
            // objectVersionDataGridViewTextBoxColumn
            // 
            this.objectVersionDataGridViewTextBoxColumn.DataPropertyName = "ObjectVersion";
            this.objectVersionDataGridViewTextBoxColumn.HeaderText = "Version";
            this.objectVersionDataGridViewTextBoxColumn.Name = "objectVersionDataGridViewTextBoxColumn";
            this.objectVersionDataGridViewTextBoxColumn.ReadOnly = true;
            this.objectVersionDataGridViewTextBoxColumn.Width = 45;
            // 
            // canReadDataGridViewCheckBoxColumn
            // 
            this.canReadDataGridViewCheckBoxColumn.DataPropertyName = "CanRead";
            this.canReadDataGridViewCheckBoxColumn.HeaderText = "CanRead";
            this.canReadDataGridViewCheckBoxColumn.Name = "canReadDataGridViewCheckBoxColumn";
            this.canReadDataGridViewCheckBoxColumn.ReadOnly = true;
            this.canReadDataGridViewCheckBoxColumn.Visible = false;
            this.canReadDataGridViewCheckBoxColumn.Width = 58;
            // 
            // canWriteDataGridViewCheckBoxColumn
            // 
            this.canWriteDataGridViewCheckBoxColumn.DataPropertyName = "CanWrite";
            this.canWriteDataGridViewCheckBoxColumn.HeaderText = "CanWrite";
            this.canWriteDataGridViewCheckBoxColumn.Name = "canWriteDataGridViewCheckBoxColumn";
            this.canWriteDataGridViewCheckBoxColumn.ReadOnly = true;
            this.canWriteDataGridViewCheckBoxColumn.Visible = false;
            this.canWriteDataGridViewCheckBoxColumn.Width = 57;
            // 
            // canShareDataGridViewCheckBoxColumn
            // 
            this.canShareDataGridViewCheckBoxColumn.DataPropertyName = "CanShare";
            this.canShareDataGridViewCheckBoxColumn.HeaderText = "CanShare";
            this.canShareDataGridViewCheckBoxColumn.Name = "canShareDataGridViewCheckBoxColumn";
            this.canShareDataGridViewCheckBoxColumn.ReadOnly = true;
            this.canShareDataGridViewCheckBoxColumn.Visible = false;
            this.canShareDataGridViewCheckBoxColumn.Width = 60;
            // 
            // canPrintDataGridViewCheckBoxColumn
            // 
            this.canPrintDataGridViewCheckBoxColumn.DataPropertyName = "CanPrint";
            this.canPrintDataGridViewCheckBoxColumn.HeaderText = "CanPrint";
            this.canPrintDataGridViewCheckBoxColumn.Name = "canPrintDataGridViewCheckBoxColumn";
            this.canPrintDataGridViewCheckBoxColumn.ReadOnly = true;
            this.canPrintDataGridViewCheckBoxColumn.Visible = false;
            this.canPrintDataGridViewCheckBoxColumn.Width = 53;
            // 
            // canDownloadDataGridViewCheckBoxColumn
            // 
            this.canDownloadDataGridViewCheckBoxColumn.DataPropertyName = "CanDownload";
            this.canDownloadDataGridViewCheckBoxColumn.HeaderText = "CanDownload";
            this.canDownloadDataGridViewCheckBoxColumn.Name = "canDownloadDataGridViewCheckBoxColumn";
            this.canDownloadDataGridViewCheckBoxColumn.ReadOnly = true;
            this.canDownloadDataGridViewCheckBoxColumn.Visible = false;
            this.canDownloadDataGridViewCheckBoxColumn.Width = 80;
            // 
            // subscribedDataGridViewCheckBoxColumn
            // 
            this.subscribedDataGridViewCheckBoxColumn.DataPropertyName = "Subscribed";
            this.subscribedDataGridViewCheckBoxColumn.HeaderText = "Subscribed";
            this.subscribedDataGridViewCheckBoxColumn.Name = "subscribedDataGridViewCheckBoxColumn";
            this.subscribedDataGridViewCheckBoxColumn.ReadOnly = true;
            this.subscribedDataGridViewCheckBoxColumn.Visible = false;
            this.subscribedDataGridViewCheckBoxColumn.Width = 66;
            // 
            // createdOnDataGridViewTextBoxColumn
            // 
            this.createdOnDataGridViewTextBoxColumn.DataPropertyName = "CreatedOn";
            this.createdOnDataGridViewTextBoxColumn.HeaderText = "Creation Date";
            this.createdOnDataGridViewTextBoxColumn.Name = "createdOnDataGridViewTextBoxColumn";
            this.createdOnDataGridViewTextBoxColumn.ReadOnly = true;
            this.createdOnDataGridViewTextBoxColumn.Width = 103;
            // 
            // createdByDataGridViewTextBoxColumn
            // 
            this.createdByDataGridViewTextBoxColumn.DataPropertyName = "CreatedBy";
            this.createdByDataGridViewTextBoxColumn.HeaderText = "Created By";
            this.createdByDataGridViewTextBoxColumn.Name = "createdByDataGridViewTextBoxColumn";
            this.createdByDataGridViewTextBoxColumn.ReadOnly = true;
            this.createdByDataGridViewTextBoxColumn.Width = 103;
            // 
            // lastModifiedDataGridViewTextBoxColumn
            // 
            this.lastModifiedDataGridViewTextBoxColumn.DataPropertyName = "LastModified";
            this.lastModifiedDataGridViewTextBoxColumn.HeaderText = "Last Modified";
            this.lastModifiedDataGridViewTextBoxColumn.Name = "lastModifiedDataGridViewTextBoxColumn";
            this.lastModifiedDataGridViewTextBoxColumn.ReadOnly = true;
            this.lastModifiedDataGridViewTextBoxColumn.Width = 104;
            // 
            // lastModifiedByDataGridViewTextBoxColumn
            // 
            this.lastModifiedByDataGridViewTextBoxColumn.DataPropertyName = "LastModifiedBy";
            this.lastModifiedByDataGridViewTextBoxColumn.HeaderText = "Last Modified By";
            this.lastModifiedByDataGridViewTextBoxColumn.Name = "lastModifiedByDataGridViewTextBoxColumn";
            this.lastModifiedByDataGridViewTextBoxColumn.ReadOnly = true;
            this.lastModifiedByDataGridViewTextBoxColumn.Width = 110;
            // 
            // folderIdDataGridViewTextBoxColumn
            // 
            this.folderIdDataGridViewTextBoxColumn.DataPropertyName = "FolderId";
            this.folderIdDataGridViewTextBoxColumn.HeaderText = "FolderId";
            this.folderIdDataGridViewTextBoxColumn.Name = "folderIdDataGridViewTextBoxColumn";
            this.folderIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.folderIdDataGridViewTextBoxColumn.Visible = false;
            this.folderIdDataGridViewTextBoxColumn.Width = 70;
            // 
            // fileCountDataGridViewTextBoxColumn
            // 
            this.fileCountDataGridViewTextBoxColumn.DataPropertyName = "FileCount";
            this.fileCountDataGridViewTextBoxColumn.HeaderText = "FileCount";
            this.fileCountDataGridViewTextBoxColumn.Name = "fileCountDataGridViewTextBoxColumn";
            this.fileCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileCountDataGridViewTextBoxColumn.Visible = false;
            this.fileCountDataGridViewTextBoxColumn.Width = 76;
            // 
            // folderCountDataGridViewTextBoxColumn
            // 
            this.folderCountDataGridViewTextBoxColumn.DataPropertyName = "FolderCount";
            this.folderCountDataGridViewTextBoxColumn.HeaderText = "FolderCount";
            this.folderCountDataGridViewTextBoxColumn.Name = "folderCountDataGridViewTextBoxColumn";
            this.folderCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.folderCountDataGridViewTextBoxColumn.Visible = false;
            this.folderCountDataGridViewTextBoxColumn.Width = 89;
            // 
            // visualReferenceDataGridViewTextBoxColumn
            // 
            this.visualReferenceDataGridViewTextBoxColumn.DataPropertyName = "VisualReference";
            this.visualReferenceDataGridViewTextBoxColumn.HeaderText = "VisualReference";
            this.visualReferenceDataGridViewTextBoxColumn.Name = "visualReferenceDataGridViewTextBoxColumn";
            this.visualReferenceDataGridViewTextBoxColumn.ReadOnly = true;
            this.visualReferenceDataGridViewTextBoxColumn.Visible = false;
            this.visualReferenceDataGridViewTextBoxColumn.Width = 110;
            // 
            // taskCountDataGridViewTextBoxColumn
            // 
            this.taskCountDataGridViewTextBoxColumn.DataPropertyName = "TaskCount";
            this.taskCountDataGridViewTextBoxColumn.HeaderText = "TaskCount";
            this.taskCountDataGridViewTextBoxColumn.Name = "taskCountDataGridViewTextBoxColumn";
            this.taskCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.taskCountDataGridViewTextBoxColumn.Visible = false;
            this.taskCountDataGridViewTextBoxColumn.Width = 84;
            // 
            // unreadCommentCountDataGridViewTextBoxColumn
            // 
            this.unreadCommentCountDataGridViewTextBoxColumn.DataPropertyName = "UnreadCommentCount";
            this.unreadCommentCountDataGridViewTextBoxColumn.HeaderText = "UnreadCommentCount";
            this.unreadCommentCountDataGridViewTextBoxColumn.Name = "unreadCommentCountDataGridViewTextBoxColumn";
            this.unreadCommentCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.unreadCommentCountDataGridViewTextBoxColumn.Visible = false;
            this.unreadCommentCountDataGridViewTextBoxColumn.Width = 139;
            // 
            // shareCountDataGridViewTextBoxColumn
            // 
            this.shareCountDataGridViewTextBoxColumn.DataPropertyName = "ShareCount";
            this.shareCountDataGridViewTextBoxColumn.HeaderText = "ShareCount";
            this.shareCountDataGridViewTextBoxColumn.Name = "shareCountDataGridViewTextBoxColumn";
            this.shareCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.shareCountDataGridViewTextBoxColumn.Visible = false;
            this.shareCountDataGridViewTextBoxColumn.Width = 88;
            // 
            // activeShareCountDataGridViewTextBoxColumn
            // 
            this.activeShareCountDataGridViewTextBoxColumn.DataPropertyName = "ActiveShareCount";
            this.activeShareCountDataGridViewTextBoxColumn.HeaderText = "ActiveShareCount";
            this.activeShareCountDataGridViewTextBoxColumn.Name = "activeShareCountDataGridViewTextBoxColumn";
            this.activeShareCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.activeShareCountDataGridViewTextBoxColumn.Visible = false;
            this.activeShareCountDataGridViewTextBoxColumn.Width = 118;
            // 
            // pendingShareCountDataGridViewTextBoxColumn
            // 
            this.pendingShareCountDataGridViewTextBoxColumn.DataPropertyName = "PendingShareCount";
            this.pendingShareCountDataGridViewTextBoxColumn.HeaderText = "PendingShareCount";
            this.pendingShareCountDataGridViewTextBoxColumn.Name = "pendingShareCountDataGridViewTextBoxColumn";
            this.pendingShareCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.pendingShareCountDataGridViewTextBoxColumn.Visible = false;
            this.pendingShareCountDataGridViewTextBoxColumn.Width = 127;
            // 
            // commentCountDataGridViewTextBoxColumn
            // 
            this.commentCountDataGridViewTextBoxColumn.DataPropertyName = "CommentCount";
            this.commentCountDataGridViewTextBoxColumn.HeaderText = "CommentCount";
            this.commentCountDataGridViewTextBoxColumn.Name = "commentCountDataGridViewTextBoxColumn";
            this.commentCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.commentCountDataGridViewTextBoxColumn.Visible = false;
            this.commentCountDataGridViewTextBoxColumn.Width = 104;
            // 
            // shareIdDataGridViewTextBoxColumn
            // 
            this.shareIdDataGridViewTextBoxColumn.DataPropertyName = "ShareId";
            this.shareIdDataGridViewTextBoxColumn.HeaderText = "ShareId";
            this.shareIdDataGridViewTextBoxColumn.Name = "shareIdDataGridViewTextBoxColumn";
            this.shareIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.shareIdDataGridViewTextBoxColumn.Visible = false;
            this.shareIdDataGridViewTextBoxColumn.Width = 69;
            // 
            // sharedByIdDataGridViewTextBoxColumn
            // 
            this.sharedByIdDataGridViewTextBoxColumn.DataPropertyName = "SharedById";
            this.sharedByIdDataGridViewTextBoxColumn.HeaderText = "SharedById";
            this.sharedByIdDataGridViewTextBoxColumn.Name = "sharedByIdDataGridViewTextBoxColumn";
            this.sharedByIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.sharedByIdDataGridViewTextBoxColumn.Visible = false;
            this.sharedByIdDataGridViewTextBoxColumn.Width = 87;
            // 
            // sharedByDataGridViewTextBoxColumn
            // 
            this.sharedByDataGridViewTextBoxColumn.DataPropertyName = "SharedBy";
            this.sharedByDataGridViewTextBoxColumn.HeaderText = "SharedBy";
            this.sharedByDataGridViewTextBoxColumn.Name = "sharedByDataGridViewTextBoxColumn";
            this.sharedByDataGridViewTextBoxColumn.ReadOnly = true;
            this.sharedByDataGridViewTextBoxColumn.Visible = false;
            this.sharedByDataGridViewTextBoxColumn.Width = 78;
            // 
            // fileSystemTypeDataGridViewTextBoxColumn
            // 
            this.fileSystemTypeDataGridViewTextBoxColumn.DataPropertyName = "FileSystemType";
            this.fileSystemTypeDataGridViewTextBoxColumn.HeaderText = "FileSystemType";
            this.fileSystemTypeDataGridViewTextBoxColumn.Name = "fileSystemTypeDataGridViewTextBoxColumn";
            this.fileSystemTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileSystemTypeDataGridViewTextBoxColumn.Visible = false;
            this.fileSystemTypeDataGridViewTextBoxColumn.Width = 106;
            // 
            // sharedOnDataGridViewTextBoxColumn
            // 
            this.sharedOnDataGridViewTextBoxColumn.DataPropertyName = "SharedOn";
            this.sharedOnDataGridViewTextBoxColumn.HeaderText = "SharedOn";
            this.sharedOnDataGridViewTextBoxColumn.Name = "sharedOnDataGridViewTextBoxColumn";
            this.sharedOnDataGridViewTextBoxColumn.ReadOnly = true;
            this.sharedOnDataGridViewTextBoxColumn.Visible = false;
            this.sharedOnDataGridViewTextBoxColumn.Width = 80;
            // 
            // fileHashDataGridViewTextBoxColumn
            // 
            this.fileHashDataGridViewTextBoxColumn.DataPropertyName = "FileHash";
            this.fileHashDataGridViewTextBoxColumn.HeaderText = "FileHash";
            this.fileHashDataGridViewTextBoxColumn.Name = "fileHashDataGridViewTextBoxColumn";
            this.fileHashDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileHashDataGridViewTextBoxColumn.Visible = false;
            this.fileHashDataGridViewTextBoxColumn.Width = 73;
            // 
            // fileSystemObjectCollectionBindingSource
            // 
            this.fileSystemObjectCollectionBindingSource.DataSource = typeof(Cyrivik.APICore.Objects.FileSystemObjectCollection);
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(332, 484);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(698, 20);
            this.txtFileName.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(264, 487);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "File Name:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(263, 519);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "File Type:";
            // 
            // cboExt
            // 
            this.cboExt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cboExt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExt.FormattingEnabled = true;
            this.cboExt.Location = new System.Drawing.Point(332, 515);
            this.cboExt.Name = "cboExt";
            this.cboExt.Size = new System.Drawing.Size(698, 21);
            this.cboExt.TabIndex = 3;
            this.cboExt.SelectedIndexChanged += new System.EventHandler(this.cboExt_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(956, 552);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(876, 552);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkAssociate
            // 
            this.chkAssociate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAssociate.AutoSize = true;
            this.chkAssociate.Location = new System.Drawing.Point(276, 544);
            this.chkAssociate.Name = "chkAssociate";
            this.chkAssociate.Size = new System.Drawing.Size(216, 17);
            this.chkAssociate.TabIndex = 5;
            this.chkAssociate.Text = "Associate file with Cyrivik document tag.";
            this.toolTip1.SetToolTip(this.chkAssociate, "If checked, your document will be tagged with Cyrivik storage information and you can update document back to cloud easily.");
            this.chkAssociate.UseVisualStyleBackColor = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refrToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(96, 26);
            this.contextMenuStrip1.Text = "Refresh";
            // 
            // refrToolStripMenuItem
            // 
            this.refrToolStripMenuItem.Name = "refrToolStripMenuItem";
            this.refrToolStripMenuItem.Size = new System.Drawing.Size(95, 22);
            this.refrToolStripMenuItem.Text = "Refresh";
            this.refrToolStripMenuItem.Click += new System.EventHandler(this.refrToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 581);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1035, 22);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(44, 17);
            this.lblStatus.Text = "Ready";
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "closef.png");
            this.imageList1.Images.SetKeyName(1, "openf.png");
            // 
            // CyrivikBrowserDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1035, 603);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.chkAssociate);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboExt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.dgFiles);
            this.Controls.Add(this.tvFolders);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CyrivikBrowserDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Office Connect | Cyrivik";
            this.Load += new System.EventHandler(this.CyrivikBrowserDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemObjectCollectionBindingSource)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Set whenever a grid row is selected and reset to null on every grid rebuild. The Open
        /// path refuses to start a download while it is null.
        /// </summary>
        FileSystemObject selectedFileSystemObject = null;

        /// <summary>
        /// The task id of the last download or upload, which Cancel cancels.
        /// </summary>
        int TransferTaskId;
       
        /// <summary>
        /// Every call creates a fresh GUID-named folder under "%TEMP%\cyrivik\". Downloads and
        /// save copies therefore never collide, even when two files share a name. File.Copy in the
        /// save path does not overwrite, so it depends on the folder being new. The parent folder
        /// is created first because the GUID subfolder cannot be made without it.
        /// </summary>
        string LocalStoreFolder()
        {
            // Path.GetTempPath already ends in a separator, so this gives the temp folder followed
            // by "cyrivik\".
            string localFolder = Path.GetTempPath() + "cyrivik\\";
            if (!Directory.Exists(localFolder)) Directory.CreateDirectory(localFolder);
            // Because the parent path ends with a backslash, the GUID is appended directly. The
            // returned folder has no trailing separator, so callers add one before a file name.
            localFolder += Guid.NewGuid().ToString();
            if (!Directory.Exists(localFolder)) Directory.CreateDirectory(localFolder);
            return localFolder;
        }

        /// <summary>
        /// Listing cache keyed by parent folder id and space, with 0 standing for a space root.
        /// Listing callbacks fill it with AddMe, IHas decides whether a listing is needed, and
        /// Files feeds the grid.
        /// </summary>
        FileSystemCollection fsc = new FileSystemCollection();

        /// <summary>
        /// The allowed file types passed in by the caller. They are bound to the extension combo,
        /// and ExtensionPassesFilter also consults them when the combo's value is empty.
        /// </summary>
        private Enums.FileTypes ext { get; set; }

        /// <summary>
        /// Path of the local document to upload. Only the Save constructor sets it, so it stays
        /// null in Open mode.
        /// </summary>
        private string FileToLoad { get; set; }

        /// <summary>
        /// Returns null when no file was given or when FileInfo rejects the path, for example
        /// because of invalid characters.
        /// </summary>
        private FileInfo FileToLoadInfo
        {
            get
            {
                // Only the FileInfo constructor is guarded. A well-formed path to a file that does
                // not exist still yields a FileInfo.
                try { return string.IsNullOrEmpty(this.FileToLoad)?null:new FileInfo(this.FileToLoad); }
                catch (Exception) { return null; }
            }
        }

        /// <summary>
        /// The list is static, so every instance of this dialog shares it. LetsStart replaces it
        /// with a new list, which drops any entries still pending from an earlier dialog.
        /// </summary>
        private static List<FolderMutexPairThingy> FolderRefreshMonitor { get; set; }

        /// <summary>
        /// Opens the dialog in Open mode. If user is null, a login dialog is shown when the form
        /// loads.
        /// </summary>
        public CyrivikBrowserDialog(Enums.FileTypes extensions, AuthenticatedUser user=null)
        {
            // Only the mode, the allowed types and the user are stored here. All work that touches
            // the server waits for the Load event.
            InitializeComponent();
            this.dType = CyrivikBrowserDialogType.Open;
            this.ext = extensions;
            this.theUser = user;
        }

        /// <summary>
        /// Opens the dialog in Save mode for the local file fileToLoad. SetupDialog reads that
        /// file's name, so fileToLoad must be a valid path.
        /// </summary>
        public CyrivikBrowserDialog(Enums.FileTypes extensions, string fileToLoad, AuthenticatedUser user=null)
        {
            // The stored FileToLoad is read later by SetupDialog for the initial name, by
            // ExtensionPassesFilter for the grid filter and by the save path as the copy source.
            InitializeComponent();
            this.dType = CyrivikBrowserDialogType.Save;
            this.ext = extensions;
            this.FileToLoad = fileToLoad;
            this.theUser = user;
        }

        void ExecuteVersionCheck()
        {
            // The task object only carries the description and receives the id returned by the API
            // call.
            TaskQueue theTask = CreateTask(OperationType.VersionCheck,
            "<html>Checking version...", false);
            theTask.TaskID = SessionLifetimeStuff.APICore.CheckClientVersion("officeplugin", Assembly.GetExecutingAssembly().GetName().Version.ToString(),

                    delegate(OperationProgressEventArg PercentageCompleted)
                    {

                        // The progress callbacks arrive off the UI thread, so any work on controls
                        // has to go through InvokeEx.
                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                            {

                            });
                    },

                    delegate(VersionCheckCompletedEventArg Result)
                    {
                        // The completion callback is moved onto the UI thread too, because
                        // NewVersion is shown modally with this form as its owner.
                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                        {
                            // Only a successful check that reports an upgrade shows anything. A
                            // cancelled check and an error are both ignored silently.
                            if (Result.Status == OperationExitStatus.Success)
                            {
                                if (Result.UpgradeAvailable)
                                {
                                    NewVersion nv = new NewVersion(Result.ReleaseLink, Result.ReleaseNotes);
                                    nv.ShowDialog(this);
                                    return;
                                }
                            }

                            else if (Result.Status == OperationExitStatus.Canceled)
                            {
                                return;
                            }

                            else if (Result.Status == OperationExitStatus.Error)
                            {
                                return;
                            }
                        });
                    });
        }

       

        /// <summary>
        /// Load sets up the mode and the file type list before any sign-in, so the combo is filled
        /// even if the login is cancelled and the form closes.
        /// </summary>
        private void CyrivikBrowserDialog_Load(object sender, EventArgs e)
        {
            this.initScreen(this.dType, this.ext);
        

          
            if (this.theUser == null)
            { //if user authentication object has not been forwarded, then carry on with login. Otherwise, skip to next action.
                // The login dialog is shown modally and disposed when it closes. Its cancel event
                // closes this form, and its success event continues in
                // lgd_onAuthenticationCompleted.
                using (CyrivikLoginDialog lgd = new CyrivikLoginDialog())
                {
                    lgd.onLoginCancelled += new LoginCancelledEventHandler(lgd_onLoginCancelled);
                    lgd.onAuthenticationCompleted += new AuthenticationCompletedForOfficeEventHandler(lgd_onAuthenticationCompleted);
                    lgd.ShowDialog(this);
                }
            }
            else
            {
                // Passing null means onAuthenticationCompleted is not raised for a user supplied
                // by the caller.
                LetsStart(null);
            }
        }
       
        /// <summary>
        /// The two mode branches are separate checks, but dType holds a single mode, so exactly one
        /// of them runs. In Open mode it downloads the selected file. In Save mode it checks the
        /// name and folder, copies the document under the new name, and uploads it or overwrites an
        /// existing file.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
          
            if (dType == CyrivikBrowserDialogType.Open)
            {
                // selectedFileSystemObject is null right after each grid rebuild, so the user must
                // click a row first.
                if (selectedFileSystemObject== null)
                {
                    MessageBox.Show(this, "Please select a file to open.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Everything is locked during the transfer except Cancel, which is switched back
                // on so the user can still close the dialog.
                MakeUIEnabled(false);
                btnCancel.Enabled = true;
                // Each attempt gets its own GUID folder, so a retry after an error never finds an
                // earlier file in the way.
                string localFolder = LocalStoreFolder();
                // Once the transfer finishes, the downloaded file is handed on through
                // onFileSystemObjectDownloadCompleted.
                DownloadFile(selectedFileSystemObject, localFolder, false);
            }
           
            if (dType == CyrivikBrowserDialogType.Save)
            {

                // Only an empty box is rejected. A name made only of spaces passes this check.
                if (txtFileName.Text.CompareTo("") == 0)
                {
                    MessageBox.Show(this, "Please enter file name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Without a selected node there is no target for ExtractFSO to read.
                if (tvFolders.SelectedNode == null)
                {
                    MessageBox.Show(this, "Please select a folder to save.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                FileSystemObject existingObjectOverwrite = null;
                // A selected row is only a candidate. In Save mode the grid lists only writable
                // files with the same extension as the document.
                if (dgFiles.SelectedRows.Count > 0)
                {
                    // DataBoundItem is the FileSystemObject from the filtered list bound in
                    // RefreshGridSourceWithNode.
                    existingObjectOverwrite = (FileSystemObject)dgFiles.SelectedRows[0].DataBoundItem;
                    // An existing file is only treated as overwritten when the typed name matches
                    // its title exactly, case included. Selecting a row and then editing the name
                    // cancels the overwrite prompt.
                    if (txtFileName.Text.CompareTo(existingObjectOverwrite.ObjectTitle) != 0)
                    {
                        existingObjectOverwrite = null;
                    }
                }
                if (existingObjectOverwrite != null)
                {
                    // Answering No returns with the UI still enabled, so the user can change the
                    // name or the folder.
                    if (MessageBox.Show(this, "Are you sure that you want to overwrite this file?", "Confirm Overwrite", MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                }

                // Controls are locked only after every check has passed, so a failed check leaves
                // the form usable.
                MakeUIEnabled(false);
                btnCancel.Enabled = true;
                string localFolder = LocalStoreFolder();

                string realFileName = null;
                // The extension comes from the combo's value member. For example, "Report" and
                // "docx" give "Report.docx".
                realFileName = this.txtFileName.Text + "." + this.cboExt.SelectedValue;
                // localFolder has no trailing separator, so one is added. This gives the GUID
                // folder followed by "\Report.docx".
                string outputFile = localFolder+ "\\" + realFileName;
                // The document is copied under its new name so that the upload carries the chosen
                // file name. The source file is not changed.
                File.Copy(FileToLoad, outputFile);
                // A space root yields ids 0, so the upload goes to the top level of that space.
                FileSystemObject fsotarg= this.ExtractFSO(this.tvFolders.SelectedNode);

                // A confirmed overwrite becomes the next version of the selected document.
                if (existingObjectOverwrite != null)
                    OverwriteFile(fsotarg.FileSystemType.ToString(), existingObjectOverwrite.ShareId, existingObjectOverwrite.Id, new FileInfo(outputFile));
                else
                    UploadFile(fsotarg.FileSystemType.ToString(),
                        fsotarg.ShareId,
                        fsotarg.Id,
                        new FileInfo(outputFile));
            }
        }

        /// <summary>
        /// Starts a download of selectedFso into localDownloadFolder and reports progress and the
        /// outcome on the UI thread. On success it raises the download event and closes the form.
        /// On cancel it closes the form. On error it shows the message and unlocks the controls.
        /// </summary>
        private void DownloadFile(FileSystemObject selectedFso, string localDownloadFolder, bool openAfterDownload)
        {
            // The description is HTML-styled text with the file name in bold. CreateTask only
            // pairs it with the operation type.
            TaskQueue theTask = CreateTask(OperationType.DownloadFile,
                string.Format("<html>Downloading file <b>{0}</b>", selectedFso.DocumentFullname), false);
            // The returned id is stored in TransferTaskId as well as on the task, so
            // btnCancel_Click can cancel this transfer.
            TransferTaskId = theTask.TaskID = SessionLifetimeStuff.APICore.DownloadFileSystemObject(selectedFso,
                                                                    localDownloadFolder,
                                                                    true,
                                                                    delegate(OperationProgressEventArg percentageCompleted)
                                                                    {
                                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                        {
                                                                            // The bar keeps its default range of 0 to 100, so
                                                                            // Progress is expected as a percentage. A value
                                                                            // outside that range makes the setter throw.
                                                                            UpdateTaskProgress(percentageCompleted.Progress);
                                                                        });
                                                                    },
                                                                    delegate(DownloadObjectOperationEventArg result, string localFolder, string fileName)
                                                                    {
                                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                        {
                                                                            // The progress bar is reset before the status is
                                                                            // examined, so it is cleared whatever the outcome.
                                                                            this.toolStripProgressBar1.Value = 0;
                                                                            if (result.Status == OperationExitStatus.Success)
                                                                            {
                                                                                lblStatus.Text = "Download Complete";
                                                                                // The folder passed on is the per-call GUID folder,
                                                                                // together with the name reported by the server. The
                                                                                // event is raised before Close.
                                                                                if (onFileSystemObjectDownloadCompleted != null) onFileSystemObjectDownloadCompleted(result, localDownloadFolder, result.ObtainedFileSystemObject.DocumentFullname, chkAssociate.Checked);
                                                                                // As after a save, the checkbox state becomes the
                                                                                // default for the next dialog.
                                                                                Settings.Default.AttachCyrivikMetaData = this.chkAssociate.Checked;
                                                                                Settings.Default.Save();

                                                                                this.Close();
                                                                            }

                                                                            else if (result.Status == OperationExitStatus.Canceled)
                                                                            {
                                                                                lblStatus.Text = "Download Canceled";
                                                                                // On a cancelled download the checkbox state is
                                                                                // saved as the default for the next dialog.
                                                                                Settings.Default.AttachCyrivikMetaData = this.chkAssociate.Checked;
                                                                                Settings.Default.Save();
                                                                                this.Close();
                                                                            }

                                                                            else if (result.Status == OperationExitStatus.Error)
                                                                            {
                                                                                // The server's error message is shown on its own
                                                                                // line below the fixed sentence.
                                                                                lblStatus.Text = "An error has occured";
                                                                                MessageBox.Show(this, "An error has occured while processing your request.\n" +
                                                                                    result.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                                // After an error the dialog stays open and the
                                                                                // controls are unlocked, so the user can try again.
                                                                                MakeUIEnabled(true);
                                                                            }
                                                                        });
                                                                    });
        }

        /// <summary>
        /// Uploads DraggedFileInfo into folder cParentID of space cSpace under share cShareID.
        /// ExtractFSO gives a space root as share 0 and parent 0. The callbacks mirror
        /// DownloadFile's, and the upload event is raised on success.
        /// </summary>
        private void UploadFile(string cSpace, int cShareID, int cParentID, FileInfo DraggedFileInfo)
        {

            // The description uses the copy's file name, which is the name chosen in the dialog
            // rather than the original document's name.
            TaskQueue theTask = CreateTask(OperationType.UploadFile,
                string.Format("<html>Uploading file <b>{0}</b>", DraggedFileInfo.Name), false);
            // As with a download, the id goes into TransferTaskId so Cancel can reach this upload.
            TransferTaskId = theTask.TaskID = SessionLifetimeStuff.APICore.UploadFile(cSpace, cShareID, cParentID, DraggedFileInfo,
                        delegate(OperationProgressEventArg PercentageCompleted)
                        {
                            InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                    {
                                                                        UpdateTaskProgress(PercentageCompleted.Progress);
                                                                    });
                        },
                         delegate(UploadFileObjectOperationEventArg Result)
                         {
                             InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                     {
                                                                         this.toolStripProgressBar1.Value = 0;
                                                                         if (Result.Status == OperationExitStatus.Success)
                                                                         {
                                                                             lblStatus.Text = "Save Completed";
                                                                             // Handlers receive the API result, from which they
                                                                             // can read what was stored, together with whether
                                                                             // the user asked to associate the file.
                                                                             if (onFileSystemObjectUploadCompleted != null) onFileSystemObjectUploadCompleted(Result, chkAssociate.Checked);
                                                                             // The checkbox state is saved as the default for the
                                                                             // next dialog only after a successful save.
                                                                             Settings.Default.AttachCyrivikMetaData = this.chkAssociate.Checked;
                                                                             Settings.Default.Save();
                                                                             this.Close();
                                                                         }

                                                                         else if (Result.Status == OperationExitStatus.Canceled)
                                                                         {
                                                                             // Unlike a cancelled download, a cancelled save does
                                                                             // not store the checkbox state.
                                                                             lblStatus.Text = "Save Canceled";
                                                                             this.Close();
                                                                         }

                                                                         else if (Result.Status == OperationExitStatus.Error)
                                                                         {
                                                                             lblStatus.Text = "An error has occured";
                                                                             MessageBox.Show(this, "An error has occured while processing your request.\n" +
                                                                                 Result.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                             // Unlocking also makes the name box editable again,
                                                                             // because the form is in Save mode here.
                                                                             MakeUIEnabled(true);
                                                                         }
                                                                     });
                         });
        }

        /// <summary>
        /// Replaces the content of the existing document cDocumentID. The share id comes from that
        /// document rather than from the selected folder. Unlike UploadFile it creates no TaskQueue
        /// entry, and only TransferTaskId records the id. Its completion handling matches
        /// UploadFile's.
        /// </summary>
        private void OverwriteFile(string cSpace, int cShareID, int cDocumentID, FileInfo DraggedFileInfo)
        {
            
            // The id goes into TransferTaskId so Cancel reaches an overwrite as well.
            TransferTaskId = SessionLifetimeStuff.APICore.OverwriteFile(cSpace, cShareID, cDocumentID, DraggedFileInfo,
                        delegate(OperationProgressEventArg PercentageCompleted)
                        {
                            InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                    {
                                                                        UpdateTaskProgress(PercentageCompleted.Progress);
                                                                    });
                        },
                         delegate(UploadFileObjectOperationEventArg Result)
                         {
                             InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                                     {
                                                                         this.toolStripProgressBar1.Value = 0;
                                                                         // On success the same upload event is raised as for
                                                                         // a new file, so handlers do not learn from the
                                                                         // event whether this was an overwrite.
                                                                         if (Result.Status == OperationExitStatus.Success)
                                                                         {
                                                                             lblStatus.Text = "Save Completed";
                                                                             if (onFileSystemObjectUploadCompleted != null) onFileSystemObjectUploadCompleted(Result,chkAssociate.Checked);
                                                                             Settings.Default.AttachCyrivikMetaData = this.chkAssociate.Checked;
                                                                             Settings.Default.Save();
                                                                             this.Close();
                                                                         }

                                                                         else if (Result.Status == OperationExitStatus.Canceled)
                                                                         {
                                                                             lblStatus.Text = "Save Canceled";
                                                                             this.Close();
                                                                         }

                                                                         else if (Result.Status == OperationExitStatus.Error)
                                                                         {
                                                                             lblStatus.Text = "An error has occured";
                                                                             MessageBox.Show(this, "An error has occured while processing your request.\n" +
                                                                                 Result.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                             MakeUIEnabled(true);
                                                                         }
                                                                     });
                         });
        }

        /// <summary>
        /// Lists the top level of space cSpace into its root node. The only caller passes share 0
        /// and parent 0. With cache true, a root that is already cached skips the server entirely.
        /// </summary>
        private void RetrieveRootFolder(string cSpace, int cShareID,
                            int cParentID, bool cache = true)
        {
           
                // If the cache already holds this space's root listing, the tree is left as it is
                // and only the grid is redrawn; the root is released at once, as no listing will.
                // With cache set to false, the child nodes are cleared and fetched again.
                if (fsc.IHas(cParentID, FileSystemType.GetFileSystemType(cSpace)) && cache)
                {
                    // The pair uses folder id 0, matching the one RetrieveFolderMutexCheck added
                    // for a root.
                    FolderRefreshMonitor.Remove(new FolderMutexPairThingy(FileSystemType.GetFileSystemType(cSpace), 0));
                    VirtualNodeClicker();
                    return;
                }

                // This relies on the node names added in LetsStart. For a space whose node was
                // never added, such as Company for a guest, the lookup returns null.
                var theTargetParentNode = DetermineSpaceTypeNode(FileSystemType.GetFileSystemType(cSpace));
                // Old children are removed before the request, so the root shows none while it
                // runs. The nodes are rebuilt from the new result.
                theTargetParentNode.Nodes.Clear();
                TaskQueue theTask = CreateTask(OperationType.List,
                   string.Format("Listing for <b>{0} space</b>", theTargetParentNode.Text), true);
                // The callbacks run after this method returns and capture cSpace, cParentID and
                // theTargetParentNode.
                theTask.TaskID = SessionLifetimeStuff.APICore.GetListing(cSpace, cShareID, cParentID, true,
                                                    delegate(OperationProgressEventArg PercentageCompleted)
                                                    {
                                                        // A listing's progress is not shown anywhere.
                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                            {

                                                            });
                                                    },
                                                    delegate(ListObjectOperationEventArg Result, bool GetEverything)
                                                    {
                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                        {
                                                            // On failure the tree keeps the children cleared at
                                                            // the start and nothing is cached, so the next click
                                                            // lists again.
                                                            if (Result.Status == OperationExitStatus.Success)
                                                            {
                                                                Result.FileSystemObjects.ForEach(oneFSO =>
                                                                {
                                                                    // Only folders go into the tree. In Save mode a
                                                                    // folder must allow writing, and in Open mode it
                                                                    // must allow downloading. Files stay in the cache
                                                                    // and are filtered later for the grid.
                                                                    if (oneFSO.ObjectType == APICore.Enums.FileSystemObjectType.Folder && (this.dType == Enums.CyrivikBrowserDialogType.Save && oneFSO.CanWrite || this.dType == Enums.CyrivikBrowserDialogType.Open && oneFSO.CanDownload))
                                                                    {

                                                                        // Each folder node keeps its FileSystemObject as its
                                                                        // tag, and TreeNodeClickMain later reads the id,
                                                                        // share and space from it.
                                                                        TreeNode tn = new TreeNode()
                                                                        {
                                                                            Text = oneFSO.ObjectTitle,
                                                                            Tag = oneFSO,
                                                                            ContextMenuStrip = contextMenuStrip1
                                                                        };
                                                                        theTargetParentNode.Nodes.Add(tn);
                                                                        theTargetParentNode.Expand();

                                                                    }
                                                                });

                                                                // The whole listing, files included, is cached,
                                                                // keyed by parent id and space.
                                                                // RefreshGridSourceWithNode reads the grid rows from
                                                                // this cache.
                                                                fsc.AddMe(cParentID, FileSystemType.GetFileSystemType(cSpace), Result.FileSystemObjects);
                                                            }

                                                            // The root listing was registered under folder id 0,
                                                            // so it is released with 0 here rather than with a
                                                            // folder id taken from the result. This removal runs
                                                            // on failure as well, so a failed listing can be
                                                            // retried.
                                                            FolderRefreshMonitor.Remove(new FolderMutexPairThingy(Result.ParentFileSystemType, 0));
                                                            // VirtualNodeClicker redraws the grid for whichever
                                                            // node is selected, which may belong to a different
                                                            // space than the one just listed.
                                                            VirtualNodeClicker();
                                                        });
                                                    });
           
        }

        /// <summary>
        /// Lists folder cParentID into AttachNode, the node that was clicked, with cShareID as that
        /// folder's share id. The flow matches RetrieveRootFolder, except that the guard key and
        /// cache key use the real folder id.
        /// </summary>
        private void RetrieveSubFolder(string cSpace, int cShareID, int cParentID, TreeNode AttachNode, bool cache = true)
        {
            {
                if (fsc.IHas(cParentID, FileSystemType.GetFileSystemType(cSpace)) && cache)
                {
                    // A cached folder starts no listing, so it is released here.
                    FolderRefreshMonitor.Remove(new FolderMutexPairThingy(FileSystemType.GetFileSystemType(cSpace), cParentID));
                    VirtualNodeClicker();
                    return;
                }
                // Clearing first is what lets a forced refresh drop folders that no longer exist
                // on the server.
                AttachNode.Nodes.Clear();
                TaskQueue theTask = CreateTask(OperationType.List,
                   string.Format("Listing for <b>{0} folder</b>", AttachNode.Text), true);
                theTask.TaskID = SessionLifetimeStuff.APICore.GetListing(cSpace, cShareID, cParentID, true,
                                                    delegate(OperationProgressEventArg PercentageCompleted)
                                                    {
                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                            {
                                                            });
                                                    },
                                                    delegate(ListObjectOperationEventArg Result, bool GetEverything)
                                                    {
                                                        InvokeExtensions.InvokeEx<CyrivikBrowserDialog>(this, f =>
                                                        {
                                                            if (Result.Status == OperationExitStatus.Success)
                                                            {
                                                                // Here the cache is filled before the tree nodes are
                                                                // built. The order does not matter because both
                                                                // happen on the UI thread inside the same callback.
                                                                fsc.AddMe(cParentID, FileSystemType.GetFileSystemType(cSpace), Result.FileSystemObjects);
                                                                Result.FileSystemObjects.ForEach(oneFSO =>
                                                                {
                                                                    // A folder the user may not use in the current mode
                                                                    // gets no node, so nothing below it can be reached
                                                                    // from the tree.
                                                                    if (dType == CyrivikBrowserDialogType.Open && oneFSO.CanDownload || dType == CyrivikBrowserDialogType.Save && oneFSO.CanWrite)
                                                                        if (oneFSO.ObjectType == APICore.Enums.FileSystemObjectType.Folder)
                                                                        {

                                                                            TreeNode tn = new TreeNode()
                                                                            {
                                                                                Text = oneFSO.ObjectTitle,
                                                                                Tag = oneFSO,
                                                                                ContextMenuStrip = contextMenuStrip1
                                                                            };
                                                                            AttachNode.Nodes.Add(tn);


                                                                        }
                                                                });

                                                                // Expand runs even when no node was added.
                                                                AttachNode.Expand();
                                                            }

                                                            // The entry is removed on every status, not only on
                                                            // success. Otherwise a failed listing would keep
                                                            // this folder locked for the rest of the session.
                                                            FolderRefreshMonitor.Remove(new FolderMutexPairThingy(Result.ParentFileSystemType, Result.ParentFolderID));
                                                            // The key is built from the result's parent space
                                                            // and folder id, which must equal the pair added in
                                                            // RetrieveFolderMutexCheck for the entry to be
                                                            // removed.
                                                            VirtualNodeClicker();
                                                        });
                                                    });
            }
        }

        /// <summary>
        /// Only one listing runs at a time for each (space, folder) pair. A second click while a
        /// listing is pending returns at once. The pair is removed in the listing callback, or at
        /// once when the cache serves the folder, and only after that can the same folder be
        /// listed again. The grid is disabled here and comes back on only when
        /// RefreshGridSourceWithNode runs.
        /// </summary>
        private void RetrieveFolderMutexCheck(FileSystemType SpaceType, int FolderID, int ShareID, TreeNode AttachNode, bool cache = true)
        {

            // If the folder is already being listed, the method returns with the grid disabled.
            // The pending listing's VirtualNodeClicker enables the grid again once it finishes,
            // provided a node is selected.
            dgFiles.Enabled = false;
            FolderMutexPairThingy k = new FolderMutexPairThingy(SpaceType, FolderID);
            // The listing callbacks remove entries from the same list, so the check and the add
            // are made under one lock.
            lock (FolderRefreshMonitor)
            {
                // The Remove calls build new pairs, so FolderMutexPairThingy equality must compare
                // space and folder id rather than references for Contains and Remove to find a
                // pending entry.
                if (FolderRefreshMonitor.Contains(k))
                {
                    return;
                }
                else
                {
                    FolderRefreshMonitor.Add(k);
                }
            }

            // A folder id of 0 means the space root. The root listing always uses share 0 and
            // parent 0, whatever ShareID was passed.
            if (FolderID > 0) RetrieveSubFolder(SpaceType.ToString(), ShareID, FolderID, AttachNode, cache); else RetrieveRootFolder(SpaceType.ToString(), 0, 0,
                                        cache);
        }

        /// <summary>
        /// A new extension only re-filters data that is already cached, and no listing starts. If
        /// binding the DataSource in initScreen fires this event, no node is selected yet and
        /// VirtualNodeClicker returns at once.
        /// </summary>
        private void cboExt_SelectedIndexChanged(object sender, EventArgs e)
        {
            VirtualNodeClicker();
        }

        /// <summary>
        /// Selection changes made while the grid is disabled still update selectedFileSystemObject.
        /// Only the name box is protected from them.
        /// </summary>
        private void dgFiles_SelectionChanged(object sender, EventArgs e)
        {
            if (dgFiles.SelectedRows.Count > 0)
            {
                FileSystemObject file = (FileSystemObject)dgFiles.SelectedRows[0].DataBoundItem;
                selectedFileSystemObject = file;
                // The grid is disabled while it is rebuilt. This stops the selection events fired
                // by the rebuild from overwriting the name typed in Save mode.
                if (dgFiles.Enabled) this.txtFileName.Text= file.ObjectTitle;                 
            }
        }

        /// <summary>
        /// Rebuilds the grid for folderNode from the cache alone and never calls the server. The
        /// grid is disabled during the rebuild, so the selection events it triggers leave the typed
        /// name alone.
        /// </summary>
        private void RefreshGridSourceWithNode(TreeNode folderNode)
        {
            this.dgFiles.Enabled = false;
            try
            {
                // Clearing first detaches the old list before the new filtered list is bound.
                dgFiles.DataSource = null;
                List<FileSystemObject> fsoAll = null;
                // A string tag marks a space root node, whose cached listing is stored under id 0.
                if (folderNode.Tag is string) fsoAll = fsc.Files(0, FileSystemType.GetFileSystemType(folderNode.Tag as string));
                else fsoAll = this.fsc.Files((folderNode.Tag as FileSystemObject).Id, (folderNode.Tag as FileSystemObject).FileSystemType);
                // The grid shows files only. Each must pass the extension filter, and it must be
                // downloadable in Open mode or writable in Save mode. A folder that has not been
                // cached yet leaves the grid empty.
                if (fsoAll != null) dgFiles.DataSource = fsoAll.Where(x => x.ObjectType == APICore.Enums.FileSystemObjectType.File && ExtensionPassesFilter(x.FileType)&&(( this.dType == CyrivikBrowserDialogType.Open && x.CanDownload)|| this.dType==CyrivikBrowserDialogType.Save && x.CanWrite)).ToList();
                // Resetting DataSource selects the first row by default. Clearing the selection
                // here means no file counts as chosen until the user picks one.
                dgFiles.ClearSelection();
                selectedFileSystemObject = null;
                // In Save mode the typed name is kept across rebuilds.
                if (this.dType == CyrivikBrowserDialogType.Open) this.txtFileName.Text = "";
            }
            catch (Exception ex) { throw ex; }
            // Reached only when the rebuild did not throw.
            this.dgFiles.Enabled = true;
        }

        /// <summary>
        /// Returns a new object that describes where an upload goes. For a folder node this is the
        /// folder's own space, share and id, so the upload lands inside that folder.
        /// </summary>
        private FileSystemObject ExtractFSO(TreeNode Source)
        {
            FileSystemObject fsoTarg = null;
            // Only the fields that identify the target are copied, namely space, share, id and
            // parent folder. A string-tagged root is mapped to ids 0 in its space.
            if (Source.Tag is FileSystemObject)
            {
                FileSystemObject fsoSrc = Source.Tag as FileSystemObject;
                // The object is new and separate from the node's tag, so changes to it do not
                // reach the tree.
                fsoTarg = new FileSystemObject()
                {
                    FileSystemType = fsoSrc.FileSystemType,
                    ShareId = fsoSrc.ShareId,
                    Id = fsoSrc.Id,
                    FolderId = fsoSrc.FolderId,
                };
            }
            else
            {
               fsoTarg = new FileSystemObject()
               {
                   FileSystemType = DetermineSpaceType(Source.Tag as string),
                    ShareId = 0,
                    Id = 0,
                    FolderId = 0
                };
            }

            return fsoTarg;
        }

        /// <summary>
        /// The value is written as is, so it must already lie within the bar's range.
        /// </summary>
        private void UpdateTaskProgress(int ProgressValue)
        {
            toolStripProgressBar1.Value = ProgressValue;
        }

        /// <summary>
        /// Redraws the grid from the cache for the selected node. It runs after each listing, each
        /// cache hit and each extension change.
        /// </summary>
        private void VirtualNodeClicker()
        {
            // Listings can finish before any node has been selected. In that case there is no grid
            // to fill.
            if (this.tvFolders.SelectedNode == null) return;
            this.RefreshGridSourceWithNode(tvFolders.SelectedNode);
        }

        /// <summary>
        /// For example, the tag "Personal" maps to Personal, and "Shared" matches neither test and
        /// falls through to Shared. The root tags set in LetsStart are exactly these three words.
        /// </summary>
        private static FileSystemType DetermineSpaceType(string SpaceName)
        {
            // Any name that contains neither "Company" nor "Personal" is treated as Shared.
            return SpaceName.Contains("Company") ? FileSystemType.Company :
                            SpaceName.Contains("Personal") ? FileSystemType.Personal : FileSystemType.Shared;
        }

        void lgd_onLoginCancelled()
        {
            // Closes the browser when login is cancelled, so no space is listed without a user.
            this.Close();
        }

        /// <summary>
        /// Sets the mode-dependent controls, then binds the extension list to the combo.
        /// </summary>
        void initScreen(CyrivikBrowserDialogType dType, List<Enums.FileType> extensions)
        {
            SetupDialog(dType);
            // The items must expose Description and Ext properties. Ext becomes SelectedValue,
            // which ExtensionPassesFilter and the save name read.
            cboExt.DisplayMember = "Description";
            cboExt.ValueMember = "Ext";
            // DataSource is set after DisplayMember and ValueMember, so the items bind with the
            // right members from the start.
            cboExt.DataSource = extensions;
        }

        void SetupDialog(CyrivikBrowserDialogType dType)
        {
            this.dType = dType;
            // The checkbox starts from the setting that was last saved.
            chkAssociate.Checked = Settings.Default.AttachCyrivikMetaData;
            if (dType ==CyrivikBrowserDialogType.Open)
            {
                // In Open mode the name box is read-only because it only mirrors the grid
                // selection.
                this.btnSave.Text = "Open"; this.txtFileName.ReadOnly = true;
            }
            else
            {
                this.btnSave.Text = "Save"; this.txtFileName.ReadOnly = false;
                // This strips the extension so that only the base name is shown. For example,
                // "Report.docx" has Length 11 and Extension ".docx" of length 5, which leaves
                // "Report". It requires FileToLoad to be set, which only the save constructor
                // does.
                this.txtFileName.Text = this.FileToLoadInfo.Name.Substring(0, this.FileToLoadInfo.Name.Length - this.FileToLoadInfo.Extension.Length);
            }
        }

      
        /// <summary>
        /// Save mode re-enables the name box together with the other controls. Open mode never
        /// enables it.
        /// </summary>
        void MakeUIEnabled(bool enabled)
        {
            this.dgFiles.Enabled = enabled;
            this.tvFolders.Enabled = enabled;
            this.cboExt.Enabled = enabled;
            this.chkAssociate.Enabled = enabled;
            // Cancel is disabled as well, so callers that lock the UI for a transfer switch it
            // back on themselves.
            this.btnCancel.Enabled = enabled;
            this.btnSave.Enabled = enabled;
            // The name box stays disabled in Open mode even when the UI is re-enabled, because the
            // name there comes only from the grid selection.
            if (this.dType==CyrivikBrowserDialogType.Open) this.txtFileName.Enabled = false;
            if (this.dType == CyrivikBrowserDialogType.Save) this.txtFileName.Enabled = enabled;
        }

        /// <summary>
        /// Resets the listing guard and reports a fresh login. It then adds one root node for each
        /// space the user can see and starts each root listing. Listings start in the order
        /// Company, Personal, Shared, and each one finishes on its own.
        /// </summary>
        void LetsStart(RemoteOperationEventArg Result= null)
        {
            // This must run before the first RetrieveFolderMutexCheck, which locks and reads this
            // list.
            FolderRefreshMonitor = new List<FolderMutexPairThingy>();
            // The event fires only when a login result exists, that is after the login dialog. It
            // does not fire when a user object was passed to the constructor.
            if (this.onAuthenticationCompleted != null && Result !=null) this.onAuthenticationCompleted(Result, theUser);
            try
            {
                // Guests get no company space, and the personal space depends on the account. The
                // shared space is always added.
                if (!theUser.IsGuest)
                {
                    // Name is the key that DetermineSpaceTypeNode looks up, and Tag is the word
                    // that DetermineSpaceType maps back to a space.
                    this.tvFolders.Nodes.Add(new TreeNode() { Tag = "Company", Text = "Company Space", Name = "Company Space" });
                    // AttachNode is null because the root path finds its node by name.
                    RetrieveFolderMutexCheck(FileSystemType.Company, 0, 0, null, true);
                }

                if (theUser.HasPersonalSpace)
                {
                    this.tvFolders.Nodes.Add(new TreeNode() { Tag = "Personal", Text = "My Space", Name = "My Space" });
                    RetrieveFolderMutexCheck(FileSystemType.Personal, 0, 0, null, true);
                }

                // No permission check comes first, so every user, guests included, gets the Shared
                // root.
                this.tvFolders.Nodes.Add(new TreeNode() { Tag = "Shared", Text = "Shared Space", Name = "Shared Space" });
                RetrieveFolderMutexCheck(FileSystemType.Shared, 0, 0, null, true);
            }
            catch (Exception) { }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel also stops a download or upload that is still running. With no sign-in there
            // is no API core and nothing to stop.
            if (SessionLifetimeStuff.APICore != null) SessionLifetimeStuff.APICore.CancelTask(TransferTaskId);
            // The form closes right after the cancel request, without waiting for the transfer's
            // callback.
            this.Close();
        }

        /// <summary>
        /// Runs after a successful login in the dialog. The user must be stored before LetsStart,
        /// which reads it.
        /// </summary>
        void lgd_onAuthenticationCompleted(Cyrivik.APICore.EventArguments.RemoteOperationEventArg Result,
            Cyrivik.APICore.Objects.AuthenticatedUser CurrentAuthenticatedUser, bool remember)
        {
            // The version check runs only after an interactive login, not when a user object was
            // passed in.
            ExecuteVersionCheck();
            this.theUser = CurrentAuthenticatedUser;
            LetsStart(Result);
        }

        /// <summary>
        /// Maps a space to its root node. Any space other than Company or Personal maps to the
        /// Shared root.
        /// </summary>
        TreeNode DetermineSpaceTypeNode(FileSystemType SpaceType)
        {
            // These keys must match the Name values given to the root nodes in LetsStart.
            return SpaceType == FileSystemType.Company ? tvFolders.Nodes["Company Space"] :
                            SpaceType == FileSystemType.Personal ? tvFolders.Nodes["My Space"] : tvFolders.Nodes["Shared Space"];
        }

        /// <summary>
        /// Wraps the operation type and description in a new TaskQueue, whose id is still unset
        /// when it is returned.
        /// </summary>
        TaskQueue CreateTask(OperationType TaskType, string TaskDescription, bool SkipTheGrid = false)
        {
            // The caller sets the task id from the API call that the task tracks.
            TaskQueue tq = new TaskQueue(TaskType, TaskDescription);
            return tq;
        }


        /// <summary>
        /// NodeMouseClick fires for right clicks too, so opening the context menu also lists or
        /// redraws the clicked folder.
        /// </summary>
        private void tvFolders_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Normal clicks use the cache, so a folder that was already listed is served without a
            // server call.
            TreeNodeClickMain(e.Node, true);
        }

        /// <summary>
        /// Selects the node and lists its contents. A root is listed through its space with id 0,
        /// and a folder through its own id and share.
        /// </summary>
        private void TreeNodeClickMain(TreeNode e, bool cache = true)
        {
            // The clicked node is selected first. VirtualNodeClicker refreshes the selected node,
            // and a right-click would not select it otherwise.
            tvFolders.SelectedNode = e;
            // A node without a tag is only selected.
            if (e.Tag == null) return;
            if (e.Tag is string)
            {
                // Every click on a root goes through the guard, and a cached root is released at
                // once and only redraws the grid.
                this.RetrieveFolderMutexCheck(DetermineSpaceType(e.Tag as string), 0, 0, null, cache);
            }

            else if (e.Tag is FileSystemObject)
            {
                FileSystemObject fso = e.Tag as FileSystemObject;
                // File nodes cannot be expanded, so they trigger no listing.
                if (fso.ObjectType != APICore.Enums.FileSystemObjectType.Folder) return;
                // The folder's own id becomes the parent id of the listing, and its share id is
                // passed on with it.
                RetrieveFolderMutexCheck(fso.FileSystemType, fso.Id, fso.ShareId, e, cache);
            }
        }

        /// <summary>
        /// Refresh applies to the selected node, which the right click that opened the menu has
        /// just set. If that click started a listing that is still pending, the guard in
        /// RetrieveFolderMutexCheck makes this forced refresh return without listing.
        /// </summary>
        private void refrToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passing false bypasses the cache and forces a fresh listing from the server.
            if (tvFolders.SelectedNode != null) TreeNodeClickMain(this.tvFolders.SelectedNode, false);
        }

        /// <summary>
        /// Decides whether a file type is shown in the grid. Save mode matches it against the
        /// document's extension, and Open mode matches it against the combo's value.
        /// </summary>
        private bool ExtensionPassesFilter(string ext)
        {
            // In Save mode only files with the same extension as the document being saved are
            // listed, compared without case. For example, "DOCX" matches a FileToLoad ending in
            // ".docx".
            if (dType == CyrivikBrowserDialogType.Save) return ext.ToLower().CompareTo(FileToLoadInfo.Extension.TrimStart('.').ToLower()) == 0;
            // An empty selected value in the combo means any extension in the allowed list is
            // accepted.
            if (string.IsNullOrEmpty(cboExt.SelectedValue.ToString())) return this.ext.Where(x => x.Ext.ToLower().CompareTo(ext.ToLower()) == 0).ToList().Count > 0;
            // Only the file type is lowercased here. For example, a file type of "PDF" becomes
            // "pdf" and matches a combo value of "pdf".
            return ext.ToLower().CompareTo(cboExt.SelectedValue.ToString()) == 0;
        }

        /// <summary>
        /// In Save mode a double-click does nothing.
        /// </summary>
        private void dgFiles_DoubleClick(object sender, EventArgs e)
        {
            if (dType == CyrivikBrowserDialogType.Open)
            {
                if (selectedFileSystemObject == null)
                {
                    MessageBox.Show(this, "Please select a file to open.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Follows the same lock-and-download sequence as the Open branch of btnSave_Click,
                // with Cancel switched back on.
                MakeUIEnabled(false);
                btnCancel.Enabled = true;
                string localFolder = LocalStoreFolder();
                DownloadFile(selectedFileSystemObject, localFolder, false);
            }
           
        }
    }
}
