/*
 * xUnit tests that record a channel through Harness for a set time and check the output with
 * ffprobe: container, codec, frame size, frame rate, timestamps and frame counts. The MP4 tests
 * cover NTSC and PAL timing. The AVI tests cover video alone, chosen through the Settings dialog,
 * and audio plus video, chosen through rectype. Several tests also check that a path that cannot
 * be created ends the recording thread and clears bRec.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace app_819_csharp.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Allows 60% to 120% of the expected count, plus 4, because start-up and stop delays vary;
        /// for 1.5 seconds at 30 fps that is 27 to 58 frames.
        /// </summary>
        static void AssertFrames(string probe, string key, double seconds, double fps)
        {
            int frames = Harness.Value(probe, key);
            Assert.InRange(frames, (int)(seconds * fps * 0.6), (int)(seconds * fps * 1.2) + 4);
        }

        [Fact]
        public void NtscMp4HoldsOneSampleAFrameAt3003Ticks()
        {
            Form1 form = Harness.Start(pal: false);
            string path = Harness.TempFile(".mp4");
            try
            {
                // Record returns the measured seconds, including thread start and join, so the
                // frame check uses the real elapsed time rather than 1.5.
                double seconds = Harness.Record(form, 0, path, 1.5);
                string probe = Harness.Probe(path, "-show_entries stream=codec_name,width,height,time_base,nb_frames,r_frame_rate");
                Assert.Contains("codec_name=h264", probe);
                Assert.Equal(704, Harness.Value(probe, "width"));
                Assert.Equal(480, Harness.Value(probe, "height"));
                // At a 1/90000 time base, a frame at 30000/1001 fps lasts 90000 × 1001 / 30000 =
                // 3003 ticks.
                Assert.Contains("time_base=1/90000", probe);
                Assert.Contains("r_frame_rate=30000/1001", probe);
                AssertFrames(probe, "nb_frames", seconds, 30);
                string packets = Harness.Probe(path, "-show_entries packet=duration,flags");
                // Removing every duration=3003 and finding no duration= left proves that every
                // packet has that duration; the first packet must also be a key frame (flags
                // starting with K).
                Assert.DoesNotContain("duration=", packets.Replace("duration=3003", ""));
                Assert.StartsWith("duration=3003\nflags=K", packets);
                Assert.True(Harness.StartRecording(form, 0, Path.Combine(path, "clip.mp4")).Join(5000));
                Assert.False(Harness.Get<bool[]>(form, "bRec")[0]);
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void PalMp4FramesLast3600Ticks()
        {
            Form1 form = Harness.Start(pal: true);
            string path = Harness.TempFile(".mp4");
            try
            {
                Harness.Record(form, 1, path, 1.0);
                string probe = Harness.Probe(path, "-show_entries stream=width,height,r_frame_rate:packet=duration");
                Assert.Equal(576, Harness.Value(probe, "height"));
                Assert.Contains("r_frame_rate=25/1", probe);
                // PAL frames at 25 fps last 90000 / 25 = 3600 ticks, and the frame height is 576.
                Assert.DoesNotContain("duration=", probe.Replace("duration=3600", ""));
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void AviVideoChosenInSettingsRecordsAtTheChannelsFrameSize()
        {
            Form1 form = Harness.Start();
            string path = Harness.TempFile(".avi");
            try
            {
                // A stale file under the same name must be replaced; the RIFF header checked below
                // would fail if the old text remained at the start.
                File.WriteAllText(path, "an older recording under the same name");
                // Registered before the menu opens the modal dialog; the timer then runs Change
                // and OK from inside the dialog's own loop.
                Harness.WhenShown<Settings>(s =>
                {
                    SettingsTests.Change(s);
                    ((Button)s.AcceptButton).PerformClick();
                });
                Harness.ChooseFromChannel(form, 3, "settingsToolStripMenuItem1");
                double seconds = Harness.Record(form, 3, path, 1.5);
                byte[] head = new byte[12];
                using (FileStream f = File.OpenRead(path))
                {
                    f.Read(head, 0, 12);
                }
                // An AVI file starts with RIFF, then a 4-byte size, then the form type "AVI " with
                // a trailing space.
                Assert.Equal("RIFF", Encoding.ASCII.GetString(head, 0, 4));
                Assert.Equal("AVI ", Encoding.ASCII.GetString(head, 8, 4));
                string probe = Harness.Probe(path, "-show_entries stream=codec_name,width,height,r_frame_rate,nb_frames");
                Assert.Contains("codec_name=h264", probe);
                Assert.DoesNotContain("codec_name=pcm", probe);
                // CIF under NTSC is 352 by 240, half the default 704 by 480 in each direction. No
                // pcm stream appears because only video was chosen.
                Assert.Equal(352, Harness.Value(probe, "width"));
                Assert.Equal(240, Harness.Value(probe, "height"));
                Assert.Contains("r_frame_rate=30000/1001", probe);
                AssertFrames(probe, "nb_frames", seconds, 30);
                Assert.True(Harness.StartRecording(form, 3, Path.Combine(path, "clip.avi")).Join(5000));
                Assert.False(Harness.Get<bool[]>(form, "bRec")[3]);
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void AviAudioAndVideoAddsAPcmStream()
        {
            Form1 form = Harness.Start(pal: true);
            string path = Harness.TempFile(".avi");
            try
            {
                // Set directly rather than through Settings; it chooses AVI with audio and video
                // for channel 4.
                Harness.Get<Form1.RECTYPE[]>(form, "rectype")[4] = Form1.RECTYPE.RECTYPE_AVI_AV;
                double seconds = Harness.Record(form, 4, path, 1.0);
                string probe = Harness.Probe(path, "-show_entries stream=codec_name,height,r_frame_rate,sample_rate,channels");
                Assert.Contains("codec_name=h264", probe);
                Assert.Equal(576, Harness.Value(probe, "height"));
                Assert.Contains("r_frame_rate=25/1", probe);
                // Audio is expected as 16-bit little-endian PCM at 8000 Hz, mono.
                Assert.Contains("codec_name=pcm_s16le", probe);
                Assert.Equal(8000, Harness.Value(probe, "sample_rate"));
                Assert.Equal(1, Harness.Value(probe, "channels"));
                // -count_packets reads the whole audio stream. About 50 packets a second are
                // expected, so 1.0 s gives a range of 30 to 64.
                AssertFrames(Harness.Probe(path, "-select_streams a -count_packets -show_entries stream=nb_read_packets"), "nb_read_packets", seconds, 50);
            }
            finally
            {
                form.Close();
                File.Delete(path);
            }
        }
    }
}
