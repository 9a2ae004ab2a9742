// A plain stand-in of the Unity engine (not Unity itself): objects, components, transforms and
// behaviours, with only the members that the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position);

        static T Copy<T>(T original, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            var root = Clone(original as GameObject ?? (original as Component).gameObject, map, copies);
            // The copy's root is made active even when the original is inactive, unlike Unity,
            // where a clone keeps the original's active state.
            root.active = true;
            if (position != null) root.transform.position = position.Value;
            foreach (var c in copies) Remap(c, map);
            foreach (var c in copies) Engine.Wake(c);
            return (T)map[original];
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map, List<Component> copies)
        {
            // The copy keeps the original's name, unlike Unity, which adds (Clone) to the root's
            // name.
            var c = new GameObject(g.name) { tag = g.tag, active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localScale = g.transform.localScale;
            foreach (var k in g.components)
            {
                var n = (Component)k.MemberwiseClone();
                if (n is MonoBehaviour b) b.started = false;
                map[k] = n;
                copies.Add(n);
                c.components.Add(n);
            }
            foreach (var t in g.transform.children) Clone(t.gameObject, map, copies).transform.SetParent(c.transform, false);
            return c;
        }

        // A field that points into the copied hierarchy (an array's items too) points at the copy.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    else if (v is Object[] a)
                    {
                        a = (Object[])a.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a[i] != null && map.TryGetValue(a[i], out n)) a[i] = n;
                        f.SetValue(c, a);
                    }
                }
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once and only for game objects: destroying a component throws here,
            // unlike Unity, which also removes components and destroys at the end of the frame.
            var g = (GameObject)obj;
            g.destroyed = true;
            foreach (var t in g.transform.children) Destroy(t.gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child is accepted and its root is kept, unlike Unity, which keeps only root
            // objects through loads.
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : class =>
            !activeInHierarchy ? null : GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() where T : class
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T c) return c;
            return null;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition, localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform up;

        public Transform parent { get => up; set => SetParent(value); }

        public Vector3 position
        {
            // Adds offsets only, ignoring parent scale and rotation, unlike Unity.
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void Translate(Vector3 translation) => localPosition = localPosition + translation;

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public static void print(object message) => Console.WriteLine(message);
    }

    public class ScriptableObject : Object { }

    public class HideInInspector : Attribute { }
}
