// The widgets scene's example of the utility code nothing in the program calls, used as a caller would:
// the user types a path, a URL, a colour (RRGGBB) and a size ("width height") into the fields under UI/Utilities,
// each button calls one utility once with them, and UI/Utilities/Result shows what came of it. ExplorerOpener and
// DataUpdater sit on UI/Utilities for `call` (OpenExplorer <path>, UseGpsData <latitude> <longitude> <altitude>).
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public static partial class WidgetsScene
{
    struct WindowRect { public int Left, Top, Right, Bottom; }
    [DllImport("winstub")] static extern IntPtr GetActiveWindow();
    [DllImport("winstub")] static extern bool GetWindowRect(IntPtr window, out WindowRect rect);

    static partial void Utilities(SceneBuilder scene)
    {
        var utilities = scene.Add("UI/Utilities", typeof(DrariTecLoader), typeof(ExplorerOpener), typeof(DataUpdater), typeof(VLCAudioSource));
        var loader = utilities.GetComponent<DrariTecLoader>();
        TMP_InputField Field(string name) => scene.Add("UI/Utilities/" + name, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        TMP_InputField path = Field("Path"), url = Field("URL"), colour = Field("Colour"), size = Field("Size");
        var result = scene.Add("UI/Utilities/Result", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        int Size(int i) => int.Parse(size.text.Split(' ')[i]);

        // DrariTecLoader: the sidecar at the path (<image>.caldeVel) read into a new item.
        OnClick(scene, "UI/Utilities/Load sidecar", () => loader.StartCoroutine(DrariTecLoader.loadDrariTecFile(
            item => result.text = "Loaded " + item.imageName + " (" + item.imageFormat + ")", "file://" + path.text,
            new GameObject("Sidecar item").AddComponent<ImageDrariTec>(), Path.ChangeExtension(path.text, null))));

        // HexColor, CmykColor: the colour in CMYK and back.
        OnClick(scene, "UI/Utilities/Convert colour", () =>
        {
            var cmyk = new CmykColor(new HexColor(colour.text).ReadHexColor08());
            result.text = FormattableString.Invariant($"C {cmyk.Cyan:0.##} M {cmyk.Magenta:0.##} Y {cmyk.Yellow:0.##} K {cmyk.Black:0.##} = {new HexColor(cmyk.ToRgbColor18()).HexCode}");
        });

        // WindowMinSizeHook, WindowController: the window resized to the size, kept at least 1280x720 meanwhile.
        OnClick(scene, "UI/Utilities/Resize window", () =>
        {
            WindowMinSizeHook.SetMinTrackSize(1280, 720);
            WindowController.MoveWindowByOffsetAndRedraw(Vector2.zero, Size(0), Size(1));
            WindowMinSizeHook.ClearMinTrackSize();
            GetWindowRect(GetActiveWindow(), out var window);
            result.text = "Window " + (window.Right - window.Left) + "x" + (window.Bottom - window.Top);
        });

        // TextureScaler: the image at the path scaled to the size and saved beside it as <path>.scaled.jpg.
        OnClick(scene, "UI/Utilities/Scale image", () =>
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path.text));
            TextureScaler.ScaleHighQuality(texture, Size(0), Size(1));
            TextureScaler.SaveTextureToFile(texture, path.text + ".scaled.jpg", 90);
            result.text = "Scaled to " + texture.width + "x" + texture.height;
        });

        // MailSender: the file at the path mailed to support.
        OnClick(scene, "UI/Utilities/Send log", () => MailSender.SendMailSsl02("support@example.com", "Log", "The log is attached.", path.text,
            (sender, e) => result.text = e.Error == null ? "Mail sent" : (e.Cancelled ? "Mail cancelled: " : "Mail failed: ") + e.Error.Message.Split('\n')[0]));

        // FileDownloadHandler: the URL downloaded into the file at the path.
        IEnumerator Download()
        {
            var file = new FileDownloadHandler(path.text);
            using (var request = new UnityWebRequest(url.text) { downloadHandler = file })
                yield return request.SendWebRequest();
            result.text = "Downloaded " + file.BytesReceived + " bytes (" + file.GetProgress3() * 100 + " %)";
        }
        OnClick(scene, "UI/Utilities/Download", () => loader.StartCoroutine(Download()));

        // VLCAudioSource: a VLC player's sound handed to the object's AudioSource.
        var audio = utilities.GetComponent<VLCAudioSource>();
        OnClick(scene, "UI/Utilities/VLC audio", () =>
        {
            LibVLCSharp.Core.Initialize();
            audio.Attach(new LibVLCSharp.MediaPlayer(new LibVLCSharp.LibVLC(false)));
            var clip = audio.GetComponent<AudioSource>().clip;
            result.text = "Playing " + clip.name + ": " + clip.channels + " channels, " + clip.frequency + " Hz";
        });
    }
}
