/*
 * Adds ribbon buttons to Word, Excel and PowerPoint that send the active document to the Cyrivik
 * cloud service and fetch documents back, using the service's dialogs. A Save click goes through
 * SaveCurrentDocument, then a per-host method that makes sure the document exists as a file on
 * disk, then SaveToCyrivik, which picks a dialog. When an upload or download completes, the
 * handler writes nine cloud attributes into the document's custom properties and calls SaveMySelf
 * to write them to disk. The host in use is whichever of WordApp, ExcelApp or PowerPointApp is
 * non-null. The theUser field holds the user from the last successful authentication in any dialog
 * and is handed to every later dialog.
 */
using System;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Cyrivik.APICore.Objects;
using Cyrivik.OfficeCloud.UI.Dialogs;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.EventArguments;
using Cyrivik.OfficeCloud.UI.Enums;
using Cyrivik.OfficeCloud.UI.Constants;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using System.IO;
using System.Reflection;

namespace TorraTro
{
    [System.Runtime.InteropServices.ProgId("TorraTro.AddinModule")]
    [System.Runtime.InteropServices.Guid("FADD4840-C690-4FB2-A756-C0270199EBFD")]
    public partial class TorraTro : ADXAddinModule
    {
        /// <summary>
        /// Visual styles are enabled before any control is built, so the Windows Forms dialogs
        /// shown later use the themed look.
        /// </summary>
        public TorraTro()
        {
            System.Windows.Forms.Application.EnableVisualStyles();

            InitializeComponent();
        }

        #region Save to

        /// <summary>
        /// Passes true, which lets SaveToCyrivik send a document that already carries complete
        /// cloud metadata straight back to its recorded location.
        /// </summary>
        private void btnSave_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            SaveCurrentDocument(true);
        }

        private void SaveWord(bool saveAs)
        {
            // Word is saved in place before the upload so that the file at FullName holds the
            // current content. A failure goes on to SaveCurrentDocument, which reports it, or ends
            // quietly when the first save was cancelled.
            WordApp.ActiveDocument.Save();
            string savePath = WordApp.ActiveDocument.FullName;
            SaveToCyrivik(savePath, saveAs);
        }

        /// <summary>
        /// When the presentation has no file on disk, for example a new one, the host's Save As
        /// dialog runs first. Show returns 0 on cancel, and then nothing is uploaded. Unlike
        /// SaveWord, an existing presentation is not saved here, so the upload reads the file as it
        /// was last written.
        /// </summary>
        private void SavePowerPoint(bool saveAs)
        {
            if (!File.Exists(PowerPointApp.ActivePresentation.FullName))
            {
                Microsoft.Office.Core.FileDialog p = PowerPointApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
                int result = p.Show();
                if (result == 0) return;
                // The first selected item is the chosen path. After SaveAs, FullName points to it,
                // so the next read picks up the new file.
                PowerPointApp.ActivePresentation.SaveAs(p.SelectedItems.Item(1), Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
            }

            string savePath = PowerPointApp.ActivePresentation.FullName;
            SaveToCyrivik(savePath, saveAs);
        }

        /// <summary>
        /// Same flow as SavePowerPoint. A new, unsaved workbook has a FullName with no file behind
        /// it, so File.Exists is false and Save As is offered. A cancel returns without uploading.
        /// </summary>
        private void SaveExcel(bool saveAs)
        {

            if (!File.Exists(ExcelApp.ActiveWorkbook.FullName))
            {
                Microsoft.Office.Core.FileDialog f = ExcelApp.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
                int result = f.Show();
                if (result == 0) return;
                ExcelApp.ActiveWorkbook.SaveAs(f.SelectedItems.Item(1), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }

            string savePath = ExcelApp.ActiveWorkbook.FullName;
            SaveToCyrivik(savePath, saveAs);
        }

        /// <summary>
        /// The three host checks are separate ifs, but only one cast of the host application can
        /// succeed, so one save path runs. Errors thrown while building or showing the cloud
        /// dialogs in SaveToCyrivik are caught here as well.
        /// </summary>
        private void SaveCurrentDocument(bool saveAs)
        {
            try
            {
                if (WordApp != null) SaveWord(saveAs);
                if (PowerPointApp != null) SavePowerPoint(saveAs);
                if (ExcelApp != null) SaveExcel(saveAs);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // A COMException with this message is the host's save being cancelled, and ends
                // quietly. Any other failure is shown to the user.
                if (ex.Message.CompareTo("Command failed") == 0) return;
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Passes false, so SaveToCyrivik skips the stored tag and always opens the browser dialog,
        /// where a new location is picked.
        /// </summary>
        private void btnSaveAs_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            SaveCurrentDocument(false);
        }

        /// <summary>
        /// The direct save dialog is used only when all of these hold: saveAs is true, all nine
        /// properties exist, the tag has exactly four parts, the share type is one of three
        /// case-sensitive names, and the file and folder ids are non-zero. Any other case falls
        /// through to the browser dialog. For example, "12:345:0:Personal" opens CyrivikSaveDialog
        /// with share "Personal", share 0, file 345 and folder 12. "12:abc:0:Personal" leaves
        /// fileId at 0 and so opens the browser instead.
        /// </summary>
        private void SaveToCyrivik(string savePath, bool saveAs)
        {
            if (saveAs && IsMySetComplete(TheDocumentObject))
            {
                // TheDocumentObject has static type object, so this call uses the overload that
                // fetches and releases the document's property collection itself.
                string tag = GetDocumentPropValue(DocumentAttributes.CYRIVIK_TAG, TheDocumentObject);

                if (!string.IsNullOrEmpty(tag))
                {
                    string[] tagAry = tag.Split(':');
                    if (tagAry.Length == 4)
                    {
                        string shareType = tagAry[3];
                        int folderId, fileId, shareId;
                        folderId = fileId = shareId = 0; //If parsing fails, our references will remain at 0

                        //Parse our ids. If we fail conversion, these will stay as 0
                        Int32.TryParse(tagAry[0], out folderId);
                        Int32.TryParse(tagAry[1], out fileId);
                        Int32.TryParse(tagAry[2], out shareId);

                        if (shareType.CompareTo("Company") == 0 || shareType.CompareTo("Personal") == 0 || shareType.CompareTo("Shared") == 0)
                        {
                            // A share id of 0 is accepted here. Only the folder and file ids must
                            // be non-zero.
                            if (fileId != 0 && folderId != 0)
                            {
                                CyrivikSaveDialog fd = new CyrivikSaveDialog(shareType, shareId, fileId, folderId, savePath, theUser);
                                fd.onAuthenticationCompleted += new AuthenticationCompletedEventHandler(fd_onAuthenticationCompleted);
                                fd.onFileSystemObjectUploadCompleted += new OfficeDocumentUploadCompletedEventHandler(saveDialog_onFileSystemObjectUploadCompleted);
                                fd.Show();
                                return;
                            }
                        }
                    }
                }
            }

            // SaveExt holds one entry, the current file's own extension, so the browser offers
            // only that type for the upload.
            CyrivikBrowserDialog fbd = new CyrivikBrowserDialog(SaveExt, savePath, theUser);
            fbd.onAuthenticationCompleted += new AuthenticationCompletedEventHandler(fd_onAuthenticationCompleted);
            fbd.onFileSystemObjectUploadCompleted += new OfficeDocumentUploadCompletedEventHandler(saveDialog_onFileSystemObjectUploadCompleted);
            fbd.Show();
        }

        /// <summary>
        /// Metadata is written only when impart is true. The properties go to whatever document is
        /// active when the event fires, and SaveMySelf then writes them to disk. The date values
        /// use the current culture's ToString format. IsMySetComplete checks only that they exist.
        /// </summary>
        private void saveDialog_onFileSystemObjectUploadCompleted(UploadFileObjectOperationEventArg Result, bool impart)
        {
            FileSystemObject fso = Result.UploadedFileSystemObject;

            if (impart)
            {
                // The tag is stored as "folderId:fileId:shareId:shareType", the same four-part
                // layout that SaveToCyrivik splits on ':' and expects to have exactly four parts.
                // For example, folder 12, file 345, share 0 and a Personal share give
                // "12:345:0:Personal".
                SetDocumentProp(DocumentAttributes.CYRIVIK_TAG, fso.FolderId+":"+fso.Id+":"+fso.ShareId+":"+fso.FileSystemType.ToString(), TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_FILE_NAME, fso.DocumentFullname, TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_CREATED_BY, fso.CreatedBy, TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_CREATION_DATE, fso.CreatedOn.ToString(), TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_LAST_MOD_BY, fso.LastModifiedBy, TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_LAST_MOD_DATE, fso.LastModified.ToString(), TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_DOWNLOAD_DATE, DateTime.Now.ToString(), TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_DOC_VERSION, fso.ObjectVersion.ToString(), TheDocumentObject);
                SetDocumentProp(DocumentAttributes.CYRIVIK_CHECKSUM, fso.FileHash, TheDocumentObject);
                SaveMySelf();
            }
        }

        #endregion

        #region Open from
        /// <summary>
        /// OpenExt gives the host's filters, each group led by an "All" entry with an empty
        /// extension, and the download handler opens the chosen file.
        /// </summary>
        private void btnOpen_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            CyrivikBrowserDialog fd = new CyrivikBrowserDialog(OpenExt, theUser);
            fd.onFileSystemObjectDownloadCompleted += new OfficeDocumentDownloadCompletedEventHandler(fd_onFileSystemObjectDownloadCompleted);
            fd.onAuthenticationCompleted += new AuthenticationCompletedEventHandler(fd_onAuthenticationCompleted);
            fd.Show();
        }

        /// <summary>
        /// The file is opened in the running host, and the returned object receives the same nine
        /// properties that the upload handler writes. For PowerPoint the flags open the file
        /// writable, under its own name, with a window. Any failure, during open or while the
        /// properties are written, ends in a message box.
        /// </summary>
        private void fd_onFileSystemObjectDownloadCompleted(DownloadObjectOperationEventArg Result, string LocalFolder, string FileName, bool impart)
        {
            FileSystemObject fso = Result.ObtainedFileSystemObject;
            // Folder and name are joined with '/'. Windows file APIs accept it as a separator.
            string file = LocalFolder + "/" + FileName;

            try
            {
                object obj = null;
                if (WordApp != null)
                    obj = WordApp.Documents.Open(file);
                if (PowerPointApp != null)
                    obj = PowerPointApp.Presentations.Open(file,Microsoft.Office.Core.MsoTriState.msoFalse,Microsoft.Office.Core.MsoTriState.msoFalse,Microsoft.Office.Core.MsoTriState.msoTrue);
                if (ExcelApp != null)
                    obj = ExcelApp.Workbooks.Open(file);


                if (impart)
                {
                    SetDocumentProp(DocumentAttributes.CYRIVIK_TAG, fso.FolderId + ":" + fso.Id + ":" + fso.ShareId + ":" + fso.FileSystemType.ToString(), obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_FILE_NAME, fso.DocumentFullname, obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_CREATED_BY, fso.CreatedBy, obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_CREATION_DATE, fso.CreatedOn.ToString(), obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_LAST_MOD_BY, fso.LastModifiedBy, obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_LAST_MOD_DATE, fso.LastModified.ToString(), obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_DOWNLOAD_DATE, DateTime.Now.ToString(), obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_DOC_VERSION, fso.ObjectVersion.ToString(), obj);
                    SetDocumentProp(DocumentAttributes.CYRIVIK_CHECKSUM, fso.FileHash, obj);
                    SaveMySelf();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Document properties
        /// <summary>
        /// Returns true once the property is added or updated, and false on a missing collection or
        /// on any swallowed exception. The shown callers ignore the result. Each path releases the
        /// COM collection before it returns.
        /// </summary>
        private bool SetDocumentProp(string key, string value, object doc)
        {
            // Retrieve the properties collection.
            object customProps = null;
            if (WordApp != null) customProps = ((Microsoft.Office.Interop.Word.Document)doc).CustomDocumentProperties;
            if (ExcelApp != null) customProps = ((Microsoft.Office.Interop.Excel.Workbook)doc).CustomDocumentProperties;
            if (PowerPointApp != null) customProps = ((Microsoft.Office.Interop.PowerPoint.Presentation)doc).CustomDocumentProperties;

            if (customProps == null) return false;


            // GetDocumentPropValue returns null both for a missing property and for the overload
            // with a null collection. An existing property, even one whose value is empty, is
            // updated in place.
            if (GetDocumentPropValue(key, customProps as DocumentProperties) == null)
            {
                try
                {
                    // Add is called late-bound through IDispatch on the collection. The arguments
                    // are name, LinkToContent false, string type and value.
                    Type typeDocumentProperties = customProps.GetType();
                    object[] args = { key, false, MsoDocProperties.msoPropertyTypeString, value };
                    typeDocumentProperties.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProps, args);
                    if (customProps != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(customProps);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    // Only the first property whose name matches is updated, and its type stays
                    // string.
                    foreach (DocumentProperty prop in (DocumentProperties)customProps)
                    {
                        if (prop.Name == key)
                        {
                            prop.Value = value;
                            if (customProps != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(customProps);
                            return true;
                        }
                    }
                }
                catch (Exception) { }
            }

            if (customProps != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(customProps);
            return false;
        }

        /// <summary>
        /// Returns the value of the last property whose name equals key, as a string, or null when
        /// none matches. The collection fetched here is released before return.
        /// </summary>
        private string GetDocumentPropValue(string key, object doc)
        {
            // retrieve the document property collection origin is from the document.
            DocumentProperties customProps = null;
            string valStr = null;

            if (WordApp != null) customProps = (DocumentProperties)((Microsoft.Office.Interop.Word.Document)doc).CustomDocumentProperties;
            if (ExcelApp != null) customProps = (DocumentProperties)((Microsoft.Office.Interop.Excel.Workbook)doc).CustomDocumentProperties;
            if (PowerPointApp != null) customProps = (DocumentProperties)((Microsoft.Office.Interop.PowerPoint.Presentation)doc).CustomDocumentProperties;

            if (customProps == null) return null;

            foreach (DocumentProperty prop in customProps)
            {
                if (prop.Name == key)
                    valStr = prop.Value.ToString();
            }
            if (customProps != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(customProps);
            return valStr;
        }

        /// <summary>
        /// This overload is picked when the static argument type is DocumentProperties. It does not
        /// release the collection, because the caller owns it.
        /// </summary>
        private string GetDocumentPropValue(string key, Microsoft.Office.Core.DocumentProperties properties)
        {
            if (properties == null) return null;
            string valStr = null;

            foreach (DocumentProperty prop in properties)
            {
                if (prop.Name == key)
                    valStr = prop.Value.ToString();
            }
            return valStr;
        }

        /// <summary>
        /// Clearing Saved makes the host treat the document as changed, so Save writes the new
        /// custom properties to the file even when no content was edited.
        /// </summary>
        private void SaveMySelf()
        {
            if (WordApp != null)
            {
                WordApp.ActiveDocument.Saved = false;
                WordApp.ActiveDocument.Save();
            }
            if (PowerPointApp != null)
            {
                PowerPointApp.ActivePresentation.Saved = Microsoft.Office.Core.MsoTriState.msoFalse;
                PowerPointApp.ActivePresentation.Save();
            }
            if (ExcelApp != null)
            {
                ExcelApp.ActiveWorkbook.Saved = false;
                ExcelApp.ActiveWorkbook.Save();
            }
        }

        #endregion

        #region Utility functions

        /// <summary>
        /// theUser changes only on a successful authentication. A failed attempt keeps the earlier
        /// user for the next dialog.
        /// </summary>
        private void fd_onAuthenticationCompleted(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser)
        {
            if (Result.Status == Cyrivik.APICore.TypeSafeEnums.OperationExitStatus.Success)
                theUser = CurrentAuthenticatedUser;
        }

        private void btnAbout_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
        }

        private void adxEvents_WindowActivate(object sender, object hostObj, object window)
        {
           
        }

        private void adxEvents_DocumentOpen(object sender, object hostObj)
        {
            
        }

        /// <summary>
        /// Checks that all nine cloud properties exist. After the first missing one, IsComplete
        /// stays false and the remaining lookups are skipped. Only existence is checked, so an
        /// empty value still counts. A null collection gives false, which sends SaveToCyrivik to
        /// the browser dialog.
        /// </summary>
        private bool IsMySetComplete(object doc)
        {
            // Fetch all of custom document properties value of my set.
            object customProps = null;
            bool IsComplete = true;

            if (WordApp != null) customProps = ((Microsoft.Office.Interop.Word.Document)doc).CustomDocumentProperties;
            if (ExcelApp != null) customProps = ((Microsoft.Office.Interop.Excel.Workbook)doc).CustomDocumentProperties;
            if (PowerPointApp != null) customProps = ((Microsoft.Office.Interop.PowerPoint.Presentation)doc).CustomDocumentProperties;

            if (customProps == null) return false;


            // Determine if all proprty is indeed exist or not
            if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_CHECKSUM, customProps as DocumentProperties) == null)
                IsComplete = false;
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_CREATED_BY, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_CREATION_DATE, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_DOC_VERSION, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_DOWNLOAD_DATE, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_FILE_NAME, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_LAST_MOD_BY, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_LAST_MOD_DATE, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }
            if (IsComplete)
            {
                if (GetDocumentPropValue(DocumentAttributes.CYRIVIK_TAG, customProps as DocumentProperties) == null)
                    IsComplete = false;
            }

            if (customProps != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(customProps);
            return IsComplete;
        }
        #endregion
    }
}
