// Stand-in for LibVLCSharp 4 (namespace LibVLCSharp), which is not served: Core, LibVLC, MediaPlayer and the
// enums the scripts use, on top of LibVLCSharp 3.8.5 (namespace LibVLCSharp.Shared) and the system's libvlc 3
// (Debian's libvlc5, loaded as libvlc.so). Written from the callers; called members only.
using System;
using System.Runtime.InteropServices;

namespace LibVLCSharp
{
    public static class Core
    {
        /// <summary>Loads libvlc. LibVLCSharp 3 refuses any folder on Linux (InvalidOperationException: there libvlc is
        /// the system's, found by the loader), so on Linux the folder is not handed on.</summary>
        public static void Initialize(string libvlcDirectoryPath = null) =>
            Shared.Core.Initialize(RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? null : libvlcDirectoryPath);
    }

    /// <summary>A libvlc instance; libvlc 3 refuses options it does not know (the constructor then throws VLCException).</summary>
    public class LibVLC : Shared.LibVLC
    {
        public LibVLC(bool enableDebugLogs, params string[] options) : base(enableDebugLogs, options) { }
    }

    /// <summary>The player VLCAudioSource attaches to: SetAudioFormat / SetAudioCallbacks as in LibVLCSharp 3.</summary>
    public class MediaPlayer : Shared.MediaPlayer
    {
        public MediaPlayer(LibVLC libVLC) : base(libVLC) { }
    }

    public enum FromType { FromPath = 0 }
    public enum MediaParseOptions { ParseLocal = 0 }
    public enum MediaParsedStatus { } // libvlc's values, handed on from LibVLCSharp 3
    public enum TrackType { Video = 1 }
    public enum VideoOrientation { TopLeft, TopRight, BottomLeft, BottomRight, LeftTop, LeftBottom, RightTop, RightBottom }
    public enum ThumbnailerSeekSpeed { Precise, Fast }
    public enum PictureType { Argb }
}
