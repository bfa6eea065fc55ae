/*
 * Drives the widgets scene's utility example. Each test types values into named fields and clicks
 * a button, then reads the Result label and the collected log messages. A few native and static
 * calls are made directly. xUnit builds a new instance for each test and disposes it afterwards,
 * so every test gets its own run and its own log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The utility calls no UI reaches, through the widgets scene's example as a user drives it.</summary>
public sealed class UtilityTests : IDisposable
{
    readonly List<string> log = new List<string>();
    readonly PlayerRun run;
    /// <summary>
    /// Each run has its own data folder for test files.
    /// </summary>
    string data => run.DataPath;

    /// <summary>
    /// The run gets the log hook and the widgets scene builder. Log entries here are the message
    /// text only, without a type.
    /// </summary>
    public UtilityTests() => run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(text), WidgetsScene.Build);

    public void Dispose() => run.Dispose();

    /// <summary>Types each (field, value) into the example's fields, clicks its button and returns the result it shows.</summary>
    static string Use(string button, params string[] fields)
    {
        // The fields come in pairs: the field name at even indexes and its value at the next
        // index. The value is quoted so that spaces survive the command.
        for (int i = 0; i < fields.Length; i += 2) PlayerRun.Run("type UI/Utilities/" + fields[i] + " \"" + fields[i + 1] + "\"");
        PlayerRun.Run("click \"UI/Utilities/" + button + "\"", "wait 0.1");
        return Result();
    }

    static string Result() => PlayerRun.Ui<TMP_Text>("UI/Utilities/Result").text;

    [Fact]
    public void WindowControllerAndMinSizeHookWorkTheWindow()
    {
        // 640×480 is below the minimum, so the window ends at 1280×720, while 1600×900 is kept.
        Assert.Equal("Window 1280x720", Use("Resize window", "Size", "640 480"));
        Assert.Equal("Window 1600x900", Use("Resize window", "Size", "1600 900"));
    }

    [Fact]
    public void MailSenderWithItsEmptySettingsReportsTheSendCancelled()
    {
        // With empty settings the send stops on a null argument, and its message appears after
        // "Mail cancelled: ".
        Assert.Equal("Mail cancelled: Value cannot be null.", Use("Send log", "Path", Path.Combine(data, "missing.txt")));
        Assert.Contains(log, l => l.StartsWith("Log sending: "));

        // With settings given it gets to the send, which reports its failure (nothing listens on port 1) the same way.
        var settings = MailSender.Settings;
        // The settings are saved first and put back right after the click, so other tests see the
        // original ones.
        MailSender.Settings = new MailSender.SmtpSettings { Host = "127.0.0.1", Port = 1, UserName = "me@example.com", Password = "" };
        Use("Send log", "Path", "");
        MailSender.Settings = settings;
        // The failure arrives later, so the loop polls for up to 100 × 0.1 s.
        for (int i = 0; i < 100 && !Result().StartsWith("Mail failed: "); i++) PlayerRun.Run("wait 0.1");
        Assert.Equal("Mail failed: Message could not be sent.", Result());
        Assert.Contains("Log: Sending", log);
    }

    [Fact]
    public void ColoursAndNamesConvertAndCompare()
    {
        // Red 1, green 0.5 and blue 0 give C 0, M 0.5, Y 1, K 0, and the hex comes back the same.
        Assert.Equal("C 0 M 0.5 Y 1 K 0 = ff8000", Use("Convert colour", "Colour", "FF8000"));
        // Text that is not hex gives black.
        Assert.Equal("C 0 M 0 Y 0 K 1 = 000000", Use("Convert colour", "Colour", "GG8000"));

        var names = new List<string> { "IMG10.jpg", "img2.jpg", "IMG1.jpg" };
        names.Sort(NaturalStringComparer.Instance);
        // The sort ignores case and compares the numbers as numbers, so 1 < 2 < 10.
        Assert.Equal(new[] { "IMG1.jpg", "img2.jpg", "IMG10.jpg" }, names);

        PlayerRun.Run("call ExplorerOpener.OpenExplorer " + data);
        Assert.Contains("OpenExplorer should not be used anymore!!", log);
    }

    [Fact]
    public void TextureScalerScalesAndSaves()
    {
        string png = run.Image("wide.png", 200, 100);
        Assert.Equal("Scaled to 100x50", Use("Scale image", "Path", png, "Size", "100 50"));
        var back = new Texture2D(2, 2);
        Assert.True(back.LoadImage(File.ReadAllBytes(png + ".scaled.jpg")));
        Assert.Equal((100, 50), (back.width, back.height));
        // The precision argument rounds both values to one decimal place.
        Assert.Equal(0.5f, back.GetPixel(50, 25).r, 1);
        Assert.Contains("Texture saved to " + png + ".scaled.jpg", log);
    }

    [Fact]
    public void FileDownloadHandlerWritesTheFileAndCountsProgress()
    {
        string source = Path.Combine(data, "source.bin"), target = Path.Combine(data, "target.bin");
        // The cast to byte wraps, so the values run 0 to 255 and then start again from 0.
        var bytes = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(source, bytes);
        // A file URI lets the download read from local disk. 1000 bytes reaching the target gives
        // 100 %.
        Assert.Equal("Downloaded 1000 bytes (100 %)", Use("Download", "URL", new Uri(source).AbsoluteUri, "Path", target));
        Assert.Equal(bytes, File.ReadAllBytes(target));
        Assert.Contains("Download complete!", log);
    }

    [Fact]
    public void DataUpdaterAndVlcAudioSourceDoTheirJob()
    {
        PlayerRun.Run("call DataUpdater.UseGpsData 47.5 -8.25 410");
        // The three GPS fields show the values exactly as they were passed.
        Assert.Equal(("47.5", "-8.25", "410"), (PlayerRun.Ui<TMP_InputField>("UI/inputGpsLat").text, PlayerRun.Ui<TMP_InputField>("UI/inputGpsLong").text, PlayerRun.Ui<TMP_InputField>("UI/inputGpsAlt").text));

        Assert.Equal("Playing VLCAudio: 2 channels, 48000 Hz", Use("VLC audio"));
        var source = PlayerRun.Ui<AudioSource>("UI/Utilities");
        // The clip's sample count equals the rate times the channel count.
        Assert.Equal(48000 * 2, source.clip.samples);
        Assert.True(source.isPlaying && source.loop);
    }

    /// <summary>
    /// The stub exposes the bit depth it was last given, so the test can read back what
    /// SetBitDepthFormat passed.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("winstub")]
    static extern int winstub_vlc_unity_bit_depth();

    [Fact]
    public void TheVlcRenderingPluginCallsReachThePlugin()
    {
        Assert.NotEqual(System.IntPtr.Zero, VlcUnityInterop.GetRenderEventFunction());
        Assert.True(VlcUnityInterop.SetUnityTextureVulkan(new System.IntPtr(1), new System.IntPtr(2)));
        // A zero second pointer makes the call report false.
        Assert.False(VlcUnityInterop.SetUnityTextureVulkan(new System.IntPtr(1), System.IntPtr.Zero));
        VlcUnityInterop.SetBitDepthFormat(System.IntPtr.Zero, BitDepth.Bit16);
        Assert.Equal(16, winstub_vlc_unity_bit_depth());
    }
}
