// The start: stands in for the Unity player's own part. It sets the application settings, builds the main
// scene and runs the player loop with the console input until the program quits.
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public static class Program
{
    [DllImport("winstub", CharSet = CharSet.Unicode)]
    static extern int winstub_get_window_title(StringBuilder buffer, int size);
    [DllImport("winstub", CharSet = CharSet.Ansi)] // UTF-8 on Mono/Linux
    static extern int winstub_drop_files(string paths, int x, int y);
    [DllImport("winstub")]
    static extern IntPtr GetActiveWindow();
    [DllImport("winstub", CharSet = CharSet.Unicode)]
    static extern bool SetWindowTextW(IntPtr window, string title);

    /// <summary>The player settings of the build, and the window title that `show` prints.</summary>
    public static void Settings()
    {
        Application.companyName = "DefaultCompany";
        Application.productName = "Program";
        Application.version = "1.0";
        // The scenes of the build, by build index (SceneManager.LoadScene).
        UnityEngine.SceneManagement.SceneManager.BuildScenes = new Action<SceneBuilder>[] { MainScene.Build, WidgetsScene.Build };
        // The player opens its window titled with the product name.
        SetWindowTextW(GetActiveWindow(), Application.productName);
        PlayerConsole.WindowTitle = () =>
        {
            var title = new StringBuilder(1024);
            return winstub_get_window_title(title, title.Capacity) > 0 ? title.ToString() : Application.productName;
        };
        // drop <path>…: space separated, a path with spaces in double quotes (as the console splits arguments).
        PlayerConsole.Commands["drop"] = rest =>
        {
            var paths = new System.Collections.Generic.List<string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(rest, "(?:\"[^\"]*\"?|[^\\s\"])+"))
                paths.Add(m.Value.Replace("\"", ""));
            if (winstub_drop_files(string.Join("|", paths), 0, 0) == 0) Console.WriteLine("Drop not accepted (no drop hook installed)");
        };
    }

    public static int Main(string[] args)
    {
        Settings();
        int scene = Array.IndexOf(args, "--scene");
        SceneLoader.Load(scene >= 0 && scene + 1 < args.Length && args[scene + 1] == "widgets" ? WidgetsScene.Build : (Action<SceneBuilder>)MainScene.Build);
        PlayerConsole.Loop(Console.In);
        return 0;
    }
}
