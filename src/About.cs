/*
 * Builds a fixed-size dialog, centered on its parent, that shows a localized name string, the
 * running assembly's version and an OK button; clicking OK or pressing Enter closes it with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Help > About: the program's name and version, and an OK button.
    /// </summary>
    public class About : System.Windows.Forms.Form
    {
        private Label labelName;
        private Label labelVersion;
        private Button buttonOK;

        public About()
        {
            this.labelName = new Label();
            this.labelVersion = new Label();
            this.buttonOK = new Button();
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.Location = new Point(16, 16);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(320, 24);
            this.labelName.Text = Language.getString(3792);
            this.labelVersion.Location = new Point(16, 48);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(320, 24);
            // Reads the version of the assembly that holds this class, so the shown text follows
            // the build's assembly version and needs no string table entry.
            this.labelVersion.Text = typeof(About).Assembly.GetName().Version.ToString();
            // With a DialogResult set, a click closes the form when it is shown modally, with no
            // Click handler needed.
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(128, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(96, 26);
            this.buttonOK.Text = "OK";
            // Makes Enter press OK.
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(352, 128);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            // CenterParent takes effect when the dialog is shown with ShowDialog over an owner.
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Language.getString(3825);
        }
    }
}
