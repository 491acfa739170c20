// Stand-in for the Unity engine (not Unity's code): Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with Unity's lifecycle rules (see UnityHost for the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o ? this == o : base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { UnityHost.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The whole hierarchy of any object is kept through its root here; Unity applies
            // DontDestroyOnLoad only to root objects and warns for others.
            if (go != null) UnityHost.keptOnLoad.Add(go.transform.root.gameObject);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool activeCached;
        /// <summary>
        /// Any string is accepted here; in Unity, setting a tag that is not defined in the project
        /// throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            activeCached = true;
            UnityHost.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return activeCached && !destroyed; } }
        internal bool ComputeActive()
        {
            return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.ComputeActive());
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            UnityHost.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(T) == typeof(RectTransform) || typeof(T) == typeof(Transform))
            {
                if (typeof(T) == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    _transform.CopyTo(rt);
                    components[components.IndexOf(_transform)] = rt;
                    rt.gameObject = this;
                    _transform = rt;
                }
                return _transform as T;
            }
            T c = new T();
            Attach(c);
            UnityHost.OnAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        /// <summary>
        /// Inactive objects are searched here; Unity's default skips components on inactive
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which only returns
        /// components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in _transform.children)
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject root in UnityHost.roots.ToList())
            {
                GameObject found = FindIn(root.transform, path, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindIn(Transform t, string[] path, bool fromRoot)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if (t.name == path[path.Length - 1] && MatchesPath(t, path, fromRoot)) return t.gameObject;
            foreach (Transform child in t.children.ToList())
            {
                GameObject found = FindIn(child, path, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != path[i]) return false;
                t = t.parent;
            }
            return !fromRoot || t == null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject._transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                UnityHost.RefreshEnabled(this);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed; } }

        /// <summary>Engine components' own reaction to being enabled (e.g. audio set to play on awake starts).</summary>
        internal virtual void OnEngineEnable() { }
        /// <summary>Engine components' own reaction to being disabled (e.g. audio stops).</summary>
        internal virtual void OnEngineDisable() { }
        /// <summary>Engine components' own work each frame (audio playback, animator time).</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T so = new T();
            so.name = typeof(T).Name;
            return so;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitFor;
        private float waitUntil;
        private int yieldFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitFor == null) return Time.frameCount > yieldFrame;
            if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is Coroutine c) return c.finished;
            return Time.frameCount > yieldFrame;
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
                return;
            }
            finished = true;
            owner.coroutines.Remove(this);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class GraphicsBuffer { }
}
