/*
 * A fixed-size modal sign-in form. Log in, or Enter through AcceptButton, checks that both fields
 * are filled, disables the inputs and passes the credentials to the API core shared in
 * SessionLifetimeStuff. The core's callback, lgd_AuthenticationCompleted, then either forwards the
 * result with the remember-box state and closes the form, or shows the error and enables the
 * inputs again. Escape clicks Cancel through CancelButton, so it takes the same path as the Cancel
 * button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.OfficeCloud.UI.Events;

namespace Cyrivik.OfficeCloud.UI.Dialogs
{
    /// <summary>
    /// Signs the user in with user name and password. The first sign-in of the session creates
    /// the API core (SessionLifetimeStuff.APICore), later ones sign in again on it. A successful
    /// sign-in raises onAuthenticationCompleted and closes the dialog; an error stays open with
    /// its message; Cancel closes it and raises onLoginCancelled.
    /// </summary>
    public class CyrivikLoginDialog : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkRemember;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnCancel;

        public event LoginCancelledEventHandler onLoginCancelled;
        public event AuthenticationCompletedForOfficeEventHandler onAuthenticationCompleted;

        private IContainer components = null;

        public CyrivikLoginDialog()
        {
            InitializeComponent();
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
            this.label2 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkRemember = new System.Windows.Forms.CheckBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "User Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(88, 12);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(220, 20);
            this.txtUserName.TabIndex = 1;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(88, 41);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(220, 20);
            this.txtPassword.TabIndex = 3;
            // 
            // chkRemember
            // 
            this.chkRemember.AutoSize = true;
            this.chkRemember.Location = new System.Drawing.Point(88, 70);
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.Size = new System.Drawing.Size(95, 17);
            this.chkRemember.TabIndex = 4;
            this.chkRemember.Text = "Remember me";
            this.chkRemember.UseVisualStyleBackColor = true;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(152, 98);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "Log in";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(233, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CyrivikLoginDialog
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(320, 133);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.chkRemember);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CyrivikLoginDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Office Cloud | Log in";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Cancel is left out, so the user can still close the dialog while a sign-in request is
        /// pending.
        /// </summary>
        void MakeUIEnabled(bool enabled)
        {
            this.txtUserName.Enabled = enabled;
            this.txtPassword.Enabled = enabled;
            this.chkRemember.Enabled = enabled;
            this.btnLogin.Enabled = enabled;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Only empty text is refused; a name or password made of spaces passes and is sent as
            // typed.
            if (txtUserName.Text.CompareTo("") == 0 || txtPassword.Text.CompareTo("") == 0)
            {
                MessageBox.Show(this, "Please enter your user name and password.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The inputs stay disabled until the callback re-enables them on failure or the form
            // closes on success, so a second click cannot start a parallel sign-in.
            MakeUIEnabled(false);
            // The completion handler belongs to this form, so the API core raises it on the UI
            // thread, after this click has returned and the new core is stored.
            if (SessionLifetimeStuff.APICore == null)
                SessionLifetimeStuff.APICore = new Cyrivik.APICore.Cyrivik(txtUserName.Text, txtPassword.Text, lgd_AuthenticationCompleted, null);
            else
                SessionLifetimeStuff.APICore.Authenticate(txtUserName.Text, txtPassword.Text, lgd_AuthenticationCompleted, null);
        }

        /// <summary>
        /// This is the API core's completion callback for both the new-core path and the
        /// re-authenticate path. Result.Status alone picks the branch, and CurrentAuthenticatedUser
        /// is passed on untouched.
        /// </summary>
        void lgd_AuthenticationCompleted(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser)
        {
            if (Result.Status == OperationExitStatus.Success)
            {
                // The remember flag is read when the sign-in completes, not when Log in is
                // clicked. The box is disabled in between, so it still holds its state from the
                // click.
                if (onAuthenticationCompleted != null) onAuthenticationCompleted(Result, CurrentAuthenticatedUser, chkRemember.Checked);
                this.Close();
            }
            else
            {
                // A wrong password, a guest account and a failed request all stay in the dialog.
                MessageBox.Show(this, Result.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MakeUIEnabled(true);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The dialog is closed first, so that the caller can close itself in the handler.
            this.Close();
            if (onLoginCancelled != null) onLoginCancelled();
        }
    }
}
