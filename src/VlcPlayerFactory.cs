/*
 * Builds a new LibVLC instance set up for video decoding only: any hardware decoder may be used,
 * audio and subtitles are off, the VLC config file is ignored and logging is quieted.
 */
using System.Collections.Generic;
using LibVLCSharp;

public static class VlcPlayerFactory {
    public static LibVLC CreateVlcPlayer() {
        List<string> options = new List<string>
                    {
                        "--avcodec-hw=any",
                        "--avcodec-threads=" + 6,
                        "--swscale-mode=" + 0,
                        "--no-audio",
                        "--no-spu",
                        "--ignore-config",
                        "--avcodec-skiploopfilter=" + 4,
                        "--quiet"
                    };
        // Each call creates a separate LibVLC instance, which the caller owns and disposes.
        LibVLC lib_VLC = new LibVLC(
            false,
            options.ToArray()
        );
        return lib_VLC;
    }
}
