/*
 * A fixed-size dialog that shows release notes read-only and a release link. The OK button closes
 * it with DialogResult.OK. Clicking the link hands the link text to the shell.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    /// <summary>
    /// Tells the user that a newer version of the add-in exists, with its release notes and the
    /// link to get it.
    /// </summary>
    public class NewVersion : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtReleaseNotes;
        private System.Windows.Forms.LinkLabel lnkRelease;
        private System.Windows.Forms.Button btnOK;

        private IContainer components = null;

        public NewVersion(string releaseLink, string releaseNotes)
        {
            InitializeComponent();
            // The link's displayed text is the address that lnkRelease_LinkClicked opens, so it
            // must be a target that Process.Start can launch.
            this.lnkRelease.Text = releaseLink;
            this.txtReleaseNotes.Text = releaseNotes;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtReleaseNotes = new System.Windows.Forms.TextBox();
            this.lnkRelease = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(231, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "A new version of Office Cloud is available.";
            // 
            // txtReleaseNotes
            // 
            this.txtReleaseNotes.Location = new System.Drawing.Point(12, 34);
            this.txtReleaseNotes.Multiline = true;
            this.txtReleaseNotes.Name = "txtReleaseNotes";
            this.txtReleaseNotes.ReadOnly = true;
            this.txtReleaseNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtReleaseNotes.Size = new System.Drawing.Size(396, 110);
            this.txtReleaseNotes.TabIndex = 1;
            // 
            // lnkRelease
            // 
            this.lnkRelease.AutoEllipsis = true;
            this.lnkRelease.Location = new System.Drawing.Point(12, 155);
            this.lnkRelease.Name = "lnkRelease";
            this.lnkRelease.Size = new System.Drawing.Size(315, 18);
            this.lnkRelease.TabIndex = 2;
            this.lnkRelease.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRelease_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(333, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // NewVersion
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 185);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lnkRelease);
            this.Controls.Add(this.txtReleaseNotes);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Office Cloud | New version";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private void lnkRelease_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The shell opens the text with its default handler. If that fails, for example
                // because nothing is registered for the text, the error is shown and the dialog
                // stays open.
                Process.Start(this.lnkRelease.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
