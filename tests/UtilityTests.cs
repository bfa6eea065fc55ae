using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>The utility calls no UI reaches (I5), called as a script would call them.</summary>
public sealed class UtilityTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<string> log = new List<string>();

    [StructLayout(LayoutKind.Sequential)] struct Rect32 { public int Left, Top, Right, Bottom; }
    [DllImport("winstub")] static extern bool GetWindowRect(IntPtr window, out Rect32 rect);
    [DllImport("winstub")] static extern IntPtr GetActiveWindow();
    [DllImport("winstub")] static extern uint winstub_get_window_style();

    public UtilityTests()
    {
        Directory.CreateDirectory(data);
        Application.logMessageReceived += Log;
    }

    void Log(string text, string stack, LogType type) => log.Add(text);

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        Engine.Reset();
        try { Directory.Delete(data, true); } catch (IOException) { }
    }

    static Rect32 Window() { GetWindowRect(GetActiveWindow(), out var r); return r; }

    [Fact]
    public void WindowControllerAndMinSizeHookWorkTheWindow()
    {
        WindowController.ShowWindowCommand9();
        WindowController.MoveWindowByOffset(new Vector2(10.7f, 30f), 800, 600);
        var r = Window();
        Assert.Equal((10, -30, 800, 600), (r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top));

        WindowMinSizeHook.SetMinTrackSize(1280, 720);
        WindowController.MoveWindowByOffsetAndRedraw(Vector2.zero, 640, 480);
        r = Window();
        Assert.Equal((1280, 720), (r.Right - r.Left, r.Bottom - r.Top));
        WindowMinSizeHook.ClearMinTrackSize();
        WindowController.MoveWindowByOffset(Vector2.zero, 640, 480);
        r = Window();
        Assert.Equal((640, 480), (r.Right - r.Left, r.Bottom - r.Top));

        WindowController.SetWindowStyleOff();
        Assert.Equal(0x90000000u, winstub_get_window_style());
        Assert.False(WindowController.IsInteractive);
        WindowController.SetWindowStyleOn();
        Assert.Equal(0x10CF0000u, winstub_get_window_style());
        WindowController.ShowWindowCommand3();
        Assert.Equal((1920, 1040, 0x01000000u), (Window().Right, Window().Bottom, winstub_get_window_style() & 0x01000000u));
        WindowController.ShowWindowCommand9();
        Assert.Equal((10, -30, 650, 450), (Window().Left, Window().Top, Window().Right, Window().Bottom));
    }

    [Fact]
    public void MailSenderWithItsEmptySettingsReportsTheSendCancelled()
    {
        AsyncCompletedEventArgs done = null;
        MailSender.SendMailSsl02("someone@example.com", "Log", "Body", Path.Combine(data, "missing.txt"), (sender, e) => done = e);
        Assert.True(done.Cancelled);
        Assert.NotNull(done.Error);
        Assert.Contains(log, l => l.StartsWith("Log sending: "));

        // With settings given it gets to the send, which reports its failure (nothing listens on port 1) the same way.
        var settings = MailSender.Settings;
        MailSender.Settings = new MailSender.SmtpSettings { Host = "127.0.0.1", Port = 1, UserName = "me@example.com", Password = "" };
        var sent = new System.Threading.ManualResetEventSlim();
        MailSender.SendMailSsl02("someone@example.com", "Log", "Body", "", (sender, e) => { done = e; sent.Set(); });
        MailSender.Settings = settings;
        Assert.True(sent.Wait(10000));
        Assert.Contains("Log: Sending", log);
        Assert.IsType<System.Net.Mail.SmtpException>(done.Error);
    }

    [Fact]
    public void ColoursAndNamesConvertAndCompare()
    {
        var cmyk = new CmykColor(new Color(0.5f, 0.25f, 0f));
        Assert.Equal((0f, 0.5f, 1f, 0.5f), (cmyk.Cyan, cmyk.Magenta, cmyk.Yellow, cmyk.Black));
        Assert.Equal(new Color(0.5f, 0.25f, 0f, 1f), cmyk.ToRgbColor18());

        Assert.Equal(new Color(1f, 128 / 255f, 0f, 0.5f), new HexColor("FF8000", 0.5f).ReadHexColor08());
        Assert.Equal("ff8000", new HexColor(new Color(1f, 128 / 255f, 0f)).HexCode);
        Assert.Equal("000000", new HexColor("GG8000").HexCode);

        var names = new List<string> { "IMG10.jpg", "img2.jpg", "IMG1.jpg" };
        names.Sort(NaturalStringComparer.Instance);
        Assert.Equal(new[] { "IMG1.jpg", "img2.jpg", "IMG10.jpg" }, names);

        ExplorerOpener.OpenExplorer(data);
        Assert.Contains("OpenExplorer should not be used anymore!!", log);
    }

    [Fact]
    public void TextureScalerScalesAndSaves()
    {
        var texture = new Texture2D(101, 3);
        for (int x = 0; x < 101; x++)
            for (int y = 0; y < 3; y++) texture.SetPixel(x, y, new Color(x / 100f, 0.5f, 0f));
        TextureScaler.ScaleTexture(texture, 50, 2);
        Assert.Equal((50, 2), (texture.width, texture.height));
        var pixels = texture.GetPixels();
        Assert.Equal(10 * 2 / 100f, pixels[10].r, 2);

        var flat = new Texture2D(200, 100);
        flat.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.4f, 0.6f), 200 * 100).ToArray());
        TextureScaler.ScaleHighQuality(flat, 100, 50);
        Assert.Equal(0.4f, flat.GetPixels()[25 * 100 + 50].g, 2);
        string jpg = Path.Combine(data, "scaled.jpg");
        TextureScaler.SaveTextureToFile(flat, jpg, 90);
        var back = new Texture2D(2, 2);
        Assert.True(back.LoadImage(File.ReadAllBytes(jpg)));
        Assert.Equal((100, 50), (back.width, back.height));
    }

    [Fact]
    public void FileDownloadHandlerWritesTheFileAndCountsProgress()
    {
        string source = Path.Combine(data, "source.bin"), target = Path.Combine(data, "target.bin");
        var bytes = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(source, bytes);
        File.WriteAllBytes(target, bytes.Take(400).ToArray());
        var handler = new FileDownloadHandler(target, true);
        using (var request = new UnityWebRequest(new Uri(source).AbsoluteUri) { downloadHandler = handler })
        {
            var op = request.SendWebRequest();
            for (int i = 0; i < 500 && !op.isDone; i++) System.Threading.Thread.Sleep(10);
            Assert.Equal((1400L, 1000L), (handler.BytesReceived, handler.ContentLength));
            Assert.Equal(new byte[] { 0, 1, 2, 3 }, handler.LeadingBytes);
            Assert.Equal(1400 / 1400f, handler.GetProgressEstimate2(400));
        }
        handler.Dispose();
        Assert.Equal(bytes.Take(400).Concat(bytes), File.ReadAllBytes(target));
        Assert.Contains("Download complete!", log);
    }

    [Fact]
    public void DataUpdaterAndVlcAudioSourceDoTheirJob()
    {
        SceneLoader.Load(scene => scene.Add("Scripts", typeof(DataUpdater), typeof(VLCAudioSource)));
        var updater = UnityEngine.Object.FindObjectOfType<DataUpdater>();
        updater.UseGpsData(47.5f, -8.25f, 410f);
        Assert.Equal(("47.5", "-8.25", "410"), (updater.inputGpsLat.text, updater.inputGpsLong.text, updater.inputGpsAlt.text));

        LibVLCSharp.Core.Initialize();
        using (var vlc = new LibVLCSharp.LibVLC(false))
        using (var player = new LibVLCSharp.MediaPlayer(vlc))
        {
            var audio = UnityEngine.Object.FindObjectOfType<VLCAudioSource>();
            audio.Attach(player);
            var source = audio.GetComponent<AudioSource>();
            Assert.Equal(("VLCAudio", 48000 * 2, 2, 48000), (source.clip.name, source.clip.samples, source.clip.channels, source.clip.frequency));
            Assert.True(source.isPlaying && source.loop);
        }
    }

    [System.Runtime.InteropServices.DllImport("winstub")]
    static extern int winstub_vlc_unity_bit_depth();

    [Fact]
    public void TheVlcRenderingPluginCallsReachThePlugin()
    {
        Assert.NotEqual(System.IntPtr.Zero, VlcUnityInterop.GetRenderEventFunction());
        Assert.True(VlcUnityInterop.SetUnityTextureVulkan(new System.IntPtr(1), new System.IntPtr(2)));
        Assert.False(VlcUnityInterop.SetUnityTextureVulkan(new System.IntPtr(1), System.IntPtr.Zero));
        VlcUnityInterop.SetBitDepthFormat(System.IntPtr.Zero, BitDepth.Bit16);
        Assert.Equal(16, winstub_vlc_unity_bit_depth());
    }
}
