using System.Collections.Generic;
using LibVLCSharp;

public static class VlcPlayerFactory {
    /// <summary>
    /// Passed to --avcodec-va-surface-timeout.
    /// </summary>
    private const int VaSurfaceTimeout = 1500;

    /// <summary>
    /// Returns a new LibVLC instance on every call; the caller owns it and disposes it.
    /// </summary>
    public static LibVLC CreateVlcPlayer() {
        List<string> options = new List<string>
                    {
                        "--avcodec-hw=any",
                        "--avcodec-threads=" + 6,
                        "--swscale-mode=" + 0,
                        "--edge264-threads=" + 4,
                        "--no-audio",
                        "--no-spu",
                        "--ignore-config",
                        "--avcodec-skiploopfilter=" + 4,
                        "--avcodec-va-surface-timeout=" + VaSurfaceTimeout,
                        "--quiet"
                    };
        LibVLC lib_VLC = new LibVLC(
            false,
            options.ToArray()
        );
        return lib_VLC;
    }
}
