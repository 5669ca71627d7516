/*
 * Declares the avifil32 entry points and the Windows structure layouts needed to write AVI files,
 * plus kernel32's DeleteFile. The AVIFile library expects AVIFileInit before any other call and
 * AVIFileExit after the last. In between, a file is opened, a stream is created from an
 * AVISTREAMINFO, its format is set from a BITMAPINFOHEADER or WAVEFORMATEX, samples are written,
 * and streams are released before the file. The int results are HRESULTs, where 0 means success.
 */
using System;
using System.Runtime.InteropServices;

namespace app_819_csharp
{
    /// <summary>
    /// The AVIFile (Video for Windows) calls DoRecord uses to write AVI files, with the Windows
    /// layouts of their structures.
    /// </summary>
    class vfw
    {
        /// <summary>
        /// Computed once when the class initializes; each becomes an AVISTREAMINFO.fccType that
        /// marks a stream as video or audio.
        /// </summary>
        public static uint streamtypeVIDEO = mmioFOURCC("vids");
        public static uint streamtypeAUDIO = mmioFOURCC("auds");

        /// <summary>
        /// For "vids" the bytes 0x76, 0x69, 0x64 and 0x73 give 0x73646976. Each char is cast to
        /// byte, so only its low 8 bits count, and a string shorter than four characters throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static uint mmioFOURCC(string str)
        {
            // The first character goes to the lowest byte, the order RIFF files use.
            return (uint)(byte)str[0] | ((uint)(byte)str[1] << 8) | ((uint)(byte)str[2] << 16) | ((uint)(byte)str[3] << 24);
        }

        /// <summary>
        /// Combined as Write | Create (0x1001) to make a new file for writing; the values are the
        /// Windows OF_WRITE and OF_CREATE flags.
        /// </summary>
        [Flags]
        public enum OpenFileMode
        {
            Write = 0x0001,
            Create = 0x1000
        }

        /// <summary>
        /// Pack = 1 with the fields in Windows order gives the 40-byte header that AVI video
        /// formats expect; it is passed by ref to AVIStreamSetFormat.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        /// <summary>
        /// Without Pack = 1 the marshaler would pad this to 20 bytes after the last short. Packed,
        /// it is the 18 bytes Windows defines, which is the size to pass as cbFormat. cbSize counts
        /// extra bytes after the structure and is 0 for plain PCM.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct WAVEFORMATEX
        {
            public short wFormatTag;
            public short nChannels;
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;
            public short cbSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// With CharSet.Ansi, szName is marshaled as 64 inline single-byte characters, matching the
        /// ANSI AVISTREAMINFOA layout. The stream rate is dwRate / dwScale, so 30000 and 1001 give
        /// 29.97 samples per second.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct AVISTREAMINFO
        {
            public uint fccType;
            public uint fccHandler;
            public int dwFlags;
            public int dwCaps;
            public short wPriority;
            public short wLanguage;
            public int dwScale;
            public int dwRate;
            public int dwStart;
            public int dwLength;
            public int dwInitialFrames;
            public int dwSuggestedBufferSize;
            public int dwQuality;
            public int dwSampleSize;
            public RECT rcFrame;
            public int dwEditCount;
            public int dwFormatChangeCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szName;
        }

        [DllImport("avifil32.dll")]
        public static extern void AVIFileInit();

        [DllImport("avifil32.dll")]
        public static extern void AVIFileExit();

        /// <summary>
        /// Strings use the default ANSI marshaling, so the runtime binds the ANSI export
        /// AVIFileOpenA. On success ppfile holds a file interface that AVIFileRelease releases.
        /// </summary>
        [DllImport("avifil32.dll")]
        public static extern int AVIFileOpen(out IntPtr ppfile, string szFile, OpenFileMode uMode, IntPtr pclsidHandler);

        /// <summary>
        /// ppavi receives a stream that is released with AVIStreamRelease before its file is
        /// released.
        /// </summary>
        [DllImport("avifil32.dll")]
        public static extern int AVIFileCreateStream(IntPtr pfile, out IntPtr ppavi, ref AVISTREAMINFO psi);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamSetFormat(IntPtr pavi, int lPos, ref BITMAPINFOHEADER lpFormat, int cbFormat);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamSetFormat(IntPtr pavi, int lPos, ref WAVEFORMATEX lpFormat, int cbFormat);

        /// <summary>
        /// Writes lSamples samples from lpBuffer at position lStart; dwFlags 16 (AVIIF_KEYFRAME)
        /// marks a key frame.
        /// </summary>
        [DllImport("avifil32.dll")]
        public static extern int AVIStreamWrite(IntPtr pavi, int lStart, int lSamples, IntPtr lpBuffer, int cbBuffer, int dwFlags, IntPtr plSampWritten, IntPtr plBytesWritten);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamRelease(IntPtr pavi);

        [DllImport("avifil32.dll")]
        public static extern int AVIFileRelease(IntPtr pfile);

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error report why a false return happened.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DeleteFile(string lpFileName);
    }
}
