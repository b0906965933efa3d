// Stand-in for the game engine (UnityEngine): its object model, kept in memory and run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() => mId;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => mId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj) EngineHost.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Copies the object's GameObject with its children, components and their public fields.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = EngineHost.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) EngineHost.CopyFields(c, pair.Value, map);
            copy.transform.SetParent(parent, false);
            EngineHost.Refresh(copy, true);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool mActive = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddRaw(typeof(Transform));
            EngineHost.scene.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            mActive = value;
            EngineHost.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the required components first; Awake and OnEnable run at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = AddRaw(type);
            EngineHost.InitSerialized(c);
            EngineHost.Refresh(this, false);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                if (!(transform is null)) { t.TakeOver(transform); components.Remove(transform); }
                transform = t;
                components.Insert(0, t);
            }
            else components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, unlike Unity, whose GetComponentInParent without
            // includeInactive skips inactive GameObjects.
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>Calls the named method on every script of this object, as the engine delivers its messages.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray()) EngineHost.Call(c, methodName);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => EngineHost.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;
        public bool enabled
        {
            get => enabledRaw;
            set { enabledRaw = value; EngineHost.Refresh(gameObject, false); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => EngineHost.StartCoroutine(this, (IEnumerator)EngineHost.Call(this, methodName), methodName);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(c => c.owner == this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal int readyFrame;
        internal float resumeAt;
        internal bool atEndOfFrame, done;
    }

    public class Transform : Component, IEnumerable
    {
        Transform mParent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => mParent; set => SetParent(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            if (!(mParent is null)) mParent.children.Remove(this);
            mParent = parent;
            if (!(parent is null)) parent.children.Add(this);
            // Only the world position is kept here. Unity with worldPositionStays also keeps the
            // world rotation and scale by adjusting localRotation and localScale.
            if (worldPositionStays) position = world;
            EngineHost.Refresh(gameObject, true);
        }

        public Vector3 position
        {
            get => mParent is null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent is null ? value : mParent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return mParent is null ? p : mParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(localRotation) * ((mParent is null ? point : mParent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched, by their exact name, so a path with slashes finds
        /// nothing here, unlike Unity, whose Find follows such paths.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal void TakeOver(Transform old)
        {
            mParent = old.mParent;
            children = old.children;
            localPosition = old.localPosition;
            localScale = old.localScale;
            localRotation = old.localRotation;
            if (!(mParent is null)) mParent.children[mParent.children.IndexOf(old)] = this;
            foreach (var c in children) c.mParent = this;
            old.destroyed = true;
        }

        internal void Detach() { if (!(mParent is null)) mParent.children.Remove(this); }

        internal void SetParentRaw(Transform parent)
        {
            mParent = parent;
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are independent fields here. In Unity sizeDelta, offsetMin and offsetMax are
        /// linked with the anchors, so setting one changes the others.
        /// </summary>
        public Vector2 sizeDelta, anchorMin, anchorMax, offsetMin, offsetMax;
    }
}
