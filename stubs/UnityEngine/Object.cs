// Stand-in for the Unity engine (not Unity's code): objects, components and the transform
// hierarchy, with only the members that src/ and the start use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string ownName;
        public virtual string name { get => ownName; set => ownName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : Dead(this) && o == null;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o) { if (!Dead(o)) Engine.toDestroy.Add(o); }
        public static void DontDestroyOnLoad(Object o) => Engine.kept.Add(o as GameObject ?? ((Component)o).gameObject);

        /// <summary>A prefab from Resources is copied by building it anew from its registered builder.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied: any other T, such as a component, fails this cast.
            // The copy is rebuilt by the builder, so changes made to the original after it was
            // built are not carried over, whereas Unity clones the given object as it stands.
            var prefab = (GameObject)(Object)original;
            Engine.building++;
            GameObject go = prefab.builder();
            Engine.building--;
            go.name = prefab.name + "(Clone)";
            if (Engine.building == 0) Engine.AwakeAll(go);
            return (T)(Object)go;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Func<GameObject> builder;
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        /// <summary>
        /// The types only choose between Transform and RectTransform. No component of the listed
        /// types is added, unlike Unity, which adds one of each.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        /// <summary>
        /// Only the flag changes and no OnEnable or OnDisable is sent, unlike Unity, where
        /// deactivating an object calls OnDisable on its behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if ((c is UI.Graphic || c is Canvas) && !(transform is RectTransform)) {
                // A UI component makes the object's transform a RectTransform, as in the editor.
                var rt = new RectTransform { gameObject = this, localPosition = transform.localPosition };
                components[0] = rt;
                if (transform.parent != null) transform.parent.children[transform.parent.children.IndexOf(transform)] = rt;
                rt.parentT = transform.parent;
                transform = rt;
            }
            components.Add(c);
            if (c is MonoBehaviour b && Engine.building == 0) Engine.Awake(b);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        /// <summary>Active objects only; a name with '/' is a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            if (path.Length > 1) {
                var root = Engine.roots.FirstOrDefault(r => r.name == path[0] && r.activeSelf);
                var t = root?.transform.Find(path[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls neither OnEnable nor OnDisable, as Unity's
        /// enabled property does for a MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, it = routine };
            Engine.routines.Add(r);
            Engine.Resume(r);
            return new Coroutine();
        }

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.it == routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        Vector3 Local(Vector3 p) => localRotation * Vector3.Scale(localScale, p) + localPosition;
        internal Vector3 TransformPoint(Vector3 p) => parentT == null ? Local(p) : parentT.TransformPoint(Local(p));
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }
        internal Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Keeps the world position, rotation and scale, as Unity's SetParent does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        /// <summary>Children, active or not; '/' separates a path.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public Transform FindChild(string path) => Find(path);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
