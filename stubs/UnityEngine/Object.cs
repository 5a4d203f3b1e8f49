// Stand-in for Unity's object model: UnityEngine.Object (destroyed objects equal null), GameObject,
// Component, Transform/RectTransform, Behaviour, MonoBehaviour (coroutines) and ScriptableObject.
// The frame loop, scenes and messages that drive them live in StandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() => this.instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && this.destroyed;

        public override int GetHashCode() => this.instanceId;

        public override string ToString() => this.name;

        public static void Destroy(Object obj) => Host.Destroy(obj);

        /// <summary>
        /// The asset flag is ignored here, while Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the target's root even when the target is a child object, while Unity accepts
            // only root objects.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (var c in go.components) if (c is T tc) return tc;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Host.Clone(original, parent, instantiateInWorldSpace, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Host.Clone(original, null, false, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keep;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.isPrefab = prefab;
            // Every object gets a RectTransform here, whereas in Unity a plain object gets a
            // Transform.
            this.transform = new RectTransform { gameObject = this };
            this.components.Add(this.transform);
            Host.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => this.active;
        public bool activeInHierarchy => this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => this.transform.root.gameObject.isPrefab;

        public void SetActive(bool value)
        {
            if (this.active == value) return;
            this.active = value;
            // Deactivating only clears the flag and runs no OnDisable, unlike Unity.
            if (value) Host.Awaken(this);
        }

        internal void SetActiveSilently(bool value) => this.active = value;

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in req.Types)
                    if (this.GetComponent(needed) == null) this.AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Host.InitSerialized(c);
            this.components.Add(c);
            Host.Awaken(this);
            return c;
        }

        public Component GetComponent(Type type) => this.components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => this.components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            this.Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (this.destroyed || (!includeInactive && !this.activeInHierarchy)) return;
            found.AddRange(this.components.OfType<T>());
            foreach (var child in this.transform.children.ToArray()) child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>
        /// Walks the parents whether they are active or not, while Unity's default skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = this.transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name) => Host.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Host.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;
        public override string name { get => this.gameObject.name; set => this.gameObject.name = value; }
        public string tag { get => this.gameObject.tag; set => this.gameObject.tag = value; }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => this.gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => this.gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => this.gameObject.GetComponentInParent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Same as localRotation, ignoring parent rotation, unlike Unity's world rotation.
        /// </summary>
        public Quaternion rotation { get => this.localRotation; set => this.localRotation = value; }

        public Vector3 position
        {
            // Adds only the parent positions and ignores the parent rotation and scale that Unity
            // applies.
            get => this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition;
            set => this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position;
        }

        public Transform parent { get => this.parentTransform; set => this.SetParent(value); }
        public Transform root => this.parentTransform == null ? this : this.parentTransform.root;
        public int childCount => this.children.Count;

        public Transform GetChild(int index) => this.children[index];

        public void SetParent(Transform parent) => this.SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = this.position;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = parent;
            parent?.children.Add(this);
            // Only the position is kept, while Unity also keeps world rotation and scale.
            if (worldPositionStays) this.position = world;
            Host.Awaken(this.gameObject);
        }

        public int GetSiblingIndex() => this.parentTransform == null ? 0 : this.parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (this.parentTransform == null) return;
            var list = this.parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public IEnumerator GetEnumerator() => this.children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Settable and 100 by 100 by default, while Unity computes rect from the layout and gives
        /// it no setter.
        /// </summary>
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => this.enabled && this.gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object { }
}
