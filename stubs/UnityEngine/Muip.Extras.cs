// Stand-in for the engine types the Michsky MUIP widgets call that the other engine files do not hold, written from
// those callers: AnimatorStateInfo (what Animator.GetCurrentAnimatorStateInfo hands back), the mesh a Graphic builds
// (UIVertex, VertexHelper, Mesh), the layout-driving types (DrivenTransformProperties, DrivenRectTransformTracker,
// ILayoutIgnorer), and JsonUtility.FromJsonOverwrite, with which Resources.Load fills a ScriptableObject asset from
// its file under src/Resources (JSON of the asset's serialized fields, as a Unity asset file holds them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>The state an Animator layer is in: the last state played on it.</summary>
    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state ?? ""; }
        public bool IsName(string name) => state == name;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255), normal = new Vector3(0, 0, -1) };
    }

    /// <summary>The vertices and triangles of a built graphic (what its CanvasRenderer draws).</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPosition = 6, Rotation = 16,
        AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, PivotX = 16384, PivotY = 32768
    }

    /// <summary>Marks properties of a RectTransform as driven by a layout, which locks them in the editor only: nothing to do in the player.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Sets the serialized fields of an object from JSON ({"field": value, …}): numbers, booleans, strings, enums (by
        /// name or number), colours ({"r","g","b","a"} or "#RRGGBB[AA]"), lists and arrays, nested serializable classes.
        /// A field holding an asset (a Sprite, a font…) names it by its path under Resources, and is loaded from there.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            int i = 0;
            if (new JsonReader(json).Read(ref i) is Dictionary<string, object> fields) Fill(objectToOverwrite, fields);
        }

        static void Fill(object target, Dictionary<string, object> fields)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && fields.TryGetValue(f.Name, out var value))
                        f.SetValue(target, Convert(value, f.FieldType));
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return value.ToString();
            if (type == typeof(bool)) return value is bool b ? b : value.ToString() == "1";
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
            if (type.IsPrimitive) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(Color) || type == typeof(Color32))
            {
                var c = new Color(0, 0, 0, 1);
                if (value is string html) ColorUtility.TryParseHtmlString(html, out c);
                else if (value is Dictionary<string, object> d)
                    c = new Color(Number(d, "r"), Number(d, "g"), Number(d, "b"), d.ContainsKey("a") ? Number(d, "a") : 1f);
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value.ToString(), type);
            if (value is List<object> items)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items) list.Add(Convert(item, element));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (value is Dictionary<string, object> fields)
            {
                var obj = Activator.CreateInstance(type, true);
                Fill(obj, fields);
                return obj;
            }
            return null;
        }

        static float Number(Dictionary<string, object> d, string key) => d.TryGetValue(key, out var v) ? System.Convert.ToSingle(v, CultureInfo.InvariantCulture) : 0f;

        /// <summary>Objects become dictionaries, arrays lists, numbers doubles.</summary>
        class JsonReader
        {
            readonly string s;
            public JsonReader(string s) { this.s = s; }
            void Skip(ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            public object Read(ref int i)
            {
                Skip(ref i);
                char c = s[i];
                if (c == '{')
                {
                    var d = new Dictionary<string, object>();
                    i++; Skip(ref i);
                    if (s[i] == '}') { i++; return d; }
                    while (true)
                    {
                        Skip(ref i);
                        var key = (string)Read(ref i);
                        Skip(ref i); i++; // ':'
                        d[key] = Read(ref i);
                        Skip(ref i);
                        if (s[i++] == '}') return d;
                    }
                }
                if (c == '[')
                {
                    var l = new List<object>();
                    i++; Skip(ref i);
                    if (s[i] == ']') { i++; return l; }
                    while (true)
                    {
                        l.Add(Read(ref i));
                        Skip(ref i);
                        if (s[i++] == ']') return l;
                    }
                }
                if (c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; s[i] != '"'; i++)
                    {
                        if (s[i] != '\\') { sb.Append(s[i]); continue; }
                        char e = s[++i];
                        if (e == 'u') { sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; }
                        else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                    }
                    i++;
                    return sb.ToString();
                }
                int start = i;
                while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
                var word = s.Substring(start, i - start);
                if (word == "true") return true;
                if (word == "false") return false;
                if (word == "null") return null;
                return double.Parse(word, CultureInfo.InvariantCulture);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    /// <summary>Collects the vertices and triangles a Graphic builds in OnPopulateMesh.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => vertices.Count;
        public int currentIndexCount => indices.Count;
        public void Clear() { vertices.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => vertices.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
        /// <summary>Four corners in order, drawn as the triangles 0-1-2 and 2-3-0.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = vertices.Count;
            for (int i = 0; i < 4; i++) vertices.Add(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        public void FillMesh(Mesh mesh)
        {
            mesh.vertices = vertices.Select(v => v.position).ToArray();
            mesh.colors32 = vertices.Select(v => v.color).ToArray();
            mesh.uv = vertices.Select(v => v.uv0).ToArray();
            mesh.triangles = indices.ToArray();
        }
        public void Dispose() { }
    }
}
