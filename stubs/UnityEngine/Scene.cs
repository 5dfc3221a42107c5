// Stand-in for the Unity engine (not Unity): lifecycle, frames, scenes, cloning; and the calls a host makes
// in place of Unity's player (StandIn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only, not a Unity API: what the host (in place of Unity's player and the scene files) calls.
    /// </summary>
    public static class StandIn
    {
        /// <summary>Registers a scene; its build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { Scene.builders[name] = build; Scene.buildOrder.Add(name); }
        /// <summary>What Resources.Load(path) gives: an asset such as a prefab.</summary>
        public static void RegisterResource(string path, Object asset) { Scene.resources[path] = asset; }
        /// <summary>Makes a game object a prefab asset: no lifecycle, not found by Find, cloned by Instantiate.</summary>
        public static GameObject Asset(GameObject go) { go.asset = true; return go; }

        /// <summary>THE frame call: runs one frame of the engine, deltaTime seconds long (unscaled).</summary>
        public static void RunFrame(float deltaTime) { Scene.Frame(deltaTime); }

        public static void MoveMouse(float x, float y) { Input.position = new Vector3(x, y, 0); }
        /// <summary>Presses (true) or releases (false) the left button for the next frame.</summary>
        public static void MouseButton(bool held) { if (held && !Input.held) Input.down = true; Input.held = held; }
        /// <summary>Holds a key during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.keys.Add(key); }
        /// <summary>What EventSystem.current.IsPointerOverGameObject() answers.</summary>
        public static bool PointerOverUI { get; set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Destroys everything, kept objects included, and forgets scenes, resources and prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Scene.objects.Where(g => g.transform.parent is null).ToList()) Scene.DestroyNow(go);
            Scene.objects.Clear();
            Scene.coroutines.Clear();
            Scene.invokes.Clear();
            Scene.destroyQueue.Clear();
            Scene.builders.Clear();
            Scene.buildOrder.Clear();
            Scene.resources.Clear();
            Scene.pending = null;
            Scene.active = new SceneManagement.Scene();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            QuitRequested = false;
            PointerOverUI = false;
        }
    }

    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string pending;
        internal static SceneManagement.Scene active;
        static Collider hovered;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invoke { internal MonoBehaviour owner; internal string method; internal float left, rate; }

        /// <summary>The running objects in hierarchy order, roots in creation order.</summary>
        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => g.transform.parent is null && !g.asset).ToList().SelectMany(g => Hierarchy(g, true));
        }
        internal static IEnumerable<GameObject> Hierarchy(GameObject go, bool activeOnly)
        {
            if (go.destroyed || activeOnly && !go.activeSelf) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject, activeOnly)) yield return g;
        }
        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            return Hierarchy(go, true).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((mb.GetType(), name), out m))
            {
                for (Type t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(mb.GetType(), name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Awake once, then OnEnable, as a component becomes active.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.enableSent && mb.gameObject.Live) { mb.enableSent = true; Call(mb, "OnEnable"); }
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Call(mb, "OnDisable");
        }
        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.Live;
            if (now == was) return;
            if (now) foreach (MonoBehaviour mb in Behaviours(go)) Wake(mb);
            else foreach (MonoBehaviour mb in Hierarchy(go, false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Disable(mb);
        }

        /// <summary>
        /// A Transform passed here falls to the last branch and is only marked destroyed, staying
        /// in its object's component list. Unity refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go, false).ToList();
                foreach (MonoBehaviour mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                    Disable(mb);
                foreach (MonoBehaviour mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList())
                    Call(mb, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext()) { c.waitingFor = c.routine.Current; c.frame = Time.frameCount; }
                else c.done = true;
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); }
        }

        internal static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.frameCount++;
            if (pending != null) LoadPending();

            // Only Start and Update are sent each frame. Unity also sends FixedUpdate and
            // LateUpdate, which no script gets from this stub.
            List<MonoBehaviour> running = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
            foreach (MonoBehaviour mb in running.Where(b => !b.started))
                if (mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in running.Where(b => b.started))
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");

            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine ends with its behaviour, or when its object stops running.
                if (Object.IsNull(c.owner) || c.owner.awoken && !c.owner.gameObject.Live) c.done = true;
                if (c.done) { coroutines.Remove(c); continue; }
                // Any yielded value other than a Coroutine resumes on the next frame, a
                // WaitForSeconds included. Unity waits the given time for WaitForSeconds.
                if (c.waitingFor is Coroutine inner ? inner.done : c.frame < Time.frameCount) Step(c);
            }
            foreach (Invoke i in invokes.ToList())
            {
                if (Object.IsNull(i.owner)) { invokes.Remove(i); continue; }
                for (i.left -= Time.deltaTime; i.left <= 0; i.left += i.rate)
                {
                    Call(i.owner, i.method);
                    if (i.rate <= 0) { invokes.Remove(i); break; }
                }
            }

            Camera cam = Camera.main;
            RaycastHit hit;
            // Only OnMouseEnter is sent, using the ray from Camera.main through the mouse
            // position. Unity also sends OnMouseExit, OnMouseOver, OnMouseDown and its other mouse
            // messages.
            Collider now = cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
            if (now && now != hovered)
                foreach (MonoBehaviour mb in now.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnMouseEnter");
            hovered = now;

            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.down = false;
            Input.keys.Clear();
        }

        static void LoadPending()
        {
            string name = pending;
            pending = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !g.asset && !g.keptOnLoad).ToList()) DestroyNow(go);
            active = new SceneManagement.Scene(name, buildOrder.IndexOf(name));
            builders[name]();
        }

        /// <summary>
        /// Instantiate as Unity does it: a new instance of each component, serialized fields copied, references
        /// into the cloned hierarchy pointed at the clones; lifecycle once the clone is in place and active.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) return (T)original.CloneAsset();

            var map = new Dictionary<object, object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                var to = (Component)pair.Value;
                foreach (FieldInfo f in Serialization.Fields(from.GetType()))
                    f.SetValue(to, Serialization.Copy(f.GetValue(from), map, 0));
                Serialization.FillNulls(to, 0);
            }
            copy.transform.SetParent(parent, false);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            else if (worldSpace) { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            copy.SetActive(source.activeSelf);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfValue = false;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.owner = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.activeSelfValue = child.gameObject.activeSelf;
            }
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the next frame: objects not kept by DontDestroyOnLoad go, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!UnityEngine.Scene.builders.ContainsKey(sceneName))
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else UnityEngine.Scene.pending = sceneName;
        }
        public static Scene GetActiveScene() { return UnityEngine.Scene.active; }
    }
}
