/*
 * Produces a thumbnail texture for a local video file through LibVLC, run as Unity coroutines on
 * the main thread. GenerateVideoThumbnail first waits for the shared LibVLC thumbnail instance.
 * RequestVideoInformation then parses duration, size and orientation, and these set the request
 * size, the list of seek attempts and their time budget. Each attempt runs RequestPicture, whose
 * CopyPicture copies the native frame into managed memory; the first frame the sanity checker
 * accepts wins, and otherwise the last rejected one is used. BuildTexture rotates, flips and
 * reorders the bytes into an RGBA32 texture, while LibVLC holds are released in finally blocks or
 * in thread-pool continuations once a still-running native task ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using LibVLCSharp;
using UnityEngine;

public class VideoPlayerGeneral : MonoBehaviour
{
    /// <summary>
    /// Passed to ParseAsync as LibVLC's own parse timeout; the 14 s wall-clock limit below is a
    /// backstop that cancels the task if it has still not completed.
    /// </summary>
    private const int MetadataParseTimeoutMilliseconds = 12500;
    private const double MetadataParseTimeoutSeconds = 14d;
    /// <summary>
    /// Budget shared by all attempts for a normal-size video. GetTimeouts raises it by as much as
    /// the per-attempt timeout grows: a 5120-pixel video gets 11250 ms attempts and 18750 ms in
    /// total.
    /// </summary>
    private const double TotalThumbnailBudgetMilliseconds = 15000d;
    private const long BaseAttemptTimeoutMilliseconds = 7500L;
    /// <summary>
    /// Used instead of the scaled per-attempt timeout for attempts flagged IsCapped.
    /// </summary>
    private const long CappedAttemptTimeoutMilliseconds = 3000L;
    /// <summary>
    /// No attempt is started unless at least this much of the total budget remains.
    /// </summary>
    private const double MinimumAttemptBudgetMilliseconds = 2000d;
    /// <summary>
    /// A largest side above 4096 scales timeouts by 1.5, and above 6200 by 2.
    /// </summary>
    private const int LargeVideoDimension = 4096;
    private const int VeryLargeVideoDimension = 6200;
    private const double LargeVideoTimeoutScale = 1.5;
    private const double VeryLargeVideoTimeoutScale = 2d;
    /// <summary>
    /// CopyPicture refuses frames wider or taller than this, and buffers above 128 MiB (2^27
    /// bytes).
    /// </summary>
    private const int MaxPictureDimension = 8192;
    private const ulong MaxPictureBufferBytes = 134217728UL;

    private VideoPlayerThumbVLC thumbVLC;
    /// <summary>
    /// Set while a generation runs; later calls poll it each frame until it clears, so generations
    /// on this component run one at a time.
    /// </summary>
    private bool isGenerating;

    /// <summary>
    /// Reuses a VideoPlayerThumbVLC on the same GameObject or adds one, so later methods have a
    /// helper to call.
    /// </summary>
    private void Awake()
    {
        thumbVLC = GetComponent<VideoPlayerThumbVLC>();
        if (thumbVLC == null)
        {
            thumbVLC = gameObject.AddComponent<VideoPlayerThumbVLC>();
        }
    }

    /// <summary>
    /// Lets callers start LibVLC initialization before the first thumbnail request; the returned
    /// result is ignored here.
    /// </summary>
    public void PrepareThumbnailVLC()
    {
        if (thumbVLC == null)
        {
            return;
        }

        thumbVLC.initializeLibVLCIfRequired();
    }

    /// <summary>
    /// Reports the finished texture through callback, or null when no frame could be produced.
    /// resolutionCallback receives the display size, with sides swapped for rotated video, only
    /// when both sides are positive.
    /// </summary>
    public IEnumerator GenerateVideoThumbnail(string videoPath, Action<Texture2D> callback, Action<Vector2Int> resolutionCallback = null)
    {
        Texture2D generatedTexture = null;
        // Both the wait and the flag set run on Unity's main thread, so two coroutines can't both
        // pass the check before either sets the flag.
        while (isGenerating)
        {
            yield return null;
        }

        isGenerating = true;
        generatedTexture = null;
        // The finally block clears the flag and invokes callback, so early exits such as a blank
        // path or unavailable LibVLC still report null.
        try
        {
            VideoInformation videoInformation = null;
            if (string.IsNullOrWhiteSpace(videoPath) || thumbVLC == null)
            {
                yield break;
            }

            thumbVLC.initializeLibVLCIfRequired();
            // Initialization can take several frames. The static update is pumped each frame until
            // it stops, then once more, so a result that completed on the last frame is taken up
            // before readiness is checked.
            while (VideoPlayerThumbVLC.IsLibVLCThumbInitializing())
            {
                VideoPlayerThumbVLC.UpdateLibVLCThumbInitializationFromMainThread();
                yield return null;
            }

            VideoPlayerThumbVLC.UpdateLibVLCThumbInitializationFromMainThread();
            if (!thumbVLC.initializeLibVLCIfRequired() || !VideoPlayerThumbVLC.IsLibVLCThumbReady())
            {
                Debug.LogWarning("Video thumbnail generation skipped because LibVLC is unavailable: " + videoPath);
                yield break;
            }

            videoInformation = null;
            // Missing metadata leaves null. The zeroed VideoInformation that replaces it makes
            // later steps fall back to a 2048x1300 request, first-frame attempts and unscaled
            // timeouts.
            yield return RequestVideoInformation(videoPath, result => videoInformation = result);
            if (videoInformation == null)
            {
                videoInformation = new VideoInformation();
            }

            GetDisplayDimensions(videoInformation, out int displayWidth, out int displayHeight);
            if (displayWidth > 0 && displayHeight > 0)
            {
                resolutionCallback?.Invoke(new Vector2Int(displayWidth, displayHeight));
            }

            GetRequestSize(videoInformation, out uint requestWidth, out uint requestHeight);
            List<ThumbnailAttempt> attempts = CreateAttempts(videoInformation.Duration);
            GetTimeouts(videoInformation, out double totalBudget, out long attemptTimeout);
            DecodedFrame acceptedFrame = null;
            DecodedFrame rejectedFrame = null;
            // Elapsed time is real time across frames, so the budget bounds wall-clock duration,
            // including frames spent waiting, not just decode time.
            double elapsedMilliseconds = 0.0d;
            int attemptIndex = 0;

            while (attemptIndex < attempts.Count)
            {
                ThumbnailAttempt attempt = attempts[attemptIndex];
                double remainingBudget = totalBudget - elapsedMilliseconds;
                if (remainingBudget < MinimumAttemptBudgetMilliseconds)
                {
                    break;
                }

                // The attempt gets the capped 3000 ms or the scaled timeout, cut to what is left
                // of the budget; with a 15000 ms budget and 9000 ms spent, a normal attempt gets
                // 6000 ms.
                long timeoutMilliseconds = (long)Math.Floor(Math.Min(
                    (double)(attempt.IsCapped ? CappedAttemptTimeoutMilliseconds : attemptTimeout),
                    remainingBudget));
                // Seek is a fraction of the duration in milliseconds, so 0.10 of a 60000 ms video
                // seeks to 6000. An unknown duration seeks to the start.
                long seekTime = videoInformation.Duration > 0
                    ? (long)Math.Round(videoInformation.Duration * attempt.SeekFraction)
                    : 0L;

                DecodedFrame candidate = null;
                double attemptStart = UnityEngine.Time.realtimeSinceStartupAsDouble;
                yield return RequestPicture(
                    videoPath,
                    seekTime,
                    attempt.SeekSpeed,
                    requestWidth,
                    requestHeight,
                    timeoutMilliseconds,
                    videoInformation.Orientation,
                    result => candidate = result);
                double attemptDuration = (UnityEngine.Time.realtimeSinceStartupAsDouble - attemptStart) * 1000.0d;
                elapsedMilliseconds += attemptDuration;

                // A failed attempt still counts its measured time against the budget before the
                // next one runs.
                if (candidate == null)
                {
                    Debug.Log(
                        "Video thumbnail attempt returned no image. attempt=" + attempt.Label + " url=" + videoPath);
                    attemptIndex += 1;
                    continue;
                }

                // Rejected frames are kept, and each later rejection overwrites the previous one,
                // so the fallback is the most recent rejected frame.
                if (VideoFrameSanityChecker.IsFrameRejected(
                        candidate.Pixels,
                        candidate.Width,
                        candidate.Height,
                        candidate.Stride,
                        videoPath))
                {
                    rejectedFrame = candidate;
                    Debug.Log(
                        "Video thumbnail attempt was retained as a rejected fallback. attempt=" + attempt.Label + " url=" + videoPath);
                    attemptIndex += 1;
                    continue;
                }

                acceptedFrame = candidate;
                break;
            }

            // An accepted frame beats any rejected one. If no attempt returned a frame, or the
            // budget ran out first, callback gets null.
            DecodedFrame selectedFrame = acceptedFrame ?? rejectedFrame;
            if (selectedFrame == null)
            {
                yield break;
            }

            yield return BuildTexture(selectedFrame, texture => generatedTexture = texture);
        }
        finally
        {
            isGenerating = false;
            callback?.Invoke(generatedTexture);
        }
    }

    /// <summary>
    /// Parses the media and reports its duration, plus the size and orientation of the first video
    /// track with non-zero size. callback is not called when LibVLC can't be acquired or the parse
    /// times out or is cancelled.
    /// </summary>
    private IEnumerator RequestVideoInformation(string videoPath, Action<VideoInformation> callback)
    {
        LibVLC libVLC = null;
        Media media = null;
        CancellationTokenSource cancellationSource = null;
        Task<MediaParsedStatus> parseTask = null;
        // Set when disposal and the LibVLC release are handed to a continuation, so the finally
        // block doesn't also dispose objects the parse still uses.
        bool cleanupDeferred = false;

        try
        {
            if (!VideoPlayerThumbVLC.TryAcquireLibVLC(out libVLC))
            {
                yield break;
            }

            media = CreateThumbnailMedia(videoPath);
            cancellationSource = new CancellationTokenSource();
            parseTask = media.ParseAsync(libVLC, MediaParseOptions.ParseLocal, MetadataParseTimeoutMilliseconds, cancellationSource.Token);

            double parseStart = UnityEngine.Time.realtimeSinceStartupAsDouble;
            while (!parseTask.IsCompleted)
            {
                // If the task still isn't complete after 14 s, it is cancelled and abandoned; the
                // finally block then defers cleanup until the task actually ends.
                if (UnityEngine.Time.realtimeSinceStartupAsDouble - parseStart >= MetadataParseTimeoutSeconds)
                {
                    cancellationSource.Cancel();
                    Debug.LogWarning("Video metadata parsing timed out: " + videoPath);
                    yield break;
                }

                yield return null;
            }

            try
            {
                // Only reached once the task is complete, so GetResult doesn't block the main
                // thread. After a failure other than cancellation, the method still reads whatever
                // duration and tracks the media has.
                parseTask.GetAwaiter().GetResult();
            }
            catch (OperationCanceledException)
            {
                yield break;
            }
            catch (Exception exception)
            {
                Debug.LogWarning("Video metadata parsing failed for " + videoPath + ": " + exception.GetBaseException().Message);
            }

            VideoInformation videoInformation = new VideoInformation
            {
                Duration = Math.Max(0L, media.Duration),
            };

            // Tracks without size are skipped; when none qualify, size and orientation stay at
            // their defaults.
            using (MediaTrackList tracks = media.TrackList(TrackType.Video))
            {
                if (tracks != null)
                {
                    for (uint trackIndex = 0; trackIndex < tracks.Count; trackIndex++)
                    {
                        MediaTrack track = tracks[trackIndex];
                        if (track.TrackType == TrackType.Video
                            && track.Data.Video.Width != 0
                            && track.Data.Video.Height != 0)
                        {
                            videoInformation.Width = (int)track.Data.Video.Width;
                            videoInformation.Height = (int)track.Data.Video.Height;
                            videoInformation.Orientation = track.Data.Video.Orientation;
                            break;
                        }
                    }
                }
            }

            callback?.Invoke(videoInformation);
        }
        finally
        {
            // Only true on the timeout path. Disposing media now would free it while the native
            // parse still runs, so cleanup waits for the task.
            if (parseTask != null && !parseTask.IsCompleted)
            {
                DeferMediaCleanup(parseTask, media, cancellationSource);
                cleanupDeferred = true;
            }

            // A null libVLC means nothing was acquired, so nothing is released.
            if (!cleanupDeferred && libVLC != null)
            {
                media?.Dispose();
                cancellationSource?.Dispose();
                VideoPlayerThumbVLC.ReleaseLibVLC();
            }
        }
    }

    /// <summary>
    /// Requests one ARGB thumbnail at seekTime and passes the copied frame to callback. callback is
    /// skipped on timeout, cancel, failure or when LibVLC is not acquired, and may receive null
    /// when CopyPicture finds the picture unusable.
    /// </summary>
    private IEnumerator RequestPicture(string videoPath, long seekTime, ThumbnailerSeekSpeed seekSpeed, uint requestWidth, uint requestHeight, long timeoutMilliseconds, VideoOrientation orientation, Action<DecodedFrame> callback)
    {
        LibVLC libVLC = null;
        Media media = null;
        CancellationTokenSource cancellationSource = null;
        Task<Picture> pictureTask = null;
        bool pictureTaken = false;
        bool cleanupDeferred = false;

        try
        {
            if (!VideoPlayerThumbVLC.TryAcquireLibVLC(out libVLC))
            {
                yield break;
            }

            media = CreateThumbnailMedia(videoPath);
            cancellationSource = new CancellationTokenSource();
            pictureTask = media.GenerateThumbnailAsync(
                libVLC,
                seekTime,
                seekSpeed,
                requestWidth,
                requestHeight,
                false,
                PictureType.Argb,
                timeoutMilliseconds,
                cancellationSource.Token);

            // Waits 1.5 s beyond the LibVLC timeout before giving up, so a 7500 ms attempt is
            // abandoned after 9.0 s.
            double waitLimitSeconds = (timeoutMilliseconds + 1500) / 1000.0d;
            double requestStart = UnityEngine.Time.realtimeSinceStartupAsDouble;
            while (!pictureTask.IsCompleted)
            {
                if (UnityEngine.Time.realtimeSinceStartupAsDouble - requestStart >= waitLimitSeconds)
                {
                    cancellationSource.Cancel();
                    Debug.LogWarning("Video thumbnail request timed out after " + waitLimitSeconds.ToString("F1", CultureInfo.InvariantCulture) + " seconds: " + videoPath);
                    yield break;
                }

                yield return null;
            }

            if (pictureTask.IsCanceled)
            {
                yield break;
            }

            if (pictureTask.IsFaulted)
            {
                Debug.LogWarning("Video thumbnail request failed for " + videoPath + ": " + pictureTask.Exception?.GetBaseException().Message);
                yield break;
            }

            Picture picture = pictureTask.GetAwaiter().GetResult();
            // Ownership passes to the using block, so the finally block won't dispose the picture
            // a second time.
            pictureTaken = true;

            using (picture)
            {
                DecodedFrame frame = CopyPicture(picture, orientation, videoPath);
                callback?.Invoke(frame);
            }
        }
        finally
        {
            if (pictureTask != null && !pictureTask.IsCompleted)
            {
                DeferPictureCleanup(pictureTask, media, cancellationSource);
                cleanupDeferred = true;
            }

            if (!cleanupDeferred && libVLC != null)
            {
                // Covers a task that completed after the timeout branch gave up but before the
                // finally block checked IsCompleted; without this its picture would never be
                // disposed.
                if (!pictureTaken && pictureTask != null && pictureTask.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        pictureTask.GetAwaiter().GetResult()?.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                media?.Dispose();
                cancellationSource?.Dispose();
                VideoPlayerThumbVLC.ReleaseLibVLC();
            }
        }
    }

    /// <summary>
    /// Runs on the thread pool once parsing ends, off Unity's main thread. Reading Exception marks
    /// a fault as observed; media and the token source are then disposed and the LibVLC hold is
    /// released.
    /// </summary>
    private static void DeferMediaCleanup(Task<MediaParsedStatus> parseTask, Media media, CancellationTokenSource cancellationSource)
    {
        parseTask.ContinueWith(
            completedTask =>
            {
                if (completedTask.IsFaulted)
                {
                    _ = completedTask.Exception;
                }

                try
                {
                    // Disposal failures are swallowed so that the release below still runs.
                    media?.Dispose();
                }
                catch (Exception)
                {
                }
                cancellationSource?.Dispose();
                VideoPlayerThumbVLC.ReleaseLibVLC();
            },
            CancellationToken.None,
            TaskContinuationOptions.None,
            TaskScheduler.Default
        );
    }

    /// <summary>
    /// Same steps as DeferMediaCleanup, but it also disposes a picture that arrived after the
    /// coroutine stopped waiting.
    /// </summary>
    private static void DeferPictureCleanup(Task<Picture> pictureTask, Media media, CancellationTokenSource cancellationSource)
    {
        pictureTask.ContinueWith(completedTask =>
        {
            if (completedTask.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    completedTask.GetAwaiter().GetResult()?.Dispose();
                }
                catch (Exception)
                {
                }
            }
            else if (completedTask.IsFaulted)
            {
                _ = completedTask.Exception;
            }

            try
            {
                media?.Dispose();
            }
            catch (Exception)
            {
            }
            cancellationSource?.Dispose();
            VideoPlayerThumbVLC.ReleaseLibVLC();
        }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// Copies the native buffer into a managed array so the Picture can be disposed straight after.
    /// Returns null for a missing, zero-sized, oversized or too-short buffer.
    /// </summary>
    private static DecodedFrame CopyPicture(Picture picture, VideoOrientation orientation, string videoPath)
    {
        if (picture is null)
        {
            return null;
        }

        uint width = picture.Width;
        uint height = picture.Height;
        uint stride = picture.Stride;
        (IntPtr buffer, UIntPtr bufferSize) = picture.Buffer;
        // stride must hold at least 4 bytes per pixel. width is already limited to 8192 by this
        // point, so width * 4 can't overflow uint.
        if (buffer == IntPtr.Zero || bufferSize == UIntPtr.Zero || width == 0 || height == 0 || width > MaxPictureDimension || height > MaxPictureDimension || stride < width * 4)
        {
            return null;
        }

        ulong availableBytes = bufferSize.ToUInt64();
        // stride * height bytes are copied, row padding included: 2048x1152 at stride 8192 needs
        // 9,437,184 bytes. The int.MaxValue check keeps the array-length cast valid.
        ulong requiredBytes = (ulong)stride * height;
        if (requiredBytes == 0 || requiredBytes > MaxPictureBufferBytes || availableBytes < requiredBytes || requiredBytes > int.MaxValue)
        {
            Debug.LogWarning("Video thumbnail returned an invalid buffer for " + videoPath);
            return null;
        }

        byte[] pixels = new byte[(int)requiredBytes];
        Marshal.Copy(buffer, pixels, 0, pixels.Length);
        return new DecodedFrame
        {
            Pixels = pixels,
            Width = (int)width,
            Height = (int)height,
            Stride = (int)stride,
            Orientation = orientation,
        };
    }

    /// <summary>
    /// Builds a mipmapped RGBA32 texture from the frame, undoing orientation and flipping rows. It
    /// yields every 128 rows to spread the work over frames.
    /// </summary>
    private static IEnumerator BuildTexture(DecodedFrame frame, Action<Texture2D> callback)
    {
        if (frame == null || frame.Pixels == null)
        {
            yield break;
        }

        // a and b are the output width and height, swapped from the source for the four transposed
        // orientations.
        bool rotated = IsRotated(frame.Orientation);
        int a = rotated ? frame.Height : frame.Width;
        int b = rotated ? frame.Width : frame.Height;
        byte[] c = new byte[a * b * 4];

        for (int j = 0; j < b; j++)
        {
            // Output row j is written to texture row b - 1 - j, because Unity texture data starts
            // at the bottom row; without this the image appears upside down.
            int k = b - 1 - j;
            for (int i = 0; i < a; i++)
            {
                MapToSourcePixel(i, j, frame.Width, frame.Height, frame.Orientation, out int g, out int r);
                // s steps through the source by stride, skipping row padding; t indexes the
                // tightly packed output.
                int s = r * frame.Stride + g * 4;
                int t = (k * a + i) * 4;

                // Each source pixel's first byte goes to the alpha slot and the next three to R, G
                // and B, turning ARGB byte order into RGBA.
                c[t] = frame.Pixels[s + 1];
                c[t + 1] = frame.Pixels[s + 2];
                c[t + 2] = frame.Pixels[s + 3];
                c[t + 3] = frame.Pixels[s];
            }

            const int v = 127;
            // True after rows 127, 255, 383 and so on, so a 1152-row frame yields 9 times.
            if ((j & v) == v)
            {
                yield return null;
            }
        }

        Texture2D w = new Texture2D(a, b, TextureFormat.RGBA32, true);
        w.SetPixelData(c, 0, 0);
        // Generates mipmaps from level 0 and drops the CPU-side copy, so pixels can't be read back
        // from the returned texture.
        w.Apply(updateMipmaps: true, makeNoLongerReadable: true);
        w.filterMode = FilterMode.Bilinear;
        w.wrapMode = TextureWrapMode.Clamp;
        callback?.Invoke(w);
    }

    /// <summary>
    /// Maps output pixel (x, y) to the source pixel for each orientation; for transposed cases x
    /// runs over the source height. For RightTop with a 1920x1080 source, output (0, 0) reads
    /// source (0, 1079).
    /// </summary>
    private static void MapToSourcePixel(int x, int y, int sourceWidth, int sourceHeight, VideoOrientation orientation, out int sourceX, out int sourceY)
    {
        switch (orientation)
        {
            case VideoOrientation.TopRight:
                sourceX = sourceWidth - 1 - x;
                sourceY = y;
                break;
            case VideoOrientation.BottomLeft:
                sourceX = x;
                sourceY = sourceHeight - 1 - y;
                break;
            case VideoOrientation.BottomRight:
                sourceX = sourceWidth - 1 - x;
                sourceY = sourceHeight - 1 - y;
                break;
            case VideoOrientation.LeftTop:
                sourceX = y;
                sourceY = x;
                break;
            case VideoOrientation.LeftBottom:
                sourceX = sourceWidth - 1 - y;
                sourceY = x;
                break;
            case VideoOrientation.RightTop:
                sourceX = y;
                sourceY = sourceHeight - 1 - x;
                break;
            case VideoOrientation.RightBottom:
                sourceX = sourceWidth - 1 - y;
                sourceY = sourceHeight - 1 - x;
                break;
            // TopLeft and any unlisted value copy straight across.
            default:
                sourceX = x;
                sourceY = y;
                break;
        }
    }

    private static bool IsRotated(VideoOrientation orientation)
    {
        return orientation == VideoOrientation.LeftTop
            || orientation == VideoOrientation.LeftBottom
            || orientation == VideoOrientation.RightTop
            || orientation == VideoOrientation.RightBottom;
    }

    /// <summary>
    /// Returns 0x0 when the size is unknown, and otherwise the displayed size, swapping the sides
    /// for transposed orientations.
    /// </summary>
    private static void GetDisplayDimensions(VideoInformation videoInformation, out int displayWidth, out int displayHeight)
    {
        if (videoInformation == null || videoInformation.Width <= 0 || videoInformation.Height <= 0)
        {
            displayWidth = 0;
            displayHeight = 0;
            return;
        }

        bool rotated = IsRotated(videoInformation.Orientation);
        displayWidth = rotated ? videoInformation.Height : videoInformation.Width;
        displayHeight = rotated ? videoInformation.Width : videoInformation.Height;
    }

    /// <summary>
    /// Fits the display size inside 2048x1300 without upscaling, then returns it in stored,
    /// unrotated order. A 3840x2160 video scales by 0.5333 to 2048x1152. A rotated 1920x1080 track
    /// displays as 1080x1920, scales to 731x1300, and is requested as 1300x731.
    /// </summary>
    private static void GetRequestSize(VideoInformation videoInformation, out uint requestWidth, out uint requestHeight)
    {
        GetDisplayDimensions(videoInformation, out int displayWidth, out int displayHeight);
        if (displayWidth <= 0 || displayHeight <= 0)
        {
            requestWidth = 2048u;
            requestHeight = 1300u;
            return;
        }

        bool rotated = IsRotated(videoInformation.Orientation);
        double scale = Math.Min(1.0d, Math.Min((double)2048 / displayWidth, (double)1300 / displayHeight));
        int scaledWidth = Math.Max(1, (int)Math.Round(displayWidth * scale));
        int scaledHeight = Math.Max(1, (int)Math.Round(displayHeight * scale));
        requestWidth = (uint)(rotated ? scaledHeight : scaledWidth);
        requestHeight = (uint)(rotated ? scaledWidth : scaledHeight);
    }

    /// <summary>
    /// A largest side of 3840 gives 7500 ms attempts and a 15000 ms total. A side of 7680 gives
    /// 15000 ms attempts and 22500 ms in total.
    /// </summary>
    private static void GetTimeouts(VideoInformation videoInformation, out double totalBudget, out long attemptTimeout)
    {
        int largestDimension = Math.Max(videoInformation.Width, videoInformation.Height);
        double timeoutScale = largestDimension > VeryLargeVideoDimension
            ? VeryLargeVideoTimeoutScale
            : largestDimension > LargeVideoDimension
            ? LargeVideoTimeoutScale
            : 1.0d;
        attemptTimeout = (long)Math.Round(BaseAttemptTimeoutMilliseconds * timeoutScale);
        totalBudget = TotalThumbnailBudgetMilliseconds + attemptTimeout - BaseAttemptTimeoutMilliseconds;
    }

    /// <summary>
    /// Durations of one second or less, including unknown (0), try the first frame fast and then
    /// precisely. Longer videos try 50% fast, 10% precisely, then 25% under the 3000 ms cap.
    /// </summary>
    private static List<ThumbnailAttempt> CreateAttempts(long duration)
    {
        if (duration <= 1000L)
        {
            return new List<ThumbnailAttempt>
            {
                new ThumbnailAttempt(0.0d, ThumbnailerSeekSpeed.Fast, "first-frame-fast"),
                new ThumbnailAttempt(0.0d, ThumbnailerSeekSpeed.Precise, "first-frame-precise"),
            };
        }

        return new List<ThumbnailAttempt>
        {
            new ThumbnailAttempt(0.50d, ThumbnailerSeekSpeed.Fast, "primary-50-percent"),
            new ThumbnailAttempt(0.10d, ThumbnailerSeekSpeed.Precise, "precise-recovery-10-percent"),
            new ThumbnailAttempt(0.25d, ThumbnailerSeekSpeed.Fast, "optional-25-percent", true),
        };
    }

    /// <summary>
    /// Trims the path and opens it as a local path, with audio disabled and file caching set to 50
    /// ms.
    /// </summary>
    private static Media CreateThumbnailMedia(string videoPath)
    {
        string[] options =
        {
            ":no-audio",
            ":file-caching=50",
        };
        return new Media(videoPath.Trim(), FromType.FromPath, options);
    }

    /// <summary>
    /// Metadata from RequestVideoInformation, where zeros mean unknown. Width and Height are the
    /// stored track size, before orientation is applied.
    /// </summary>
    private sealed class VideoInformation
    {
        public long Duration;
        public int Width;
        public int Height;
        public VideoOrientation Orientation;
    }

    /// <summary>
    /// Pixels holds Height rows of Stride bytes, with 4 bytes per pixel in the source byte order.
    /// </summary>
    private sealed class DecodedFrame
    {
        public byte[] Pixels;
        public int Width;
        public int Height;
        public int Stride;
        public VideoOrientation Orientation;
    }

    /// <summary>
    /// One seek plan: a fraction of the duration, a seek speed, a label for logs, and whether the
    /// 3000 ms cap applies.
    /// </summary>
    private readonly struct ThumbnailAttempt
    {
        public readonly double SeekFraction;
        public readonly ThumbnailerSeekSpeed SeekSpeed;
        public readonly string Label;
        public readonly bool IsCapped;

        public ThumbnailAttempt(double seekFraction, ThumbnailerSeekSpeed seekSpeed, string label, bool isCapped = false)
        {
            SeekFraction = seekFraction;
            SeekSpeed = seekSpeed;
            Label = label;
            IsCapped = isCapped;
        }
    }
}
