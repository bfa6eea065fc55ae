// Stand-in for LibVLCSharp 4's Media (ParseAsync, Duration, TrackList, GenerateThumbnailAsync), MediaTrackList,
// MediaTrack and Picture, on top of LibVLCSharp 3.8.5 and the system's libvlc 3. A 4.x Media needs no LibVLC; a
// 3.x one does, so the 3.x media is made when a call brings the LibVLC. libvlc 3 has no thumbnailer: a request
// plays the media into memory through the video callbacks (libvlc_video_set_format_callbacks / set_callbacks),
// started at the asked time (":start-time", ":input-fast-seek" for a fast seek), and keeps the first frame shown.
// libvlc 3 turns that frame upright by the track's orientation; the picture is given back as libvlc 4 gives it,
// in the source orientation, fitted inside the asked size, 4 bytes a pixel in A,R,G,B order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace LibVLCSharp
{
    public class Media : IDisposable
    {
        readonly string mrl;
        readonly FromType type;
        readonly string[] options;
        Shared.Media parsed;

        public Media(string mrl, FromType type = FromType.FromPath, params string[] options)
        {
            this.mrl = mrl;
            this.type = type;
            this.options = options ?? new string[0];
        }

        Shared.Media Create(LibVLC libVLC, params string[] more) =>
            new Shared.Media(libVLC, mrl, (Shared.FromType)type, options.Concat(more).ToArray());

        public async Task<MediaParsedStatus> ParseAsync(LibVLC libVLC, MediaParseOptions parseOptions, int timeout, CancellationToken cancellationToken)
        {
            parsed?.Dispose();
            parsed = Create(libVLC);
            return (MediaParsedStatus)await parsed.Parse((Shared.MediaParseOptions)parseOptions, timeout, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>Length in milliseconds, -1 when unknown (or not parsed).</summary>
        public long Duration => parsed?.Duration ?? -1;

        public MediaTrackList TrackList(TrackType trackType) =>
            new MediaTrackList((parsed?.Tracks ?? new Shared.MediaTrack[0])
                .Where(t => (int)t.TrackType == (int)trackType).Select(t => new MediaTrack(t)).ToArray());

        public async Task<Picture> GenerateThumbnailAsync(LibVLC libVLC, long time, ThumbnailerSeekSpeed speed, uint width, uint height,
            bool crop, PictureType pictureType, long timeout, CancellationToken cancellationToken)
        {
            var more = new List<string>();
            if (time > 0)
                more.Add(":start-time=" + (time / 1000.0).ToString(CultureInfo.InvariantCulture));
            if (speed == ThumbnailerSeekSpeed.Fast)
                more.Add(":input-fast-seek");
            var media = Create(libVLC, more.ToArray());
            // The source orientation, which libvlc 3's memory output applies to the frame it hands over.
            try { await media.Parse(Shared.MediaParseOptions.ParseLocal, (int)Math.Min(int.MaxValue, Math.Max(1, timeout)), cancellationToken).ConfigureAwait(false); }
            catch (Exception) { media.Dispose(); throw; }
            var video = media.Tracks.FirstOrDefault(t => t.TrackType == Shared.TrackType.Video);
            bool found = video.TrackType == Shared.TrackType.Video;
            var orientation = found ? (VideoOrientation)video.Data.Video.Orientation : VideoOrientation.TopLeft;
            return await new FrameGrab(media, orientation, found ? video.Data.Video.Width : 0, found ? video.Data.Video.Height : 0, width, height)
                .Run(timeout, cancellationToken).ConfigureAwait(false);
        }

        public void Dispose()
        {
            parsed?.Dispose();
            parsed = null;
        }
    }

    public sealed class MediaTrackList : IDisposable
    {
        readonly MediaTrack[] tracks;
        internal MediaTrackList(MediaTrack[] tracks) { this.tracks = tracks; }
        public uint Count => (uint)tracks.Length;
        public MediaTrack this[uint index] => tracks[index];
        public void Dispose() { }
    }

    public sealed class MediaTrack
    {
        public readonly TrackType TrackType;
        public readonly MediaTrackData Data;

        internal MediaTrack(Shared.MediaTrack track)
        {
            TrackType = (TrackType)(int)track.TrackType;
            if (track.TrackType == Shared.TrackType.Video)
                Data.Video = new VideoTrack
                {
                    Width = track.Data.Video.Width,
                    Height = track.Data.Video.Height,
                    Orientation = (VideoOrientation)track.Data.Video.Orientation,
                };
        }
    }

    public struct MediaTrackData { public VideoTrack Video; }
    public struct VideoTrack { public uint Width; public uint Height; public VideoOrientation Orientation; }

    /// <summary>A picture in unmanaged memory: rows of Stride bytes, 4 bytes a pixel, A,R,G,B.</summary>
    public sealed class Picture : IDisposable
    {
        IntPtr buffer;
        readonly ulong size;

        internal Picture(uint width, uint height)
        {
            Width = width;
            Height = height;
            Stride = width * 4;
            size = (ulong)Stride * height;
            buffer = Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        public uint Width { get; }
        public uint Height { get; }
        public uint Stride { get; }
        public (IntPtr, UIntPtr) Buffer => (buffer, new UIntPtr(buffer == IntPtr.Zero ? 0 : size));

        public void Dispose()
        {
            IntPtr b = Interlocked.Exchange(ref buffer, IntPtr.Zero);
            if (b != IntPtr.Zero)
                Marshal.FreeHGlobal(b);
        }
    }

    /// <summary>One thumbnail request: a 3.x player drawing into memory until the first frame is shown.</summary>
    sealed class FrameGrab
    {
        // Kept alive (with the callbacks libvlc holds) until the player has stopped.
        static readonly HashSet<FrameGrab> running = new HashSet<FrameGrab>();

        readonly TaskCompletionSource<Picture> done = new TaskCompletionSource<Picture>();
        readonly Shared.Media media;
        readonly Shared.MediaPlayer player;
        readonly VideoOrientation orientation;
        readonly uint sourceWidth, sourceHeight, boxWidth, boxHeight;
        readonly Shared.MediaPlayer.LibVLCVideoFormatCb formatCb;
        readonly Shared.MediaPlayer.LibVLCVideoCleanupCb cleanupCb;
        readonly Shared.MediaPlayer.LibVLCVideoLockCb lockCb;
        readonly Shared.MediaPlayer.LibVLCVideoDisplayCb displayCb;
        uint width, height; // the frame libvlc draws: upright
        IntPtr frame;
        int shown, finished;
        CancellationTokenRegistration registration;

        internal FrameGrab(Shared.Media media, VideoOrientation orientation, uint sourceWidth, uint sourceHeight, uint boxWidth, uint boxHeight)
        {
            this.media = media;
            this.orientation = orientation;
            this.sourceWidth = sourceWidth;
            this.sourceHeight = sourceHeight;
            this.boxWidth = boxWidth;
            this.boxHeight = boxHeight;
            player = new Shared.MediaPlayer(media);
            formatCb = Format;
            cleanupCb = Cleanup;
            lockCb = Lock;
            displayCb = Display;
            player.SetVideoFormatCallbacks(formatCb, cleanupCb);
            player.SetVideoCallbacks(lockCb, null, displayCb);
        }

        internal Task<Picture> Run(long timeout, CancellationToken cancellationToken)
        {
            lock (running) running.Add(this);
            player.EncounteredError += (s, e) => Finish(null, false);
            player.EndReached += (s, e) => Finish(null, false);
            registration = cancellationToken.Register(() => Finish(null, true));
            if (timeout > 0)
                Task.Delay(TimeSpan.FromMilliseconds(timeout)).ContinueWith(t => Finish(null, false));
            if (!player.Play())
                Finish(null, false);
            return done.Task;
        }

        static bool Rotated(VideoOrientation o) => o >= VideoOrientation.LeftTop;

        uint Format(ref IntPtr opaque, IntPtr chroma, ref uint w, ref uint h, ref uint pitches, ref uint lines)
        {
            // w x h is the upright size of the decoder's buffer (aligned: 64x48 comes as 64x66), so the track's size
            // is fitted in the box when known; the frame is then drawn upright at that size, scaled.
            bool rotated = Rotated(orientation);
            double sw = sourceWidth > 0 && sourceHeight > 0 ? sourceWidth : rotated ? h : w;
            double sh = sourceWidth > 0 && sourceHeight > 0 ? sourceHeight : rotated ? w : h;
            double scale = boxWidth == 0 && boxHeight == 0 ? 1
                : boxWidth == 0 ? boxHeight / sh
                : boxHeight == 0 ? boxWidth / sw
                : Math.Min(boxWidth / sw, boxHeight / sh);
            uint fw = (uint)Math.Max(1, Math.Round(sw * scale)), fh = (uint)Math.Max(1, Math.Round(sh * scale));
            width = rotated ? fh : fw;
            height = rotated ? fw : fh;
            // RV32: 0x00RRGGBB words, bytes B,G,R,x in memory.
            Marshal.Copy(new[] { (byte)'R', (byte)'V', (byte)'3', (byte)'2' }, 0, chroma, 4);
            w = width;
            h = height;
            pitches = width * 4;
            lines = height;
            if (frame != IntPtr.Zero)
                Marshal.FreeHGlobal(frame);
            frame = Marshal.AllocHGlobal((int)(width * 4 * height));
            return 1;
        }

        void Cleanup(ref IntPtr opaque) { }

        IntPtr Lock(IntPtr opaque, IntPtr planes)
        {
            Marshal.WriteIntPtr(planes, frame);
            return IntPtr.Zero;
        }

        void Display(IntPtr opaque, IntPtr picture)
        {
            if (Interlocked.Exchange(ref shown, 1) != 0)
                return;
            Finish(Copy(), false);
        }

        /// <summary>The upright frame turned back to the source orientation, as A,R,G,B bytes.</summary>
        Picture Copy()
        {
            var upright = new byte[width * 4 * height];
            Marshal.Copy(frame, upright, 0, upright.Length);
            bool rotated = Rotated(orientation);
            uint pw = rotated ? height : width, ph = rotated ? width : height;
            var pixels = new byte[pw * 4 * ph];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    SourcePixel(x, y, (int)pw, (int)ph, out int sx, out int sy);
                    int s = (y * (int)width + x) * 4, d = (sy * (int)pw + sx) * 4;
                    pixels[d] = 255;
                    pixels[d + 1] = upright[s + 2];
                    pixels[d + 2] = upright[s + 1];
                    pixels[d + 3] = upright[s];
                }
            var result = new Picture(pw, ph);
            Marshal.Copy(pixels, 0, result.Buffer.Item1, pixels.Length);
            return result;
        }

        /// <summary>Where upright pixel (x, y) lies in the source frame (the orientation as EXIF defines it).</summary>
        void SourcePixel(int x, int y, int sourceWidth, int sourceHeight, out int sx, out int sy)
        {
            switch (orientation)
            {
                case VideoOrientation.TopRight: sx = sourceWidth - 1 - x; sy = y; break;
                case VideoOrientation.BottomLeft: sx = x; sy = sourceHeight - 1 - y; break;
                case VideoOrientation.BottomRight: sx = sourceWidth - 1 - x; sy = sourceHeight - 1 - y; break;
                case VideoOrientation.LeftTop: sx = y; sy = x; break;
                case VideoOrientation.LeftBottom: sx = sourceWidth - 1 - y; sy = x; break;
                case VideoOrientation.RightTop: sx = y; sy = sourceHeight - 1 - x; break;
                case VideoOrientation.RightBottom: sx = sourceWidth - 1 - y; sy = sourceHeight - 1 - x; break;
                default: sx = x; sy = y; break;
            }
        }

        /// <summary>Ends the request once: stops the player off libvlc's threads, then gives the picture (or none).</summary>
        void Finish(Picture picture, bool canceled)
        {
            if (Interlocked.Exchange(ref finished, 1) != 0)
            {
                picture?.Dispose();
                return;
            }
            Task.Run(() =>
            {
                try { player.Stop(); } catch (Exception) { }
                player.Dispose();
                media.Dispose();
                if (frame != IntPtr.Zero)
                    Marshal.FreeHGlobal(frame);
                frame = IntPtr.Zero;
                registration.Dispose();
                lock (running) running.Remove(this);
                if (canceled)
                    done.TrySetCanceled();
                else
                    done.TrySetResult(picture);
            });
        }
    }
}
