// Stand-in for the Unity engine: objects, components, transforms and the host side (scenes, frames,
// keys, resources). Only the members the scripts call, behaving as Unity does where a job depends on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        /// <summary>
        /// In this stub this is only a null check, unlike Unity, where a destroyed object also
        /// tests false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static GameObject Instantiate(GameObject original) => Copy(original, null, original.name + "(Clone)");

        static GameObject Copy(GameObject o, Transform parent, string name)
        {
            var c = new GameObject(name) { tag = o.tag, activeSelf = o.activeSelf };
            c.transform.parentT = parent;
            parent?.children.Add(c.transform);
            c.transform.localPosition = o.transform.localPosition;
            c.transform.localRotation = o.transform.localRotation;
            foreach (var k in o.components)
            {
                // Components are shallow copies whose fields still point at the original's
                // objects, unlike Unity's Instantiate, which points references inside the copied
                // hierarchy at the clones.
                var n = k.Copy();
                n.gameObject = c;
                if (n is MonoBehaviour m) m.started = false;
                c.components.Add(n);
            }
            foreach (var t in o.transform.children) Copy(t.gameObject, c.transform, t.gameObject.name);
            return c;
        }

        public static void Destroy(GameObject obj) => Destroy(obj, 0);

        public static void Destroy(GameObject obj, float t)
        {
            if (!Host.destroys.TryGetValue(obj, out var at) || Time.time + t < at) Host.destroys[obj] = Time.time + t;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable on the scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Matches by name only, unlike Unity, which reads a name containing '/' as a path.
        /// </summary>
        public static GameObject Find(string name) => Host.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, unlike Unity's property, so changing it calls no OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.m == this && i.name == methodName);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value.normalized : Quaternion.Inverse(parentT.rotation) * value.normalized;
        }

        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = (localRotation * Quaternion.Euler(xAngle, yAngle, zAngle)).normalized;
        /// <summary>
        /// Searches direct children only, while Unity's Transform.Find also takes a path such as
        /// "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
    }

    /// <summary>The host's side: scenes, resources, keys, frames and serialized fields.</summary>
    public static class Host
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<(MonoBehaviour m, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static List<(KeyCode, int)> presses = new List<(KeyCode, int)>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static string scene, loading;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        public static IEnumerable<GameObject> Objects => all;
        public static IEnumerable<Component> Components(GameObject g) => g.components;
        public static void Scene(string name, Action build) => builders[name] = build;
        public static void Resource(string name, Object o) => resources[name] = o;

        /// <summary>Takes an object and its children out of the scene, as a prefab.</summary>
        public static GameObject Prefab(GameObject o)
        {
            all.Remove(o);
            foreach (var t in o.transform.children) Prefab(t.gameObject);
            return o;
        }

        /// <summary>Empties the scene and builds the named one at once.</summary>
        public static void Load(string name)
        {
            all.Clear(); invokes.Clear(); destroys.Clear(); touching.Clear();
            scene = name; loading = null;
            builders[name]();
        }

        public static void Press(KeyCode key, int frames = 1) => presses.Add((key, frames));

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var (k, n) in presses) { down.Add(k); held[k] = n; }
            presses.Clear();
            var objs = all.ToArray();
            // Start comes before the first Update as in Unity, but this stub never calls Awake or
            // OnEnable.
            foreach (var m in Scripts(objs).Where(m => !m.started)) { m.started = true; Call(m, "Start"); }
            foreach (var m in Scripts(objs).Where(m => m.started)) Call(m, "Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray()) { invokes.Remove(i); Call(i.m, i.name); }
            Physics();
            foreach (var o in destroys.Where(d => d.Value <= Time.time).Select(d => d.Key).ToArray())
            {
                destroys.Remove(o);
                o.transform.parentT?.children.Remove(o.transform);
                Remove(o);
            }
            foreach (var k in held.Keys.ToArray()) if (--held[k] <= 0) held.Remove(k);
            down.Clear();
            if (loading != null) Load(loading);
        }

        static void Remove(GameObject o)
        {
            all.Remove(o);
            invokes.RemoveAll(i => i.m.gameObject == o);
            foreach (var t in o.transform.children) Remove(t.gameObject);
        }

        // Enabled scripts of active objects, checked as they come, since a script may change them.
        static IEnumerable<MonoBehaviour> Scripts(GameObject[] objs) =>
            objs.SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>()
                .Where(m => m.enabled && m.gameObject.activeInHierarchy && all.Contains(m.gameObject));

        static void Physics()
        {
            foreach (var r in all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()))
                if (r != null && !r.isKinematic) r.transform.position += r.velocity * Time.deltaTime;
            var boxes = all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null && b.enabled).ToArray();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Every box counts as a unit cube whatever its size, and no pair is pushed
                    // apart, unlike Unity's collision solving.
                    bool over = MathF.Abs(d.x) < 1 && MathF.Abs(d.y) < 1 && MathF.Abs(d.z) < 1
                        && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>());
                    if (!over) { touching.Remove((a, b)); continue; }
                    if (!touching.Add((a, b))) continue;
                    Collide(a.gameObject, b.gameObject);
                    Collide(b.gameObject, a.gameObject);
                }
        }

        static void Collide(GameObject g, GameObject other)
        {
            foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) Call(m, "OnCollisionEnter", new Collision { gameObject = other });
        }

        static void Call(MonoBehaviour m, string method, params object[] args)
        {
            var mi = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (mi == null) return;
            try { mi.Invoke(m, mi.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Sets a field as the inspector does; a string is converted to its type.</summary>
        public static void Set(object target, string field, object value)
        {
            var fi = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new MissingFieldException(target.GetType().Name, field);
            fi.SetValue(target, Convert(value, fi.FieldType));
        }

        public static object Convert(object value, Type type) =>
            value is string s && type != typeof(string) ? (type.IsEnum ? Enum.Parse(type, s) : System.Convert.ChangeType(s, type)) : value;
    }
}
