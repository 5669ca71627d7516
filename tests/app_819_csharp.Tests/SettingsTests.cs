/*
 * xUnit tests for the Settings dialog, opened either from a channel's context menu or from the
 * all-channels menu item. Each test queues its dialog actions with Harness.WhenShown before
 * opening the menu, because the dialog is modal. Each then checks Form1's s819chan and rectype
 * arrays and the board's motion sensitivity through FrameGrabber. Panel indexes are zero-based,
 * while the dialog's channel and the board sensitivity calls use one-based numbers.
 */
using System.Windows.Forms;
using Xunit;

namespace app_819_csharp.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Fails the test unless the board call succeeds, so a bad channel number shows up as an
        /// error code.
        /// </summary>
        static uint Sensitivity(int chan)
        {
            uint value;
            Assert.Equal(FrameGrabber.ECODE_OK, FrameGrabber.GetMotionSensitivity(chan, out value));
            return value;
        }

        /// <summary>
        /// Brightness, resolution and record type all differ from a channel's defaults (128, D1,
        /// MP4), so a test can tell applied changes from untouched ones. RecordTests also uses this
        /// to choose AVI video.
        /// </summary>
        internal static void Change(Settings s)
        {
            s.trkBrightness.Value = 200;
            s.trkSensitivity.Value = 9;
            s.radioCIF.Checked = true;
            s.radioAviV.Checked = true;
        }

        [Fact]
        public void ChannelSettingsOkReachTheChannelAndTheBoard()
        {
            Form1 form = Harness.Start();
            try
            {
                int channel = 0;
                Harness.WhenShown<Settings>(s =>
                {
                    channel = s.channel;
                    Change(s);
                    ((Button)s.AcceptButton).PerformClick();
                });
                Harness.ChooseFromChannel(form, 2, "settingsToolStripMenuItem1");
                // Panel 2 opens the dialog for channel 3.
                Assert.Equal(3, channel);
                FrameGrabber.S819_CHAN[] chans = Harness.Get<FrameGrabber.S819_CHAN[]>(form, "s819chan");
                Assert.Equal(200, chans[2].cMode.bright);
                Assert.Equal(FrameGrabber.S819_RESOLUTION.RES_CIF, chans[2].psMode.resolution);
                Assert.Equal(Form1.RECTYPE.RECTYPE_AVI_VID, Harness.Get<Form1.RECTYPE[]>(form, "rectype")[2]);
                // Sensitivity is set on the board for channel 3, while panel 3's brightness keeps
                // its default of 128, so only the chosen channel changes.
                Assert.Equal(9u, Sensitivity(3));
                Assert.Equal(128, chans[3].cMode.bright);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ApplyReachesTheBoardBeforeCancel()
        {
            Form1 form = Harness.Start();
            try
            {
                bool enabledAtOpen = true, enabledByChange = false, enabledAfterApply = true;
                uint applied = 0;
                Harness.WhenShown<Settings>(s =>
                {
                    // Apply starts disabled, is enabled by a change, and is disabled again after
                    // it pushes the value. Sensitivity is read from board channel 5 between Apply
                    // and Cancel.
                    enabledAtOpen = s.btnApply.Enabled;
                    s.trkSensitivity.Value = 12;
                    enabledByChange = s.btnApply.Enabled;
                    s.btnApply.PerformClick();
                    FrameGrabber.GetMotionSensitivity(5, out applied);
                    enabledAfterApply = s.btnApply.Enabled;
                    ((Button)s.CancelButton).PerformClick();
                });
                Harness.ChooseFromChannel(form, 4, "settingsToolStripMenuItem1");
                Assert.False(enabledAtOpen);
                Assert.True(enabledByChange);
                Assert.Equal(12u, applied);
                Assert.False(enabledAfterApply);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void SettingsAllChangeEveryChannel()
        {
            Form1 form = Harness.Start();
            try
            {
                int channel = 0;
                Harness.WhenShown<Settings>(s =>
                {
                    channel = s.channel;
                    Change(s);
                    ((Button)s.AcceptButton).PerformClick();
                });
                Harness.Choose(form, "settingsSelectedToolStripMenuItem");
                // The all-channels dialog reports channel -1, and its OK must reach all 16
                // channels, whose board sensitivity numbers run from 1 to 16.
                Assert.Equal(-1, channel);
                FrameGrabber.S819_CHAN[] chans = Harness.Get<FrameGrabber.S819_CHAN[]>(form, "s819chan");
                Form1.RECTYPE[] rectype = Harness.Get<Form1.RECTYPE[]>(form, "rectype");
                for (int i = 0; i < 16; i++)
                {
                    Assert.Equal(200, chans[i].cMode.bright);
                    Assert.Equal(FrameGrabber.S819_RESOLUTION.RES_CIF, chans[i].psMode.resolution);
                    Assert.Equal(Form1.RECTYPE.RECTYPE_AVI_VID, rectype[i]);
                    Assert.Equal(9u, Sensitivity(i + 1));
                }
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void CancelChangesNothing()
        {
            Form1 form = Harness.Start();
            try
            {
                // A board value other than the 9 that Change sets shows whether Cancel still
                // applied the sensitivity.
                FrameGrabber.SetMotionSensitivity(7, 3);
                Harness.WhenShown<Settings>(s =>
                {
                    Change(s);
                    ((Button)s.CancelButton).PerformClick();
                });
                Harness.ChooseFromChannel(form, 6, "settingsToolStripMenuItem1");
                FrameGrabber.S819_CHAN[] chans = Harness.Get<FrameGrabber.S819_CHAN[]>(form, "s819chan");
                // Cancel leaves Form1's defaults in place: brightness 128, D1 resolution and MP4
                // recording.
                Assert.Equal(128, chans[6].cMode.bright);
                Assert.Equal(FrameGrabber.S819_RESOLUTION.RES_D1, chans[6].psMode.resolution);
                Assert.Equal(Form1.RECTYPE.RECTYPE_MP4, Harness.Get<Form1.RECTYPE[]>(form, "rectype")[6]);
                Assert.Equal(3u, Sensitivity(7));
            }
            finally
            {
                form.Close();
            }
        }
    }
}
