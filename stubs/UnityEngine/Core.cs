// Stand-in for the Unity engine (not rebuilt): objects, components and the scene hierarchy.
// The host builds the objects the scripts look up and sends them Awake/Start/Update (GameObject.SendMessage).
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => o != null && !o.IsDestroyed;

        internal bool destroyed;

        internal virtual bool IsDestroyed => destroyed;

        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (GameObject g in go.SelfAndDescendants().ToList()) g.SendMessage("OnDestroy");
                go.transform.SetParent(null);
                GameObject.roots.Remove(go);
            }
            o.destroyed = true;
        }

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new RectTransform();
            transform.attach(this);
            components.Add(transform);
            roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public void SetActive(bool value) => active = value;

        /// <summary>Adds the component and sends it Awake at once, as the engine does; Start comes before its first Update.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.attach(this);
            components.Add(c);
            Invoke(c, "Awake");
            return c;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            for (int i = 0; i < transform.childCount; i++)
            {
                foreach (GameObject g in transform.GetChild(i).gameObject.SelfAndDescendants()) yield return g;
            }
        }

        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(r => r.SelfAndDescendants());

        /// <summary>One frame for this object: Start (once) and Update for each component.</summary>
        internal void RunFrame()
        {
            foreach (Component c in components.ToList())
            {
                if (c.destroyed || (c is Behaviour b && !b.enabled)) continue;
                if (!c.started)
                {
                    c.started = true;
                    Invoke(c, "Start");
                }
                Invoke(c, "Update");
            }
        }

        private static void Invoke(Component c, string methodName)
        {
            MethodInfo m = null;
            for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{c.GetType().Name}.{methodName}: {e.InnerException}");
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named message (Awake, Start, Update, OnDestroy...) on every component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList()) Invoke(c, methodName);
        }

        /// <summary>Finds by name or path ("A/B/C") from the root objects.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/', 2);
            GameObject root = roots.FirstOrDefault(g => g.name == parts[0] && g.transform.parent == null);
            if (root == null) return null;
            return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject?.name; set => gameObject.name = value; }

        // 对象销毁时其组件也一并销毁
        internal override bool IsDestroyed => destroyed || (gameObject != null && gameObject.destroyed);

        internal void attach(GameObject go)
        {
            gameObject = go;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the named method once (coroutines are driven to their end at once).</summary>
        public void StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object result = m?.Invoke(this, null);
            if (result is System.Collections.IEnumerator e) while (e.MoveNext()) { }
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (newParent != null) GameObject.roots.Remove(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
