using System;
using System.IO;
using UnityEngine;

/// <summary>Starts the program as the player does (settings, main scene or another), in a fresh data folder.</summary>
public sealed class PlayerRun : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
    readonly Action beforeStart;
    readonly Action<SceneBuilder> build;

    public PlayerRun(Action beforeStart = null, Action<SceneBuilder> scene = null)
    {
        this.beforeStart = beforeStart;
        build = scene ?? MainScene.Build;
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", DataPath);
        Start();
    }

    /// <summary>A new start of the program on the same data folder.</summary>
    public void Start()
    {
        Program.Settings();
        SceneLoader.Load(scene => { beforeStart?.Invoke(); build(scene); });
        PlayerConsole.Run("wait 0.05");
    }

    /// <summary>A test image in the data folder (the engine stand-in's encoder writes it).</summary>
    public string Image(string name, int width, int height)
    {
        var texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, new Color((float)x / width, (float)y / height, 0.5f));
        string path = Path.Combine(DataPath, name);
        File.WriteAllBytes(path, name.EndsWith(".png") ? texture.EncodeToPNG() : texture.EncodeToJPG(90));
        return path;
    }

    /// <summary>Runs Player.exe as ./start.sh does, with arguments and console commands; returns what it printed.</summary>
    public string Process(string[] args, params string[] commands)
    {
        var info = new System.Diagnostics.ProcessStartInfo("mono", "--debug \"" + typeof(Program).Assembly.Location + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables["PLAYER_DATA_PATH"] = DataPath;
        using (var p = System.Diagnostics.Process.Start(info))
        {
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit(60000);
            return output;
        }
    }

    public static void Run(params string[] commands) => PlayerConsole.Run(commands);

    /// <summary>Runs console commands (or an action) and returns what the program printed meanwhile.</summary>
    public static string Printed(params string[] commands) => Printed(() => Run(commands));
    public static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }
    public static T Ui<T>(string path) where T : Component => Engine.FindByPath(path).GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        LocalGallery.currentImageDrariTec = null;
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
