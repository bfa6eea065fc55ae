// Stand-in for the Unity engine's player loop: object registry, script lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), coroutines, Invoke, end-of-frame destruction and
// Instantiate. Host code (the player, tests) drives it with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int loading;
        static float fixedAccumulator;

        /// <summary>Set when Application.Quit has run its handlers; the host stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Actions run between frames (the console input queues commands here).</summary>
        public static readonly Queue<Action> BetweenFrames = new Queue<Action>();

        internal class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

        /// <summary>Removes every object and all engine state (a fresh scene, used between test runs).</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            BetweenFrames.Clear();
            QuitRequested = false;
            Input.Reset();
            Time.Reset();
            EventSystems.EventSystem.current = null;
        }

        /// <summary>Scene loading: components added between Begin and End get Awake/OnEnable only at End.</summary>
        public static void BeginSceneLoad() => loading++;
        public static void EndSceneLoad()
        {
            if (--loading > 0) return;
            foreach (var b in Ordered(behaviours.ToList()))
                if (!b.destroyed && b.gameObject.activeInHierarchy) Activate(b);
        }

        internal static IEnumerable<MonoBehaviour> Ordered(List<MonoBehaviour> list) =>
            list.Select((b, i) => (b, i)).OrderBy(p => Order(p.b.GetType())).ThenBy(p => p.i).Select(p => p.b);
        static int Order(Type t) => (t.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;

        internal static bool NeedsRectTransform(Type t) =>
            typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t);

        internal static void Register(GameObject go) { roots.Add(go); }

        /// <summary>Takes an object out of the scene: an asset (a prefab) that is only instantiated, never run itself.</summary>
        internal static void RemoveFromScene(GameObject go)
        {
            roots.Remove(go);
            var list = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, list);
            foreach (var b in list) behaviours.Remove(b);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (loading == 0 && mb.gameObject.activeInHierarchy) Activate(mb);
            }
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake", null);
            }
            if (!b.destroyed && b.enabledValue && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                CallMessage(b, "OnEnable", null);
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                CallMessage(b, "OnDisable", null);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (loading > 0) return;
            var list = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, list);
            if (nowActive) { foreach (var b in list) if (b.gameObject.activeInHierarchy) Activate(b); }
            else
            {
                foreach (var b in list)
                {
                    Deactivate(b);
                    StopCoroutines(b, c => true);
                }
            }
        }

        static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>().Where(b => !b.destroyed));
            foreach (var c in t.children.ToArray()) CollectBehaviours(c, list);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || loading > 0 || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue) Activate(mb); else Deactivate(mb);
        }

        // ---- messages ----
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) return m;
            }
            return null;
        }

        internal static void CallMessage(MonoBehaviour b, string name, object arg)
        {
            var key = (b.GetType(), name + (arg == null ? "" : "/1"));
            if (!messageCache.TryGetValue(key, out var m))
                messageCache[key] = m = FindMethod(b.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? null : FindMethod(b.GetType(), name, 0));
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // Any message that returns an IEnumerator is run as a coroutine here, Awake and
                // Update included. Unity lets Start and some event messages be coroutines, but not
                // Awake or Update.
                if (result is IEnumerator routine && !b.destroyed) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---- frame ----
        public static void Frame()
        {
            while (BetweenFrames.Count > 0)
            {
                var a = BetweenFrames.Dequeue();
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            if (QuitRequested) return;
            Time.BeginFrame();

            foreach (var b in Ordered(behaviours.ToList()))
                if (!b.started && !b.destroyed && b.isActiveAndEnabled && b.awoken)
                {
                    b.started = true;
                    CallMessage(b, "Start", null);
                }

            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most three FixedUpdate steps run per frame, and any time still owed is dropped
            // below. Unity instead bounds catch-up through Time.maximumDeltaTime. For example, a
            // 0.2 s frame with a 0.02 s step gives 3 calls here but 10 in Unity.
            while (fixedAccumulator >= Time.fixedDeltaTime && steps++ < 3)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                ForEachActive("FixedUpdate");
            }
            if (steps >= 3) fixedAccumulator = 0;

            ForEachActive("Update");
            RunInvokes();
            StepCoroutines(false);
            ForEachActive("LateUpdate");
            UI.LayoutRebuilder.RebuildMarked();
            UI.Graphic.RebuildMeshes();
            StepCoroutines(true);
            RunDestroyQueue();
            Input.EndFrame();
        }

        static void ForEachActive(string message)
        {
            foreach (var b in Ordered(behaviours.ToList()))
                if (!b.destroyed && b.started && b.isActiveAndEnabled) CallMessage(b, message, null);
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat) =>
            invokes.Add(new InvokeEntry { target = b, method = method, time = Time.time + delay, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour b, string method) => invokes.RemoveAll(i => i.target == (object)b && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour b, string method) => invokes.Any(i => i.target == (object)b && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                var m = FindMethod(i.target.GetType(), i.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                try { m.Invoke(i.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (c.startFrame == Time.frameCount && !(c.wait is WaitForEndOfFrame)) continue;
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(c.wait)) Advance(c);
            }
        }

        static bool Ready(object wait)
        {
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                case WaitForEndOfFrame _: return true;
                // WaitForFixedUpdate counts as ready at once and is resumed with the other
                // coroutines after Update, like a yield of null. Unity resumes it right after the
                // FixedUpdate calls.
                case WaitForFixedUpdate _: return true;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true; coroutines.Remove(c); return;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                if (y is IEnumerator nested && !(y is Coroutine)) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.startFrame = Time.frameCount;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // While a scene load or an Instantiate is in progress, an undelayed Destroy happens at
            // once. Unity always defers Destroy to the end of the current frame.
            if (delay <= 0 && loading > 0) { DestroyNow(obj); return; }
            destroyQueue.Add((obj, Time.time + delay));
        }

        static void RunDestroyQueue()
        {
            foreach (var d in destroyQueue.ToList())
                if (Time.time >= d.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy a
        /// Transform and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in Enumerable.Reverse(go.components.ToArray())) DestroyComponent(c);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject?.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Deactivate(b);
                StopCoroutines(b, x => true);
                CancelInvoke(b, null);
                if (b.awoken) CallMessage(b, "OnDestroy", null);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- finding ----
        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in Walk(r.transform)) yield return g;
        }
        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (t.destroyed) yield break;
            yield return t.gameObject;
            foreach (var c in t.children.ToArray())
                foreach (var g in Walk(c)) yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy);
            return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        }

        /// <summary>Finds an object by path from a root ("UI/nameInputField") or by name, "#n" for the n-th match
        /// ("Thumbnail(Clone)#2", "Thumbnail(Clone)#2/Close").</summary>
        public static GameObject FindByPath(string spec, bool includeInactive = true)
        {
            int slash = spec.IndexOf('/');
            string first = slash < 0 ? spec : spec.Substring(0, slash), rest = slash < 0 ? null : spec.Substring(slash + 1);
            int index = 1;
            int hash = first.LastIndexOf('#');
            if (hash > 0 && int.TryParse(first.Substring(hash + 1), out var n)) { index = n; first = first.Substring(0, hash); }
            IEnumerable<GameObject> matches = roots.Where(r => r.name == first);
            if (rest != null) matches = matches.Select(r => r.transform.Find(rest)?.gameObject).Where(g => g != null);
            if (!matches.Any())
            {
                matches = AllGameObjects().Where(g => g.name == first);
                if (rest != null) matches = matches.Select(g => g.transform.Find(rest)?.gameObject).Where(g => g != null);
            }
            return matches.Where(g => includeInactive || g.activeInHierarchy).Skip(index - 1).FirstOrDefault();
        }

        public static string PathOf(GameObject g)
        {
            var path = g.name;
            for (var t = g.transform.parentValue; t != null; t = t.parentValue) path = t.gameObject.name + "/" + path;
            return path;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var m = new Dictionary<object, object>();
                CopyFields(so, copy, m, typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            loading++;
            GameObject cloneGo;
            try
            {
                cloneGo = CloneTree(sourceGo, map);
                cloneGo.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src)
                        CopyFields(src, pair.Value, map, typeof(Component));
                if (parent != null) cloneGo.transform.SetParent(parent, worldPositionStays);
            }
            finally { loading--; }
            if (loading == 0 && cloneGo.activeInHierarchy)
            {
                var list = new List<MonoBehaviour>();
                CollectBehaviours(cloneGo.transform, list);
                foreach (var b in Ordered(list)) if (!b.destroyed && b.gameObject.activeInHierarchy) Activate(b);
            }
            return original is GameObject ? cloneGo : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            if (src.transform is RectTransform && !(go.transform is RectTransform)) go.AddComponent<RectTransform>();
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                ComponentAdded(copy);
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly string[] bookkeeping = { "gameObjectValue", "destroyed", "awoken", "started", "onEnableCalled", "startQueued", "enabledValue", "parentValue", "children", "instanceId" };

        static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stopAt)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                bool engineLevel = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (bookkeeping.Contains(f.Name) || f.IsInitOnly && !engineLevel) continue;
                    if (!engineLevel && !IsSerialized(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !engineLevel) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), true) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsLiteral;

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && !t.IsGenericType) return v;
            // An instance already copied is reused, so two fields that shared one serializable
            // object still share its copy. Unity's serializer copies such plain classes by value,
            // giving each field its own copy unless SerializeReference is used.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Delegate d)
            {
                var targets = d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                return Delegate.Combine(targets.ToArray());
            }
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Engine).Assembly)
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); } catch { return v; }
                map[v] = copy;
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CloneValue(f.GetValue(v), map));
                return copy;
            }
            // A field value of a type this code cannot copy keeps pointing at the original's
            // object. Unity does not serialize fields of such types, so its clone keeps whatever
            // value its own construction gave.
            return v;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int startFrame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until;
        public float waitTime { get; set; }
        /// <summary>
        /// The wait is counted from construction. Unity starts counting when the instruction is
        /// first checked and restarts after it finishes, so a stored instance that is yielded again
        /// waits again there.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartupAsDouble + time; }
        public override bool keepWaiting => Time.realtimeSinceStartupAsDouble < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck;
        internal bool doneValue;
        public bool isDone => doneValue || (doneCheck != null && doneCheck());
        /// <summary>
        /// Progress only ever reads 0 or 1, and allowSceneActivation is stored but never holds
        /// completion back. In Unity, a scene load with activation off stops at 0.9 progress and
        /// isDone stays false.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        /// <summary>
        /// A handler added to completed after Complete has run is never called here. Unity calls a
        /// handler added to an already finished operation straight away.
        /// </summary>
        internal void Complete() { doneValue = true; completed?.Invoke(this); }
    }
}
