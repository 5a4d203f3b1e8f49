// The stand-in engine's core, in Unity's place: the object registry, Awake/Start/Update/OnDestroy
// messages, coroutines, deferred Destroy, Instantiate's cloning, scene switching to the builders the
// host registered, and the frame loop (1/60 s of simulated time a frame, with a
// SynchronizationContext so that the scripts' awaits continue on the loop between frames).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Unity.Netcode;
using UnityEngine;

namespace StandIn
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<UnityEngine.Object> pendingDestroy = new List<UnityEngine.Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Action> later = new List<Action>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        private static LoopContext context = new LoopContext();
        private static bool loading;
        private static int frame;

        /// <summary>Every line the game printed (Debug.Log, sounds, errors) since the last Reset.</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Exceptions thrown by the scripts' messages, coroutines and callbacks since the last Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Echo { get; set; } = true;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; }
        public static string PendingScene { get; internal set; }
        internal static AsyncOperation PendingOperation;

        #region Registry
        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.IsPrefab).ToArray();

        /// <summary>A GameObject kept outside every scene: it never runs, and no Find sees it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true);

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Drops every object and all engine state, as a fresh start of the program.</summary>
        public static void Reset()
        {
            // Loaded resources (and their prefabs) stay, as assets do.
            foreach (var go in objects.ToArray()) if (!(go.IsPrefab && go.transform.root.gameObject.keep)) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            later.Clear();
            Tweens.Clear();
            Logs.Clear();
            Exceptions.Clear();
            NetworkManager.ResetAll();
            Unity.Services.Relay.RelayService.ResetAll();
            context = new LoopContext();
            SynchronizationContext.SetSynchronizationContext(context);
            QuitRequested = false;
            ActiveScene = PendingScene = null;
            PendingOperation = null;
            Time.time = 0;
            frame = 0;
        }
        #endregion

        #region Scenes
        /// <summary>Switches now: destroys every object not kept across scenes and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            PendingScene = null;
            foreach (var go in SceneObjects())
                if (go.transform.parent == null && !go.keep) DestroyNow(go);
            ActiveScene = name;
            loading = true;
            try
            {
                if (builders.TryGetValue(name, out var build)) build();
                else Print($"[Error] Scene '{name}' couldn't be loaded");
            }
            finally
            {
                loading = false;
            }
            foreach (var go in SceneObjects()) if (go.transform.parent == null) Awaken(go);
            NetworkManager.Singleton?.OnSceneLoaded();
            if (PendingOperation != null && PendingOperation.scene == name) PendingOperation.isDone = true;
        }
        #endregion

        #region Frame loop
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frame++;
            Time.time += FrameTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour mb && mb.awoken) behaviours.Add(mb);
            foreach (var b in behaviours)
                if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (Live(b) && b.started) Call(b, "Update");
            Tweens.Tick();
            RunCoroutines();
            Pump();
            var actions = later.ToArray();
            later.Clear();
            foreach (var a in actions) Guard(a);
            foreach (var obj in pendingDestroy.ToArray()) DestroyNow(obj);
            pendingDestroy.Clear();
            if (PendingScene != null) LoadScene(PendingScene);
            // Real-time awaits (Task.Delay) are pending: wait for their continuation, a little at a time.
            if (context.pending > 0 && context.queue.IsEmpty) context.posted.WaitOne(20);
        }

        /// <summary>Runs frames for the given simulated seconds, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds, at most the given simulated seconds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds / FrameTime && !QuitRequested; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        internal static void Later(Action action) => later.Add(action);

        private static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        private static void Pump()
        {
            for (int i = 0; i < 1000 && context.queue.TryDequeue(out var item); i++)
                Guard(() => item.Item1(item.Item2));
        }

        private sealed class LoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            internal int pending;
            internal readonly AutoResetEvent posted = new AutoResetEvent(false);
            public override void Post(SendOrPostCallback d, object state)
            {
                this.queue.Enqueue((d, state));
                this.posted.Set();
            }
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override void OperationStarted() => Interlocked.Increment(ref this.pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref this.pending);
            public override SynchronizationContext CreateCopy() => this;
        }
        #endregion

        #region Messages
        internal static void Awaken(GameObject go)
        {
            if (loading || go.destroyed || go.IsPrefab || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) { mb.awoken = true; Call(mb, "Awake"); }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        /// <summary>
        /// Within this class Call is used only for Awake, Start, Update and OnDestroy, so it sends
        /// no OnEnable, OnDisable or LateUpdate, as Unity does. A Start that returns IEnumerator is
        /// invoked with its result dropped, so its body never runs, while Unity runs it as a
        /// coroutine.
        /// </summary>
        private static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(b, null));
        }

        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Print($"[Exception] {e.GetType().Name}: {e.Message} {at}");
        }

        public static void Print(string line)
        {
            Logs.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Print($"[Error] Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool moved = false;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                if (top.Current is IEnumerator child) { co.stack.Push(child); continue; }
                co.waitingOn = top.Current;
                co.yieldFrame = frame;
                if (top.Current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 0.0001f;
                case WaitWhile w: return !w.predicate();
                case Coroutine other: return other.done;
                // Any other value, null included, resumes on the next frame. A yield instruction
                // that Unity would hold longer, or resume within the same frame like
                // WaitForEndOfFrame, gets no special handling here.
                default: return frame > co.yieldFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                bool ready = false;
                Guard(() => ready = Ready(co));
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
        #endregion

        #region Destroy
        internal static void Destroy(UnityEngine.Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) Kill(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Kill(Component c)
        {
            // No OnDisable is sent before OnDestroy, which Unity does first for an enabled
            // behaviour on an active object.
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            c.destroyed = true;
        }
        #endregion

        #region Serialization and Instantiate
        /// <summary>The fields Unity's serializer sees: public or [SerializeField], not [NonSerialized], of the game's own types.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serialized.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t.Assembly != typeof(Host).Assembly && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                serialized[type] = fields = list.ToArray();
            }
            return fields;
        }

        /// <summary>As Unity's serializer does, null list, array and [Serializable] class fields get empty instances.</summary>
        internal static void InitSerialized(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                    && t.Assembly != typeof(object).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                ?? throw new ArgumentException($"No component type named {name}");
        }

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : UnityEngine.Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
            bool wasLoading = loading;
            loading = true;
            var copy = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            // With no parent the clone takes the source's world position but keeps its local
            // rotation. A source under a rotated parent therefore comes out turned differently,
            // while Unity's Instantiate gives the clone the source's world rotation.
            copy.transform.localPosition = source.transform.position;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                // The world-stays offset is a plain subtraction of positions and ignores the
                // parent's rotation and scale, which Unity applies when converting to local space.
                // For a parent at (10,0,0) scaled 2, a source at (14,0,0) gets local x 4 here and
                // 2 in Unity.
                copy.transform.localPosition = worldStays ? source.transform.position - parent.position : source.transform.localPosition;
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            loading = wasLoading;
            Awaken(copy);
            return original is GameObject ? (T)(UnityEngine.Object)copy : (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            ((RectTransform)go.transform).rect = ((RectTransform)source.transform).rect;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static readonly Type[] engineBases = { typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(NetworkBehaviour), typeof(NetworkObject) };

        private static void CopyFields(Component source, Component copy, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var fields = SerializedFields(source.GetType()).ToList();
            for (var t = source.GetType(); t != null; t = t.BaseType)
                if (t.Assembly == typeof(Host).Assembly && !engineBases.Contains(t))
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            foreach (var f in fields) f.SetValue(copy, MapValue(f.GetValue(source), map));
            if (source is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
        }

        private static object MapValue(object value, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            switch (value)
            {
                case UnityEngine.Object o: return map.TryGetValue(o, out var m) ? m : o;
                case INetworkVariable v: return v.Copy();
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(MapValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(MapValue(item, map));
                    return list;
                // Any other reference is copied as is. A [Serializable] class object, alone or in
                // a list, is shared by source and clone, and so is any field Unity does not
                // serialize, such as a public Dictionary. Unity's Instantiate gives the clone its
                // own copy of the former and its initial value for the latter.
                default: return value;
            }
        }
        #endregion
    }
}
