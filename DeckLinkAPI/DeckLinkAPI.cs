/*
 * Declares managed bindings for a native COM video device API: interfaces for display modes, input
 * capture, scheduled output, frames and callbacks, plus integer enums passed across the boundary.
 * Output starts from IDeckLinkOutput, which lists modes through IDeckLinkDisplayModeIterator,
 * creates mutable frames and schedules them, with completion reported to
 * IDeckLinkVideoOutputCallback. Input starts from IDeckLinkInput, which delivers arrived frames
 * and format changes to IDeckLinkInputCallback. Callback and allocator objects reach native code
 * through the Set methods, so a managed class implementing them receives native calls.
 * TypeIdentifier makes each type equivalent to any type with the same GUID, or the same scope and
 * name, so these identities must stay exact.
 */
namespace DeckLinkAPI
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Every interface here is matched to the native table by position, so method order must follow
    /// the native declaration; reordering or inserting a method makes calls land on the wrong entry
    /// point.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("7BEA3C68-730D-4322-AF34-8A7152B532A4")]
    public interface IDeckLinkAPIInformation
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT is thrown as an exception and the out value
        /// becomes the result.
        /// </summary>
        void GetInt([In] _BMDDeckLinkAPIInformationID cfgID, out long value);
    }

    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("3EB2C1AB-0A3D-4523-A3AD-F40D7FB14E78")]
    public interface IDeckLinkDisplayMode
    {
        /// <summary>
        /// The marshaller turns the BSTR into a string and frees the native copy.
        /// </summary>
        void GetName([MarshalAs(UnmanagedType.BStr)] out string name);
        /// <summary>
        /// PreserveSig returns the native value as is, with no HRESULT check, so nothing is thrown
        /// on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        _BMDDisplayMode GetDisplayMode();
        /// <summary>
        /// Width and height come back directly, so they can feed the width and height arguments of
        /// CreateVideoFrame without an out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetWidth();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetHeight();
        /// <summary>
        /// Frame rate is timeScale / frameDuration; for example 30000 / 1001 gives 29.97 fps.
        /// </summary>
        void GetFrameRate(out long frameDuration, out long timeScale);
    }

    [ComImport, Guid("9C88499F-F601-4021-B80B-032E4EB41C35"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeckLinkDisplayModeIterator
    {
        /// <summary>
        /// A success code such as S_FALSE raises no exception, so callers must test the out value
        /// for null to detect the end.
        /// </summary>
        void Next([MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayMode deckLinkDisplayMode);
    }

    [ComImport, Guid("AF22762B-DFAC-4846-AA79-FA8883560995"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeckLinkInput
    {
        void DoesSupportVideoMode([In] _BMDDisplayMode displayMode, [In] _BMDPixelFormat pixelFormat, [In] _BMDVideoInputFlags flags, out _BMDDisplayModeSupport result, [MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayMode resultDisplayMode);
        void EnableVideoInput([In] _BMDDisplayMode displayMode, [In] _BMDPixelFormat pixelFormat, [In] _BMDVideoInputFlags flags);
        void DisableVideoInput();
        void GetAvailableVideoFrameCount(out uint availableFrameCount);
        void StartStreams();
        void StopStreams();
        void FlushStreams();
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkInputCallback theCallback);
    }

    /// <summary>
    /// A managed implementation is called from native code; an exception it throws is turned into a
    /// failing HRESULT for the native caller instead of propagating further.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("DD04E5EC-7415-42AB-AE4A-E80C4DFC044A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeckLinkInputCallback
    {
        /// <summary>
        /// notificationEvents holds OR-ed bits of _BMDVideoInputFormatChangedEvents, so a value of
        /// 5 means both the display mode and the colorspace changed; test each bit with a bitwise
        /// AND rather than comparing for equality.
        /// </summary>
        void VideoInputFormatChanged([In] _BMDVideoInputFormatChangedEvents notificationEvents, [MarshalAs(UnmanagedType.Interface), In] IDeckLinkDisplayMode newDisplayMode, [In] _BMDDetectedVideoInputFormatFlags detectedSignalFlags);
        void VideoInputFrameArrived([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoInputFrame videoFrame, [MarshalAs(UnmanagedType.Interface), In] IDeckLinkAudioInputPacket audioPacket);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B36EB6E7-9D29-4AA8-92EF-843B87A289E8"), TypeIdentifier]
    public interface IDeckLinkMemoryAllocator
    {
        /// <summary>
        /// An implementation must hand back a pointer to at least bufferSize bytes; ReleaseBuffer
        /// later receives that same pointer value.
        /// </summary>
        void AllocateBuffer([In] uint bufferSize, out System.IntPtr allocatedBuffer);
        void ReleaseBuffer([In] System.IntPtr buffer);
        void Commit();
        void Decommit();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("69E2639F-40DA-4E19-B6F2-20ACE815C390"), TypeIdentifier]
    public interface IDeckLinkMutableVideoFrame : IDeckLinkVideoFrame
    {
        /// <summary>
        /// The pointer is raw native memory, so reading or writing it needs Marshal.Copy or unsafe
        /// code, limited to rowBytes times height bytes.
        /// </summary>
        void GetBytes(out System.IntPtr buffer);
    }

    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A3EF0963-0862-44ED-92A9-EE89ABF431C7")]
    public interface IDeckLinkOutput
    {
        void DoesSupportVideoMode([In] _BMDDisplayMode displayMode, [In] _BMDPixelFormat pixelFormat, [In] _BMDVideoOutputFlags flags, out _BMDDisplayModeSupport result, [MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayMode resultDisplayMode);
        void GetDisplayModeIterator([MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayModeIterator iterator);
        void EnableVideoOutput([In] _BMDDisplayMode displayMode, [In] _BMDVideoOutputFlags flags);
        void DisableVideoOutput();
        void SetVideoOutputFrameMemoryAllocator([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkMemoryAllocator theAllocator);
        /// <summary>
        /// rowBytes is the byte length of one row; for bmdFormat8BitBGRA at four bytes per pixel, a
        /// width of 1920 gives 7680.
        /// </summary>
        void CreateVideoFrame([In] int width, [In] int height, [In] int rowBytes, [In] _BMDPixelFormat pixelFormat, [In] _BMDFrameFlags flags, [MarshalAs(UnmanagedType.Interface)] out IDeckLinkMutableVideoFrame outFrame);
        void DisplayVideoFrameSync([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame theFrame);
        /// <summary>
        /// displayTime and displayDuration count ticks of timeScale, so frame n at 30000 / 1001 is
        /// scheduled at n * 1001 for 1001 ticks.
        /// </summary>
        void ScheduleVideoFrame([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame theFrame, [In] long displayTime, [In] long displayDuration, [In] long timeScale);
        void SetScheduledFrameCompletionCallback([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoOutputCallback theCallback);
        /// <summary>
        /// playbackStartTime counts ticks of its own timeScale argument; with timeScale 30000, a
        /// start time of 3003 lands three frames into a 30000 / 1001 schedule.
        /// </summary>
        void StartScheduledPlayback([In] long playbackStartTime, [In] long timeScale, [In] double playbackSpeed);
        /// <summary>
        /// The out parameter sits between the inputs to match the native order; keep it there.
        /// </summary>
        void StopScheduledPlayback([In] long stopPlaybackAtTime, out long actualStopTime, [In] long timeScale);
        /// <summary>
        /// COM BOOL arrives as int, where any nonzero value means running.
        /// </summary>
        void IsScheduledPlaybackRunning(out int active);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("05CFE374-537C-4094-9A57-680525118F44")]
    public interface IDeckLinkVideoInputFrame : IDeckLinkVideoFrame
    {
        void GetBytes(out System.IntPtr buffer);
    }

    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("20AA5225-1958-47CB-820B-80A8D521A6EE")]
    public interface IDeckLinkVideoOutputCallback
    {
        /// <summary>
        /// Any result other than bmdOutputFrameCompleted marks a frame that was displayed late,
        /// dropped or flushed.
        /// </summary>
        void ScheduledFrameCompleted([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame completedFrame, [In] _BMDOutputFrameCompletionResult result);
        void ScheduledPlaybackHasStopped();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("C418FBDD-0587-48ED-8FE5-640F0A14AF91")]
    public interface IDeckLink
    {
        /// <summary>
        /// Both names arrive through out parameters, and a failing HRESULT throws instead of
        /// leaving them null.
        /// </summary>
        void GetModelName([MarshalAs(UnmanagedType.BStr)] out string modelName);
        void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string displayName);
    }

    /// <summary>
    /// Each member is a query key for IDeckLinkAPIInformation.GetInt, sent as a 32-bit integer, so
    /// every value must equal the native constant.
    /// </summary>
    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDeckLinkAPIInformationID")]
    public enum _BMDDeckLinkAPIInformationID
    {
        BMDDeckLinkAPIVersion = 0x76657273,
        BMDDeckLinkAPIEngineeringMode = 0x656E676D,
        BMDDeckLinkAPIStreamingServerRunning = 0x73747372,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDetectedVideoInputFormatFlags")]
    public enum _BMDDetectedVideoInputFormatFlags
    {
        /// <summary>
        /// These bits can appear together in detectedSignalFlags, so check each one with a bitwise
        /// AND.
        /// </summary>
        bmdDetectedVideoInputYCbCr422 = 1,
        bmdDetectedVideoInputRGB444 = 2,
    }

    /// <summary>
    /// This interface and IDeckLinkAudioInputPacket declare no methods, so nothing can be called
    /// through them; code can only pass them along or cast them to a derived interface, which
    /// queries the native object.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("3F716FE0-F023-4111-BE5D-EF4414C05B17")]
    public interface IDeckLinkVideoFrame
    {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("E43D5870-2894-11DE-8C30-0800200C9A66")]
    public interface IDeckLinkAudioInputPacket
    {
    }

    /// <summary>
    /// Display mode values are not sequential and are passed by value to native calls, so none may
    /// be renumbered or reordered into a count.
    /// </summary>
    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDisplayMode")]
    public enum _BMDDisplayMode
    {
        bmdModeNTSC = 0x6E747363,
        bmdModePAL = 0x70616C20,
        bmdModeHD1080p30 = 0x48703330,
        bmdModeHD1080i50 = 0x48693530,
        bmdModeHD720p60 = 0x68703630,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDPixelFormat")]
    public enum _BMDPixelFormat
    {
        /// <summary>
        /// The chosen pixel format decides the bytes per pixel used to compute rowBytes for
        /// CreateVideoFrame.
        /// </summary>
        bmdFormat8BitYUV = 0x32767579,
        bmdFormat8BitBGRA = 0x42475241,
    }

    /// <summary>
    /// Compare a result against bmdDisplayModeNotSupported, since testing only for
    /// bmdDisplayModeSupported would treat the value 2, supported with conversion, as a rejection.
    /// </summary>
    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDisplayModeSupport")]
    public enum _BMDDisplayModeSupport
    {
        bmdDisplayModeNotSupported = 0,
        bmdDisplayModeSupported = 1,
        bmdDisplayModeSupportedWithConversion = 2,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoInputFlags")]
    public enum _BMDVideoInputFlags
    {
        /// <summary>
        /// EnableVideoInput and DoesSupportVideoMode take these values; 1 requests format detection
        /// and 0 requests none.
        /// </summary>
        bmdVideoInputFlagDefault = 0,
        bmdVideoInputEnableFormatDetection = 1,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoInputFormatChangedEvents")]
    public enum _BMDVideoInputFormatChangedEvents
    {
        bmdVideoInputDisplayModeChanged = 1,
        bmdVideoInputFieldDominanceChanged = 2,
        bmdVideoInputColorspaceChanged = 4,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoOutputFlags")]
    public enum _BMDVideoOutputFlags
    {
        /// <summary>
        /// Only the default value 0 is declared, so EnableVideoOutput callers pass it unless
        /// another native constant is added with its exact value.
        /// </summary>
        bmdVideoOutputFlagDefault = 0,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDFrameFlags")]
    public enum _BMDFrameFlags
    {
        /// <summary>
        /// Frame flags combine by bitwise OR, so 0 requests no option and 1 sets vertical flipping.
        /// </summary>
        bmdFrameFlagDefault = 0,
        bmdFrameFlagFlipVertical = 1,
    }

    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDOutputFrameCompletionResult")]
    public enum _BMDOutputFrameCompletionResult
    {
        /// <summary>
        /// These four values are what ScheduledFrameCompleted receives as its result argument.
        /// </summary>
        bmdOutputFrameCompleted = 0,
        bmdOutputFrameDisplayedLate = 1,
        bmdOutputFrameDropped = 2,
        bmdOutputFrameFlushed = 3,
    }
}
