// Host part of the engine stand-in: builds a scene from code (no Unity scene files) and fills the scripts'
// serialized fields as a scene would, before any Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class SceneBuilder
    {
        /// <summary>The scene's UI root ("UI", a Canvas); objects the fill rule makes go under it.</summary>
        public GameObject UI { get; }

        internal SceneBuilder()
        {
            UI = new GameObject("UI", typeof(RectTransform), typeof(Canvas));
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        }

        /// <summary>Creates (or finds) the object at a path such as "UI/Panel/Title" and adds the components it lacks.</summary>
        public GameObject Add(string path, params Type[] components)
        {
            var go = Engine.FindByPath(path);
            if (go == null)
            {
                int slash = path.LastIndexOf('/');
                var parent = slash < 0 ? null : Add(path.Substring(0, slash));
                go = new GameObject(path.Substring(slash + 1), components.Any(Engine.NeedsRectTransform) || parent?.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
                if (parent != null) go.transform.SetParent(parent.transform, false);
            }
            foreach (var t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
            // In Unity, AddComponent on a Slider, Toggle, input field, dropdown or ScrollRect
            // creates no child objects and leaves references such as fillRect, graphic,
            // textComponent or content null. Here every object made by Add gets the child
            // hierarchy that the editor's UI menu would create.
            SceneLoader.DefaultControl(go);
            return go;
        }

        /// <summary>An asset (a prefab) outside the scene: it never runs itself, and only its clones join the scene.</summary>
        public GameObject Asset(GameObject go)
        {
            go.transform.SetParent(null, false);
            Engine.RemoveFromScene(go);
            SceneLoader.assets.Add(go);
            return go;
        }

        /// <summary>The scene's one object of a type (created on its own object if missing).</summary>
        public T Get<T>() where T : Component => (T)SceneLoader.One(typeof(T));
    }

    public static class SceneLoader
    {
        static readonly Assembly engine = typeof(Engine).Assembly;
        internal static readonly List<GameObject> assets = new List<GameObject>();

        /// <summary>Loads a fresh scene: build, fill the serialized fields, then Awake/OnEnable in execution order.</summary>
        public static void Load(Action<SceneBuilder> build)
        {
            Engine.Reset();
            Statics.Reset();
            Application.ResetHandlers();
            PlayerPrefs.Reload();
            Networking.UnityWebRequest.MappedRequests.Register();
            Engine.BeginSceneLoad();
            assets.Clear();
            try
            {
                build(new SceneBuilder());
                Fill();
                foreach (var asset in assets)
                    foreach (var b in asset.GetComponentsInChildren<MonoBehaviour>(true).Where(b => IsProjectBehaviour(b.GetType())))
                        FillFields(b, false);
            }
            finally { Engine.EndSceneLoad(); }
        }

        internal static Component One(Type t)
        {
            var found = (Component)Object.FindObjectOfType(t, true);
            return found != null ? found : new GameObject(t.Name, t).GetComponent(t);
        }

        static bool IsProjectBehaviour(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != engine;

        static void Fill()
        {
            var done = new HashSet<MonoBehaviour>();
            while (true)
            {
                var todo = Object.FindObjectsOfType<MonoBehaviour>(true).Where(b => IsProjectBehaviour(b.GetType()) && !done.Contains(b)).ToList();
                if (todo.Count == 0) break;
                foreach (var b in todo) { done.Add(b); FillFields(b, true); }
            }
        }

        /// <summary>Fills the null serialized fields; an asset (withSceneObjects false) gets no scene objects.</summary>
        static void FillFields(MonoBehaviour b, bool withSceneObjects)
        {
            for (var t = b.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Engine.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), true) || f.IsInitOnly) continue;
                    var value = f.GetValue(b);
                    if (value is Object o ? (bool)o : value != null) continue;
                    if (!withSceneObjects && typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    // In Unity, an Object reference field left unassigned in a scene stays null.
                    // Here a null field of a GameObject, Component, texture or sprite type gets a
                    // made-up object named after the field, and a project script type gets the
                    // scene's single instance, created if absent. Strings, arrays, lists and
                    // serializable classes get empty values or new instances, much as Unity's
                    // deserializer gives them.
                    var filled = ValueFor(f.Name, f.FieldType);
                    if (filled != null) f.SetValue(b, filled);
                }
        }

        static object ValueFor(string name, Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Sprite)) return Sprite.Placeholder(name);
            if (IsProjectBehaviour(type)) return type.IsAbstract ? null : One(type);
            if (type == typeof(GameObject)) return UIObject(name, null);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Component) || type == typeof(Behaviour)) return null;
                var go = UIObject(name, type);
                return typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type)) return null;
            if (!type.IsValueType && !type.IsAbstract && (typeof(Events.UnityEventBase).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false))
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return null;
        }

        /// <summary>The UI object named after a field: one per name and component type, shared by every script.</summary>
        static GameObject UIObject(string name, Type component)
        {
            var ui = Engine.FindByPath("UI");
            var candidates = ui.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToList();
            if (component == null || typeof(Transform).IsAssignableFrom(component))
                return candidates.FirstOrDefault() ?? Create(ui, name, component);
            var match = candidates.FirstOrDefault(g => g.GetComponent(component) != null);
            if (match != null) return match;
            var free = candidates.FirstOrDefault(g => !Conflicts(g, component));
            if (free != null) { free.AddComponent(component); return free; }
            return Create(ui, name, component);
        }

        static bool Conflicts(GameObject g, Type component) =>
            typeof(UI.Graphic).IsAssignableFrom(component) && g.GetComponent<UI.Graphic>() != null ||
            typeof(UI.Selectable).IsAssignableFrom(component) && g.GetComponent<UI.Selectable>() != null;

        static GameObject Create(GameObject ui, string name, Type component)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(ui.transform, false);
            if (component != null && !typeof(Transform).IsAssignableFrom(component)) go.AddComponent(component);
            DefaultControl(go);
            return go;
        }

        /// <summary>The children a control gets when it is made from the editor's UI menu (fill, handle, text, label…).</summary>
        internal static void DefaultControl(GameObject go)
        {
            GameObject Child(string path, Type type)
            {
                var parent = go.transform;
                GameObject c = null;
                foreach (var part in path.Split('/'))
                {
                    c = parent.Find(part)?.gameObject ?? new GameObject(part, typeof(RectTransform));
                    c.transform.SetParent(parent, false);
                    parent = c.transform;
                }
                if (type != null && c.GetComponent(type) == null) c.AddComponent(type);
                return c;
            }
            switch (go.GetComponent<UI.Selectable>())
            {
                case UI.Slider slider when slider.fillRect == null:
                    slider.fillRect = (RectTransform)Child("Fill Area/Fill", typeof(UI.Image)).transform;
                    slider.handleRect = (RectTransform)Child("Handle Slide Area/Handle", typeof(UI.Image)).transform;
                    slider.targetGraphic = slider.handleRect.GetComponent<UI.Image>();
                    break;
                case UI.Scrollbar bar when bar.handleRect == null:
                    bar.handleRect = (RectTransform)Child("Sliding Area/Handle", typeof(UI.Image)).transform;
                    break;
                case UI.Toggle toggle when toggle.graphic == null:
                    toggle.graphic = Child("Background/Checkmark", typeof(UI.Image)).GetComponent<UI.Image>();
                    break;
                case TMPro.TMP_InputField field when field.textComponent == null:
                    field.placeholder = Child("Text Area/Placeholder", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
                    field.textComponent = Child("Text Area/Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
                    break;
                case TMPro.TMP_Dropdown dropdown when dropdown.captionText == null:
                    dropdown.captionText = Child("Label", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
                    dropdown.template = (RectTransform)Child("Template", null).transform;
                    dropdown.template.gameObject.SetActive(false);
                    break;
                case UI.Dropdown dropdown when dropdown.captionText == null:
                    dropdown.captionText = Child("Label", typeof(UI.Text)).GetComponent<UI.Text>();
                    break;
                case UI.InputField field when field.textComponent == null:
                    field.textComponent = Child("Text", typeof(UI.Text)).GetComponent<UI.Text>();
                    break;
            }
            if (go.GetComponent<UI.ScrollRect>() is UI.ScrollRect scroll && scroll.content == null)
            {
                scroll.viewport = (RectTransform)Child("Viewport", null).transform;
                scroll.content = (RectTransform)Child("Viewport/Content", null).transform;
            }
        }
    }
}
