// Stand-in for a DeckLink card: a loopback whose output feeds its own input. It answers the
// declared interfaces that the example calls, over a small table of display modes; no hardware.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DeckLinkAPI
{
    public class LoopbackDeckLink : IDeckLink, IDeckLinkAPIInformation, IDeckLinkOutput, IDeckLinkInput
    {
        private const long APIVersion = 0x0C000000;

        private static readonly DisplayMode[] Modes =
        {
            new DisplayMode("NTSC", _BMDDisplayMode.bmdModeNTSC, 720, 486, 1001, 30000),
            new DisplayMode("PAL", _BMDDisplayMode.bmdModePAL, 720, 576, 1000, 25000),
            new DisplayMode("1080i50", _BMDDisplayMode.bmdModeHD1080i50, 1920, 1080, 1000, 25000),
            new DisplayMode("720p60", _BMDDisplayMode.bmdModeHD720p60, 1280, 720, 1000, 60000),
        };

        private IDeckLinkMemoryAllocator FAllocator;
        private IDeckLinkVideoOutputCallback FOutputCallback;
        private IDeckLinkInputCallback FInputCallback;
        private readonly SortedDictionary<long, Frame> FScheduled = new SortedDictionary<long, Frame>();
        private bool FPlaying, FStreaming;

        public void GetModelName(out string modelName) { modelName = "DeckLink Loopback"; }
        public void GetDisplayName(out string displayName) { displayName = "Loopback (stand-in)"; }

        public void GetInt(_BMDDeckLinkAPIInformationID cfgID, out long value)
        {
            if (cfgID != _BMDDeckLinkAPIInformationID.BMDDeckLinkAPIVersion)
                throw new NotSupportedException(cfgID.ToString());
            value = APIVersion;
        }

        public void GetDisplayModeIterator(out IDeckLinkDisplayModeIterator iterator) { iterator = new ModeIterator(); }

        public void DoesSupportVideoMode(_BMDDisplayMode displayMode, _BMDPixelFormat pixelFormat, _BMDVideoOutputFlags flags, out _BMDDisplayModeSupport result, out IDeckLinkDisplayMode resultDisplayMode)
        {
            DoesSupportVideoMode(displayMode, pixelFormat, _BMDVideoInputFlags.bmdVideoInputFlagDefault, out result, out resultDisplayMode);
        }

        public void DoesSupportVideoMode(_BMDDisplayMode displayMode, _BMDPixelFormat pixelFormat, _BMDVideoInputFlags flags, out _BMDDisplayModeSupport result, out IDeckLinkDisplayMode resultDisplayMode)
        {
            resultDisplayMode = Modes.FirstOrDefault(mode => mode.GetDisplayMode() == displayMode);
            result = resultDisplayMode == null ? _BMDDisplayModeSupport.bmdDisplayModeNotSupported : _BMDDisplayModeSupport.bmdDisplayModeSupported;
        }

        public void EnableVideoOutput(_BMDDisplayMode displayMode, _BMDVideoOutputFlags flags) { }
        public void DisableVideoOutput() { }
        public void SetVideoOutputFrameMemoryAllocator(IDeckLinkMemoryAllocator theAllocator) { FAllocator = theAllocator; }
        public void SetScheduledFrameCompletionCallback(IDeckLinkVideoOutputCallback theCallback) { FOutputCallback = theCallback; }

        public void CreateVideoFrame(int width, int height, int rowBytes, _BMDPixelFormat pixelFormat, _BMDFrameFlags flags, out IDeckLinkMutableVideoFrame outFrame)
        {
            var size = rowBytes * height;
            IntPtr buffer;
            if (FAllocator != null)
                FAllocator.AllocateBuffer((uint)size, out buffer);
            else
                buffer = Marshal.AllocHGlobal(size);
            // Width and pixel format are ignored and the buffer is just rowBytes * height bytes,
            // whereas the DeckLink API creates the frame in the format asked for.
            outFrame = new Frame(buffer, size);
        }

        public void DisplayVideoFrameSync(IDeckLinkVideoFrame theFrame) { PlayOut((Frame)theFrame); }

        public void ScheduleVideoFrame(IDeckLinkVideoFrame theFrame, long displayTime, long displayDuration, long timeScale)
        {
            // Duration and time scale are ignored and only display time orders the frames, unlike
            // a DeckLink card, which shows each frame for its duration.
            FScheduled[displayTime] = (Frame)theFrame;
            if (FPlaying)
                PlayScheduled();
        }

        /// <summary>
        /// Plays the scheduled frames out at once, in display time order.
        /// </summary>
        public void StartScheduledPlayback(long playbackStartTime, long timeScale, double playbackSpeed)
        {
            FPlaying = true;
            PlayScheduled();
        }

        public void StopScheduledPlayback(long stopPlaybackAtTime, out long actualStopTime, long timeScale)
        {
            FPlaying = false;
            actualStopTime = stopPlaybackAtTime;
            FOutputCallback?.ScheduledPlaybackHasStopped();
        }

        public void IsScheduledPlaybackRunning(out int active) { active = FPlaying ? 1 : 0; }

        private void PlayScheduled()
        {
            foreach (var frame in FScheduled.Values.ToList())
                PlayOut(frame);
            FScheduled.Clear();
        }

        private void PlayOut(Frame frame)
        {
            // Output comes straight back into the input as a copy, which a DeckLink card does only
            // when its output is wired to its input.
            if (FStreaming)
                FInputCallback?.VideoInputFrameArrived(frame.Copy(), null);
            FOutputCallback?.ScheduledFrameCompleted(frame, _BMDOutputFrameCompletionResult.bmdOutputFrameCompleted);
        }

        public void SetCallback(IDeckLinkInputCallback theCallback) { FInputCallback = theCallback; }
        /// <summary>
        /// Mode, format and flags are ignored, whereas a DeckLink card captures in the mode enabled
        /// here.
        /// </summary>
        public void EnableVideoInput(_BMDDisplayMode displayMode, _BMDPixelFormat pixelFormat, _BMDVideoInputFlags flags) { }
        public void DisableVideoInput() { }
        public void StartStreams() { FStreaming = true; }
        public void StopStreams() { FStreaming = false; }

        /// <summary>
        /// Frames go to the input callback as they arrive, so none wait to be counted or flushed.
        /// </summary>
        public void GetAvailableVideoFrameCount(out uint availableFrameCount) { availableFrameCount = 0; }
        public void FlushStreams() { }

        private class Frame : IDeckLinkMutableVideoFrame, IDeckLinkVideoInputFrame
        {
            private readonly IntPtr FBuffer;
            private readonly int FSize;

            public Frame(IntPtr buffer, int size) { FBuffer = buffer; FSize = size; }

            public void GetBytes(out IntPtr buffer) { buffer = FBuffer; }

            public Frame Copy()
            {
                var bytes = new byte[FSize];
                Marshal.Copy(FBuffer, bytes, 0, FSize);
                var buffer = Marshal.AllocHGlobal(FSize);
                Marshal.Copy(bytes, 0, buffer, FSize);
                return new Frame(buffer, FSize);
            }
        }

        private class DisplayMode : IDeckLinkDisplayMode
        {
            private readonly string FName;
            private readonly _BMDDisplayMode FMode;
            private readonly int FWidth, FHeight;
            private readonly long FFrameDuration, FTimeScale;

            public DisplayMode(string name, _BMDDisplayMode mode, int width, int height, long frameDuration, long timeScale)
            {
                FName = name; FMode = mode; FWidth = width; FHeight = height; FFrameDuration = frameDuration; FTimeScale = timeScale;
            }

            public void GetName(out string name) { name = FName; }
            public _BMDDisplayMode GetDisplayMode() { return FMode; }
            public int GetWidth() { return FWidth; }
            public int GetHeight() { return FHeight; }
            public void GetFrameRate(out long frameDuration, out long timeScale) { frameDuration = FFrameDuration; timeScale = FTimeScale; }
        }

        private class ModeIterator : IDeckLinkDisplayModeIterator
        {
            private int FIndex;

            public void Next(out IDeckLinkDisplayMode deckLinkDisplayMode)
            {
                deckLinkDisplayMode = FIndex < Modes.Length ? Modes[FIndex++] : null;
            }
        }
    }
}
