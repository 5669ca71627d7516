/*
 * Shows one panel per capture channel of the selected board and controls the FrameGrabber library
 * for each channel: live preview, recording and motion-flag overlays. Previewing starts a
 * channel's YUV stream. Recording runs DoRecord on its own thread, which pulls H.264 and optional
 * audio buffers into an AVI, MP4 or raw file until the channel's bRec entry is cleared. Motion
 * flags come in through MVFlagCB and are drawn as rectangles on a pool thread. The per-channel
 * arrays share one index, the panel's Tag, which ChangeBoard assigns; Form1_Load must run
 * ChangeBoard before any menu handler can cast a Tag to int. Stopping a recording always follows
 * the same order: clear bRec, then Join the thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace app_819_csharp
{
    /// <summary>
    /// Channel indexes here are 0-based and match panel order. The library's channel number is the
    /// index plus one, and for SetMode, GetMotionSensitivity and GetSignalStatus it is offset by
    /// current_board * MAX_CHANNELS.
    /// </summary>
    public class Form1 : Form
    {

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false the call comes from finalization, so the designer container
            // and its managed children are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.previewStart = new System.Windows.Forms.ToolStripMenuItem();
            this.recordStart = new System.Windows.Forms.ToolStripMenuItem();
            this.MVFlagStart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.settingsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.devicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device6ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device7ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.device8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.MVFlagOnAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MVFlagOffAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.startSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MVFlagOnSelectedStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MVFlagOffSelectedStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.videoStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.rightClickOnChannelForMoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.howDoIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.timerDrvSpace = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Location = new System.Drawing.Point(3, 27);
            this.panel1.Margin = new System.Windows.Forms.Padding(1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(234, 160);
            this.panel1.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previewStart,
            this.recordStart,
            this.MVFlagStart,
            this.toolStripSeparator4,
            this.toolStripSeparator3,
            this.settingsToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(117, 104);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // previewStart
            // 
            this.previewStart.Name = "previewStart";
            this.previewStart.Size = new System.Drawing.Size(116, 22);
            this.previewStart.Text = "Preview";
            this.previewStart.Click += new System.EventHandler(this.previewStart_Click);
            // 
            // recordStart
            // 
            this.recordStart.Name = "recordStart";
            this.recordStart.Size = new System.Drawing.Size(116, 22);
            this.recordStart.Text = "Record";
            this.recordStart.Click += new System.EventHandler(this.recordStart_Click);
            // 
            // MVFlagStart
            // 
            this.MVFlagStart.Name = "MVFlagStart";
            this.MVFlagStart.Size = new System.Drawing.Size(116, 22);
            this.MVFlagStart.Text = "MVFlag";
            this.MVFlagStart.Click += new System.EventHandler(this.mVFlagToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(113, 6);
            this.toolStripSeparator4.Visible = false;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(113, 6);
            // 
            // settingsToolStripMenuItem1
            // 
            this.settingsToolStripMenuItem1.Name = "settingsToolStripMenuItem1";
            this.settingsToolStripMenuItem1.Size = new System.Drawing.Size(116, 22);
            this.settingsToolStripMenuItem1.Text = "&Settings";
            this.settingsToolStripMenuItem1.Click += new System.EventHandler(this.settingsToolStripMenuItem1_Click);
            // 
            // panel3
            // 
            this.panel3.ContextMenuStrip = this.contextMenuStrip1;
            this.panel3.Location = new System.Drawing.Point(476, 27);
            this.panel3.Margin = new System.Windows.Forms.Padding(1);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(234, 160);
            this.panel3.TabIndex = 2;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.devicesToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(984, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // devicesToolStripMenuItem
            // 
            this.devicesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.device1ToolStripMenuItem,
            this.device2ToolStripMenuItem,
            this.device3ToolStripMenuItem,
            this.device4ToolStripMenuItem,
            this.device5ToolStripMenuItem,
            this.device6ToolStripMenuItem,
            this.device7ToolStripMenuItem,
            this.device8ToolStripMenuItem});
            this.devicesToolStripMenuItem.Name = "devicesToolStripMenuItem";
            this.devicesToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.devicesToolStripMenuItem.Text = "&Devices";
            // 
            // device1ToolStripMenuItem
            // 
            this.device1ToolStripMenuItem.Name = "device1ToolStripMenuItem";
            this.device1ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device1ToolStripMenuItem.Text = "812 Device 1";
            this.device1ToolStripMenuItem.Click += new System.EventHandler(this.device1ToolStripMenuItem_Click);
            // 
            // device2ToolStripMenuItem
            // 
            this.device2ToolStripMenuItem.Name = "device2ToolStripMenuItem";
            this.device2ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device2ToolStripMenuItem.Text = "812 Device 2";
            this.device2ToolStripMenuItem.Click += new System.EventHandler(this.device2ToolStripMenuItem_Click);
            // 
            // device3ToolStripMenuItem
            // 
            this.device3ToolStripMenuItem.Name = "device3ToolStripMenuItem";
            this.device3ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device3ToolStripMenuItem.Text = "812 Device 3";
            this.device3ToolStripMenuItem.Click += new System.EventHandler(this.device3ToolStripMenuItem_Click);
            // 
            // device4ToolStripMenuItem
            // 
            this.device4ToolStripMenuItem.Name = "device4ToolStripMenuItem";
            this.device4ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device4ToolStripMenuItem.Text = "812 Device 4";
            this.device4ToolStripMenuItem.Click += new System.EventHandler(this.device4ToolStripMenuItem_Click);
            // 
            // device5ToolStripMenuItem
            // 
            this.device5ToolStripMenuItem.Name = "device5ToolStripMenuItem";
            this.device5ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device5ToolStripMenuItem.Text = "812 Device 5";
            this.device5ToolStripMenuItem.Click += new System.EventHandler(this.device5ToolStripMenuItem_Click);
            // 
            // device6ToolStripMenuItem
            // 
            this.device6ToolStripMenuItem.Name = "device6ToolStripMenuItem";
            this.device6ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device6ToolStripMenuItem.Text = "812 Device 6";
            this.device6ToolStripMenuItem.Click += new System.EventHandler(this.device6ToolStripMenuItem_Click);
            // 
            // device7ToolStripMenuItem
            // 
            this.device7ToolStripMenuItem.Name = "device7ToolStripMenuItem";
            this.device7ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device7ToolStripMenuItem.Text = "812 Device 7";
            this.device7ToolStripMenuItem.Click += new System.EventHandler(this.device7ToolStripMenuItem_Click);
            // 
            // device8ToolStripMenuItem
            // 
            this.device8ToolStripMenuItem.Name = "device8ToolStripMenuItem";
            this.device8ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.device8ToolStripMenuItem.Text = "812 Device 8";
            this.device8ToolStripMenuItem.Click += new System.EventHandler(this.device8ToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.stopToolStripMenuItem1,
            this.MVFlagOnAllStripMenuItem,
            this.MVFlagOffAllStripMenuItem,
            this.toolStripSeparator2,
            this.startSelectedToolStripMenuItem,
            this.stopSelectedToolStripMenuItem,
            this.MVFlagOnSelectedStripMenuItem,
            this.MVFlagOffSelectedStripMenuItem4,
            this.toolStripSeparator1,
            this.selectAllToolStripMenuItem,
            this.unselectAllToolStripMenuItem,
            this.settingsSelectedToolStripMenuItem,
            this.toolStripSeparator6,
            this.videoStatusToolStripMenuItem,
            this.toolStripSeparator5,
            this.rightClickOnChannelForMoreToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.startToolStripMenuItem.Text = "Start All";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem1
            // 
            this.stopToolStripMenuItem1.Name = "stopToolStripMenuItem1";
            this.stopToolStripMenuItem1.Size = new System.Drawing.Size(252, 22);
            this.stopToolStripMenuItem1.Text = "Stop All";
            this.stopToolStripMenuItem1.Click += new System.EventHandler(this.stopToolStripMenuItem1_Click);
            // 
            // MVFlagOnAllStripMenuItem
            // 
            this.MVFlagOnAllStripMenuItem.Name = "MVFlagOnAllStripMenuItem";
            this.MVFlagOnAllStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.MVFlagOnAllStripMenuItem.Text = "MVFlag On All";
            this.MVFlagOnAllStripMenuItem.Click += new System.EventHandler(this.MVFlagOnAllStripMenuItem_Click);
            // 
            // MVFlagOffAllStripMenuItem
            // 
            this.MVFlagOffAllStripMenuItem.Name = "MVFlagOffAllStripMenuItem";
            this.MVFlagOffAllStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.MVFlagOffAllStripMenuItem.Text = "MVFlag Off All";
            this.MVFlagOffAllStripMenuItem.Click += new System.EventHandler(this.MVFlagOffAllStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(249, 6);
            // 
            // startSelectedToolStripMenuItem
            // 
            this.startSelectedToolStripMenuItem.Name = "startSelectedToolStripMenuItem";
            this.startSelectedToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.startSelectedToolStripMenuItem.Text = "Start Selected";
            this.startSelectedToolStripMenuItem.Visible = false;
            this.startSelectedToolStripMenuItem.Click += new System.EventHandler(this.startSelectedToolStripMenuItem_Click);
            // 
            // stopSelectedToolStripMenuItem
            // 
            this.stopSelectedToolStripMenuItem.Name = "stopSelectedToolStripMenuItem";
            this.stopSelectedToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.stopSelectedToolStripMenuItem.Text = "Sto&p Selected";
            this.stopSelectedToolStripMenuItem.Visible = false;
            this.stopSelectedToolStripMenuItem.Click += new System.EventHandler(this.stopSelectedToolStripMenuItem_Click);
            // 
            // MVFlagOnSelectedStripMenuItem
            // 
            this.MVFlagOnSelectedStripMenuItem.Name = "MVFlagOnSelectedStripMenuItem";
            this.MVFlagOnSelectedStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.MVFlagOnSelectedStripMenuItem.Text = "MVFLag On Selected";
            this.MVFlagOnSelectedStripMenuItem.Click += new System.EventHandler(this.MVFlagOnSelectedStripMenuItem_Click);
            // 
            // MVFlagOffSelectedStripMenuItem4
            // 
            this.MVFlagOffSelectedStripMenuItem4.Name = "MVFlagOffSelectedStripMenuItem4";
            this.MVFlagOffSelectedStripMenuItem4.Size = new System.Drawing.Size(252, 22);
            this.MVFlagOffSelectedStripMenuItem4.Text = "MVFlag Off Selected";
            this.MVFlagOffSelectedStripMenuItem4.Click += new System.EventHandler(this.MVFlagOffSelectedStripMenuItem4_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Visible = false;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // unselectAllToolStripMenuItem
            // 
            this.unselectAllToolStripMenuItem.Name = "unselectAllToolStripMenuItem";
            this.unselectAllToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.unselectAllToolStripMenuItem.Text = "Unselect All";
            this.unselectAllToolStripMenuItem.Visible = false;
            this.unselectAllToolStripMenuItem.Click += new System.EventHandler(this.unselectAllToolStripMenuItem_Click);
            // 
            // settingsSelectedToolStripMenuItem
            // 
            this.settingsSelectedToolStripMenuItem.Name = "settingsSelectedToolStripMenuItem";
            this.settingsSelectedToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.settingsSelectedToolStripMenuItem.Text = "Settings All";
            this.settingsSelectedToolStripMenuItem.Click += new System.EventHandler(this.settingsSelectedToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(249, 6);
            // 
            // videoStatusToolStripMenuItem
            // 
            this.videoStatusToolStripMenuItem.Name = "videoStatusToolStripMenuItem";
            this.videoStatusToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.videoStatusToolStripMenuItem.Text = "Video Status";
            this.videoStatusToolStripMenuItem.Click += new System.EventHandler(this.videoStatusToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(249, 6);
            // 
            // rightClickOnChannelForMoreToolStripMenuItem
            // 
            this.rightClickOnChannelForMoreToolStripMenuItem.Name = "rightClickOnChannelForMoreToolStripMenuItem";
            this.rightClickOnChannelForMoreToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.rightClickOnChannelForMoreToolStripMenuItem.Text = "[Right-Click on channel for more]";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.howDoIToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // howDoIToolStripMenuItem
            // 
            this.howDoIToolStripMenuItem.Name = "howDoIToolStripMenuItem";
            this.howDoIToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.howDoIToolStripMenuItem.Text = "&How Do I";
            this.howDoIToolStripMenuItem.Visible = false;
            this.howDoIToolStripMenuItem.Click += new System.EventHandler(this.howDoIToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.aboutToolStripMenuItem.Text = "A&bout";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // panel5
            // 
            this.panel5.ContextMenuStrip = this.contextMenuStrip1;
            this.panel5.Location = new System.Drawing.Point(3, 189);
            this.panel5.Margin = new System.Windows.Forms.Padding(1);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(234, 160);
            this.panel5.TabIndex = 2;
            // 
            // panel6
            // 
            this.panel6.ContextMenuStrip = this.contextMenuStrip1;
            this.panel6.Location = new System.Drawing.Point(241, 189);
            this.panel6.Margin = new System.Windows.Forms.Padding(1);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(234, 160);
            this.panel6.TabIndex = 3;
            // 
            // panel7
            // 
            this.panel7.ContextMenuStrip = this.contextMenuStrip1;
            this.panel7.Location = new System.Drawing.Point(477, 189);
            this.panel7.Margin = new System.Windows.Forms.Padding(1);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(234, 160);
            this.panel7.TabIndex = 4;
            // 
            // panel8
            // 
            this.panel8.ContextMenuStrip = this.contextMenuStrip1;
            this.panel8.Location = new System.Drawing.Point(713, 189);
            this.panel8.Margin = new System.Windows.Forms.Padding(1);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(234, 160);
            this.panel8.TabIndex = 4;
            // 
            // panel4
            // 
            this.panel4.ContextMenuStrip = this.contextMenuStrip1;
            this.panel4.Location = new System.Drawing.Point(712, 27);
            this.panel4.Margin = new System.Windows.Forms.Padding(1);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(234, 160);
            this.panel4.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.ContextMenuStrip = this.contextMenuStrip1;
            this.panel2.Location = new System.Drawing.Point(240, 27);
            this.panel2.Margin = new System.Windows.Forms.Padding(1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(234, 160);
            this.panel2.TabIndex = 1;
            // 
            // panel9
            // 
            this.panel9.ContextMenuStrip = this.contextMenuStrip1;
            this.panel9.Location = new System.Drawing.Point(3, 351);
            this.panel9.Margin = new System.Windows.Forms.Padding(1);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(234, 160);
            this.panel9.TabIndex = 5;
            // 
            // panel10
            // 
            this.panel10.ContextMenuStrip = this.contextMenuStrip1;
            this.panel10.Location = new System.Drawing.Point(241, 352);
            this.panel10.Margin = new System.Windows.Forms.Padding(1);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(234, 160);
            this.panel10.TabIndex = 6;
            // 
            // panel11
            // 
            this.panel11.ContextMenuStrip = this.contextMenuStrip1;
            this.panel11.Location = new System.Drawing.Point(477, 352);
            this.panel11.Margin = new System.Windows.Forms.Padding(1);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(234, 160);
            this.panel11.TabIndex = 7;
            // 
            // panel12
            // 
            this.panel12.ContextMenuStrip = this.contextMenuStrip1;
            this.panel12.Location = new System.Drawing.Point(712, 351);
            this.panel12.Margin = new System.Windows.Forms.Padding(1);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(234, 160);
            this.panel12.TabIndex = 8;
            // 
            // panel13
            // 
            this.panel13.ContextMenuStrip = this.contextMenuStrip1;
            this.panel13.Location = new System.Drawing.Point(3, 513);
            this.panel13.Margin = new System.Windows.Forms.Padding(1);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(234, 160);
            this.panel13.TabIndex = 9;
            // 
            // panel14
            // 
            this.panel14.ContextMenuStrip = this.contextMenuStrip1;
            this.panel14.Location = new System.Drawing.Point(241, 514);
            this.panel14.Margin = new System.Windows.Forms.Padding(1);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(234, 160);
            this.panel14.TabIndex = 10;
            // 
            // panel15
            // 
            this.panel15.ContextMenuStrip = this.contextMenuStrip1;
            this.panel15.Location = new System.Drawing.Point(477, 514);
            this.panel15.Margin = new System.Windows.Forms.Padding(1);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(234, 160);
            this.panel15.TabIndex = 11;
            // 
            // panel16
            // 
            this.panel16.ContextMenuStrip = this.contextMenuStrip1;
            this.panel16.Location = new System.Drawing.Point(713, 514);
            this.panel16.Margin = new System.Windows.Forms.Padding(1);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(234, 160);
            this.panel16.TabIndex = 12;
            // 
            // timerDrvSpace
            // 
            this.timerDrvSpace.Enabled = true;
            this.timerDrvSpace.Interval = 1000;
            this.timerDrvSpace.Tick += new System.EventHandler(this.timerDrvSpace_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(984, 690);
            this.Controls.Add(this.panel16);
            this.Controls.Add(this.panel15);
            this.Controls.Add(this.panel14);
            this.Controls.Add(this.panel13);
            this.Controls.Add(this.panel12);
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.panel10);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panel1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(360, 300);
            this.Name = "Form1";
            this.Text = "819 Demo Application";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Form1_KeyPress);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        /// <summary>
        /// Matches the eight entries of the Devices menu. The constructor hides and tags only
        /// indexes below this value, and Form1_Load shows entries only when the board count does
        /// not exceed it.
        /// </summary>
        private const int MAX_DEVICES = 8;
        /// <summary>
        /// Each channel holds exactly one of these values. DoRecord uses it to pick the output: AVI
        /// with video only, AVI with video and audio, MP4, or a raw H.264 file.
        /// </summary>
        public enum RECTYPE {RECTYPE_AVI_VID=1, RECTYPE_AVI_AV=2, RECTYPE_MP4=4, RECTYPE_264=8};
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem previewStart;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem startSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem recordStart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem howDoIToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem rightClickOnChannelForMoreToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unselectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem devicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device5ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device6ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device7ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem device8ToolStripMenuItem;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MVFlagStart;
        private System.Windows.Forms.ToolStripMenuItem MVFlagOffAllStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MVFlagOnSelectedStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MVFlagOffSelectedStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem MVFlagOnAllStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem videoStatusToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.Timer timerDrvSpace;
        /// <summary>
        /// Board index chosen from the Devices menu. Handlers that declare their own local devid
        /// hide this field. The two settings handlers pass the field itself to Settings.devid.
        /// </summary>
        private int devid;
        /// <summary>
        /// One slot per channel, holding the thread that runs DoRecord. The slot is null when no
        /// recording is in progress, and it is set back to null after each Join.
        /// </summary>
        private Thread[] threadRecord;
        /// <summary>
        /// One entry per group of four channels, indexed by channel / 4, where true means PAL. The
        /// constructor replaces this initializer, and ChangeBoard reloads every entry from the
        /// registry.
        /// </summary>
        private bool[] vidsys_pal = new bool[4];
        /// <summary>
        /// Number of whole boards, counted by Form1_Load as enumerated channels divided by
        /// MAX_CHANNELS.
        /// </summary>
        private int numboards;
        private List<ToolStripMenuItem> deviceMenu;
        /// <summary>
        /// Panels that the "Selected" menu actions work on. The constructor empties it,
        /// settingsSelectedToolStripMenuItem_Click fills it with every panel, and that handler
        /// empties it again before it returns.
        /// </summary>
        private List<Panel> selected;
        private List<Panel> panels;
        /// <summary>
        /// True while the channel's YUV preview stream is started. The start and stop paths check
        /// it first, so StartStreams and StopStreams are never called twice in a row for the same
        /// channel.
        /// </summary>
        private bool[] bOn;
        /// <summary>
        /// True while a recording is requested. DoRecord loops only while this stays true, so
        /// clearing it is how the UI thread, the disk-space timer or DoRecord itself ends a
        /// recording.
        /// </summary>
        private bool[] bRec;
        /// <summary>
        /// True while StartMVFlag is active for the channel's node.
        /// </summary>
        private bool[] bMVFlag;
        /// <summary>
        /// Per-channel icon in the panel's top-left corner. It is shown while the channel records
        /// and hidden whenever recording stops.
        /// </summary>
        private PictureBox[] picBox;
        private Label[] labelStat;
        private RECTYPE[] rectype;
        /// <summary>
        /// Node handles from CreateCnode, one per channel. IntPtr.Zero marks a slot with no node,
        /// which is how ChangeBoard knows which nodes to tear down.
        /// </summary>
        private IntPtr[] hCnode;
        /// <summary>
        /// Mode structs for each channel, sent to the library with SetMode and copied to and from
        /// the Settings dialog.
        /// </summary>
        private FrameGrabber.S819_CHAN[] s819chan;
        /// <summary>
        /// Per-channel motion-overlay state: the drawing surface, the cell size, the raw flag bytes
        /// and a mutex that guards the surface.
        /// </summary>
        private MVdata[] mvdata;
        /// <summary>
        /// Static, so one lock covers every channel's rawMVData. It is shared by the library
        /// callback and the pool threads that decode the bytes.
        /// </summary>
        private static Mutex MVFlagMutex = new Mutex();
        /// <summary>
        /// Sized so there is one rectangle per flag bit: eight bits in each of MV_NUM_BYTES bytes.
        /// </summary>
        private Rectangle[] mvrects;
        private String[] recfile;
        private int top_origin;
        private int left_origin;
        /// <summary>
        /// Board whose channels are attached. It is used to compute library channel numbers, for
        /// example current_board * MAX_CHANNELS + i + 1.
        /// </summary>
        private int current_board;
        public Stopwatch stopw = new Stopwatch();

        /// <summary>
        /// Builds every per-channel array at MAX_CHANNELS length before the form loads. No device
        /// is touched here; nodes and streams are created later in ChangeBoard.
        /// </summary>
        public Form1()
        {
            
            InitializeComponent();
            stopw.Start();
            this.top_origin = this.Top;
            this.left_origin = this.Left;
            picBox = new PictureBox[FrameGrabber.MAX_CHANNELS];
            deviceMenu = new List<ToolStripMenuItem>();
            selected = new List<Panel>();
            labelStat = new Label[FrameGrabber.MAX_CHANNELS];
            hCnode = new IntPtr[FrameGrabber.MAX_CHANNELS];
            s819chan = new FrameGrabber.S819_CHAN[FrameGrabber.MAX_CHANNELS];
            mvrects = new Rectangle[FrameGrabber.MV_NUM_BYTES * 8];

            // Index i in this list is channel i, so panel1 is channel 0 and panel16 is index 15.
            // The order follows the grid that the resize code lays out row by row.
            panels = new List<Panel>();
            panels.Add(panel1);
            panels.Add(panel2);
            panels.Add(panel3);
            panels.Add(panel4);
            panels.Add(panel5);
            panels.Add(panel6);
            panels.Add(panel7);
            panels.Add(panel8);
            panels.Add(panel9);
            panels.Add(panel10);
            panels.Add(panel11);
            panels.Add(panel12);
            panels.Add(panel13);
            panels.Add(panel14);
            panels.Add(panel15);
            panels.Add(panel16);

            mvdata = new MVdata[FrameGrabber.MAX_CHANNELS];
            // Every group starts as NTSC. ChangeBoard later overwrites these values from the
            // registry.
            vidsys_pal = new bool[4];
            vidsys_pal[0] = false;
            vidsys_pal[1] = false;
            vidsys_pal[2] = false;
            vidsys_pal[3] = false;
            
            // Menu position equals board index. This is the same index the device click handlers
            // pass to ChangeBoard.
            deviceMenu.Add(device1ToolStripMenuItem);
            deviceMenu.Add(device2ToolStripMenuItem);
            deviceMenu.Add(device3ToolStripMenuItem);
            deviceMenu.Add(device4ToolStripMenuItem);
            deviceMenu.Add(device5ToolStripMenuItem);
            deviceMenu.Add(device6ToolStripMenuItem);
            deviceMenu.Add(device7ToolStripMenuItem);
            deviceMenu.Add(device8ToolStripMenuItem);
            bOn = new bool[FrameGrabber.MAX_CHANNELS];
            bRec = new bool[FrameGrabber.MAX_CHANNELS];
            bMVFlag = new bool[FrameGrabber.MAX_CHANNELS];
            rectype = new RECTYPE[FrameGrabber.MAX_CHANNELS];

            threadRecord = new Thread[FrameGrabber.MAX_CHANNELS];
            recfile = new String[FrameGrabber.MAX_CHANNELS];

            // The MVFlag "All" and "Selected" items start hidden, so the context-menu toggle is
            // the visible way to control motion flags.
            MVFlagOnSelectedStripMenuItem.Visible = false;
            MVFlagOffAllStripMenuItem.Visible = false;
            MVFlagOffSelectedStripMenuItem4.Visible = false;
            MVFlagOnAllStripMenuItem.Visible = false;
            // Keeping the delegate in a field keeps it reachable for as long as the form lives.
            // This matters because Form1_Load hands it to RegMVFlagCB.
            mInstance = new FrameGrabber.MVFlagCallback(MVFlagCB);
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                threadRecord[i] = new Thread(DoRecord);
                bOn[i] = false;
                bRec[i] = false;
                bMVFlag[i] = false;
                rectype[i] = RECTYPE.RECTYPE_MP4;
                picBox[i] = new System.Windows.Forms.PictureBox();
                labelStat[i] = new Label();
                labelStat[i].Text = "recording";
                labelStat[i].Visible = true;
                labelStat[i].Location = new Point(64, 5);
                labelStat[i].Visible = false;
                // deviceMenu has only MAX_DEVICES entries, so channels beyond that index get no
                // menu item.
                if (i < MAX_DEVICES)
                {
                    // Hidden until Form1_Load shows one entry per detected board. The Tag records
                    // the board index.
                    deviceMenu[i].Visible = false;
                    deviceMenu[i].Tag = i;
                }
                // Recording icon, 24x24 and zoomed. recordStart_Click swaps in a different image
                // when a recording starts.
                picBox[i].Image = app_819_csharp.Properties.Resources.sound.ToBitmap();
                picBox[i].SizeMode = PictureBoxSizeMode.Zoom;
                picBox[i].Location = new Point(5, 5);
                picBox[i].Size = new Size(24, 24);
                picBox[i].Visible = false;
                // Each panel owns its channel's icon and status label, so both move and hide with
                // the panel.
                panels[i].Controls.Add(picBox[i]);
                panels[i].Controls.Add(labelStat[i]);
                mvdata[i] = new MVdata();
                threadRecord[i] = null;
            }
            selected.Clear();
        }

        
        /// <summary>
        /// Draws a one-pixel border around a channel panel. The bounds come from panel1, which fits
        /// every panel because the resize code gives all panels the same width and height.
        /// </summary>
        private void panelControl_Paint(object sender, PaintEventArgs e)
        {
            Color lineColor;
            bool found = false;
            System.Drawing.Rectangle bounds = panel1.ClientRectangle;
            // Checks whether the panel being painted is in the selection list.
            foreach (Panel p in selected)
            {
                if (p == (Panel)sender)
                {
                    found = true;
                }
            }
            // Selection picks red here, but the next line sets black for every panel, so the
            // border colour does not depend on selection.
            lineColor = found ? Color.Red : Color.Black;
            lineColor = Color.Black;
            ControlPaint.DrawBorder(e.Graphics,
               bounds,		// Specifies the area for the border within the control.
               lineColor, 1, ButtonBorderStyle.Solid,	// Left
               lineColor, 1, ButtonBorderStyle.Solid,		// Top
               lineColor, 1, ButtonBorderStyle.Solid,		// Right   
               lineColor, 1, ButtonBorderStyle.Solid);		// Bottom
        }

        private void panel_Click(Object sender, EventArgs e)
        {
        }
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        
        /// <summary>
        /// Lays the panels out as a 4x4 grid sized from the form and refreshes each channel's
        /// overlay surface and cell size. Form1_Load calls it once; Form1_Resize repeats the same
        /// layout and also invalidates the panels and swaps surfaces under the mutex.
        /// </summary>
        private void resize_helper()
        {

            int width = Width;
            int height = Height;
            // Minimum tile height follows the first group's video system: 288 lines for PAL, 240
            // for NTSC.
            int min_height = vidsys_pal[0] == true ? 288 : 240;
            // Example: a form 1600 wide gives (1600 - 24) / 4 = 394. A form 984 wide gives 240,
            // which the next check raises to 352, and the form then scrolls through AutoScroll.
            width = (width - 24) / 4;
            // Height is the outer form height minus the top of the first row and 44 pixels of
            // margin, split into four rows. For example, with Height 729 and Top 27 this gives
            // 164, which the clamp raises to 240 or 288.
            height = (height - panel1.Top - 44) / 4;
            if (width < 352)
            {
                width = 352;
            }
            if (height < min_height)
            {
                height = min_height;
            }
            // Each column starts one pixel right of the tile before it. Panels 1, 5, 9 and 13 keep
            // their own Left as the first column.
            panel2.Left = panel1.Left + width + 1;
            panel2.Top = panel1.Top;
            panel3.Left = panel2.Left + width + 1;
            panel3.Top = panel1.Top;
            panel4.Left = panel3.Left + width + 1;
            panel4.Top = panel1.Top;

            // Each row starts one pixel below the row above it, measured from the first panel of
            // that row.
            panel5.Top = panel1.Top + height + 1;
            panel6.Top = panel1.Top + height + 1;
            panel6.Left = panel5.Left + width + 1;
            panel7.Top = panel1.Top + height + 1;
            panel7.Left = panel6.Left + width + 1;
            panel8.Top = panel1.Top + height + 1;
            panel8.Left = panel7.Left + width + 1;
            panel9.Top = panel5.Top + height + 1;
            panel10.Top = panel5.Top + height + 1;
            panel10.Left = panel9.Left + width + 1;
            panel11.Top = panel5.Top + height + 1;
            panel11.Left = panel10.Left + width + 1;
            panel12.Top = panel5.Top + height + 1;
            panel12.Left = panel11.Left + width + 1;
            panel13.Top = panel9.Top + height + 1;
            panel14.Top = panel9.Top + height + 1;
            panel14.Left = panel13.Left + width + 1;
            panel15.Top = panel9.Top + height + 1;
            panel15.Left = panel14.Left + width + 1;
            panel16.Top = panel9.Top + height + 1;
            panel16.Left = panel15.Left + width + 1;
            // Returns before touching per-channel data if the lists have not been built yet.
            if (panels == null)
                return;
            if (mvdata == null)
                return;
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS && i < panels.Count; i++)
            {
                panels[i].Height = height;
                panels[i].Width = width;
                // Overlay drawing uses a Graphics made from the panel window. The cell size is the
                // tile size divided by the motion grid's column and row counts.
                mvdata[i].Canvas = panels[i].CreateGraphics();
                mvdata[i].cell_width = width / FrameGrabber.MV_NUM_COLS;
                mvdata[i].cell_height = height / FrameGrabber.MV_NUM_ROWS;
            }
        }
        /// <summary>
        /// Repeats the grid layout of resize_helper on every resize, then invalidates the panels
        /// and the form so borders and video repaint at the new size.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            int width = Width;
            int height = Height;
            int min_height = vidsys_pal[0] == true ? 288 : 240;
            width = (width - 24) / 4;
            height = (height - panel1.Top - 44) / 4;
            if (width < 352)
            {
                width = 352;
            }
            if (height < min_height)
            {
                height = min_height;
            }
            panel2.Left = panel1.Left + width + 1;
            panel2.Top = panel1.Top;
            panel3.Left = panel2.Left + width + 1;
            panel3.Top = panel1.Top;
            panel4.Left = panel3.Left + width + 1;
            panel4.Top = panel1.Top;

            panel5.Top = panel1.Top + height + 1;
            panel6.Top = panel1.Top + height + 1;
            panel6.Left = panel5.Left + width + 1;
            panel7.Top = panel1.Top + height + 1;
            panel7.Left = panel6.Left + width + 1;
            panel8.Top = panel1.Top + height + 1;
            panel8.Left = panel7.Left + width + 1;
            panel9.Top = panel5.Top + height + 1;
            panel10.Top = panel5.Top + height + 1;
            panel10.Left = panel9.Left + width + 1;
            panel11.Top = panel5.Top + height + 1;
            panel11.Left = panel10.Left + width + 1;
            panel12.Top = panel5.Top + height + 1;
            panel12.Left = panel11.Left + width + 1;
            panel13.Top = panel9.Top + height + 1;
            panel14.Top = panel9.Top + height + 1;
            panel14.Left = panel13.Left + width + 1;
            panel15.Top = panel9.Top + height + 1;
            panel15.Left = panel14.Left + width + 1;
            panel16.Top = panel9.Top + height + 1;
            panel16.Left = panel15.Left + width + 1;
            
            // When the lists do not exist yet, the form still repaints but the per-channel work is
            // skipped.
            if (panels == null)
            {
                Invalidate();
                return;
            }
            if (mvdata == null)
            {
                Invalidate();
                return;
            }
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS && i < panels.Count; i++)
            {

                panels[i].Height = height;
                panels[i].Width = width;
                panels[i].Invalidate();
                // The old surface is disposed and replaced while the channel mutex is held.
                // ThreadProc draws under the same mutex, so it never draws on a disposed Graphics.
                mvdata[i].mutex.WaitOne();
                if (mvdata[i].Canvas != null)
                    mvdata[i].Canvas.Dispose();
                mvdata[i].Canvas = panels[i].CreateGraphics();
                mvdata[i].mutex.ReleaseMutex();
                // Cell sizes are changed outside the mutex. The next motion callback uses the new
                // values when it builds rectangles.
                mvdata[i].cell_width = width / FrameGrabber.MV_NUM_COLS;
                mvdata[i].cell_height = height / FrameGrabber.MV_NUM_ROWS;
            }
            Invalidate();                        
        }

        /// <summary>
        /// Recording thread body. The argument is the boxed channel index. It derives the frame
        /// size, opens the output chosen by rectype, starts the H.264 stream (plus audio for
        /// AVI_AV), writes buffers until bRec is cleared, then closes the output and stops the same
        /// streams. Each failure while opening the output clears bRec and returns before any stream
        /// is started.
        /// </summary>
        public void DoRecord(object data)
        {
            vfw.BITMAPINFOHEADER bih;
            vfw.AVISTREAMINFO si;
            IntPtr strm = IntPtr.Zero;
            IntPtr strmAudio = IntPtr.Zero;
            int channel = (int)data;
            int hr;
            int frameNum = 0;
            int audioNum = 0;
            bool bAudio = false;
            IntPtr pavi = IntPtr.Zero;
            bool pal = false;
            FrameGrabber.BUFFER buf = new FrameGrabber.BUFFER();
            vfw.WAVEFORMATEX wf;
            bool bAvi;
            IntPtr mp4 = IntPtr.Zero;
            int mp4videotrack = 0;
            FileStream fs = null;
            BinaryWriter writer = null;
            bool fileOpen = false;
            // These are the defaults if the channel's standard or resolution matches none of the
            // cases below.
            int width = 704;
            int height = 480;
            Console.WriteLine("Debug. record thread started\n");
            // Frame sizes: NTSC gives D1 704x480, CIF 352x240 and QCIF 176x120. PAL uses the same
            // widths with 576, 288 and 144 lines, and also sets pal for the frame-rate choices
            // below.
            switch (s819chan[channel].cMode.tvs)
            {
                case FrameGrabber.S819_TVSTANDARD.TVS_NTSC:
                    switch (s819chan[channel].psMode.resolution)
                    {
                        case FrameGrabber.S819_RESOLUTION.RES_D1:
                            width = 704;
                            height = 480;
                            break;
                        case FrameGrabber.S819_RESOLUTION.RES_CIF:
                            width = 352;
                            height = 240;
                            break;
                        case FrameGrabber.S819_RESOLUTION.RES_QCIF:
                            width = 176;
                            height = 120;
                            break;
                    }
                    break;
                case FrameGrabber.S819_TVSTANDARD.TVS_PAL:
                    pal = true;
                    switch (s819chan[channel].psMode.resolution)
                    {
                        case FrameGrabber.S819_RESOLUTION.RES_D1:
                            width = 704;
                            height = 576;
                            break;
                        case FrameGrabber.S819_RESOLUTION.RES_CIF:
                            width = 352;
                            height = 288;
                            break;
                        case FrameGrabber.S819_RESOLUTION.RES_QCIF:
                            width = 176;
                            height = 144;
                            break;
                    }
                    break;
            }
            // Both AVI kinds share the Video for Windows path; only AVI_AV adds an audio stream.
            bAvi = (rectype[channel] == RECTYPE.RECTYPE_AVI_AV) || (rectype[channel] == RECTYPE.RECTYPE_AVI_VID);
            if (rectype[channel] == RECTYPE.RECTYPE_AVI_AV)
            {
                bAudio= true;
            }
            if (bAvi)
            {
                // Any existing file with this name is removed first. Every exit after AVIFileInit
                // is paired with AVIFileExit, on the failure path here and in the cleanup after
                // the loop.
                vfw.DeleteFile(recfile[channel]);
                vfw.AVIFileInit();
                hr = vfw.AVIFileOpen(out pavi, recfile[channel], vfw.OpenFileMode.Write | vfw.OpenFileMode.Create, IntPtr.Zero);
                // Clearing bRec lets the menu check mark and the disk-space timer see that nothing
                // is recording.
                if (hr != 0)
                {
                    vfw.AVIFileExit();
                    bRec[channel] = false;
                    Invalidate();
                    return;
                }

                // Describes the stream as H264 frames of the computed size. The 40 passed to
                // AVIStreamSetFormat is the size of this header.
                bih = new vfw.BITMAPINFOHEADER();
                bih.biBitCount = 24;
                bih.biPlanes = 1;
                bih.biSize = 40;
                bih.biCompression = vfw.mmioFOURCC("H264");
                bih.biWidth = width;
                bih.biHeight = height; 
                si = new vfw.AVISTREAMINFO();
                si.fccType = vfw.streamtypeVIDEO;
                si.fccHandler = 0; 
                // The rate is dwRate / dwScale: PAL gives 25000 / 1000 = 25 fps and NTSC gives
                // 29970 / 1000 = 29.97 fps.
                si.dwScale = 1000;
                si.dwRate = pal ? (25 * 1000) : 29970;
                hr = vfw.AVIFileCreateStream(pavi, out strm, ref si);
                hr = vfw.AVIStreamSetFormat(strm, 0, ref bih, 40);
                // 16-bit mono PCM at 8000 Hz: nBlockAlign = 16 * 1 / 8 = 2 bytes and
                // nAvgBytesPerSec = 8000 * 2 = 16000. The stream info below uses scale 2 and rate
                // 16000, which is 8000 samples per second.
                wf = new vfw.WAVEFORMATEX();
                wf.nChannels = 1;
                wf.wFormatTag = 1;
                wf.wBitsPerSample = 16;
                wf.nBlockAlign = (short)(wf.wBitsPerSample * wf.nChannels / 8);
                wf.nSamplesPerSec = 8000;
                wf.nAvgBytesPerSec = wf.nSamplesPerSec * wf.nBlockAlign;
                wf.cbSize = 0;
                si = new vfw.AVISTREAMINFO();
                si.fccType = vfw.streamtypeAUDIO;
                si.fccHandler = 0; // Its value is meaningless and should be 0
                si.dwScale = wf.nBlockAlign;
                si.dwSampleSize = wf.nBlockAlign;
                si.dwRate = wf.nAvgBytesPerSec;
                si.dwQuality = -1;
                strmAudio = IntPtr.Zero;
                // The audio stream exists only for AVI_AV; otherwise strmAudio stays zero. The 18
                // passed here is the size of the wave format with cbSize 0.
                if (bAudio)
                {
                    hr = vfw.AVIFileCreateStream(pavi, out strmAudio, ref si);
                    hr = vfw.AVIStreamSetFormat(strmAudio, 0, ref wf, 18);
                }
            }
            else if (rectype[channel] == RECTYPE.RECTYPE_MP4)
            {
                // MP4 output needs a writer object and a file name. If naming fails, the writer is
                // deleted before returning.
                mp4 = Mp4Muxer.mp4_writer_create();
                if (mp4 == IntPtr.Zero)
                {
                    bRec[channel] = false;
                    Invalidate();
                    return;
                }
                if (Mp4Muxer.mp4_file_name_ascii(mp4, recfile[channel]) == IntPtr.Zero)
                {
                    Mp4Muxer.mp4_delete(mp4);
                    bRec[channel] = false;
                    Invalidate();
                    return;
                }
                // Timescale 90000 with a sample duration of 3600 gives 25 fps for PAL; 3003 gives
                // about 29.97 fps for NTSC. mp4_write_track passes the same duration for each
                // buffer.
                mp4videotrack = Mp4Muxer.mp4_video_track_create(mp4, Mp4Muxer.streamtypeAVC1, 90000, pal ? 3600U : 3003U, 0, (uint)width, (uint)height, 100, 31);              
            }
            else
            {
                // Raw H.264 output goes to a plain file with a 2048-byte buffer. An exception
                // while creating it ends the recording before any stream is started.
                try
                {
                    fs = File.Create(recfile[channel], 2048, FileOptions.None);
                    writer = new BinaryWriter(fs);
                    fileOpen = true;
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                    bRec[channel] = false;
                    Invalidate();
                    return;
                }
            }
            // The same mask goes to StopStreams at the end, so audio is started and stopped only
            // when bAudio is set. The library channel passed is channel + 1.
            int streams = FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_H264_PRI) | (bAudio ? FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_AUDIO) : 0);
            FrameGrabber.StartStreams(hCnode[channel], channel + 1, streams);
            // The loop rereads bRec after every wait. The UI thread or the timer clears it, or the
            // AVI size check below does, and the loop ends after the current WaitBuffer returns.
            while (bRec[channel])
            {
                hr = FrameGrabber.WaitBuffer(hCnode[channel], ref buf);
                // Only a zero result carries a buffer. Any other result simply goes round the loop
                // again.
                if (hr == 0)
                {
                    long ul = 0;
                    if (bAudio && buf.stream == FrameGrabber.S819_STREAM_TYPE.STREAM_AUDIO)
                    {		// write audio data as normal MCP
                        if (bAvi)
                        {
                            ul = 16;
                            /* When bits per sample is 2 and ADPCM passthru, ul should be 16 */
                            int samples = buf.length * 8 / 16;
                            hr = vfw.AVIStreamWrite(strmAudio, audioNum, samples, buf.buf, buf.length, (int)ul, IntPtr.Zero, IntPtr.Zero);
                            audioNum += samples;
                        }
                        else
                        {
                            Console.WriteLine("Invalid option\n");
                        }
                    }
                    else if (buf.stream == FrameGrabber.S819_STREAM_TYPE.STREAM_H264_PRI)
                    {
                        if (bAvi)
                        {
                            // The file size is read before each video write, so the limit check
                            // below acts on the size before this frame is added.
                            System.IO.FileInfo fi = new System.IO.FileInfo(recfile[channel]);
                            long aviFileSize = fi.Length;
                            if (buf.ftype == FrameGrabber.FTYPE_IFRAME)
                            {	// set keyframe
                                ul = 16;
                            }
                            /* Write MCP */
                            hr = vfw.AVIStreamWrite(strm, frameNum, 1, buf.buf, buf.length, (int)ul, IntPtr.Zero, IntPtr.Zero);
                            frameNum++;
                            // 0x7FE00000 is 2 MiB below 0x80000000 (2 GiB). Reaching it clears
                            // bRec, and the loop closes the file on its next pass.
                            if (aviFileSize > 0x7FE00000)
                            {
                                Console.WriteLine("file limit for AVI almost reached, stopping record");
                                bRec[channel] = false;
                            }                            
                        }
                        else if (rectype[channel] == RECTYPE.RECTYPE_MP4)
                        {
                            // Each buffer becomes one sample of the video track with the frame
                            // duration chosen from pal.
                            Mp4Muxer.mp4_write_track(mp4, (uint)mp4videotrack, buf.buf, (uint)buf.length, pal ? 3600U : 3003U);
                        }
                        else
                        {
                            // The unmanaged buffer is copied into a managed array and appended, so
                            // the file is the H.264 buffers one after another.
                            byte[] byteR = new byte[buf.length];
                            Marshal.Copy(buf.buf, byteR, 0, buf.length);
                            writer.Write(byteR);
                        }
                    }
                    // Every buffer obtained from a successful wait is released, after its data has
                    // been written.
                    FrameGrabber.ReleaseBuffer(ref buf);
                }
            }
            // Cleanup mirrors the opening path. For AVI the streams are released before the file,
            // then AVIFileExit; MP4 is finalized with mp4_write_movie before the writer is
            // deleted.
            if (bAvi)
            {
                vfw.AVIStreamRelease(strm);
                if (strmAudio != IntPtr.Zero)
                {
                    if (bAudio)
                    {
                        vfw.AVIStreamRelease(strmAudio);
                    }
                }
                vfw.AVIFileRelease(pavi);
                vfw.AVIFileExit();
            }
            else if (rectype[channel] == RECTYPE.RECTYPE_MP4)
            {
                Mp4Muxer.mp4_write_movie(mp4);
                Mp4Muxer.mp4_delete(mp4);
            }
            else if (fileOpen)
            {
                writer.Close();
                fs.Close();
            }
            // The streams are stopped only after the file is closed, matching the StartStreams
            // call before the loop.
            FrameGrabber.StopStreams(hCnode[channel], channel + 1, streams);
            Console.WriteLine("Debug. record thread ended\n");
        }

        /// <summary>
        /// Toggles the YUV preview of the panel that opened the context menu. The panel comes from
        /// the menu's SourceControl, and its Tag is the channel index.
        /// </summary>
        private void previewStart_Click(Object sender, EventArgs e)
        {
            ToolStripItem tsmi = (ToolStripItem)sender;
            ContextMenuStrip cm = (ContextMenuStrip)tsmi.Owner;
            Panel pan = (Panel)cm.SourceControl;
            int devid = (int)pan.Tag;
            
            if (bOn[devid] == false)
            {
                FrameGrabber.StartStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                bOn[devid] = true;
            }
            else
            {
                FrameGrabber.StopStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                bOn[devid] = false;
            }
            pan.Invalidate();
        }

        /// <summary>
        /// Starts preview on every channel not already previewing and repaints those panels.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in panels)
            {
                int devid = (int)p.Tag;
                if (bOn[devid] == false)
                {
                    bOn[devid] = true;
                    FrameGrabber.StartStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                    p.Invalidate();
                }
            }
        }

        /// <summary>
        /// Stops everything per channel in a fixed order: motion flags, then recording, then
        /// preview. Join blocks the UI thread until DoRecord leaves its loop and has closed its
        /// file and stopped its streams.
        /// </summary>
        private void stopToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            foreach (Panel p in panels)
            {
                int devid = (int)p.Tag;
                if (this.bMVFlag[devid] == true)
                {
                    FrameGrabber.StopMVFlag(hCnode[devid]);
                    this.bMVFlag[devid] = false;
                }
                if (this.bRec[devid] == true)
                {
                    bRec[devid] = false;
                    threadRecord[devid].Join();
                    threadRecord[devid] = null;
                }
                picBox[devid].Visible = false;
                
                if (bOn[devid] == true)
                {
                    FrameGrabber.StopStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                    p.Invalidate();
                    bOn[devid] = false;
                }
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox1 ab = new AboutBox1();
            ab.ShowDialog();
        }

        /// <summary>
        /// On close, every recording is stopped and joined and every motion flag is stopped, and
        /// StopAll runs on each node before the library is closed. The first group's video system
        /// is saved so the next start skips the FirstRun dialog.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                if (this.bRec[i] == true)
                {
                    bRec[i] = false;
                    threadRecord[i].Join();
                    threadRecord[i] = null;
                }
                if (this.bMVFlag[i] == true)
                {
                    FrameGrabber.StopMVFlag(hCnode[i]);
                    this.bMVFlag[i] = false;
                }
               FrameGrabber.StopAll(hCnode[i]);
            }
            try
            {
                // Stored as the text "True" or "False", which Form1_Load and ChangeBoard read back
                // with bool.Parse.
                Application.UserAppDataRegistry.SetValue("vidsys", vidsys_pal[0].ToString());
            }            
            catch (Exception ez)
            {
                Console.WriteLine(ez.ToString());
            }

            FrameGrabber.Close();
        }

        /// <summary>
        /// Same as Start All, but only for panels in the selection list.
        /// </summary>
        private void startSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in selected)
            {
                int devid = (int)p.Tag;
                if (bOn[devid] == false)
                {
                    bOn[devid] = true;
                    FrameGrabber.StartStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                    p.Invalidate();
                }
            }
        }

        /// <summary>
        /// Stops recording and preview for the selected panels. Unlike Stop All, it leaves motion
        /// flags running.
        /// </summary>
        private void stopSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in selected)
            {
                int devid = (int)p.Tag;
                if (this.bRec[devid] == true)
                {
                    bRec[devid] = false;
                    threadRecord[devid].Join();
                    threadRecord[devid] = null;
                }
                picBox[devid].Visible = false;

                if (bOn[devid] == true)
                {
                    FrameGrabber.StopStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                    bOn[devid] = false;
                    p.Invalidate();
                }
            }
        }

        /// <summary>
        /// Opens the settings dialog for one channel. If that channel is in the selection list, the
        /// all-channel dialog opens instead. The video system is shared by four channels: channel 6
        /// gives group 1, which covers channels 4 to 7.
        /// </summary>
        private void settingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Settings settings = new Settings();
            ToolStripItem tsmi = (ToolStripItem)sender;
            ContextMenuStrip cm = (ContextMenuStrip)tsmi.Owner;
            Panel pan = (Panel)cm.SourceControl;
            int chan = (int)pan.Tag;
            int group = chan / 4;
            foreach (Panel p in selected)
            {
                int devid = (int)p.Tag;
                if (devid == chan)
                {
                    settings.Close();
                    settingsSelectedToolStripMenuItem_Click(sender, e);
                    return;
                }
            }
            // This passes the board-index field, not the channel clicked.
            settings.devid = devid;
             settings.trkBrightness.Value = s819chan[chan].cMode.bright;
            settings.trkContrast.Value = s819chan[chan].cMode.contrast;
            settings.trkHue.Value = s819chan[chan].cMode.hue;
            settings.trkSaturation.Value = s819chan[chan].cMode.saturation;

            if (s819chan[chan].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC)
            {
                settings.radNTSC.Checked = true;
            }
            else
            {
                settings.radPAL.Checked = true;
            }

            FrameGrabber.S819_RESOLUTION resolution = s819chan[chan].psMode.resolution;
            switch (resolution)
            {
                case FrameGrabber.S819_RESOLUTION.RES_QCIF:
                    settings.radioQCIF.Checked = true;
                    break;
                case FrameGrabber.S819_RESOLUTION.RES_CIF:
                    settings.radioCIF.Checked = true;
                    break;
                case FrameGrabber.S819_RESOLUTION.RES_D1:
                    settings.radioD1.Checked = true;
                    break;
            }
            settings.trkGOP.Value = s819chan[chan].psMode.gopSize;
            settings.trkBitrate.Value = s819chan[chan].psMode.bitrate;
            settings.grpResolution.Enabled = !bRec[chan];
            uint val;
            // The library channel number includes the board offset: current_board * MAX_CHANNELS +
            // chan + 1.
            FrameGrabber.GetMotionSensitivity((current_board * FrameGrabber.MAX_CHANNELS) + chan + 1, out val);
            settings.trkSensitivity.Value = (int)val;
            settings.btnApply.Enabled = false;
            switch(rectype[chan])
            {
                case RECTYPE.RECTYPE_AVI_VID:
                    settings.radioAviV.Checked = true;
                    break;
                case RECTYPE.RECTYPE_AVI_AV:
                    settings.radioAviAV.Checked = true;
                    break;
                case RECTYPE.RECTYPE_MP4:
                    settings.radioMp4.Checked = true;
                    break;
                case RECTYPE.RECTYPE_264:
                    settings.radio264.Checked = true;
                    break;
            }
           
                // The video-system choice is disabled while any channel in the same group of four
                // is previewing or recording, and the warning label says so.
                bool anyOn = false;
                for (int i = (group * 4); i < (group * 4) + 4; i++)
                {
                    if (bOn[i] == true || bRec[i] == true)
                    {
                        anyOn = true;
                        break;
                    }
                }
                settings.lblWarn.Visible = anyOn;
                settings.grpVidSys.Enabled = !anyOn;
                settings.grpFormat.Enabled = !bRec[chan];
                settings.grpEncode.Enabled = !bRec[chan];
                settings.grpResolution.Enabled = !bRec[chan];
                settings.channel = chan + 1;
                settings.s819chan = s819chan[chan];
                // Only OK applies changes. The dialog's struct replaces this channel's modes, the
                // radio buttons set rectype, and the video-system choice is stored for the whole
                // group.
                DialogResult res = settings.ShowDialog();
                if (res == DialogResult.OK)
                {
                    settings.ApplySettings();
                    s819chan[chan] = settings.s819chan;
                    if (settings.radio264.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_264;
                    }
                    else if (settings.radioAviAV.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_AVI_AV;
                    }
                    else if (settings.radioAviV.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_AVI_VID;
                    }
                    else if (settings.radioMp4.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_MP4;
                    }
                    if (settings.radNTSC.Checked)
                    {
                        vidsys_pal[group] = false;
                    }
                    else
                    {
                        vidsys_pal[group] = true;
                    }
                }

                // Whatever the dialog result, each channel's standard is recomputed from its
                // group's setting. For example, channel 5 follows vidsys_pal[1].
                for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
                {
                    s819chan[i].cMode.tvs = (vidsys_pal[i / 4] == false) ? FrameGrabber.S819_TVSTANDARD.TVS_NTSC : FrameGrabber.S819_TVSTANDARD.TVS_PAL;
                }

        }

        /// <summary>
        /// Before the menu appears, its check marks are set from the state of the panel that opened
        /// it.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip cm = (ContextMenuStrip)sender;
            Panel pan = (Panel)cm.SourceControl;
            int devid = (int)pan.Tag;
            previewStart.Checked = bOn[devid];
            recordStart.Checked = bRec[devid];
            MVFlagStart.Checked = bMVFlag[devid];
        }

        /// <summary>
        /// Starts or stops recording for the clicked panel. Starting asks for a file whose type
        /// matches the channel's rectype and refuses CD-ROM and network targets. It then sets bRec
        /// and starts a new DoRecord thread. Stopping clears bRec and joins.
        /// </summary>
        private void recordStart_Click(object sender, EventArgs e)
        {
            ToolStripItem tsmi = (ToolStripItem)sender;
            ContextMenuStrip cm = (ContextMenuStrip)tsmi.Owner;
            Panel pan = (Panel)cm.SourceControl;
            int devid = (int)pan.Tag;
            
            // The dialog, drive checks and thread start run only when the channel is not
            // recording.
            if (bRec[devid] == false)
            {
                SaveFileDialog saveFile1 = new SaveFileDialog();
                switch (rectype[devid])
                {
                    case RECTYPE.RECTYPE_AVI_VID:
                    case RECTYPE.RECTYPE_AVI_AV:
                        saveFile1.Filter = "AVI Files|*.avi";
                        break;
                    case RECTYPE.RECTYPE_264:
                        saveFile1.Filter = "H264 Files|*.h264";
                        break;
                    case RECTYPE.RECTYPE_MP4:
                        saveFile1.Filter = "MP4 Files|*.mp4"; 
                        break;
                }
                saveFile1.Title = "Select filename to save to";
                if (saveFile1.ShowDialog() != DialogResult.OK)
                    return;
                string fileName = saveFile1.FileName;
                // A path like "\\server\share\clip.mp4" is a network share. Otherwise the drive is
                // taken from the first character of the path, so "D:\clip.mp4" checks drive D.
                DriveType driveType = fileName.StartsWith(@"\\") ? DriveType.Network : new DriveInfo(fileName[0].ToString()).DriveType;
                switch (driveType)
                {
                    case DriveType.CDRom:
                        MessageBox.Show("Due to performance issues, saving to CDROM is not allowed");
                        return;
                    case DriveType.Network:
                        MessageBox.Show("Sorry, saving to network drive is not supported");
                        return;
                }
                recfile[devid] = fileName;
                picBox[devid].Image = app_819_csharp.Properties.Resources.SaveHL;
                // bRec must be true before Start, because DoRecord runs its loop only while the
                // flag is set and would otherwise stop at once.
                this.bRec[devid] = true;

                // A leftover thread that is still alive means an earlier recording was not joined.
                // It is interrupted and replaced rather than restarted, because a Thread can be
                // started only once.
                if (threadRecord[devid] == null || !threadRecord[devid].IsAlive)
                {
                    threadRecord[devid] = new Thread(DoRecord);
                }
                else
                {
                    MessageBox.Show("Record thread not stopped");
                    threadRecord[devid].Interrupt();
                    threadRecord[devid] = new Thread(DoRecord);
                }
                try
                {
                    // The channel index is boxed here; DoRecord casts it back to int.
                    threadRecord[devid].Start(devid);
                }
                catch (ThreadStateException se)
                {
                    MessageBox.Show("caught thread exception {0}\n", se.Message);
                }
                picBox[devid].Visible = true;
            }
            else
            {
                // The flag is cleared before Join, so the thread sees it after its current wait
                // and can finish.
                picBox[devid].Visible = false;
                bRec[devid] = false;
                threadRecord[devid].Join();
                threadRecord[devid] = null;
            }
            pan.Invalidate();
        }

        private void howDoIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HelpBox hb = new HelpBox();
            hb.ShowDialog();
        }

        /// <summary>
        /// Shows the hint popup unless the registry holds a ShowHint value that parses as false. A
        /// missing value shows it, and so does a value that fails to parse, after the error is
        /// logged.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            PopupHint ph = new PopupHint();
            bool showAgain = true;
            try
            {
                if (Application.UserAppDataRegistry.GetValue("ShowHint") != null)
                {
                    showAgain = Convert.ToBoolean(Application.UserAppDataRegistry.GetValue("ShowHint").ToString());
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            if (showAgain == true)
            {
                ph.Show();
            }
        }

        /// <summary>
        /// Empties the selection and repaints every panel.
        /// </summary>
        private void unselectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selected.Clear();
            foreach (Panel p in panels)
            {
                p.Invalidate();
            }
        }

        /// <summary>
        /// Startup sequence: clear the node handles, run the FirstRun dialog if no video system is
        /// stored, count boards, and close the form if none are found. It then shows one Devices
        /// entry per board, attaches board 0 through ChangeBoard, registers the motion callback and
        /// lays out the grid.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            int numchans = 0;
            int i;
            bool firstRun;

            for (i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                hCnode[i] = IntPtr.Zero;
            }
            try
            {
                // A missing value makes GetValue return null, and ToString then throws; any
                // exception here, including a parse failure, counts as a first run.
                bool.Parse(Application.UserAppDataRegistry.GetValue("vidsys").ToString());
                firstRun = false;
            }
            catch
            {
                firstRun = true;
            }

            
            if (firstRun == true)
            {
                FirstRun fr = new FirstRun();
                fr.ShowDialog();
                vidsys_pal[0] = fr.bPAL;
                vidsys_pal[1] = fr.bPAL;
                vidsys_pal[2] = fr.bPAL;
                vidsys_pal[3] = fr.bPAL;
                Application.UserAppDataRegistry.SetValue("vidsys", vidsys_pal[0]);
            }

            FrameGrabber.Enumerate(ref numchans);  
            // Integer division: fewer channels than MAX_CHANNELS gives zero boards, and extra
            // channels short of a whole board are dropped.
            numboards = numchans / FrameGrabber.MAX_CHANNELS;
            if (numboards == 0)
            {
                MessageBox.Show("Sorry, no 819 device(s) detected", "Error");
                // Closing from Load returns at once, and FormClosing then runs its usual shutdown.
                this.Close();
                return;
            }
            // With one board there is nothing to choose, so the whole Devices menu is hidden.
            if (numboards == 1)
            {
                devicesToolStripMenuItem.Visible = false;
            }
            // Board entries are shown only when the count fits the eight menu items; with more
            // boards, none are shown.
            if (numboards <= MAX_DEVICES)
            {
                for (i = 0; i < numboards; i++)
                {
                    deviceMenu[i].Visible = true;
                }
            }
            ChangeBoard(0);
            FrameGrabber.RegMVFlagCB(mInstance, Handle);
            resize_helper();
       }

        /// <summary>
        /// Switches the panels to another board. First it tears down every existing node, stopping
        /// flags, recording, preview and all streams, then detaches and deletes it. Next it
        /// rebuilds each channel's mode, with the video system from the registry and the panel
        /// window as the preview target, creates new nodes and attaches streams. Finally it tags
        /// and hooks the panels.
        /// </summary>
        public void ChangeBoard(int devid)
        {
            this.deviceMenu[devid].Checked = true;
            // Only the first numboards entries are unchecked, which are the visible ones.
            for (int i = 0; i < this.numboards; i++)
            {
                if (i != devid)
                    this.deviceMenu[i].Checked = false;
            }
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                // A zero handle means no node exists for that slot, as at first load, so there is
                // nothing to stop or delete.
                if (this.hCnode[i] != IntPtr.Zero)
                {
                    if (this.bMVFlag[i] == true)
                    {
                        FrameGrabber.StopMVFlag(hCnode[i]);
                        this.bMVFlag[i] = false;
                    }
                    if (this.bRec[i] == true)
                    {
                        bRec[i] = false;
                        threadRecord[i].Join();
                        threadRecord[i] = null;
                    }
                    picBox[i].Visible = false;
                    bOn[i] = false;
                    panels[i].Invalidate();
                    FrameGrabber.StopAll(hCnode[i]);
                    FrameGrabber.DetachStreams(hCnode[i]);
                    FrameGrabber.DeleteCnode(hCnode[i]);
                    this.hCnode[i] = IntPtr.Zero;
                }
            }
            current_board = devid;

            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                 s819chan[i] = new FrameGrabber.S819_CHAN();
                 FrameGrabber.SetMode(0, ref s819chan[i]);
            }
            try
            {
                // The stored setting overrides any per-group choice made in the Settings dialogs,
                // so after a board change every group uses one video system. If reading fails, the
                // current values are kept.
                vidsys_pal[0] = bool.Parse(Application.UserAppDataRegistry.GetValue("vidsys").ToString());
                vidsys_pal[1] = vidsys_pal[0];
                vidsys_pal[2] = vidsys_pal[0];
                vidsys_pal[3] = vidsys_pal[0];
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                // Example: board 2, index 3 gives 2 * MAX_CHANNELS + 4.
                int chan_num = (current_board * FrameGrabber.MAX_CHANNELS) + i + 1;
                this.s819chan[i].cMode.tvs = (vidsys_pal[0] == false) ? FrameGrabber.S819_TVSTANDARD.TVS_NTSC : FrameGrabber.S819_TVSTANDARD.TVS_PAL;
                // Each channel's preview targets the window of its own panel.
                this.s819chan[i].usMode.hwnd = panels[i].Handle;
                // All four stream modes get 30 fps for NTSC and 25 for PAL.
                this.s819chan[i].usMode.fps = (s819chan[i].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC) ? 30 : 25;
                this.s819chan[i].psMode.fps = (s819chan[i].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC) ? 30 : 25;
                this.s819chan[i].ssMode.fps = (s819chan[i].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC) ? 30 : 25;
                this.s819chan[i].jsMode.fps = (s819chan[i].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC) ? 30 : 25;
                FrameGrabber.SetMode(chan_num, ref this.s819chan[i]);
            }
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                this.hCnode[i] = FrameGrabber.CreateCnode();
            }
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                int chan_num = (current_board * FrameGrabber.MAX_CHANNELS) + i + 1;
                // The YUV preview, primary H.264 and audio streams are attached here. The menu
                // handlers and DoRecord then only start and stop them.
                int attr = FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV);
                attr |= FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_H264_PRI);
                attr |= FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_AUDIO);
                FrameGrabber.AttachStreams(hCnode[i], chan_num, attr);
            }
            int panelIndex = 0;
            foreach (Panel p in panels)
            {
                p.Paint += new PaintEventHandler(this.panelControl_Paint);
                // The Tag becomes the index into every per-channel array; the menu, key and timer
                // handlers cast it back to int.
                p.Tag = panelIndex;
                p.Click += this.panel_Click;
                p.BackColor = Color.DarkGray;
                panelIndex++;
            }
        }

        /// <summary>
        /// Each Devices entry stores its 0-based board index in the field and then rebuilds the
        /// channels for that board.
        /// </summary>
        private void device1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 0;
            this.ChangeBoard(devid);
        }

        private void device2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 1;
            this.ChangeBoard(devid);
        }

        private void device3ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 2;
            this.ChangeBoard(devid);
        }

        private void device4ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 3;
            this.ChangeBoard(devid);
        }

        private void device5ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 4;
            this.ChangeBoard(devid);
        }

        private void device6ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 5;
            this.ChangeBoard(devid);
        }

        private void device7ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 6;
            this.ChangeBoard(devid);
        }

        private void device8ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.devid = 7;
            this.ChangeBoard(devid);
        }

        /// <summary>
        /// Puts every panel into the selection list and repaints them all.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.selected.Clear();
            foreach(Panel p in this.panels)
            {
                this.selected.Add(p);
                p.Invalidate();
            }
        }

        /// <summary>
        /// Opens one settings dialog that applies to every channel. The dialog is seeded from
        /// channel 0, and the selection list is replaced with all panels. On OK, the dialog's
        /// values are applied and sent to each channel with SetMode. The selection is emptied at
        /// the end whatever the result.
        /// </summary>
        private void settingsSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings settings = new Settings();

            bool anyOn = false;
            bool anySel = false;
            int i;
            settings.btnApply.Visible = false;
            settings.devid = devid;

            settings.trkBrightness.Value = s819chan[0].cMode.bright;
            settings.trkContrast.Value = s819chan[0].cMode.contrast;
            settings.trkHue.Value = s819chan[0].cMode.hue;
            settings.trkSaturation.Value = s819chan[0].cMode.saturation;

            if (s819chan[0].cMode.tvs == FrameGrabber.S819_TVSTANDARD.TVS_NTSC)
            {
                settings.radNTSC.Checked = true;
            }
            else
            {
                settings.radPAL.Checked = true;
            }

            FrameGrabber.S819_RESOLUTION resolution = s819chan[0].psMode.resolution;
            switch (resolution)
            {
                case FrameGrabber.S819_RESOLUTION.RES_QCIF:
                    settings.radioQCIF.Checked = true;
                    break;
                case FrameGrabber.S819_RESOLUTION.RES_CIF:
                    settings.radioCIF.Checked = true;
                    break;
                case FrameGrabber.S819_RESOLUTION.RES_D1:
                    settings.radioD1.Checked = true;
                    break;
            }
            settings.trkGOP.Value = s819chan[0].psMode.gopSize;
            settings.trkBitrate.Value = s819chan[0].psMode.bitrate;
            settings.grpResolution.Enabled = !bRec[0];

            uint val;
            // Sensitivity is read from the board's first channel only.
            FrameGrabber.GetMotionSensitivity((current_board * FrameGrabber.MAX_CHANNELS) + 1, out val);
            settings.trkSensitivity.Value = (int)val;

            settings.btnApply.Enabled = false;
            
            switch (rectype[0])
            {
                case RECTYPE.RECTYPE_AVI_VID:
                    settings.radioAviV.Checked = true;
                    break;
                case RECTYPE.RECTYPE_AVI_AV:
                    settings.radioAviAV.Checked = true;
                    break;
                case RECTYPE.RECTYPE_MP4:
                    settings.radioMp4.Checked = true;
                    break;
                case RECTYPE.RECTYPE_264:
                    settings.radio264.Checked = true;
                    break;
            }

            // Any channel previewing or recording disables the video-system choice.
            for (i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                if (bOn[i] == true || bRec[i] == true)
                {
                    anyOn = true;
                    break;
                }
            }

            // The earlier selection is discarded, so the dialog always acts on all panels.
            selected.Clear();
            foreach (Panel p in panels)
            {
                selected.Add(p);
            }

            foreach (Panel p in selected)
            {
                if (bOn[(int)p.Tag] == true || bRec[(int)p.Tag] == true)
                {
                    anySel = true;
                }
            }

            settings.lblWarn.Visible = anyOn;
            settings.grpVidSys.Enabled = !anyOn;
            // Resolution, format and encoding are locked while any channel previews or records.
            settings.grpResolution.Enabled = !bRec[0] && !anySel;
            settings.grpFormat.Enabled = !bRec[0] && !anySel;
            settings.grpEncode.Enabled = !bRec[0] && !anySel;
            settings.channel = -1;
            settings.s819chan = s819chan[0];
            DialogResult res = settings.ShowDialog();
            if (res == DialogResult.OK)
            {
                foreach (Panel p in selected)
                {
                    int chan = (int)p.Tag;
                    int group = chan / 4;
                    int chan_num = (current_board * FrameGrabber.MAX_CHANNELS) + chan + 1;
                    // ApplySettings runs once for each channel, before that channel's struct is
                    // copied.
                    settings.ApplySettings();

                    // The dialog's struct started as channel 0's copy, so its window handle is
                    // panel 0's. Restoring the saved handle keeps each channel previewing in its
                    // own panel.
                    IntPtr h = s819chan[chan].usMode.hwnd;
                    s819chan[chan] = settings.s819chan;
                    s819chan[chan].usMode.hwnd = h;
                    // Unlike the single-channel dialog, this pushes the new modes to the library
                    // for each channel.
                    FrameGrabber.SetMode(chan_num, ref s819chan[chan]);

                    if (settings.radio264.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_264;
                    }
                    else if (settings.radioAviAV.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_AVI_AV;
                    }
                    else if (settings.radioAviV.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_AVI_VID;
                    }
                    else if (settings.radioMp4.Checked)
                    {
                        rectype[chan] = RECTYPE.RECTYPE_MP4;
                    }
                    if (settings.radNTSC.Checked)
                    {
                        vidsys_pal[group] = false;
                    }
                    else
                    {
                        vidsys_pal[group] = true;
                    }
                }
            }

            for (i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                s819chan[i].cMode.tvs = (vidsys_pal[i / 4] == false) ? FrameGrabber.S819_TVSTANDARD.TVS_NTSC : FrameGrabber.S819_TVSTANDARD.TVS_PAL;
            }

            selected.Clear();
        }

        /// <summary>
        /// Motion-flag callback. nCh is used directly as the channel index. The flag bytes are
        /// copied under the shared mutex, and decoding and drawing are queued to the thread pool so
        /// this call returns quickly.
        /// </summary>
        public void MVFlagCB(UInt32 nCh, ref FrameGrabber.MVFLAG_DATA pdata, IntPtr pContext)
        {
            int chanIndex = (int)nCh;
            MVFlagMutex.WaitOne();
            Array.Copy(pdata.evendata, mvdata[chanIndex].rawMVData, FrameGrabber.MV_NUM_BYTES);
            MVFlagMutex.ReleaseMutex();
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), mvdata[chanIndex]);

        }
        /// <summary>
        /// Turns the flag bytes into cell rectangles and draws them on the channel's panel. Each
        /// bit is one cell. Example: byte 5 is odd, so bit 2 (mask 4) gives column 2 + 8 = 10 and
        /// row 5 / 2 = 2, which puts the rectangle at x = 10 * cell_width, y = 2 * cell_height.
        /// </summary>
        static private void ThreadProc(Object stateInfo)
        {
            MVdata cstate = (MVdata)stateInfo;
            List<Rectangle> rects= new List<Rectangle>();
            // The shared mutex keeps MVFlagCB from overwriting rawMVData while it is being read.
            MVFlagMutex.WaitOne();
            for(int i=0; i < FrameGrabber.MV_NUM_BYTES; i++)
            {
                //if row is even, columns 0-7. if row is odd, columns 8-15
                for(int j=0; j < 8; j++)
                {
                    int mask = (int)(Math.Pow(2, j));
                    if( (cstate.rawMVData[i] & mask) > 0)
                    {
                        int x, y;
                        x = ((i % 2) == 0) ? j * cstate.cell_width : (j + 8) * cstate.cell_width;
                        y = (i / 2) * cstate.cell_height;
                        rects.Add(new Rectangle(x, y, cstate.cell_width, cstate.cell_height));
                    }
                }
            }
            MVFlagMutex.ReleaseMutex();
            
            if(rects.Count > 0)
            {
                    // The channel mutex is the same one Form1_Resize holds while it replaces
                    // Canvas. The rectangles go straight to the window, so the next repaint of the
                    // panel removes them.
                    cstate.mutex.WaitOne();
            cstate.Canvas.DrawRectangles(cstate.pen, rects.ToArray());
            cstate.mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Toggles motion flags for the clicked channel. Turning one on first stops every other
        /// channel's flags, so this menu item leaves at most one channel flagging.
        /// </summary>
        private void mVFlagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            

            ToolStripItem tsmi = (ToolStripItem)sender;
            ContextMenuStrip cm = (ContextMenuStrip)tsmi.Owner;
            Panel pan = (Panel)cm.SourceControl;
            int devid = (int)pan.Tag;
            if (this.bMVFlag[devid] == false)
            {
                for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
                {
                    if (this.bMVFlag[i] == true)
                    {
                        this.bMVFlag[i] = false;
                        FrameGrabber.StopMVFlag(hCnode[i]);
                    }
                }
                FrameGrabber.StartMVFlag(hCnode[devid]);
                bMVFlag[devid] = true;
                
            }
            else
            {
                FrameGrabber.StopMVFlag(hCnode[devid]);
                bMVFlag[devid] = false;
            }
        }

        /// <summary>
        /// Starts flags on each channel not already flagging. The menu item is hidden by the
        /// constructor.
        /// </summary>
        private void MVFlagOnAllStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in panels)
            {
                int devid = (int)p.Tag;
                if (this.bMVFlag[devid] == false)
                {
                    bMVFlag[devid] = true;
                    FrameGrabber.StartMVFlag(hCnode[devid]);
                }
            }
        }

        /// <summary>
        /// Stops flags on every flagging channel.
        /// </summary>
        private void MVFlagOffAllStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in panels)
            {
                int devid = (int)p.Tag;
                if (this.bMVFlag[devid] == true)
                {
                    bMVFlag[devid] = false;
                    FrameGrabber.StopMVFlag(hCnode[devid]);
                }
            }
        }

        /// <summary>
        /// Like MVFlag On All, but only for the selected panels.
        /// </summary>
        private void MVFlagOnSelectedStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Panel p in selected)
            {
                int devid = (int)p.Tag;
                if (this.bMVFlag[devid] == false)
                {
                    bMVFlag[devid] = true;
                    FrameGrabber.StartMVFlag(hCnode[devid]);
                }
            }
        }

        private void MVFlagOffSelectedStripMenuItem4_Click(object sender, EventArgs e)
        {
            foreach (Panel p in selected)
            {
                int devid = (int)p.Tag;
                if (this.bMVFlag[devid] == true)
                {
                    bMVFlag[devid] = false;
                    FrameGrabber.StopMVFlag(hCnode[devid]);
                }
            }
        }

        /// <summary>
        /// Lists the signal state of each channel on the current board, numbered from 0. An
        /// attached value of 0 is shown as connected, with format 0 shown as NTSC and any other
        /// value as PAL.
        /// </summary>
        private void videoStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string text = "";
            for (int i = 0; i < FrameGrabber.MAX_CHANNELS; i++)
            {
                int attached;
                int format;
                int chan_num = (current_board * FrameGrabber.MAX_CHANNELS) + i + 1;
                FrameGrabber.GetSignalStatus(chan_num, out attached, out format);
                text += string.Format("Channel {0}:\t", i);
                if (attached == 0)
                {
                    text += "Connected, " + ((format == 0) ? "ntsc" : "pal");
                }
                else
                {
                    text += "no signal";
                }
                text += "\n";
            }
            MessageBox.Show(text);
        }

        /// <summary>
        /// Keyboard shortcuts: ']' starts preview on every channel, as Start All does, and '['
        /// stops flags, recording and preview, as Stop All does.
        /// </summary>
        private void Form1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ']')
            {
                foreach (Panel p in panels)
                {
                    int devid = (int)p.Tag;
                    if (bOn[devid] == false)
                    {
                        bOn[devid] = true;
                        FrameGrabber.StartStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                        p.Invalidate();
                    }
                }
            }
            else if (e.KeyChar == '[')
            {
                foreach (Panel p in panels)
                {
                    int devid = (int)p.Tag;
                    if (this.bMVFlag[devid] == true)
                    {
                        FrameGrabber.StopMVFlag(hCnode[devid]);
                        this.bMVFlag[devid] = false;
                    }
                    if (this.bRec[devid] == true)
                    {
                        bRec[devid] = false;
                        threadRecord[devid].Join();
                        threadRecord[devid] = null;
                    }
                    picBox[devid].Visible = false;

                    if (bOn[devid] == true)
                    {
                        FrameGrabber.StopStreams(hCnode[devid], devid + 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV));
                        p.Invalidate();
                        bOn[devid] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs every second, as the designer sets. For each recording channel it checks the free
        /// space on the drive named by the first character of the file path. Below 50 MiB
        /// (52,428,800 bytes) it stops and joins that recording. One warning is shown after the
        /// loop, even when several channels stopped.
        /// </summary>
        private void timerDrvSpace_Tick(object sender, EventArgs e)
        {
            int devid;
            bool shouldWarn = false;
            for (devid = 0; devid < FrameGrabber.MAX_CHANNELS; devid++)
            {
                if (bRec[devid] == true)
                {
                    // Network paths were refused when the recording started, so the first
                    // character is a drive letter.
                    DriveInfo fileDrive = new DriveInfo(recfile[devid][0].ToString());
                    if (fileDrive.AvailableFreeSpace < (50 * (1024 * 1024)))
                    {
                        bRec[devid] = false;
                        picBox[devid].Visible = false;
                        threadRecord[devid].Join();
                        threadRecord[devid] = null;
                        shouldWarn = true;
                    }
                }
            }
            if (shouldWarn)
            {
                MessageBox.Show("Disk space running low. Stopping recording");
            }
        }

        /// <summary>
        /// Delegate handed to RegMVFlagCB; it is created in the constructor around MVFlagCB.
        /// </summary>
        public FrameGrabber.MVFlagCallback mInstance;
    }
}
