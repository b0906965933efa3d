// Stand-in for the game engine's host: runs frames over game time (Start, Update, coroutines, MEC coroutines,
// animator states, the destroy queue), delivers clicks and collects what the game logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Every line the game logged since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        public static float FrameTime = 0.02f;
        /// <summary>The file PlayerPrefs are kept in.</summary>
        public static string PrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        public static int Frame { get; private set; }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static bool sInFrame;

        /// <summary>Runs frames over the given span of game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        public static void Step()
        {
            Frame++;
            sInFrame = true;
            Time.deltaTime = FrameTime;
            // Game time advances by exactly FrameTime each frame, whereas Unity measures real
            // elapsed time.
            Time.time = (float)(Frame * (double)FrameTime);
            var behaviours = scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours)
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.live && b.started) Call(b, "Update");
            RunCoroutines(false);
            foreach (var animator in scene.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToArray())
                if (animator.enabled) animator.Step(FrameTime);
            RunCoroutines(true);
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            sInFrame = false;
        }

        /// <summary>A player's click, delivered as a message on the clicked object.</summary>
        public static void Click(GameObject target) => target.SendMessage("OnPointerClick");

        /// <summary>Ends the running game: destroys every object, clears coroutines, time and log, and lets
        /// PlayerPrefs be read again from their file, as when the game starts anew.</summary>
        public static void Reset()
        {
            foreach (var go in scene.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            scene.Clear();
            destroyQueue.Clear();
            sCoroutines.Clear();
            Log.Clear();
            Frame = 0;
            Time.time = 0;
            PlayerPrefs.Unload();
        }

        internal static void Write(string prefix, object message)
        {
            var line = prefix + message;
            Log.Add(line);
            Console.WriteLine(line);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!(owner is null) && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            sCoroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in sCoroutines.Where(c => match(c))) c.done = true;
            sCoroutines.RemoveAll(match);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                c.done = true;
                sCoroutines.Remove(c);
                return;
            }
            var y = c.routine.Current;
            // Any other yielded value, such as a nested IEnumerator or a Coroutine, waits only one
            // frame here, whereas Unity waits for the nested routine to finish.
            c.atEndOfFrame = y is WaitForEndOfFrame;
            c.readyFrame = c.atEndOfFrame && sInFrame ? Frame : Frame + 1;
            // A MEC coroutine yields the time to go on at.
            c.resumeAt = c.owner is null ? (float)y : y is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in sCoroutines.ToArray())
            {
                if (c.done) continue;
                if (!(c.owner is null) && (!c.owner || !c.owner.gameObject.activeInHierarchy))
                {
                    c.done = true;
                    sCoroutines.Remove(c);
                }
                else if (c.atEndOfFrame == endOfFrame && c.readyFrame <= Frame && Time.time + 1e-4f >= c.resumeAt)
                    Advance(c);
            }
        }

        /// <summary>Calls a parameterless method of any visibility; an exception is logged and the game goes on.</summary>
        internal static object Call(object target, string method)
        {
            var type = target.GetType();
            if (!sMethods.TryGetValue((type, method), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 0);
                sMethods[(type, method)] = m;
            }
            try { return m?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Awake on first activation, OnEnable and OnDisable as scripts become live or not.</summary>
        internal static void Refresh(GameObject go, bool recursive)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.destroyed) continue;
                if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                bool live = active && b.enabled && !b.destroyed;
                if (live != b.live) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
            }
            if (recursive) foreach (Transform child in go.transform) Refresh(child.gameObject, true);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) Kill(c);
                go.transform.Detach();
                go.destroyed = true;
                scene.Remove(go);
            }
            else if (o is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // The engine's serializer leaves no public array, list, string or serializable field null.
        internal static void InitSerialized(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || f.IsInitOnly) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) f.SetValue(c, "");
                else if (IsList(t) || (IsPlainSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            if (!source.activeSelf) copy.SetActive(false);
            if (source.transform.GetType() != typeof(Transform)) copy.AddRaw(source.transform.GetType());
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var cc = copy.AddRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabledRaw = b.enabledRaw;
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            // Only public fields are copied, so a private field marked SerializeField stays at its
            // default in the clone, unlike in Unity's Instantiate.
            foreach (var f in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsInitOnly && IsSerializable(f.FieldType)) f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case ValueType _: return v;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
                default:
                    var clone = Activator.CreateInstance(v.GetType(), true);
                    CopyFields(v, clone, map);
                    return clone;
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsPlainSerializable(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);

        static bool IsSerializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t) && !IsCollection(t)
            || t.IsArray && IsSerializable(t.GetElementType()) || IsList(t) && IsSerializable(t.GetGenericArguments()[0]);

        static bool IsCollection(Type t) => typeof(IEnumerable).IsAssignableFrom(t) && !IsList(t) && !t.IsArray;
    }
}
