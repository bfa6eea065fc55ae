// Stand-in for smaller parts of the Unity engine the scripts touch: SceneManagement, Scripting (GC mode),
// Assertions, GUIUtility (the clipboard, held in memory), ColorUtility, Resources (reads src/Resources), Animator.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>The system clipboard (kept in memory here).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class ColorUtility
    {
        /// <summary>Parses "#RGB", "#RRGGBB", "#RRGGBBAA" and a few colour names.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            // Unity also accepts other names, such as blue, yellow and grey; those return false
            // here.
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            switch (htmlString.ToLowerInvariant())
            {
                case "white": color = Color.white; return true;
                case "black": color = Color.black; return true;
                case "red": color = Color.red; return true;
                case "green": color = Color.green; return true;
            }
            if (htmlString[0] != '#') return false;
            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var full = "";
                foreach (var c in hex) full += new string(c, 2);
                hex = full;
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return ToHtmlStringRGB(color) + c.a.ToString("X2");
        }
    }

    /// <summary>Loads from src/Resources (the folder is found next to the player or from the environment setting PLAYER_RESOURCES).</summary>
    public static class Resources
    {
        public static string Folder
        {
            get
            {
                var set = Environment.GetEnvironmentVariable("PLAYER_RESOURCES");
                if (!string.IsNullOrEmpty(set)) return set;
                for (var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(Resources).Assembly.Location)); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) return Path.Combine(dir.FullName, "src", "Resources");
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            }
        }

        static string Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            foreach (var f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var file = Find(path);
            if (file == null) return null;
            if (type == typeof(Sprite) || type == typeof(Texture2D))
            {
                var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                tex.LoadImage(File.ReadAllBytes(file));
                if (type == typeof(Texture2D)) return tex;
                var s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = tex.name;
                return s;
            }
            if (type == typeof(AudioClip)) return AudioDecoder.Decode(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                return asset;
            }
            // A file loaded without a type, or as Object, always comes back as a TextAsset of its
            // text, even when it is an image or sound; Unity would return the asset of its real
            // kind.
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        /// <summary>
        /// Unity gives the file's raw bytes; here the text read from the file is encoded again as
        /// UTF-8, so a binary file does not come back unchanged.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset(string text) { this.text = text; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Always false and SetBool and SetTrigger do nothing, unlike Unity, where the animator
        /// keeps its parameter values.
        /// </summary>
        public bool GetBool(string name) => false;
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
        /// <summary>The state last played (no controller here: an animator starts in none).</summary>
        internal string state = "";
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }
}

namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        public enum Mode { Disabled, Enabled, Manual }
        /// <summary>
        /// Only stored: setting Disabled does not stop the .NET collector, unlike Unity.
        /// </summary>
        public static Mode GCMode { get; set; } = Mode.Enabled;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Always a scene named "Main", whatever scene is loaded; Unity returns the scene that is
        /// actually active.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { name = "Main" };
        /// <summary>The scenes of the build by index (the host sets them).</summary>
        public static System.Action<SceneBuilder>[] BuildScenes = new System.Action<SceneBuilder>[0];
        /// <summary>Loads the scene of that build index in place of the current one, between frames (as Unity does at the end of the frame).</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Length) { Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings"); return; }
            var build = BuildScenes[sceneBuildIndex];
            Engine.BetweenFrames.Enqueue(() => SceneLoader.Load(build));
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed. Value was False"); }
    }
}
