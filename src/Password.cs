/*
 * Shows a fixed-size login form and passes its result through the static fields user and pass, so
 * a caller reads them after the form closes rather than from the instance. The buttons carry
 * DialogResult values, and AcceptButton and CancelButton map Enter and Esc onto them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Login dialog shown when the terminal asks for one. OK stores both entries in user and
    /// pass; any other close leaves both empty, which SDserver.ConnectToSD reads as Cancel.
    /// </summary>
    public class Password : System.Windows.Forms.Form
    {
        public static string user = "";
        public static string pass = "";
        private Label labelUser;
        private Label labelPassword;
        private TextBox textBoxUser;
        private TextBox textBoxPassword;
        private Button buttonOK;
        private Button buttonCancel;

        public Password()
        {
            InitializeComponent();
            // Emptied when the dialog is made, so only OK leaves anything in them.
            user = "";
            pass = "";
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the controls exist and the fields are
        /// cleared before the text boxes are prefilled.
        /// </summary>
        public Password(string username, string password) : this()
        {
            textBoxUser.Text = username;
            textBoxPassword.Text = password;
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelUser = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelUser
            // 
            this.labelUser.Location = new System.Drawing.Point(16, 19);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(112, 20);
            this.labelUser.Text = "User";
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(16, 51);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(112, 20);
            this.labelPassword.Text = "Password";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(136, 16);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(160, 22);
            this.textBoxUser.TabIndex = 0;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(136, 48);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(160, 22);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(56, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(96, 26);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(168, 88);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(96, 26);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // Password
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(320, 130);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Password";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Language.getString(3792);
            this.ResumeLayout(false);
        }
        #endregion
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            user = textBoxUser.Text;
            pass = textBoxPassword.Text;
        }
    }
}
