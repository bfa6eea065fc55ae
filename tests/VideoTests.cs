using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Video thumbnails through VideoPlayerGeneral over LibVLC (tests/data: 1 s, 64x48, H.264 in MP4, four coloured
/// quarters: red top left, blue top right, green bottom left, white bottom right; the -rot90 copy carries a
/// display matrix that shows it turned a quarter, 48x64, with blue top left, white top right, red bottom left).
/// </summary>
public class VideoTests
{
    static string Data(string name, [CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "data", name);

    /// <summary>Runs GenerateVideoThumbnail as the program does: a coroutine on the scene's VideoPlayerGeneral.</summary>
    static (Texture2D texture, Vector2Int? resolution, List<string> log) Thumbnail(string video)
    {
        var log = new List<string>();
        Texture2D texture = null;
        Vector2Int? resolution = null;
        bool done = false;
        using (new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(type + " " + text)))
        {
            var player = UnityEngine.Object.FindObjectOfType<VideoPlayerGeneral>()
                ?? new GameObject("VideoPlayer").AddComponent<VideoPlayerGeneral>();
            player.StartCoroutine(player.GenerateVideoThumbnail(video, t => { texture = t; done = true; }, r => resolution = r));
            for (int i = 0; i < 60 && !done; i++)
                PlayerRun.Run("wait 0.5");
        }
        Assert.True(done, "no callback; log: " + string.Join(" | ", log));
        return (texture, resolution, log);
    }

    /// <summary>The colour at a point given as fractions of the width and height, from the top left as seen.</summary>
    static void AssertColour(Texture2D texture, float fx, float fy, byte r, byte g, byte b)
    {
        Color32 c = texture.GetPixel((int)(fx * texture.width), (int)((1 - fy) * texture.height));
        Assert.True(Math.Abs(c.r - r) < 48 && Math.Abs(c.g - g) < 48 && Math.Abs(c.b - b) < 48 && c.a == 255,
            $"at ({fx}, {fy}) {c.r},{c.g},{c.b},{c.a} is not {r},{g},{b}");
    }

    [Fact]
    public void AVideoGivesItsFirstFrameAndResolution()
    {
        var (texture, resolution, log) = Thumbnail(Data("quad.mp4"));
        Assert.True(texture != null, "no texture; log: " + string.Join(" | ", log));
        Assert.Equal(new Vector2Int(64, 48), resolution);
        Assert.Equal((64, 48), (texture.width, texture.height));
        AssertColour(texture, 0.25f, 0.25f, 255, 0, 0);
        AssertColour(texture, 0.75f, 0.25f, 0, 0, 255);
        AssertColour(texture, 0.25f, 0.75f, 0, 255, 0);
        AssertColour(texture, 0.75f, 0.75f, 255, 255, 255);
    }

    [Fact]
    public void ATurnedVideoIsShownUprightWithItsSidesSwapped()
    {
        var (texture, resolution, log) = Thumbnail(Data("quad-rot90.mp4"));
        Assert.True(texture != null, "no texture; log: " + string.Join(" | ", log));
        Assert.Equal(new Vector2Int(48, 64), resolution);
        Assert.Equal((48, 64), (texture.width, texture.height));
        AssertColour(texture, 0.25f, 0.25f, 0, 0, 255);
        AssertColour(texture, 0.75f, 0.25f, 255, 255, 255);
        AssertColour(texture, 0.25f, 0.75f, 255, 0, 0);
        AssertColour(texture, 0.75f, 0.75f, 0, 255, 0);
    }
}
