// Stand-in for the Unity engine (not Unity): the object model the game's scripts use, doing plain work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. As in Unity, a destroyed object equals null and converts to false.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an == bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        /// <summary>Copy of a plain asset (mesh, material); game objects and components are cloned by Scene.</summary>
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return Scene.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Scene.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return Scene.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Scene.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Scene.Clone(original, parent, true, position, rotation); }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Scene.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { Scene.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object in a hierarchy marks its whole root as kept here. Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for others.
            if (!IsNull(go)) go.transform.root.gameObject.keptOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
        /// <summary>Components of active objects in the running scenes, in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Scene.Live().SelectMany(g => g.components).OfType<T>().Where(c => !IsNull(c)).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, asset, keptOnLoad;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformValue = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transformValue.owner = this;
            this.components.Add(transformValue);
            Scene.objects.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return transform.root.gameObject.asset; } }
        /// <summary>In the running scene and active: its scripts get their lifecycle calls.</summary>
        internal bool Live { get { return activeInHierarchy && !IsAsset; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = Live;
            activeSelfValue = value;
            Scene.LiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Serialization.FillNulls(c, 0);
            components.Add(c);
            if (Live) Scene.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            return Scene.Hierarchy(this, true).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        /// <summary>
        /// Inactive objects on the way up are searched too. Unity's GetComponentInParent without
        /// includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>An active object by name; a name with '/' is matched as a path of parents.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            return Scene.Live().FirstOrDefault(g =>
            {
                Transform t = g.transform;
                for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                    if (t is null || t.name != path[i]) return false;
                return !name.StartsWith("/") || t is null;
            });
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.Live().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !IsNull(owner) && owner.Live)
                {
                    if (value) Scene.Wake(mb); else Scene.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && owner.Live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        /// <summary>Runs to the first yield at once; the rest as the engine's frames go by.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Scene.coroutines.Add(c);
            // The routine starts whatever state the object is in. Unity refuses to start a
            // coroutine on an inactive game object and logs an error instead.
            Scene.Step(c);
            return c;
        }
        public void StopAllCoroutines() { foreach (Coroutine c in Scene.coroutines.Where(c => c.owner == (object)this)) c.done = true; }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scene.invokes.Add(new Scene.Invoke { owner = this, method = methodName, left = time, rate = repeatRate });
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal int frame;
        internal bool done;
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public Vector3 lossyScale { get { return parentValue is null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }
        public Quaternion rotation
        {
            get { return parentValue is null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 position
        {
            get { return parentValue is null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue is null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public Transform root { get { return parentValue is null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = owner.Live;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Scene.LiveChanged(owner, was);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        /// <summary>
        /// A root transform keeps its place here because roots have no sibling list. In Unity
        /// SetSiblingIndex also reorders root objects within the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentValue is null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
        }

        /// <summary>A child by name or path (a/b/c), active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>Moves along the object's own axes, as Translate(v) does by default.</summary>
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
