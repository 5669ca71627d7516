/*
 * Shows a fixed, centered dialog of how-to text whose OK button, also the Enter key, closes it
 * with DialogResult OK.
 */
using System;
using System.Windows.Forms;

namespace app_819_csharp
{
    /// <summary>
    /// Help > How Do I: short how-to text.
    /// </summary>
    public class HelpBox : Form
    {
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
        /// The help label keeps a fixed 360 by 120 size without AutoSize, so longer text is clipped
        /// instead of growing the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHelp = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblHelp
            // 
            this.lblHelp.Location = new System.Drawing.Point(12, 12);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(360, 120);
            this.lblHelp.TabIndex = 0;
            this.lblHelp.Text = "Preview a channel: right-click it and choose Preview.\n" +
                "Record a channel: right-click it, choose Record and a file name; choose Record again to stop.\n" +
                "Record format, picture and encoder: right-click a channel and choose Settings.\n" +
                "All channels at once: Tools > Start All, Stop All or Settings All, or the keys ] and [.";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(297, 138);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // HelpBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 173);
            this.Controls.Add(this.lblHelp);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "How Do I";
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblHelp;
        private System.Windows.Forms.Button btnOK;

        public HelpBox()
        {
            InitializeComponent();
        }
    }
}
