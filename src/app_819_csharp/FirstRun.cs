/*
 * Asks for NTSC or PAL in a modal dialog, with NTSC preselected, and exposes the answer in bPAL
 * after it closes. The OK button's Click handler records the choice, and the button's DialogResult
 * then ends ShowDialog with OK.
 */
using System;
using System.Windows.Forms;

namespace app_819_csharp
{
    /// <summary>
    /// Asked at the first start: the video system the channels use until it is changed in
    /// Settings.
    /// </summary>
    public class FirstRun : Form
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
            this.lblQuestion = new System.Windows.Forms.Label();
            this.radNTSC = new System.Windows.Forms.RadioButton();
            this.radPAL = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new System.Drawing.Point(12, 12);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(220, 13);
            this.lblQuestion.TabIndex = 0;
            this.lblQuestion.Text = "Which video system do your cameras use?";
            // 
            // radNTSC
            // 
            this.radNTSC.AutoSize = true;
            this.radNTSC.Checked = true;
            this.radNTSC.Location = new System.Drawing.Point(24, 36);
            this.radNTSC.Name = "radNTSC";
            this.radNTSC.Size = new System.Drawing.Size(54, 17);
            this.radNTSC.TabIndex = 1;
            this.radNTSC.TabStop = true;
            this.radNTSC.Text = "NTSC";
            // 
            // radPAL
            // 
            this.radPAL.AutoSize = true;
            this.radPAL.Location = new System.Drawing.Point(24, 59);
            this.radPAL.Name = "radPAL";
            this.radPAL.Size = new System.Drawing.Size(45, 17);
            this.radPAL.TabIndex = 2;
            this.radPAL.Text = "PAL";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(157, 82);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FirstRun
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(244, 117);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.radNTSC);
            this.Controls.Add(this.radPAL);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirstRun";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Video System";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.RadioButton radNTSC;
        private System.Windows.Forms.RadioButton radPAL;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Stays false, meaning NTSC, unless OK is clicked while PAL is selected; closing the
        /// window from its title bar leaves it false.
        /// </summary>
        public bool bPAL;

        public FirstRun()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            bPAL = radPAL.Checked;
        }
    }
}
