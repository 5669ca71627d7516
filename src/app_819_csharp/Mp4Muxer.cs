/*
 * Declares P/Invoke entry points into sraymp4.dll for writing MP4 files, plus a helper that packs
 * four characters into a FourCC code; every native call but mp4_writer_create takes a muxer handle
 * first.
 */
using System;
using System.Runtime.InteropServices;

namespace app_819_csharp
{
    class Mp4Muxer
    {
        public static uint streamtypeAVC1 = mmioFOURCC("avc1");

        public static uint mmioFOURCC(string str)
        {
            // Puts the first character in the high byte and the fourth in the low byte, keeping
            // each char's low 8 bits; for "avc1" this gives 0x61766331, and strings under four
            // characters throw.
            return (uint)(byte)str[3] | ((uint)(byte)str[2] << 8) | ((uint)(byte)str[1] << 16) | ((uint)(byte)str[0] << 24);
        }

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_writer_create();

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_file_pointer(IntPtr mux, IntPtr file);

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_file_name_ascii(IntPtr mux, string fname);

        /// <summary>
        /// CharSet.Unicode passes fname as UTF-16, while the ascii declaration above uses default
        /// ANSI marshalling.
        /// </summary>
        [DllImport("sraymp4.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr mp4_file_name_unicode(IntPtr mux, string fname);

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern int mp4_video_track_create(IntPtr mux, uint fourcc, uint timebase, uint default_duration, uint empty_edit_duration, uint width, uint height, uint profileIDC, uint levelIDC);

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_write_track(IntPtr mux, uint trackno, IntPtr buf, uint len, uint dur);

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_write_movie(IntPtr mux);

        [DllImport("sraymp4.dll", SetLastError = true)]
        public static extern IntPtr mp4_delete(IntPtr mux);
    }
}
