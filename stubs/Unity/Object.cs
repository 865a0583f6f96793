// Stand-in for the Unity engine (UnityEngine): object model (Object, GameObject, Component, Transform, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead, dying;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Host.Clone(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Host.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject g) return (T)(Object)Host.Clone(g, parent);
            if (original is Component c)
            {
                Host.Clone(c.gameObject, parent, out var map);
                return (T)map[c];
            }
            var so = ScriptableObject.CreateInstance(original.GetType());
            Ser.CopyFields(original, so, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            // The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)".
            so.name = original.name;
            return (T)(Object)so;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            obj.dying = true;
            Host.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // Unlike Unity, which applies this only to root objects and warns otherwise, the stub
            // walks up to the root and keeps the whole hierarchy.
            var t = (obj as GameObject)?.transform ?? (obj as Component)?.transform;
            if (t == null) return;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Host.all.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Activate(!was);
        }

        // Runs the callbacks for this object and its children when their activeInHierarchy changed to `on`.
        internal void Activate(bool on)
        {
            foreach (var c in comps.ToArray())
            {
                if (c.dead || activeInHierarchy != on) continue;
                if (on) Host.Wake(c);
                else if (c.awoken && c.On) Host.Send(c, "OnDisable");
            }
            if (!on) Host.routines.RemoveAll(r => r.owner.gameObject == this);
            foreach (var t in transform.kids.ToArray())
                if (t.gameObject.self) t.gameObject.Activate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Ser.Fill(c, 0);
            if (activeInHierarchy) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.kids.SelectMany(k => k.gameObject.Tree()));

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Host.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var parts = name.TrimStart('/').Split('/', 2);
            foreach (var r in Host.Roots.Where(g => g.name == parts[0]))
            {
                var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        internal virtual bool On => true;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal override bool On => _enabled;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && !dead && go.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            var co = new Coroutine { owner = this, e = routine };
            Host.routines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) => Host.routines.Remove(routine);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Inv { owner = this, name = methodName, due = Time.time + time, rate = repeatRate, frame = Host.frame });
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        /// <summary>
        /// A plain field not derived from the parent. Unity's position is the world position
        /// computed through the hierarchy.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent)
        {
            bool was = go.activeInHierarchy;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (was != go.activeInHierarchy) go.Activate(!was);
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.kids.FirstOrDefault(k => k.name == part)) == null) return null;
            return t;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Ser.Fill(so, 0);
            return so;
        }
    }
}
