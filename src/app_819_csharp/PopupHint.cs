/*
 * Shows a topmost tool window with one hint and a checkbox. OK stores a per-user flag that turns
 * the hint off when the box is checked, then closes the window.
 */
using System;
using System.Windows.Forms;

namespace app_819_csharp
{
    /// <summary>
    /// The hint shown when the main window appears, until the user asks not to see it again.
    /// </summary>
    public class PopupHint : Form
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

        private void InitializeComponent()
        {
            this.lblHint = new System.Windows.Forms.Label();
            this.chkDontShow = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Location = new System.Drawing.Point(12, 12);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(240, 13);
            this.lblHint.TabIndex = 0;
            this.lblHint.Text = "Right-click on a channel for more options.";
            // 
            // chkDontShow
            // 
            this.chkDontShow.AutoSize = true;
            this.chkDontShow.Location = new System.Drawing.Point(15, 40);
            this.chkDontShow.Name = "chkDontShow";
            this.chkDontShow.Size = new System.Drawing.Size(160, 17);
            this.chkDontShow.TabIndex = 1;
            this.chkDontShow.Text = "Don't show this again";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(177, 66);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // PopupHint
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 101);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.chkDontShow);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PopupHint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hint";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.CheckBox chkDontShow;
        private System.Windows.Forms.Button btnOK;

        public PopupHint()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Form1_Shown skips the hint once "ShowHint" parses as false.
            if (chkDontShow.Checked)
            {
                // UserAppDataRegistry is a per-user key under the company, product and version,
                // and the bool is stored there as the text False.
                Application.UserAppDataRegistry.SetValue("ShowHint", false);
            }
            // Needed because btnOK has no DialogResult; an unchecked box writes nothing, so any
            // earlier stored value stays.
            Close();
        }
    }
}
