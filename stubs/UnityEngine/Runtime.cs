// Stand-in for the Unity engine's runtime services: Application, Debug, Time, PlayerPrefs, Screen, Input,
// Cursor, Camera, Canvas and the settings classes the scripts touch. Values come from the host (the player)
// and from one environment setting, PLAYER_DATA_PATH, the folder of persistentDataPath.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Program";
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2022.3.0f1";
        public static string identifier => "com." + companyName + "." + productName;
        /// <summary>
        /// The platform is fixed at WindowsPlayer in this stub on every host, unlike Unity, which
        /// reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string dataPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Program_Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", companyName, productName);
                Directory.CreateDirectory(root);
                return root;
            }
        }
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(Path.GetTempPath(), companyName, productName); Directory.CreateDirectory(p); return p; }
        }
        public static string consoleLogPath => Path.Combine(persistentDataPath, "Player.log");

        /// <summary>
        /// Only prints the URL in this stub; Unity hands it to the system's default handler, such
        /// as a browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null)
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                    if (!handler()) return;
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>(true).ToArray())
                Engine.CallMessage(b, "OnApplicationQuit", null);
            quitting?.Invoke();
            PlayerPrefs.Save();
            // Quit ends nothing itself in this stub: after the wantsToQuit veto,
            // OnApplicationQuit, quitting and the PlayerPrefs save, it only sets
            // Engine.QuitRequested, while Unity's player closes the application.
            Engine.QuitRequested = true;
        }

        /// <summary>Host: the window gained or lost focus.</summary>
        public static void SetFocus(bool focus)
        {
            isFocused = focus;
            focusChanged?.Invoke(focus);
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().ToArray())
                Engine.CallMessage(b, "OnApplicationFocus", focus);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        /// <summary>Host: forget the handlers of a previous run (tests load the scene again in one process).</summary>
        public static void ResetHandlers() { logMessageReceived = null; logMessageReceivedThreaded = null; wantsToQuit = null; quitting = null; focusChanged = null; }
    }

    public interface ILogger { void Log(LogType logType, object message); bool logEnabled { get; set; } }
    class DefaultLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(LogType logType, object message) => Debug.Write(logType, message, null);
    }

    public static class Debug
    {
        static readonly object gate = new object();
        public static ILogger unityLogger { get; } = new DefaultLogger();
        public static bool isDebugBuild => false;

        internal static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            stack = stack ?? "";
            lock (gate)
            {
                Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
                if (type == LogType.Exception && stack.Length > 0) Console.WriteLine(stack = ScriptFrames(stack));
            }
            if (unityLogger.logEnabled) Application.RaiseLog(text, stack, type);
        }

        /// <summary>The stack as Unity shows it: the script frames, without the engine's reflection calls.</summary>
        static string ScriptFrames(string stack) =>
            string.Join("\n", stack.Split('\n').TakeWhile(l => !l.Contains("System.Reflection.") && !l.Contains("(wrapper managed-to-native)")));

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, null);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// DrawLine and Break do nothing in this stub; in Unity's editor they draw a line in the
        /// Scene view and pause play mode.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void Break() { }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double frameStart, lastFrameStart;
        public static float time => (float)frameStart;
        public static double timeAsDouble => frameStart;
        public static float unscaledTime => (float)frameStart;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// unscaledDeltaTime and smoothDeltaTime are the very same value as deltaTime here, whereas
        /// Unity keeps a separate unscaled and a smoothed value.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        /// <summary>
        /// timeScale is stored but never applied in this stub, so time, deltaTime and fixedTime run
        /// at real speed; in Unity deltaTime is scaled by timeScale and a scale of 0 freezes scaled
        /// time.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time;

        internal static void BeginFrame()
        {
            lastFrameStart = frameStart;
            frameStart = clock.Elapsed.TotalSeconds;
            deltaTime = frameCount == 0 ? 0.0166f : (float)Math.Min(frameStart - lastFrameStart, maximumDeltaTime);
            frameCount++;
        }
        internal static void Reset() { frameCount = 0; frameStart = lastFrameStart = clock.Elapsed.TotalSeconds; deltaTime = 0; }
    }

    /// <summary>A real store in PlayerPrefs.txt under persistentDataPath, written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Store
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var parts = line.Split(new[] { '\t' }, 3);
                        if (parts.Length < 3) continue;
                        var key = Unescape(parts[0]); var v = Unescape(parts[2]);
                        values[key] = parts[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : parts[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value) => Store[key] = value;
        public static void SetFloat(string key, float value) => Store[key] = value;
        public static void SetString(string key, string value) => Store[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void DeleteKey(string key) => Store.Remove(key);
        public static void DeleteAll() => Store.Clear();
        public static void Save()
        {
            var lines = Store.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" +
                Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
        }
        /// <summary>Host: read the file again (a new run of the program).</summary>
        public static void Reload() => values = null;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public struct DisplayInfo
    {
        public string name;
        public int width;
        public int height;
        public RefreshRate refreshRate;
        public RectInt workArea;
    }
    public struct RefreshRate { public uint numerator; public uint denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
    public struct RectInt
    {
        public int x, y, width, height;
        public RectInt(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>The window: its size is data that the host (console `window`) and the scripts set.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get => fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; set => fullScreen = value != FullScreenMode.Windowed; }
        public static float dpi => 96f;
        /// <summary>
        /// The monitor's resolution, the dpi and the resolution list are fixed values here whatever
        /// the host's display, unlike Unity, which reports the real monitor.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static Vector2Int mainWindowPosition { get; private set; } = new Vector2Int(0, 0);
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size applies at once in this stub; in Unity the switch happens when the
            // current frame is finished.
            width = w; height = h; fullScreen = full;
            Console.WriteLine("Screen.SetResolution: " + w + "x" + h + (full ? " fullscreen" : ""));
        }
        public static void SetResolution(int w, int h, FullScreenMode mode) => SetResolution(w, h, mode != FullScreenMode.Windowed);
        public static void GetDisplayLayout(List<DisplayInfo> displays)
        {
            displays.Clear();
            displays.Add(new DisplayInfo { name = "Display 1", width = 1920, height = 1080, workArea = new RectInt(0, 0, 1920, 1040) });
        }
        public static AsyncOperation MoveMainWindowTo(in DisplayInfo display, Vector2Int position)
        {
            mainWindowPosition = position;
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        /// <summary>Host: the user resized the window.</summary>
        public static void Resize(int w, int h) { width = w; height = h; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first Camera found regardless of its tag, unlike Unity, which looks for a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Both conversions return the point unchanged in this stub; Unity projects it through the
        /// camera's position and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
        public Canvas rootCanvas { get { Canvas c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        public static void ForceUpdateCanvases() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point to the rectangle's local point (positions are data: an overlay canvas, no camera).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.position;
            var s = rect.lossyScale;
            // The camera and any rotation are ignored and the result is always true here; Unity
            // projects the screen point onto the rectangle's plane and returns false when it
            // cannot reach that plane.
            localPoint = new Vector2(s.x == 0 ? 0 : (screenPoint.x - p.x) / s.x, s.y == 0 ? 0 : (screenPoint.y - p.y) / s.y);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
            return rect.rect.Contains(local);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int globalTextureMipmapLimit { get; set; }
        public static int GetQualityLevel() => 0;
        /// <summary>
        /// Quality level changes are ignored and GetQualityLevel is always 0 here, unlike Unity,
        /// which switches between the project's quality levels.
        /// </summary>
        public static void SetQualityLevel(int index) { }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
        public static string[] names => new[] { "Default" };
    }

    public static class Physics { public static bool autoSimulation { get; set; } = true; public static bool autoSyncTransforms { get; set; } }
    public static class Physics2D { public static bool autoSimulation { get; set; } = true; }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// The machine name serves as the unique identifier here, whereas Unity returns a hash
        /// derived from the hardware.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string processorType => "CPU";
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// Memory and graphics values are fixed here rather than read from the host, as Unity does.
        /// </summary>
        public static int systemMemorySize => 24576;
        public static string graphicsDeviceName => "None";
        public static int graphicsMemorySize => 0;
    }
}
