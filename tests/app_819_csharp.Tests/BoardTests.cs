/*
 * xUnit tests that start Form1 through Harness, drive it through its menus and its per-channel
 * context menu, and check its private arrays, which are read by reflection. An array fetched
 * before an action is the live object Form1 holds, so later assertions see its changes in place.
 * Each test closes its form in a finally block, and the tests that record also delete their output
 * file there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace app_819_csharp.Tests
{
    public class BoardTests
    {
        [Fact]
        public void PreviewTurnsOnAndOff()
        {
            Form1 form = Harness.Start();
            try
            {
                Harness.ChooseFromChannel(form, 5, "previewStart");
                Assert.True(Harness.Get<bool[]>(form, "bOn")[5]);
                // Choosing the same item a second time toggles preview back off.
                Harness.ChooseFromChannel(form, 5, "previewStart");
                Assert.False(Harness.Get<bool[]>(form, "bOn")[5]);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void StartAllAndStopAllReachEveryChannel()
        {
            Form1 form = Harness.Start();
            try
            {
                // Read once before the clicks, so these assertions depend on Form1 updating this
                // same array rather than replacing it.
                bool[] bOn = Harness.Get<bool[]>(form, "bOn");
                Harness.Choose(form, "startToolStripMenuItem");
                Assert.All(bOn, on => Assert.True(on));
                Harness.Choose(form, "stopToolStripMenuItem1");
                Assert.All(bOn, on => Assert.False(on));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MotionFlagsShowOnOneChannelAtATime()
        {
            Form1 form = Harness.Start();
            try
            {
                bool[] bMVFlag = Harness.Get<bool[]>(form, "bMVFlag");
                MVdata[] mvdata = Harness.Get<MVdata[]>(form, "mvdata");
                Harness.ChooseFromChannel(form, 0, "MVFlagStart");
                // Starting motion flags on channel 7 is expected to clear channel 0's flag, which
                // leaves a single flagged channel.
                Harness.ChooseFromChannel(form, 7, "MVFlagStart");
                Assert.False(bMVFlag[0]);
                Assert.True(bMVFlag[7]);
                // Zeroing channel 0's first 24 bytes and waiting a second shows which channel
                // still gets fresh motion data. Only channel 7 should fill with nonzero bytes.
                Array.Clear(mvdata[0].rawMVData, 0, 24);
                Thread.Sleep(1000);
                Assert.Contains(mvdata[7].rawMVData, b => b != 0);
                Assert.DoesNotContain(mvdata[0].rawMVData, b => b != 0);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void SecondBoardTakesThePanels()
        {
            // boards: 2 makes Harness set S819_BOARDS so that Form1 finds two boards, which is
            // what shows the devices menu.
            Form1 form = Harness.Start(boards: 2);
            string path = Harness.TempFile(".mp4");
            try
            {
                IntPtr[] hCnode = Harness.Get<IntPtr[]>(form, "hCnode");
                IntPtr first = hCnode[0];
                Assert.True(Harness.Get<ToolStripMenuItem>(form, "devicesToolStripMenuItem").Visible);
                Harness.ChooseFromChannel(form, 0, "previewStart");
                // Preview on channel 0 and a recording on channel 1 are both running before the
                // board switch. The half-second sleep lets frames reach the file.
                Thread recording = Harness.StartRecording(form, 1, path);
                Thread.Sleep(500);
                Harness.Choose(form, "device2ToolStripMenuItem");
                // The switch must stop preview and recording and end the recording thread before
                // it returns. The file written so far must still probe as H.264.
                Assert.False(Harness.Get<bool[]>(form, "bOn")[0]);
                Assert.False(Harness.Get<bool[]>(form, "bRec")[1]);
                Assert.False(recording.IsAlive);
                Assert.Contains("codec_name=h264", Harness.Probe(path, "-show_entries stream=codec_name"));
                // current_board is zero-based, so the second board is 1. hCnode[0] must now be a
                // new handle that accepts a YUV stream start.
                Assert.Equal(1, Harness.Get<int>(form, "current_board"));
                Assert.True(Harness.Get<ToolStripMenuItem>(form, "device2ToolStripMenuItem").Checked);
                Assert.False(Harness.Get<ToolStripMenuItem>(form, "device1ToolStripMenuItem").Checked);
                Assert.NotEqual(first, hCnode[0]);
                Assert.Equal(FrameGrabber.ECODE_OK, FrameGrabber.StartStreams(hCnode[0], 1, FrameGrabber.SMASK(FrameGrabber.S819_STREAM_TYPE.STREAM_YUV)));
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void RawH264RecordingHoldsTheChannelsStream()
        {
            Form1 form = Harness.Start();
            string path = Harness.TempFile(".h264");
            try
            {
                // Setting rectype directly picks raw H.264 without opening the Settings dialog.
                Harness.Get<Form1.RECTYPE[]>(form, "rectype")[2] = Form1.RECTYPE.RECTYPE_264;
                Harness.Record(form, 2, path, 1.0);
                byte[] data = File.ReadAllBytes(path);
                // A raw Annex B stream opens with the start code 00 00 00 01, and 0x67 is the NAL
                // header of a sequence parameter set (type 7).
                Assert.Equal(new byte[] { 0, 0, 0, 1, 0x67 }, new List<byte>(data).GetRange(0, 5).ToArray());
                string probe = Harness.Probe(path, "-show_entries stream=codec_name,width,height");
                Assert.Contains("codec_name=h264", probe);
                // 704 by 480 is the channel's default NTSC frame size.
                Assert.Equal(704, Harness.Value(probe, "width"));
                Assert.Equal(480, Harness.Value(probe, "height"));
                // The target lies beneath an existing file, so it cannot be created. DoRecord is
                // expected to give up within 5 seconds and clear the channel's bRec flag.
                Assert.True(Harness.StartRecording(form, 2, Path.Combine(path, "clip.h264")).Join(5000));
                Assert.False(Harness.Get<bool[]>(form, "bRec")[2]);
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }
    }
}
