using System;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Cyrivik.APICore.Objects;
using Cyrivik.OfficeCloud.UI.Dialogs;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.EventArguments;
using Cyrivik.OfficeCloud.UI.Enums;
using AddinExpress.MSO;

namespace TorraTro
{
    partial class TorraTro
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AuthenticatedUser theUser = null;
        private ADXRibbonTab adxRibbonTab1;
        private ADXRibbonGroup adxRibbonGroup1;
        private ADXRibbonButton btnOpen;
        private ADXRibbonButton btnSave;
        private ADXRibbonButton btnAbout;
        private ADXWordAppEvents adxWordEvents;
        private ADXExcelAppEvents adxExcelEvents;
        private ADXPowerPointAppEvents adxPowerPointEvents;
        private ADXRibbonGroup adxRibbonGroup2;
        private ADXRibbonButton btnDocumentInformation;

        private FileTypes OpenExt
        {
            get
            {
                FileTypes exts = new FileTypes();
                if (WordApp != null)
                {
                    exts.Add(new FileType() { Description = "All Word Documents", Ext = "" });
                    exts.Add(new FileType() { Description = "Word Documents", Ext = "docx" });
                    exts.Add(new FileType() { Description = "Word 97-2003 Documents", Ext = "doc" });
                    exts.Add(new FileType() { Description = "Text Files", Ext = "txt" });
                    exts.Add(new FileType() { Description = "OpenOffice Text", Ext = "odt" });
                }

                if (ExcelApp != null)
                {
                    exts.Add(new FileType() { Description = "All Excel Files", Ext = "" });
                    exts.Add(new FileType() { Description = "Excel Files", Ext = "xlsx" });
                    exts.Add(new FileType() { Description = "Excel 97-2003 File", Ext = "xls" });
                    exts.Add(new FileType() { Description = "CSV File", Ext = "csv" });
                }

                if (PowerPointApp != null)
                {
                    exts.Add(new FileType() { Description = "All PowerPoint Presentations", Ext = "" });
                    exts.Add(new FileType() { Description = "PowerPoint Presentation", Ext = "pptx" });
                    exts.Add(new FileType() { Description = "PowerPoint 97-2003 Presentation", Ext = "ppt" });
                    exts.Add(new FileType() { Description = "OpenDocument Presentation", Ext = "odp" });
                }

                return exts;
            }
        }
        private FileTypes SaveExt
        {
            get
            {
                FileTypes exts = new FileTypes();

                if (WordApp != null)
                {
                    string ext = new System.IO.FileInfo(WordApp.ActiveDocument.FullName).Extension.TrimStart('.');
                    exts.Add(new FileType() { Description = "Word Document", Ext = ext });
                }

                if (ExcelApp != null)
                {
                    string ext = new System.IO.FileInfo(ExcelApp.ActiveWorkbook.Name).Extension.TrimStart('.');
                    exts.Add(new FileType() { Description = "Excel File", Ext = ext });
                }

                if (PowerPointApp != null)
                {
                    string ext = new System.IO.FileInfo(PowerPointApp.ActivePresentation.FullName).Extension.TrimStart('.');
                    exts.Add(new FileType() { Description = "PowerPoint Presentation", Ext = ext });
                }

                return exts;
            }
        }
        private object TheDocumentObject
        {
            get
            {
                if (WordApp != null)
                    return WordApp.ActiveDocument;
                else if (PowerPointApp != null)
                    return PowerPointApp.ActivePresentation;
                else return ExcelApp.ActiveWorkbook;
            }
        }
        private ADXRibbonButton btnSaveAs;
        private System.Windows.Forms.ImageList imageList1;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorraTro));
            this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.btnOpen = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnSave = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.btnSaveAs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.btnDocumentInformation = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroup2 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.btnAbout = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxWordEvents = new AddinExpress.MSO.ADXWordAppEvents(this.components);
            this.adxExcelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.adxPowerPointEvents = new AddinExpress.MSO.ADXPowerPointAppEvents(this.components);
            // 
            // adxRibbonTab1
            // 
            this.adxRibbonTab1.Caption = "Cyrivik";
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup2);
            this.adxRibbonTab1.Id = "adxRibbonTab_314b4c82f7234b2398d2cc8d5af32ab4";
            this.adxRibbonTab1.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Caption = "Office Cloud";
            this.adxRibbonGroup1.Controls.Add(this.btnOpen);
            this.adxRibbonGroup1.Controls.Add(this.btnSave);
            this.adxRibbonGroup1.Controls.Add(this.btnSaveAs);
            this.adxRibbonGroup1.Controls.Add(this.btnDocumentInformation);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_b00337302dc54809b72e31a6e9d27a8a";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            // 
            // btnOpen
            // 
            this.btnOpen.Caption = "Open from Cloud";
            this.btnOpen.Id = "adxRibbonButton_d889c40c7322494ea1db0aed04bbc20c";
            this.btnOpen.Image = 1;
            this.btnOpen.ImageList = this.imageList1;
            this.btnOpen.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnOpen.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.btnOpen.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxcsBig;
            this.btnOpen.SuperTip = "Open from Cyrivik.";
            this.btnOpen.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnOpen_OnClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "AboutCyrivik.png");
            this.imageList1.Images.SetKeyName(1, "OpenFromCloud.png");
            this.imageList1.Images.SetKeyName(2, "SaveAsCloud.png");
            this.imageList1.Images.SetKeyName(3, "SaveToCloud.png");
            // 
            // btnSave
            // 
            this.btnSave.Caption = "Save to Cloud";
            this.btnSave.Id = "adxRibbonButton_e924dd6f57eb4917a47c1c894869f749";
            this.btnSave.Image = 3;
            this.btnSave.ImageList = this.imageList1;
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnSave.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.btnSave.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxcsBig;
            this.btnSave.SuperTip = "Save current document in Cyrivik.";
            this.btnSave.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnSave_OnClick);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Caption = "Save as";
            this.btnSaveAs.Id = "btnSaveAs";
            this.btnSaveAs.Image = 2;
            this.btnSaveAs.ImageList = this.imageList1;
            this.btnSaveAs.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnSaveAs.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.btnSaveAs.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxcsBig;
            this.btnSaveAs.SuperTip = "Make a copy of this document and save in Cyrivik.";
            this.btnSaveAs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnSaveAs_OnClick);
            // 
            // btnDocumentInformation
            // 
            this.btnDocumentInformation.Caption = "Document Information";
            this.btnDocumentInformation.Id = "adxRibbonButton_bc2a8a3860dc4d859db3f93df1f07125";
            this.btnDocumentInformation.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnDocumentInformation.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.btnDocumentInformation.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxcsBig;
            this.btnDocumentInformation.Visible = false;
            // 
            // adxRibbonGroup2
            // 
            this.adxRibbonGroup2.Caption = "Cyrivik";
            this.adxRibbonGroup2.Controls.Add(this.btnAbout);
            this.adxRibbonGroup2.Id = "adxRibbonGroup_933d717bca714d7fb14f1272992e818f";
            this.adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup2.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.adxRibbonGroup2.Visible = false;
            // 
            // btnAbout
            // 
            this.btnAbout.Caption = "About";
            this.btnAbout.Id = "adxRibbonButton_cbba239ba80d467a8aa3b2b67b1f218b";
            this.btnAbout.Image = 0;
            this.btnAbout.ImageList = this.imageList1;
            this.btnAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.btnAbout.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord | AddinExpress.MSO.ADXRibbons.adxrbExcel | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint;
            this.btnAbout.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxcsBig;
            this.btnAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnAbout_OnClick);
            // 
            // adxWordEvents
            // 
            this.adxWordEvents.DocumentOpen += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxEvents_DocumentOpen);
            this.adxWordEvents.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxEvents_WindowActivate);
            // 
            // adxExcelEvents
            // 
            this.adxExcelEvents.WorkbookOpen += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxEvents_DocumentOpen);
            this.adxExcelEvents.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxEvents_WindowActivate);
            // 
            // adxPowerPointEvents
            // 
            this.adxPowerPointEvents.PresentationOpen += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxEvents_DocumentOpen);
            this.adxPowerPointEvents.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxEvents_WindowActivate);
            // 
            // TorraTro
            // 
            this.AddinName = "TorraTro";
            this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)(((AddinExpress.MSO.ADXOfficeHostApp.ohaWord | AddinExpress.MSO.ADXOfficeHostApp.ohaExcel) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint)));

        }

        #endregion

        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        #endregion

        /// <summary>
        /// Returns a typed reference to the add-in instance created by the Add-in Express Add-in Module
        /// </summary>
        public static TorraTro CurrentInstance
        {
            get
            {
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as TorraTro;
            }
        }

        public Microsoft.Office.Interop.Excel._Application ExcelApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.Excel._Application;
            }
        }

        public Microsoft.Office.Interop.Word._Application WordApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.Word._Application;
            }
        }

        public Microsoft.Office.Interop.PowerPoint._Application PowerPointApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.PowerPoint._Application;
            }
        }
    }
}
