using System;
using System.IO;
using UnityEngine;

/// <summary>Starts the program as the player does (settings, main scene), in a fresh data folder.</summary>
public sealed class PlayerRun : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

    public PlayerRun()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", DataPath);
        Start();
    }

    /// <summary>A new start of the program on the same data folder.</summary>
    public void Start()
    {
        Program.Settings();
        SceneLoader.Load(MainScene.Build);
        PlayerConsole.Run("wait 0.05");
    }

    public static void Run(params string[] commands) => PlayerConsole.Run(commands);
    public static T Ui<T>(string path) where T : Component => Engine.FindByPath(path).GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
