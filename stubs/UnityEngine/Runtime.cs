// Stand-in for the rest of UnityEngine that the scripts call: time, logging, attributes, yield
// instructions, camera and input, materials, sprites, the animator, sound (prints the clip),
// CanvasGroup, scenes, UnityEvent and the application.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Host.FrameTime;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogError(object message) => Host.Print("[Error] " + message);
    }

    public static class Application
    {
        /// <summary>A folder under the user's home; the PERSISTENT_DATA_PATH variable points it elsewhere.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "card-duel");

        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 in this stub, unlike Unity, which reports the monitor's actual
        /// resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type[] Types { get; }
        public RequireComponent(Type type) { this.Types = new[] { type }; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Discards min and max, unlike Unity, whose RangeAttribute keeps them for the Inspector's
        /// slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class AsyncOperation
    {
        internal string scene;
        private bool allow = true;
        public float progress => this.isDone ? 1f : 0.9f;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation
        {
            get => this.allow;
            set
            {
                this.allow = value;
                if (value) Host.PendingScene = this.scene;
                else if (Host.PendingScene == this.scene) Host.PendingScene = null;
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// Returns the position unchanged, unlike Unity, which maps screen pixels into world space
        /// through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            this.name = source?.name;
            if (source != null) foreach (var kv in source.values) this.values[kv.Key] = kv.Value;
        }
        public void SetFloat(string name, float value) => this.values[name] = value;
        public void SetColor(string name, Color value) => this.values[name] = value;
    }

    /// <summary>No art here: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// Only stores the value; unlike in Unity, no animation state machine reacts to it.
        /// </summary>
        public void SetInteger(string name, int value) => this.ints[name] = value;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Host.Print($"[Sound] {clip?.name}");
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => this.listeners.Add(call);
        public void Invoke() { foreach (var l in this.listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => this.listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in this.listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene };

        public static void LoadScene(string sceneName) => Host.PendingScene = sceneName;

        /// <summary>
        /// The mode is ignored here, unlike Unity, where Additive keeps the loaded scenes and adds
        /// this one to them.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.PendingScene = sceneName;

        /// <summary>Progress stays at 0.9 until allowSceneActivation is set; the switch comes at the end of that frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.PendingScene = sceneName;
            return Host.PendingOperation = new AsyncOperation { scene = sceneName };
        }
    }
}
