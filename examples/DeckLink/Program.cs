// The library's one short example: drives the card (here the loopback stand-in) only through the
// declared interfaces. Each argument is a byte value; one frame filled with it is played out.
using System;
using System.Linq;
using System.Runtime.InteropServices;

using DeckLinkAPI;

public class Program : IDeckLinkVideoOutputCallback, IDeckLinkInputCallback, IDeckLinkMemoryAllocator
{
    /// <summary>
    /// 8-bit YUV packs two bytes per pixel, so a PAL row of 720 pixels takes 1440 bytes and a whole
    /// frame takes RowBytes * Height = 829440 bytes.
    /// </summary>
    private const int RowBytes = 720 * 2, Height = 576;
    /// <summary>
    /// Counts the buffers handed out by AllocateBuffer; Main prints the count once playback has
    /// stopped.
    /// </summary>
    private int FBuffers;

    public static void Main(string[] args)
    {
        IDeckLink deckLink = new LoopbackDeckLink();
        deckLink.GetModelName(out var modelName);
        deckLink.GetDisplayName(out var displayName);
        ((IDeckLinkAPIInformation)deckLink).GetInt(_BMDDeckLinkAPIInformationID.BMDDeckLinkAPIVersion, out long version);
        Console.WriteLine($"{modelName}, {displayName}, API version {version:X8}");

        var output = (IDeckLinkOutput)deckLink;
        output.GetDisplayModeIterator(out var modes);
        // Next gives null once the modes run out, which ends the loop.
        for (modes.Next(out var mode); mode != null; modes.Next(out mode))
        {
            mode.GetName(out var name);
            mode.GetFrameRate(out long frameDuration, out long timeScale);
            // The rate is timeScale over frameDuration, so 30000 over 1001 prints 29.97 and 25000
            // over 1000 prints 25.
            Console.WriteLine($"mode {name} {mode.GetDisplayMode()} {mode.GetWidth()}x{mode.GetHeight()} {(double)timeScale / frameDuration:0.##} fps");
        }
        foreach (var asked in new[] { _BMDDisplayMode.bmdModePAL, _BMDDisplayMode.bmdModeHD1080p30 })
        {
            output.DoesSupportVideoMode(asked, _BMDPixelFormat.bmdFormat8BitYUV, _BMDVideoOutputFlags.bmdVideoOutputFlagDefault, out var support, out _);
            Console.WriteLine($"{asked}: {support}");
        }

        var program = new Program();
        var input = (IDeckLinkInput)deckLink;
        // Input is set up and started before any frame goes out, so frames played out can reach
        // VideoInputFrameArrived.
        input.SetCallback(program);
        input.EnableVideoInput(_BMDDisplayMode.bmdModePAL, _BMDPixelFormat.bmdFormat8BitYUV, _BMDVideoInputFlags.bmdVideoInputFlagDefault);
        input.StartStreams();
        // This must be set before CreateVideoFrame so that each frame's buffer comes from
        // AllocateBuffer and is counted.
        output.SetVideoOutputFrameMemoryAllocator(program);
        output.SetScheduledFrameCompletionCallback(program);
        output.EnableVideoOutput(_BMDDisplayMode.bmdModePAL, _BMDVideoOutputFlags.bmdVideoOutputFlagDefault);
        for (var i = 0; i < args.Length; i++)
        {
            output.CreateVideoFrame(720, Height, RowBytes, _BMDPixelFormat.bmdFormat8BitYUV, _BMDFrameFlags.bmdFrameFlagDefault, out var frame);
            frame.GetBytes(out var buffer);
            // Fills the whole frame with the argument's byte; byte.Parse throws for text that is
            // not a whole number from 0 to 255.
            Marshal.Copy(Enumerable.Repeat(byte.Parse(args[i]), RowBytes * Height).ToArray(), 0, buffer, RowBytes * Height);
            // The first frame is also shown at once, so it goes out once more than the others.
            if (i == 0)
                output.DisplayVideoFrameSync(frame);
            // Each frame lasts 1000 of 25000 units, one PAL frame; the arguments "7" and "200" get
            // display times 0 and 1000.
            output.ScheduleVideoFrame(frame, i * 1000, 1000, 25000);
        }
        output.StartScheduledPlayback(0, 25000, 1.0);
        // Stops at the end of the last scheduled frame: args.Length frames of 1000 units each.
        output.StopScheduledPlayback(args.Length * 1000, out long stoppedAt, 25000);
        Console.WriteLine($"stopped at {stoppedAt}; {program.FBuffers} buffers from the allocator");
        input.StopStreams();
        input.FlushStreams();
        input.DisableVideoInput();
        output.DisableVideoOutput();
    }

    public void ScheduledFrameCompleted(IDeckLinkVideoFrame completedFrame, _BMDOutputFrameCompletionResult result) { Console.WriteLine($"completed {result}"); }
    public void ScheduledPlaybackHasStopped() { Console.WriteLine("playback stopped"); }

    public void VideoInputFormatChanged(_BMDVideoInputFormatChangedEvents notificationEvents, IDeckLinkDisplayMode newDisplayMode, _BMDDetectedVideoInputFormatFlags detectedSignalFlags) { }

    /// <summary>
    /// Copies one PAL frame out of unmanaged memory and prints each distinct byte, so a frame
    /// filled with one value prints just that value.
    /// </summary>
    public void VideoInputFrameArrived(IDeckLinkVideoInputFrame videoFrame, IDeckLinkAudioInputPacket audioPacket)
    {
        videoFrame.GetBytes(out var buffer);
        var bytes = new byte[RowBytes * Height];
        Marshal.Copy(buffer, bytes, 0, bytes.Length);
        Console.WriteLine($"captured {bytes.Length} bytes: {string.Join(" ", bytes.Distinct())}");
    }

    public void AllocateBuffer(uint bufferSize, out IntPtr allocatedBuffer)
    {
        FBuffers++;
        allocatedBuffer = Marshal.AllocHGlobal((int)bufferSize);
    }

    /// <summary>
    /// Frees what AllocateBuffer got from AllocHGlobal, so the two must stay paired.
    /// </summary>
    public void ReleaseBuffer(IntPtr buffer) { Marshal.FreeHGlobal(buffer); }
    public void Commit() { }
    public void Decommit() { }
}
