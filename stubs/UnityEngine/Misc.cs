// Stand-in for the Unity engine (not Unity): time, input, prefs, logging, audio, animation, rendering data
// and the attributes the scripts carry. Nothing is drawn or heard; each keeps the state the scripts read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only these keys exist here. Their numbers run from 0 in this order. Unity's KeyCode has many
    /// more keys and gives letters their character codes (A is 97), so a cast to int differs.
    /// </summary>
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Return, Escape }

    /// <summary>Mouse and keys as the host set them for the current frame (StandIn).</summary>
    public static class Input
    {
        internal static Vector3 position;
        internal static bool down, held;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Buttons other than 0 always answer false in this stub, unlike Unity, which also reports
        /// 1 (right) and 2 (middle).
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Resources
    {
        /// <summary>The asset the host registered under this path, or null.</summary>
        public static Object Load(string path) { Object o; return Scene.resources.TryGetValue(path, out o) ? o : null; }
    }

    /// <summary>Writes to the standard error stream.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        /// <summary>Ends the host's frame loop.</summary>
        public static void Quit() { StandIn.QuitRequested = true; }
        /// <summary>There is no hosting web page here, so nothing answers.</summary>
        public static void ExternalCall(string functionName, params object[] args) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] float m_Volume = 1;
        public AudioClip clip;
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In this stub isPlaying stays true after Play with a clip until Stop is called. In Unity
        /// it turns false once the clip has played to its end.
        /// </summary>
        public void Play() { isPlaying = clip; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>No animation graph: a trigger makes its name the current state.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] string m_State = "";
        public void SetTrigger(string name) { m_State = name; }
        /// <summary>
        /// The layer index is ignored and the one state is returned for every layer, while Unity
        /// answers for the layer given.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = m_State }; }
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];
        public Bounds bounds { get; set; }
        /// <summary>A copy, as in Unity; assigning replaces them.</summary>
        public Vector3[] vertices { get { return (Vector3[])points.Clone(); } set { points = (Vector3[])value.Clone(); } }
        public void RecalculateBounds()
        {
            if (points.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
            Vector3 hi = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
            bounds = new Bounds((lo + hi) / 2, hi - lo);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
