// Host part of the engine stand-in: the console input that stands in for the user's mouse and keyboard and the
// host's dialogs, and the player loop (about 60 frames a second, real time) that runs it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerConsole
    {
        /// <summary>More commands (drop, choose, cancel…) registered by other stand-ins: name → handler(rest of line).</summary>
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();
        /// <summary>Reads the window title (the Windows stand-in holds it).</summary>
        public static Func<string> WindowTitle = () => Application.productName;

        static readonly List<KeyCode> releaseAfterFrame = new List<KeyCode>();
        static bool releaseMouse;
        static double waitUntil;

        /// <summary>Runs the player loop until the program quits, reading commands from input on another thread.</summary>
        public static void Loop(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                try { while ((line = input.ReadLine()) != null) lines.Add(line); } catch (IOException) { }
            }) { IsBackground = true };
            reader.Start();
            var frameClock = System.Diagnostics.Stopwatch.StartNew();
            while (!Engine.QuitRequested)
            {
                double frameStart = frameClock.Elapsed.TotalSeconds;
                while (Time.realtimeSinceStartupAsDouble >= waitUntil && !Engine.QuitRequested && lines.TryTake(out var line))
                    Execute(line);
                Frame();
                double frameTime = QualitySettings.vSyncCount == 0 && Application.targetFrameRate > 0 ? 1.0 / Application.targetFrameRate : 1.0 / 60;
                double sleep = frameTime - (frameClock.Elapsed.TotalSeconds - frameStart);
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }

        /// <summary>One frame, then the keys and mouse buttons of the last command go up.</summary>
        public static void Frame()
        {
            Engine.Frame();
            foreach (var k in releaseAfterFrame) Input.ReleaseKey(k);
            releaseAfterFrame.Clear();
            if (releaseMouse) { Input.ReleaseMouse(0); Input.ReleaseMouse(1); releaseMouse = false; }
        }

        /// <summary>Tests and scripts: each command, then one frame; `wait` runs frames in real time.</summary>
        public static void Run(params string[] commands)
        {
            foreach (var c in commands)
            {
                if (Engine.QuitRequested) return;
                Execute(c);
                do Frame(); while (Time.realtimeSinceStartupAsDouble < waitUntil && !Engine.QuitRequested);
            }
        }

        static List<string> Tokens(string line)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (quoted && c == '\\' && i + 1 < line.Length && line[i + 1] == 't') { sb.Append('\t'); i++; continue; }
                if (char.IsWhiteSpace(c) && !quoted) { if (any) list.Add(sb.ToString()); sb.Clear(); any = false; continue; }
                sb.Append(c); any = true;
            }
            if (any) list.Add(sb.ToString());
            return list;
        }

        /// <summary>What follows the first argument (which may be quoted), without the spaces between.</summary>
        static string AfterFirstToken(string rest)
        {
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOfAny(new[] { ' ', '\t' });
            return end <= 0 || end >= rest.Length ? "" : rest.Substring(end).TrimStart();
        }

        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            var args = Tokens(rest);
            try
            {
                switch (cmd)
                {
                    case "call": Call(args); break;
                    case "click": Click(args); break;
                    case "hover": Hover(args, true); break;
                    case "leave": Hover(args, false); break;
                    case "drag": Drag(args); break;
                    case "type":
                        // `type <object> "<text>" focused` leaves the field focused: the edit goes on (a `key Return` submits it).
                        string typed = AfterFirstToken(rest);
                        bool focused = typed.StartsWith("\"") && typed.EndsWith("\" focused") && typed.Length >= 10;
                        TypeText(args[0], focused ? typed.Substring(1, typed.Length - 10) : typed.Trim('"'), !focused);
                        break;
                    case "set": Set(args[0], args.Count > 1 ? string.Join(" ", args.Skip(1)) : ""); break;
                    case "key": Key(args); break;
                    case "scroll": Input.mouseScrollDelta = new Vector2(0, float.Parse(args[0], CultureInfo.InvariantCulture)); break;
                    case "window": Screen.Resize(int.Parse(args[0]), int.Parse(args[1])); break;
                    case "focus": Application.SetFocus(args.Count == 0 || args[0] != "off"); break;
                    case "wait": waitUntil = Time.realtimeSinceStartupAsDouble + double.Parse(args[0], CultureInfo.InvariantCulture); break;
                    case "show": Show(args.Count > 0 ? args[0] : null); break;
                    case "quit": Application.Quit(); break;
                    default:
                        if (Commands.TryGetValue(cmd, out var handler)) handler(rest);
                        else Debug.LogWarning("Unknown command: " + cmd);
                        break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Debug.LogException(e);
            }
        }

        static GameObject Find(string spec)
        {
            var go = Engine.FindByPath(spec);
            if (go == null) Debug.LogWarning("No object: " + spec);
            return go;
        }

        // ---- call ----
        static void Call(List<string> args)
        {
            var parts = args[0].Split('.');
            var type = FindType(parts[0]);
            if (type == null) { Console.WriteLine("No component type: " + parts[0]); return; }
            var target = Object.FindObjectOfType(type, false) ?? Object.FindObjectOfType(type, true);
            if (target == null) { Console.WriteLine("No object with " + parts[0] + " in the scene"); return; }
            var values = args.Skip(1).ToList();
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                .Where(m => m.Name == parts[1]).OrderBy(m => Math.Abs(m.GetParameters().Length - values.Count)).FirstOrDefault();
            if (method == null) { Console.WriteLine("No public method " + args[0]); return; }
            var ps = method.GetParameters();
            if (values.Count > ps.Length && ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(string))
                values = values.Take(ps.Length - 1).Concat(new[] { string.Join(" ", values.Skip(ps.Length - 1)) }).ToList();
            var converted = ps.Select((p, i) => i < values.Count ? Convert(values[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            var result = method.Invoke(method.IsStatic ? null : target, converted);
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (method.ReturnType != typeof(void)) Console.WriteLine(args[0] + " returned " + (result == null ? "null" : System.Convert.ToString(result, CultureInfo.InvariantCulture)));
        }

        public static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Engine).Assembly ? 1 : 0)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
            if (t.IsEnum) return int.TryParse(s, out var n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true);
            if (t == typeof(GameObject)) return Find(s);
            if (typeof(Component).IsAssignableFrom(t)) return Find(s)?.GetComponent(t);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        // ---- pointer ----
        static PointerEventData Pointer(GameObject go, bool right)
        {
            var rt = go.transform as RectTransform;
            var pos = (Vector2)go.transform.position;
            Input.mousePosition = pos;
            return new PointerEventData(EventSystem.current)
            {
                button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left,
                position = pos, pressPosition = pos, pointerEnter = go, clickTime = Time.unscaledTime
            };
        }

        /// <summary>Presses the modifier keys named (ctrl, shift); they go up after the next frame unless released earlier.</summary>
        static List<KeyCode> Modifiers(IEnumerable<string> words)
        {
            var keys = words.Select(w => w == "ctrl" ? KeyCode.LeftControl : w == "shift" ? KeyCode.LeftShift : KeyCode.None).Where(k => k != KeyCode.None).ToList();
            foreach (var key in keys)
            {
                Input.PressKey(key);
                releaseAfterFrame.Add(key);
            }
            return keys;
        }

        /// <summary>A press in one frame (the EventSystem goes first, then the scripts' Update), the release and click in the next;
        /// its modifier keys go up with the mouse button, right after the click.</summary>
        static void Click(List<string> args)
        {
            var go = Find(args[0]);
            if (go == null) return;
            bool right = args.Contains("right");
            var modifiers = Modifiers(args.Skip(1));
            var es = EventSystem.current;
            if (es != null) es.pointerOver = go;
            var data = Pointer(go, right);
            Input.PressMouse(right ? 1 : 0);
            var press = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            data.pointerPress = press;
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            Engine.Frame();
            Input.ReleaseMouse(right ? 1 : 0);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            if (go.activeInHierarchy) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            foreach (var key in modifiers) { Input.ReleaseKey(key); releaseAfterFrame.Remove(key); }
        }

        static void Hover(List<string> args, bool enter)
        {
            var go = Find(args[0]);
            if (go == null) return;
            var data = Pointer(go, false);
            if (EventSystem.current != null) EventSystem.current.pointerOver = enter ? go : null;
            for (var t = go.transform; t != null; t = t.parent)
                if (enter) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                else ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }

        static void Drag(List<string> args)
        {
            var go = Find(args[0]);
            if (go == null) return;
            float dx = float.Parse(args[1], CultureInfo.InvariantCulture), dy = float.Parse(args[2], CultureInfo.InvariantCulture);
            Modifiers(args.Skip(3));
            var data = Pointer(go, false);
            var start = data.position;
            if (EventSystem.current != null) EventSystem.current.pointerOver = go;
            Input.PressMouse(0);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            Engine.Frame();
            var dragTarget = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            data.pointerDrag = dragTarget;
            ExecuteEvents.Execute(dragTarget, data, (IInitializePotentialDragHandler h, BaseEventData d) => h.OnInitializePotentialDrag((PointerEventData)d));
            data.dragging = true;
            ExecuteEvents.Execute(dragTarget, data, ExecuteEvents.beginDragHandler);
            const int steps = 5;
            GameObject over = null;
            for (int i = 1; i <= steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position = start + new Vector2(dx * i / steps, dy * i / steps);
                Input.mousePosition = data.position;
                ExecuteEvents.Execute(dragTarget, data, ExecuteEvents.dragHandler);
                // The pointer comes onto and leaves the objects whose event trigger waits for it (the rectangles are data).
                var now = Engine.AllGameObjects().LastOrDefault(g => g.activeInHierarchy && !g.transform.IsChildOf(go.transform) && g.transform is RectTransform r
                    && g.GetComponent<EventTrigger>() is EventTrigger t && t.isActiveAndEnabled && t.triggers.Any(e => e.eventID == EventTriggerType.PointerEnter)
                    && RectTransformUtility.RectangleContainsScreenPoint(r, data.position));
                if (now != over) { ExecuteEvents.Execute(over, data, ExecuteEvents.pointerExitHandler); ExecuteEvents.Execute(now, data, ExecuteEvents.pointerEnterHandler); over = now; }
                Frame();
            }
            ExecuteEvents.Execute(dragTarget, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(over, data, ExecuteEvents.pointerExitHandler);
            releaseMouse = true;
        }

        // ---- keyboard and controls ----
        static void TypeText(string target, string text, bool endEdit = true)
        {
            var go = Find(target);
            if (go == null) return;
            var es = EventSystem.current;
            var tmp = go.GetComponent<TMP_InputField>();
            var legacy = go.GetComponent<InputField>();
            if (es != null) es.SetSelectedGameObject(go);
            if (tmp != null)
            {
                tmp.ActivateInputField();
                if (tmp.inputValidator != null || tmp.onValidateInput != null || tmp.characterValidation != TMP_InputField.CharacterValidation.None
                    || tmp.contentType == TMP_InputField.ContentType.IntegerNumber || tmp.contentType == TMP_InputField.ContentType.DecimalNumber)
                {
                    tmp.text = "";
                    tmp.caretPosition = 0;
                    foreach (char c in text) tmp.Append(c);
                }
                else tmp.text = text;
            }
            else if (legacy != null) legacy.text = text;
            else { Console.WriteLine("Not an input field: " + target); return; }
            if (!endEdit) return;
            if (es != null && es.currentSelectedGameObject == go) es.SetSelectedGameObject(null);
            else if (tmp != null) tmp.DeactivateInputField();
            else legacy.onEndEdit.Invoke(legacy.text);
        }

        static void Set(string target, string value)
        {
            var go = Find(target);
            if (go == null) return;
            if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = (bool)Convert(value, typeof(bool));
            else if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown tmpDrop) tmpDrop.value = int.TryParse(value, out var i) ? i : tmpDrop.options.FindIndex(o => o.text == value);
            else if (go.GetComponent<Dropdown>() is Dropdown drop) drop.value = int.TryParse(value, out var j) ? j : drop.options.FindIndex(o => o.text == value);
            else TypeText(target, value);
        }

        static void Key(List<string> args)
        {
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true);
            Modifiers(args.Skip(1));
            Input.PressKey(key);
            releaseAfterFrame.Add(key);
        }

        // ---- show ----
        static void Show(string target)
        {
            if (target == null)
            {
                Console.WriteLine("Window: " + WindowTitle());
                if (EventSystem.current?.currentSelectedGameObject is GameObject selected) Console.WriteLine("Selected: " + Engine.PathOf(selected));
                foreach (var go in Engine.AllGameObjects().Where(g => g.activeInHierarchy && !InsideField(g)))
                {
                    var state = State(go);
                    if (state != null) Console.WriteLine(Engine.PathOf(go) + ": " + state);
                }
                return;
            }
            var obj = Find(target);
            if (obj == null) return;
            Console.WriteLine(Engine.PathOf(obj) + (obj.activeInHierarchy ? "" : " (inactive)") + ": " + (State(obj) ?? ""));
            var size = obj.transform is RectTransform rect && rect.sizeDelta != new Vector2(100, 100) ? " size " + rect.sizeDelta : "";
            Console.WriteLine("  position " + obj.transform.localPosition + (obj.transform.localEulerAngles.z != 0 ? " rotation " + obj.transform.localEulerAngles.z.ToString("F1", CultureInfo.InvariantCulture) : "")
                + (obj.transform.localScale != Vector3.one ? " scale " + obj.transform.localScale : "") + size);
            foreach (var c in obj.GetComponents<Component>())
            {
                if (c is Selectable s) Console.WriteLine("  " + c.GetType().Name + " interactable=" + s.interactable);
                else if (!(c is Transform)) Console.WriteLine("  " + c.GetType().Name + Detail(c) + (c is Behaviour b && !b.enabled && !(c is Animator) ? " (disabled)" : ""));
            }
            foreach (Transform child in obj.transform)
                Console.WriteLine("  child " + child.name + (child.gameObject.activeSelf ? "" : " (inactive)") + (State(child.gameObject) is string st ? ": " + st : ""));
        }

        /// <summary>What `show` adds after a component: a sound's clip and whether it plays, an animator's state, a graphic's colour and sprite or font, a built mesh.</summary>
        static string Detail(Component c)
        {
            string Html(Color color) => " color=#" + ColorUtility.ToHtmlStringRGBA(color);
            switch (c)
            {
                case AudioSource s: return s.clip ? " clip=" + s.clip.name + (s.isPlaying ? " playing" : "") : "";
                case Animator a: return " state=" + (a.state == "" ? "none" : a.state) + (a.enabled ? "" : " (disabled)");
                case Image i: return " sprite=" + (i.sprite ? i.sprite.name : "none") + Html(i.color) + (i.fillAmount < 1 ? " fill=" + i.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "");
                case TMP_Text t: return Html(t.color) + (t.font ? " font=" + t.font.name : "");
                case Graphic g: return Html(g.color);
                case CanvasRenderer r when r.GetMesh() is Mesh m:
                    return " mesh vertices=" + m.vertexCount + " colours=" + string.Join(",", m.colors32.GroupBy(x => x).Select(x => "#" + ColorUtility.ToHtmlStringRGBA(x.Key) + ":" + x.Count()));
                default: return "";
            }
        }

        /// <summary>The text and placeholder inside an input field or dropdown (the field itself shows the value).</summary>
        static bool InsideField(GameObject go)
        {
            for (var t = go.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<TMP_InputField>() || t.GetComponent<TMP_Dropdown>() || t.GetComponent<InputField>() || t.GetComponent<Dropdown>()) return true;
            return false;
        }

        static string State(GameObject go)
        {
            foreach (var c in go.GetComponents<Component>())
                switch (c)
                {
                    case TMP_InputField f: return f.text;
                    case InputField f: return f.text;
                    case TMP_Text t: return t.text;
                    case Text t: return t.text;
                    case Toggle t: return t.isOn ? "on" : "off";
                    case Slider s: return s.value.ToString(CultureInfo.InvariantCulture);
                    case Scrollbar b: return b.value.ToString(CultureInfo.InvariantCulture);
                    case TMP_Dropdown d: return d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : "";
                    case Dropdown d: return d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : "";
                }
            return null;
        }
    }
}
