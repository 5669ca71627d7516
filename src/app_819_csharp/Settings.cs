/*
 * Holds picture, video system, resolution, record format, encoder and motion controls, most of
 * them as public fields. ApplySettings copies brightness, contrast, hue, saturation, video system,
 * resolution, GOP and bitrate into s819chan. It then calls the FrameGrabber setters with a flat
 * channel number built from devid and channel. Apply runs it at once, while OK and Cancel close
 * the dialog with their DialogResult without calling it.
 */
using System;
using System.Windows.Forms;

namespace app_819_csharp
{
    /// <summary>
    /// One channel's mode (channel 1 to 16 on board devid), or one set for all 16 (channel -1).
    /// Form1 fills the controls and s819chan before ShowDialog and reads them back after OK.
    /// </summary>
    public class Settings : Form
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
        /// Each trackbar and radio button raises setting_Changed. The picture slider ranges come
        /// from FrameGrabber constants, while GOP runs from 1 to 120 and bitrate from 128 to 6000
        /// kbps.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblBrightness = new System.Windows.Forms.Label();
            this.trkBrightness = new System.Windows.Forms.TrackBar();
            this.lblContrast = new System.Windows.Forms.Label();
            this.trkContrast = new System.Windows.Forms.TrackBar();
            this.lblHue = new System.Windows.Forms.Label();
            this.trkHue = new System.Windows.Forms.TrackBar();
            this.lblSaturation = new System.Windows.Forms.Label();
            this.trkSaturation = new System.Windows.Forms.TrackBar();
            this.lblSensitivity = new System.Windows.Forms.Label();
            this.trkSensitivity = new System.Windows.Forms.TrackBar();
            this.grpVidSys = new System.Windows.Forms.GroupBox();
            this.radNTSC = new System.Windows.Forms.RadioButton();
            this.radPAL = new System.Windows.Forms.RadioButton();
            this.grpResolution = new System.Windows.Forms.GroupBox();
            this.radioQCIF = new System.Windows.Forms.RadioButton();
            this.radioCIF = new System.Windows.Forms.RadioButton();
            this.radioD1 = new System.Windows.Forms.RadioButton();
            this.grpFormat = new System.Windows.Forms.GroupBox();
            this.radioAviV = new System.Windows.Forms.RadioButton();
            this.radioAviAV = new System.Windows.Forms.RadioButton();
            this.radioMp4 = new System.Windows.Forms.RadioButton();
            this.radio264 = new System.Windows.Forms.RadioButton();
            this.grpEncode = new System.Windows.Forms.GroupBox();
            this.lblGOP = new System.Windows.Forms.Label();
            this.trkGOP = new System.Windows.Forms.TrackBar();
            this.lblBitrate = new System.Windows.Forms.Label();
            this.trkBitrate = new System.Windows.Forms.TrackBar();
            this.lblWarn = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trkBrightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkContrast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkHue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkSaturation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkGOP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkBitrate)).BeginInit();
            this.SuspendLayout();
            // 
            // lblBrightness
            // 
            this.lblBrightness.AutoSize = true;
            this.lblBrightness.Location = new System.Drawing.Point(12, 12);
            this.lblBrightness.Name = "lblBrightness";
            this.lblBrightness.TabIndex = 0;
            this.lblBrightness.Text = "Brightness";
            // 
            // trkBrightness
            // 
            this.trkBrightness.Location = new System.Drawing.Point(12, 28);
            this.trkBrightness.Minimum = FrameGrabber.S819_BRIGHTNESS_MIN;
            this.trkBrightness.Maximum = FrameGrabber.S819_BRIGHTNESS_MAX;
            this.trkBrightness.Name = "trkBrightness";
            this.trkBrightness.Size = new System.Drawing.Size(230, 45);
            this.trkBrightness.TabIndex = 1;
            this.trkBrightness.TickFrequency = 16;
            this.trkBrightness.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblContrast
            // 
            this.lblContrast.AutoSize = true;
            this.lblContrast.Location = new System.Drawing.Point(12, 76);
            this.lblContrast.Name = "lblContrast";
            this.lblContrast.TabIndex = 2;
            this.lblContrast.Text = "Contrast";
            // 
            // trkContrast
            // 
            this.trkContrast.Location = new System.Drawing.Point(12, 92);
            this.trkContrast.Minimum = FrameGrabber.S819_CONTRAST_MIN;
            this.trkContrast.Maximum = FrameGrabber.S819_CONTRAST_MAX;
            this.trkContrast.Name = "trkContrast";
            this.trkContrast.Size = new System.Drawing.Size(230, 45);
            this.trkContrast.TabIndex = 3;
            this.trkContrast.TickFrequency = 16;
            this.trkContrast.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblHue
            // 
            this.lblHue.AutoSize = true;
            this.lblHue.Location = new System.Drawing.Point(12, 140);
            this.lblHue.Name = "lblHue";
            this.lblHue.TabIndex = 4;
            this.lblHue.Text = "Hue";
            // 
            // trkHue
            // 
            this.trkHue.Location = new System.Drawing.Point(12, 156);
            this.trkHue.Minimum = FrameGrabber.S819_HUE_MIN;
            this.trkHue.Maximum = FrameGrabber.S819_HUE_MAX;
            this.trkHue.Name = "trkHue";
            this.trkHue.Size = new System.Drawing.Size(230, 45);
            this.trkHue.TabIndex = 5;
            this.trkHue.TickFrequency = 16;
            this.trkHue.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblSaturation
            // 
            this.lblSaturation.AutoSize = true;
            this.lblSaturation.Location = new System.Drawing.Point(12, 204);
            this.lblSaturation.Name = "lblSaturation";
            this.lblSaturation.TabIndex = 6;
            this.lblSaturation.Text = "Saturation";
            // 
            // trkSaturation
            // 
            this.trkSaturation.Location = new System.Drawing.Point(12, 220);
            this.trkSaturation.Minimum = FrameGrabber.S819_SATURATION_MIN;
            this.trkSaturation.Maximum = FrameGrabber.S819_SATURATION_MAX;
            this.trkSaturation.Name = "trkSaturation";
            this.trkSaturation.Size = new System.Drawing.Size(230, 45);
            this.trkSaturation.TabIndex = 7;
            this.trkSaturation.TickFrequency = 16;
            this.trkSaturation.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblSensitivity
            // 
            this.lblSensitivity.AutoSize = true;
            this.lblSensitivity.Location = new System.Drawing.Point(12, 268);
            this.lblSensitivity.Name = "lblSensitivity";
            this.lblSensitivity.TabIndex = 8;
            this.lblSensitivity.Text = "Motion sensitivity";
            // 
            // trkSensitivity
            // 
            this.trkSensitivity.Location = new System.Drawing.Point(12, 284);
            this.trkSensitivity.Minimum = FrameGrabber.S819_MV_SENSITIVITY_MIN;
            this.trkSensitivity.Maximum = FrameGrabber.S819_MV_SENSITIVITY_MAX;
            this.trkSensitivity.Name = "trkSensitivity";
            this.trkSensitivity.Size = new System.Drawing.Size(230, 45);
            this.trkSensitivity.TabIndex = 9;
            this.trkSensitivity.TickFrequency = 1;
            this.trkSensitivity.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // grpVidSys
            // 
            this.grpVidSys.Controls.Add(this.radNTSC);
            this.grpVidSys.Controls.Add(this.radPAL);
            this.grpVidSys.Location = new System.Drawing.Point(260, 12);
            this.grpVidSys.Name = "grpVidSys";
            this.grpVidSys.Size = new System.Drawing.Size(240, 45);
            this.grpVidSys.TabIndex = 10;
            this.grpVidSys.TabStop = false;
            this.grpVidSys.Text = "Video System";
            // 
            // radNTSC
            // 
            this.radNTSC.Location = new System.Drawing.Point(10, 18);
            this.radNTSC.Name = "radNTSC";
            this.radNTSC.Size = new System.Drawing.Size(70, 20);
            this.radNTSC.TabIndex = 11;
            this.radNTSC.Text = "NTSC";
            this.radNTSC.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radPAL
            // 
            this.radPAL.Location = new System.Drawing.Point(90, 18);
            this.radPAL.Name = "radPAL";
            this.radPAL.Size = new System.Drawing.Size(70, 20);
            this.radPAL.TabIndex = 12;
            this.radPAL.Text = "PAL";
            this.radPAL.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // grpResolution
            // 
            this.grpResolution.Controls.Add(this.radioQCIF);
            this.grpResolution.Controls.Add(this.radioCIF);
            this.grpResolution.Controls.Add(this.radioD1);
            this.grpResolution.Location = new System.Drawing.Point(260, 62);
            this.grpResolution.Name = "grpResolution";
            this.grpResolution.Size = new System.Drawing.Size(240, 45);
            this.grpResolution.TabIndex = 13;
            this.grpResolution.TabStop = false;
            this.grpResolution.Text = "Resolution";
            // 
            // radioQCIF
            // 
            this.radioQCIF.Location = new System.Drawing.Point(10, 18);
            this.radioQCIF.Name = "radioQCIF";
            this.radioQCIF.Size = new System.Drawing.Size(60, 20);
            this.radioQCIF.TabIndex = 14;
            this.radioQCIF.Text = "QCIF";
            this.radioQCIF.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radioCIF
            // 
            this.radioCIF.Location = new System.Drawing.Point(80, 18);
            this.radioCIF.Name = "radioCIF";
            this.radioCIF.Size = new System.Drawing.Size(60, 20);
            this.radioCIF.TabIndex = 15;
            this.radioCIF.Text = "CIF";
            this.radioCIF.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radioD1
            // 
            this.radioD1.Location = new System.Drawing.Point(150, 18);
            this.radioD1.Name = "radioD1";
            this.radioD1.Size = new System.Drawing.Size(60, 20);
            this.radioD1.TabIndex = 16;
            this.radioD1.Text = "D1";
            this.radioD1.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // grpFormat
            // 
            this.grpFormat.Controls.Add(this.radioAviV);
            this.grpFormat.Controls.Add(this.radioAviAV);
            this.grpFormat.Controls.Add(this.radioMp4);
            this.grpFormat.Controls.Add(this.radio264);
            this.grpFormat.Location = new System.Drawing.Point(260, 274);
            this.grpFormat.Name = "grpFormat";
            this.grpFormat.Size = new System.Drawing.Size(240, 70);
            this.grpFormat.TabIndex = 17;
            this.grpFormat.TabStop = false;
            this.grpFormat.Text = "Record Format";
            // 
            // radioAviV
            // 
            this.radioAviV.Location = new System.Drawing.Point(10, 18);
            this.radioAviV.Name = "radioAviV";
            this.radioAviV.Size = new System.Drawing.Size(95, 20);
            this.radioAviV.TabIndex = 18;
            this.radioAviV.Text = "AVI video";
            this.radioAviV.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radioAviAV
            // 
            this.radioAviAV.Location = new System.Drawing.Point(110, 18);
            this.radioAviAV.Name = "radioAviAV";
            this.radioAviAV.Size = new System.Drawing.Size(120, 20);
            this.radioAviAV.TabIndex = 19;
            this.radioAviAV.Text = "AVI audio+video";
            this.radioAviAV.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radioMp4
            // 
            this.radioMp4.Location = new System.Drawing.Point(10, 42);
            this.radioMp4.Name = "radioMp4";
            this.radioMp4.Size = new System.Drawing.Size(95, 20);
            this.radioMp4.TabIndex = 20;
            this.radioMp4.Text = "MP4";
            this.radioMp4.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // radio264
            // 
            this.radio264.Location = new System.Drawing.Point(110, 42);
            this.radio264.Name = "radio264";
            this.radio264.Size = new System.Drawing.Size(95, 20);
            this.radio264.TabIndex = 21;
            this.radio264.Text = "H.264";
            this.radio264.CheckedChanged += new System.EventHandler(this.setting_Changed);
            // 
            // grpEncode
            // 
            this.grpEncode.Controls.Add(this.lblGOP);
            this.grpEncode.Controls.Add(this.trkGOP);
            this.grpEncode.Controls.Add(this.lblBitrate);
            this.grpEncode.Controls.Add(this.trkBitrate);
            this.grpEncode.Location = new System.Drawing.Point(260, 112);
            this.grpEncode.Name = "grpEncode";
            this.grpEncode.Size = new System.Drawing.Size(240, 156);
            this.grpEncode.TabIndex = 22;
            this.grpEncode.TabStop = false;
            this.grpEncode.Text = "Encoder";
            // 
            // lblGOP
            // 
            this.lblGOP.AutoSize = true;
            this.lblGOP.Location = new System.Drawing.Point(10, 18);
            this.lblGOP.Name = "lblGOP";
            this.lblGOP.TabIndex = 23;
            this.lblGOP.Text = "GOP size";
            // 
            // trkGOP
            // 
            this.trkGOP.Location = new System.Drawing.Point(10, 34);
            this.trkGOP.Minimum = 1;
            this.trkGOP.Maximum = 120;
            this.trkGOP.Name = "trkGOP";
            this.trkGOP.Size = new System.Drawing.Size(220, 45);
            this.trkGOP.TabIndex = 24;
            this.trkGOP.TickFrequency = 10;
            this.trkGOP.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblBitrate
            // 
            this.lblBitrate.AutoSize = true;
            this.lblBitrate.Location = new System.Drawing.Point(10, 82);
            this.lblBitrate.Name = "lblBitrate";
            this.lblBitrate.TabIndex = 25;
            this.lblBitrate.Text = "Bitrate (kbps)";
            // 
            // trkBitrate
            // 
            this.trkBitrate.Location = new System.Drawing.Point(10, 98);
            this.trkBitrate.Minimum = 128;
            this.trkBitrate.Maximum = 6000;
            this.trkBitrate.Name = "trkBitrate";
            this.trkBitrate.Size = new System.Drawing.Size(220, 45);
            this.trkBitrate.TabIndex = 26;
            this.trkBitrate.TickFrequency = 500;
            this.trkBitrate.ValueChanged += new System.EventHandler(this.setting_Changed);
            // 
            // lblWarn
            // 
            this.lblWarn.ForeColor = System.Drawing.Color.Red;
            this.lblWarn.Location = new System.Drawing.Point(12, 350);
            this.lblWarn.Name = "lblWarn";
            this.lblWarn.Size = new System.Drawing.Size(488, 17);
            this.lblWarn.TabIndex = 27;
            this.lblWarn.Text = "The video system can't change while a channel of its group previews or records.";
            this.lblWarn.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(263, 374);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 28;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(344, 374);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 29;
            this.btnCancel.Text = "Cancel";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(425, 374);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 30;
            this.btnApply.Text = "&Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // Settings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(512, 409);
            this.Controls.Add(this.lblBrightness);
            this.Controls.Add(this.lblContrast);
            this.Controls.Add(this.lblHue);
            this.Controls.Add(this.lblSaturation);
            this.Controls.Add(this.lblSensitivity);
            this.Controls.Add(this.trkBrightness);
            this.Controls.Add(this.trkContrast);
            this.Controls.Add(this.trkHue);
            this.Controls.Add(this.trkSaturation);
            this.Controls.Add(this.trkSensitivity);
            this.Controls.Add(this.grpVidSys);
            this.Controls.Add(this.grpResolution);
            this.Controls.Add(this.grpFormat);
            this.Controls.Add(this.grpEncode);
            this.Controls.Add(this.lblWarn);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.trkBrightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkContrast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkHue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkSaturation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkGOP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkBitrate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblBrightness;
        public System.Windows.Forms.TrackBar trkBrightness;
        private System.Windows.Forms.Label lblContrast;
        public System.Windows.Forms.TrackBar trkContrast;
        private System.Windows.Forms.Label lblHue;
        public System.Windows.Forms.TrackBar trkHue;
        private System.Windows.Forms.Label lblSaturation;
        public System.Windows.Forms.TrackBar trkSaturation;
        private System.Windows.Forms.Label lblSensitivity;
        public System.Windows.Forms.TrackBar trkSensitivity;
        public System.Windows.Forms.GroupBox grpVidSys;
        public System.Windows.Forms.RadioButton radNTSC;
        public System.Windows.Forms.RadioButton radPAL;
        public System.Windows.Forms.GroupBox grpResolution;
        public System.Windows.Forms.RadioButton radioQCIF;
        public System.Windows.Forms.RadioButton radioCIF;
        public System.Windows.Forms.RadioButton radioD1;
        public System.Windows.Forms.GroupBox grpFormat;
        public System.Windows.Forms.RadioButton radioAviV;
        public System.Windows.Forms.RadioButton radioAviAV;
        public System.Windows.Forms.RadioButton radioMp4;
        public System.Windows.Forms.RadioButton radio264;
        public System.Windows.Forms.GroupBox grpEncode;
        private System.Windows.Forms.Label lblGOP;
        public System.Windows.Forms.TrackBar trkGOP;
        private System.Windows.Forms.Label lblBitrate;
        public System.Windows.Forms.TrackBar trkBitrate;
        public System.Windows.Forms.Label lblWarn;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Starts enabled; setting_Changed only turns it on, and btnApply_Click turns it off.
        /// </summary>
        public System.Windows.Forms.Button btnApply;
        /// <summary>
        /// Board index; each board takes MAX_CHANNELS consecutive flat channel numbers.
        /// </summary>
        public int devid;
        public int channel;
        public FrameGrabber.S819_CHAN s819chan;

        public Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the dialog into s819chan. One channel's mode and motion sensitivity go to the
        /// board at once; for all channels (channel -1) Form1 sends each mode itself, and the
        /// sensitivity goes to every channel of the board here.
        /// </summary>
        public void ApplySettings()
        {
            s819chan.cMode.bright = trkBrightness.Value;
            s819chan.cMode.contrast = trkContrast.Value;
            s819chan.cMode.hue = trkHue.Value;
            s819chan.cMode.saturation = trkSaturation.Value;
            // Anything but NTSC checked, including neither button, gives PAL.
            s819chan.cMode.tvs = radNTSC.Checked ? FrameGrabber.S819_TVSTANDARD.TVS_NTSC : FrameGrabber.S819_TVSTANDARD.TVS_PAL;
            // QCIF is tested first, then CIF; with neither checked the resolution falls to D1. The
            // record format radios are not read here.
            if (radioQCIF.Checked)
            {
                s819chan.psMode.resolution = FrameGrabber.S819_RESOLUTION.RES_QCIF;
            }
            else if (radioCIF.Checked)
            {
                s819chan.psMode.resolution = FrameGrabber.S819_RESOLUTION.RES_CIF;
            }
            else
            {
                s819chan.psMode.resolution = FrameGrabber.S819_RESOLUTION.RES_D1;
            }
            s819chan.psMode.gopSize = trkGOP.Value;
            s819chan.psMode.bitrate = trkBitrate.Value;
            // Flat channel numbers are 1-based per board. With 16 channels per board, board 1
            // channel 3 becomes 1*16+3 = 19, and board 0 covers 1 to 16.
            if (channel > 0)
            {
                FrameGrabber.SetMode((devid * FrameGrabber.MAX_CHANNELS) + channel, ref s819chan);
                FrameGrabber.SetMotionSensitivity((devid * FrameGrabber.MAX_CHANNELS) + channel, (uint)trkSensitivity.Value);
            }
            else
            {
                // The inclusive bounds match the 1-based numbering, so board d gets
                // d*MAX_CHANNELS+1 through d*MAX_CHANNELS+MAX_CHANNELS.
                for (int i = 1; i <= FrameGrabber.MAX_CHANNELS; i++)
                {
                    FrameGrabber.SetMotionSensitivity((devid * FrameGrabber.MAX_CHANNELS) + i, (uint)trkSensitivity.Value);
                }
            }
        }

        /// <summary>
        /// A radio switch raises this twice, once for each button, which is harmless because it
        /// only enables Apply.
        /// </summary>
        private void setting_Changed(object sender, EventArgs e)
        {
            // Form1 fills the controls before the dialog shows; only the user's changes count.
            if (Visible)
            {
                btnApply.Enabled = true;
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // OK has no Click handler, so only Apply sends from within this dialog; Apply then
            // stays disabled until the next user edit.
            ApplySettings();
            btnApply.Enabled = false;
        }
    }
}
