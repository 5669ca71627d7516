/*
 * Exposes the native s819.dll capture library to managed code through three layers: error,
 * frame-type and range constants; structs and enums whose sequential layout is marshalled across
 * the call boundary; and private extern declarations, each mirrored by a public static method that
 * passes its arguments through and returns the native int status unchanged. The class keeps no
 * state of its own, so any sequencing rules live in the native library and in callers. The IntPtr
 * from CreateCnode is the handle that the stream, start/stop, buffer and motion-flag calls take as
 * their first argument. Stream selections are passed as bit masks built with SMASK.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Has no fields or instance members; everything is a constant, a nested type or a static method,
/// so the class is used without creating an instance.
/// </summary>
public class FrameGrabber
{
	//////////////////////////////////////////////////////
	// General Definition
	//////////////////////////////////////////////////////

	/* Error Code */
    public const Int32 ECODE_OK                 = 0;
    /// <summary>
    /// ECODE_BASE is 0, so the failure codes run from 1 (ECODE_SDK_INIT) to 32
    /// (ECODE_SETJPEGQUALITY), and ECODE_BASE has the same value as ECODE_OK; changing the base
    /// shifts every failure code but not ECODE_OK.
    /// </summary>
    public const Int32 ECODE_BASE               = 0;
    public const Int32 ECODE_SDK_INIT           = (ECODE_BASE + 1);
    public const Int32 ECODE_SDK_START          = (ECODE_BASE + 2);
    public const Int32 ECODE_SDK_COUNT          = (ECODE_BASE + 3);
    public const Int32 ECODE_NO_CHANS           = (ECODE_BASE + 4);
    public const Int32 ECODE_ILLEGAL_CHAN       = (ECODE_BASE + 5);
    public const Int32 ECODE_SETVD              = (ECODE_BASE + 6);
    public const Int32 ECODE_CHAN_PARAM         = (ECODE_BASE + 7);
    public const Int32 ECODE_SETVSP             = (ECODE_BASE + 8);
    public const Int32 ECODE_SETVSS             = (ECODE_BASE + 9);
    public const Int32 ECODE_INVALID_HCNODE     = (ECODE_BASE + 10);
    public const Int32 ECODE_REG_CB             = (ECODE_BASE + 11);
    public const Int32 ECODE_FN_UNDEFINED       = (ECODE_BASE + 12);
    public const Int32 ECODE_INVALID_DATAP      = (ECODE_BASE + 13);
    public const Int32 ECODE_INVALID_DATAB      = (ECODE_BASE + 14);
    public const Int32 ECODE_DATA_TIMEOUT       = (ECODE_BASE + 15);
    public const Int32 ECODE_STRM_ATTACHED      = (ECODE_BASE + 16);
    public const Int32 ECODE_STRM_NOTATTACHED   = (ECODE_BASE + 17);
    public const Int32 ECODE_START_STRM         = (ECODE_BASE + 18);
    public const Int32 ECODE_STOP_STRM          = (ECODE_BASE + 19);
    public const Int32 ECODE_SEMAPHORE          = (ECODE_BASE + 20);
    public const Int32 ECODE_INVALID_PACKET     = (ECODE_BASE + 21);
    public const Int32 ECODE_INVALID_BUFFER     = (ECODE_BASE + 22);
    public const Int32 ECODE_INVALID_BFR_DATA   = (ECODE_BASE + 23);
    public const Int32 ECODE_RESOLUTION         = (ECODE_BASE + 24);
    public const Int32 ECODE_SETIBP             = (ECODE_BASE + 25);
    public const Int32 ECODE_SETBRC             = (ECODE_BASE + 26);
    public const Int32 ECODE_SETBR              = (ECODE_BASE + 27);
    public const Int32 ECODE_SETVP              = (ECODE_BASE + 28);
    public const Int32 ECODE_I2C                = (ECODE_BASE + 29);
    public const Int32 ECODE_SETJPEGFORMAT      = (ECODE_BASE + 30);
    public const Int32 ECODE_SETJPEGFPS         = (ECODE_BASE + 31);
    public const Int32 ECODE_SETJPEGQUALITY     = (ECODE_BASE + 32);

    /// <summary>
    /// The frame type values are 1 to 5; MAX_CHANNELS sits among them but is a separate limit, and
    /// its value 16 does not overlap any frame type.
    /// </summary>
    public const Int32 FTYPE_SPS                = 0x01;
    public const Int32 FTYPE_PPS                = 0x02;
    public const Int32 FTYPE_IFRAME             = 0x03;
    public const Int32 FTYPE_PFRAME             = 0x04;
    public const Int32 MAX_CHANNELS             = 16;
    public const Int32 FTYPE_BFRAME             = 0x05;

    public const Int32 MV_NUM_ROWS              = 12;              // Motion Block Row Count
    public const Int32 MV_NUM_COLS              = 16;              // Motion Block Column Count
    /// <summary>
    /// 12 rows times 16 columns is 192 blocks, one bit each, and 192 / 8 gives exactly 24 bytes, so
    /// the integer division loses nothing.
    /// </summary>
    public const Int32 MV_NUM_BYTES             = (MV_NUM_ROWS * MV_NUM_COLS / 8);       // Total Motion Block Size, 192bit

    public const Int32 MAX_MOTION_DETECTION_RECT= 16;
    public const Int32 MAX_VISUAL_LINE          = 16;

    //////////////////////////////////////////////////////
    // H.264 Coding Param Definition (cMode)
    //////////////////////////////////////////////////////
    public const Int32 S819_BRIGHTNESS_MIN      = 0;
    /// <summary>
    /// These min, max and default values are not applied anywhere in this class: SetMode passes
    /// CHAN_MODE to the native call without clamping, so callers must keep the fields inside these
    /// ranges themselves.
    /// </summary>
    public const Int32 S819_BRIGHTNESS_MAX      = 255;
    public const Int32 S819_BRIGHTNESS_DEF      = 128;

    public const Int32 S819_CONTRAST_MIN        = 0;
    public const Int32 S819_CONTRAST_MAX        = 255;
    public const Int32 S819_CONTRAST_DEF        = 100;

    public const Int32 S819_HUE_MIN             = 0;
    public const Int32 S819_HUE_MAX             = 255;
    public const Int32 S819_HUE_DEF             = 128;

    public const Int32 S819_SATURATION_MIN      = 0;
    public const Int32 S819_SATURATION_MAX      = 255;
    public const Int32 S819_SATURATION_DEF      = 128;

    public const Int32 S819_MV_SENSITIVITY_MIN  = 0;
    /// <summary>
    /// Sensitivity runs from 0 to 15 with a default of 3; SetMotionSensitivity forwards its UInt32
    /// argument unchecked, so a caller must keep it in this range.
    /// </summary>
    public const Int32 S819_MV_SENSITIVITY_MAX  = 15;
    public const Int32 S819_MV_SENSITIVITY_DEF  = 3;

	//brightness min=0, max=255, def=128
	//contranst min=0, max=255, def=100
	//hue min=0, max=255, def=128
	//satuation min=0, max=255, def=128

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CHAN_MODE
    {
        /// <summary>
        /// Field order, types and the eight trailing reserved Int32 values must stay as they are,
        /// because this struct is laid out inline inside S819_CHAN and passed by reference to the
        /// native SetMode; the enum field marshals as a 4-byte int.
        /// </summary>
        public S819_TVSTANDARD tvs;
        public int bright;
        public int contrast;
        public int saturation;
        public int hue;
        public int sharpness;
        /// <summary>
        /// The reserved fields are private, so managed code cannot set them and they stay zero in a
        /// struct made with new or default.
        /// </summary>
        private Int32 reserved0;
        private Int32 reserved1;
        private Int32 reserved2;
        private Int32 reserved3;
        private Int32 reserved4;
        private Int32 reserved5;
        private Int32 reserved6;
        private Int32 reserved7;
    }

    /// <summary>
    /// With no explicit values, TVS_PAL is 0 and TVS_NTSC is 1, so TVS_MAX equals 2, the number of
    /// standards listed before it.
    /// </summary>
    public enum S819_TVSTANDARD
    {
            TVS_PAL,                // PAL M/N/B/D/G/H/I
            TVS_NTSC,               // NTSC M/J
            TVS_MAX
    }

    //////////////////////////////////////////////////////
    // Stream Coding Param Definition (sMode)
    //////////////////////////////////////////////////////

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct STREAM_MODE_H264
    {
        /// <summary>
        /// Used twice in S819_CHAN, for the primary and the secondary stream, so any change here
        /// changes the size of that struct twice.
        /// </summary>
        public S819_RESOLUTION resolution;
        public int fps;
        public int gopSize;
        /// <summary>
        /// Holds a BitrateControl value, marshalled as a 4-byte int like the other enum fields.
        /// </summary>
        public BitrateControl brCtrl;
        public int bitrate;
        private Int32 reserved0;
        private Int32 reserved1;
        private Int32 reserved2;
        private Int32 reserved3;
        private Int32 reserved4;
        private Int32 reserved5;
        private Int32 reserved6;
        private Int32 reserved7;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct STREAM_MODE_JPEG
    {
        /// <summary>
        /// Same leading resolution and fps pair as the H.264 struct, followed by qp in place of the
        /// GOP and bitrate fields.
        /// </summary>
        public S819_RESOLUTION resolution;
        public int fps;
        public int qp;
        private Int32 reserved0;
        private Int32 reserved1;
        private Int32 reserved2;
        private Int32 reserved3;
        private Int32 reserved4;
        private Int32 reserved5;
        private Int32 reserved6;
        private Int32 reserved7;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct STREAM_MODE_YUV
    {
        public S819_RESOLUTION resolution;
        public int fps;
        /// <summary>
        /// IntPtr is 4 bytes in a 32-bit process and 8 in a 64-bit one, so this struct's size, and
        /// the offsets of everything after usMode in S819_CHAN, depend on the process bitness
        /// matching the native DLL.
        /// </summary>
        public IntPtr   hwnd;
        private Int32 reserved0;
        private Int32 reserved1;
        private Int32 reserved2;
        private Int32 reserved3;
        private Int32 reserved4;
        private Int32 reserved5;
        private Int32 reserved6;
        private Int32 reserved7;
    }

    /// <summary>
    /// RES_QCIF is 0, RES_CIF 1, RES_D1 2; RES_MAX is 3, the count of real resolutions.
    /// </summary>
    public enum S819_RESOLUTION
    {
            RES_QCIF,               // NTSC 176x120, PAL 176x144
            RES_CIF,                // NTSC 352x240, PAL 352x288
            RES_D1,                 // NTSC 720x480, PAL 720x576
            RES_MAX
    }

    /// <summary>
    /// BITRATE_H264_NO_RC is 0, CBR 1, VBR 2.
    /// </summary>
    public enum BitrateControl
    {
            BITRATE_H264_NO_RC,     // Rate control off
            BITRATE_H264_CBR,       // Constant Bit Rate
            BITRATE_H264_VBR,       // Variable Bit Rate
            BITRATE_MAX
    }

    public enum S819_INTERLACE
    {
            MODE_INTERLACE,         // PAL or NTSC interlaced 
            MODE_PROGRESSIVE,       // 50fps or 59.94fps progressive
            MODE_MAX
    }

    //////////////////////////////////////////////////////
    // Control Param Definition
    //////////////////////////////////////////////////////
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CONTROL
    {
        /// <summary>
        /// The single field is private, so a CONTROL made in managed code always carries 0 in its 4
        /// bytes.
        /// </summary>
        private Int32 ctrl;
    }

    //////////////////////////////////////////////////////
    // S819 Channel Node
    //////////////////////////////////////////////////////

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct S819_CHAN
    {
        /// <summary>
        /// S819_CHAN gathers every per-channel setting into one block that SetMode sends by
        /// reference, so the native side can read the settings and write them back into the same
        /// struct.
        /// </summary>
        public CHAN_MODE        cMode;  // Channel Coder Property
        public STREAM_MODE_H264 psMode; // Primary Stream Property
        public STREAM_MODE_H264 ssMode; // Secondary Stream Property
        public STREAM_MODE_JPEG jsMode; // JPEG Stream Property
        public STREAM_MODE_YUV  usMode; // YUV Stream Property
        public CONTROL          ctrl;
        /// <summary>
        /// ByValArray with SizeConst 32 places 32 ints, 128 bytes, inline in the struct rather than
        /// a pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;
    }

    //////////////////////////////////////////////////////
    // Stream Property Definition
    //////////////////////////////////////////////////////
    public enum S819_STREAM_TYPE
    {
            /// <summary>
            /// Values run 0 to 5 in this order, and SMASK uses each value as a bit position, so
            /// reordering them would change every stream mask; STREAM_MAX is 6.
            /// </summary>
            STREAM_H264_PRI,        // H.264 Primary Stream
            STREAM_H264_SEC,        // H.264 Secondary Stream
            STREAM_JPEG,            // JPEG Stream
            STREAM_YUV,             // YUV Stream
            STREAM_AUDIO,           // Audio Stream
            STREAM_MV,              // Motion Stream
            STREAM_MAX
    }

    //////////////////////////////////////////////////////
    // Stream Data Buffer Definition
    //////////////////////////////////////////////////////

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BUFFER
    {
        /// <summary>
        /// WaitBuffer fills this struct and ReleaseBuffer takes it back; every field is an int,
        /// uint, enum or IntPtr, so the struct is blittable and a ref argument is passed to native
        /// code without conversion.
        /// </summary>
        public Int32                chan;
        public S819_STREAM_TYPE     stream;
        /// <summary>
        /// Only the address of the data is held here; managed code must copy length bytes from it,
        /// for example with Marshal.Copy, to keep the contents.
        /// </summary>
        public IntPtr               buf;        //unsigned char *
        public Int32                length;     //int length
        public UInt32               FrameNumber;        //used if stream is S819_STREAM_H264
        public UInt32               PresentationTime;   //used if stream is S819_STREAM_H264
        public IntPtr               Reserved;           //used if stream is S819_STREAM_MV
        public UInt32               ftype;      //used if stream is S819_STREAM_H264
        private Int32 reserved0;
        private Int32 reserved1;
        private Int32 reserved2;
        private Int32 reserved3;
        private Int32 reserved4;
        private Int32 reserved5;
        private Int32 reserved6;
        private Int32 reserved7;
    }

    //////////////////////////////////////////////////////
    // Motion Detection Definition
    //////////////////////////////////////////////////////

    public delegate void MVFlagCallback (UInt32 nCh,ref MVFLAG_DATA pdata,IntPtr pContext);

    /// <summary>
    /// MVFLAG_DATA is delivered by reference to an MVFlagCallback: a 4-byte time stamp followed by
    /// two inline 128-byte arrays, 260 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MVFLAG_DATA
    {
        public UInt32   lTimeStamp;                            // Global Time Stamp
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[]   odddata;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[]   evendata;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MV_PARAM
    {
            public Int32 nHeight;
            public Int32 nWidth;
            public Int32 nGrade;      //검색되었는지의 등급, 높을수록 정확하지만 검색시간이 많이 걸린다.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2648)]
            public byte[] dummy;
    }

		//////////////////////////////////////////////////////
		// External Function Prototypes
		//////////////////////////////////////////////////////
 
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_Enumerate (ref Int32 nChans);

    /// <summary>
    /// Every import uses StdCall and SetLastError = true, so right after one of these calls
    /// Marshal.GetLastWin32Error reports the error that the native function set.
    /// </summary>
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_SetMode(int chan, ref S819_CHAN s819chan);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr S819_CreateCnode();

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_DeleteCnode(IntPtr hCnode);

    /// <summary>
    /// streams is a bit mask, one bit per S819_STREAM_TYPE value, as produced by SMASK.
    /// </summary>
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_AttachStreams(IntPtr hCnode, int chan, int streams);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_DetachStreams(IntPtr hCnode);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StartStreams(IntPtr hCnode, int chan, int streams);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StopStreams(IntPtr hCnode, int chan, int streams);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StartAll(IntPtr hCnode);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StopAll(IntPtr hCnode);

    /// <summary>
    /// BUFFER is passed by ref so the native function can write the channel, stream, data pointer,
    /// length and frame fields into the caller's struct.
    /// </summary>
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_WaitBuffer(IntPtr hCnode, ref BUFFER buf);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_ReleaseBuffer(ref BUFFER buf);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_SetXPSwitch(int board, int inp, int outp);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_SetXPOut(int board, int mask);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_Close();

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StartMVFlag (IntPtr hCnode);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_StopMVFlag(IntPtr hCnode);

    /// <summary>
    /// The delegate is marshalled to a native function pointer, and the garbage collector knows
    /// nothing of that pointer; the caller must keep its own reference to the delegate for as long
    /// as the native side may invoke it.
    /// </summary>
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_RegMVFlagCB(MVFlagCallback funCallBack, IntPtr pContext);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_GetMotionSensitivity(int chan, out UInt32 mvsens);

    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_SetMotionSensitivity(int chan, UInt32 mvsens);

    /// <summary>
    /// signal and vidsys are out parameters that the native function writes; the int return carries
    /// the status separately.
    /// </summary>
    [DllImport("s819.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int S819_GetSignalStatus(int chan, out int signal, out int vidsys);

    //////////////////////////////////////////////////////
    // Simple Function to Easy Mapping
    //////////////////////////////////////////////////////
    public static int SMASK(S819_STREAM_TYPE type)
    {
        // Turns a stream type into its bit: STREAM_JPEG (2) gives 1 << 2 = 4, and
        // SMASK(STREAM_H264_PRI) | SMASK(STREAM_H264_SEC) gives 1 | 2 = 3, which selects both
        // H.264 streams in one streams argument.
        return (1 << (Int32)type);
    }

    /// <summary>
    /// ref lets the native function write the channel count back into the caller's variable; the
    /// returned int is the status, not the count.
    /// </summary>
    public static int Enumerate(ref Int32 nChans)
    {
        return S819_Enumerate(ref nChans);
    }

    /// <summary>
    /// The struct travels by reference, so any values the native side writes into it are visible to
    /// the caller after the call.
    /// </summary>
    public static int SetMode(int chan, ref S819_CHAN s819chan)
    {
        return S819_SetMode(chan, ref s819chan);
    }

    /// <summary>
    /// Returns the raw handle unchecked; the same IntPtr must later be passed to DeleteCnode.
    /// </summary>
    public static IntPtr CreateCnode()
    {
        return S819_CreateCnode();
    }

    public static int DeleteCnode(IntPtr hCnode)
    {
        return S819_DeleteCnode(hCnode);
    }

    /// <summary>
    /// streams should combine SMASK values for the chosen channel; the mask is forwarded as is.
    /// </summary>
    public static int AttachStreams(IntPtr hCnode, int chan, int streams)
    {
        return S819_AttachStreams(hCnode, chan, streams);
    }

    /// <summary>
    /// Takes only the handle, with no channel or mask, unlike AttachStreams.
    /// </summary>
    public static int DetachStreams(IntPtr hCnode)
    {
        return S819_DetachStreams(hCnode);
    }

    public static int StartStreams (IntPtr hCnode, int chan, int streams)
    {
        return S819_StartStreams(hCnode, chan, streams);
    }

    public static int StopStreams(IntPtr hCnode, int chan, int streams)
    {
        return S819_StopStreams(hCnode, chan, streams);
    }

    public static int StartAll(IntPtr hCnode)
    {
        return S819_StartAll(hCnode);
    }

    public static int StopAll(IntPtr hCnode)
    {
        return S819_StopAll(hCnode);
    }

    /// <summary>
    /// The caller's BUFFER receives the result; when the returned status is ECODE_OK, buf and
    /// length describe the data.
    /// </summary>
    public static int WaitBuffer(IntPtr hCnode, ref BUFFER buf)
    {
        return S819_WaitBuffer(hCnode, ref buf);
    }

    /// <summary>
    /// Hands back the same BUFFER that WaitBuffer filled, so the native side can identify which
    /// data block the caller has finished with.
    /// </summary>
    public static int ReleaseBuffer(ref BUFFER buf)
    {
        return S819_ReleaseBuffer(ref buf);
    }

    public static int SetXPSwitch(int board, int inp, int outp)
    {
        return S819_SetXPSwitch(board, inp, outp);
    }

    public static int SetXPOut(int board, int mask)
    {
        return S819_SetXPOut(board, mask);
    }

    /// <summary>
    /// Takes no handle or channel, unlike the stream calls.
    /// </summary>
    public static int Close()
    {
        return S819_Close();
    }

    public static int StartMVFlag(IntPtr hCnode)
    {
        return S819_StartMVFlag(hCnode);
    }

    public static int StopMVFlag(IntPtr hCnode)
    {
        return S819_StopMVFlag(hCnode);
    }

    /// <summary>
    /// The delegate passed here must stay referenced by the caller, for the reason given on the
    /// import.
    /// </summary>
    public static int RegMVFlagCB(MVFlagCallback funCallBack, IntPtr pContext)
    {
        return S819_RegMVFlagCB(funCallBack, pContext);
    }

    public static int GetMotionSensitivity(int chan, out UInt32 mvsens)
    {
        return S819_GetMotionSensitivity(chan, out mvsens);
    }

    /// <summary>
    /// The value is forwarded without checking it against the 0 to 15 sensitivity range.
    /// </summary>
    public static int SetMotionSensitivity(int chan, UInt32 mvsens)
    {
        return S819_SetMotionSensitivity(chan, mvsens);
    }

    public static int GetSignalStatus(int chan, out int signal, out int vidsys)
    {
        return S819_GetSignalStatus(chan, out signal, out vidsys);
    }
}
