// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members the game's scripts and the console
// host call. The lifecycle it drives is in Engine.cs.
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
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // A destroyed object equals null and is false as a bool, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Plain reference equality. Unity's Equals also treats a destroyed object as equal to
        /// null, as the == operator above does here.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction happens at once here, with OnDisable and OnDestroy sent during the call,
        /// whereas Unity defers it to the end of the current frame. A Transform is only flagged
        /// destroyed, so it then compares equal to null, while Unity refuses to destroy a Transform
        /// and logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Engine.DestroyObject(go);
            else if (obj is Component c && !(c is Transform))
                Engine.DestroyComponent(c);
            else if (!IsNull(obj))
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject go ? go.transform : (target as Component)?.transform;
            if (t == null)
                return;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
                return Engine.Clone(go, parent) as T;
            var c = (Component)(Object)original;
            GameObject copy = Engine.Clone(c.gameObject, parent);
            return copy.components[c.gameObject.components.IndexOf(c)] as T;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType(typeof(T)) as T;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool asset;
        bool active = true;
        Transform tf;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            tf = (Transform)AddComponent(typeof(Transform));
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool active, Type transformType)
        {
            this.name = name;
            this.active = active;
            Engine.objects.Add(this);
            tf = (Transform)AddComponent(transformType);
        }

        public Transform transform => tf;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && !asset && (tf?.parent == null || tf.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Engine.Activate(this);
            else if (was && !activeInHierarchy)
                Engine.Deactivate(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && tf != null && !(tf is RectTransform))
                return Engine.ToRectTransform(this);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            if (activeInHierarchy)
                Engine.Awaken(c);
            return c;
        }

        internal void SetTransform(Transform t) { tf = t; }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        /// <summary>An active object by name, or by a path from a root object ("a/b/c").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (parts.Length > 1 && go.transform.parent != null))
                    continue;
                if (parts.Length == 1)
                    return go;
                Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        // Engine state, never copied by Instantiate.
        internal GameObject owner;
        internal bool awoken;
        internal bool started;
        internal int order;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner?.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour mb)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTf;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Quaternion rotation => parentTf == null ? localRotation : parentTf.rotation * localRotation;
        public Vector3 lossyScale => parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 position
        {
            get => parentTf == null ? localPosition : parentTf.position + parentTf.rotation * Vector3.Scale(parentTf.lossyScale, localPosition);
            set
            {
                if (parentTf == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 v = Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position);
                Vector3 s = parentTf.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        static float Div(float v, float s) => s == 0 ? 0 : v / s;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        /// <summary>Moves this under parent; its local values are kept.</summary>
        public void SetParent(Transform p)
        {
            // Unlike Unity's SetParent(parent), which by default keeps the world position and
            // adjusts the local values, nothing is recomputed here, so the object's world position
            // changes with the new parent.
            bool was = gameObject.activeInHierarchy;
            parentTf?.children.Remove(this);
            parentTf = p;
            p?.children.Add(this);
            if (!was && gameObject.activeInHierarchy)
                Engine.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy)
                Engine.Deactivate(gameObject, true);
        }

        /// <summary>A descendant by name path ("a/b/c"), active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null)
                    return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Derived from sizeDelta alone and centred on the origin. Unity's rect also depends on the
        /// pivot and anchors, and matches this only for a centred pivot with the anchors at one
        /// point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal double resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
