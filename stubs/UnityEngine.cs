// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts
// call, and a loop that does for them what the engine does. Awake runs when a component is added or
// cloned, Start before the component's first step, then each fixed step of 0.02 s runs FixedUpdate and
// Update on live objects, then contacts, then the destroys that are due. Plain physics: two live
// objects that both have a Rigidbody touch when they come within 1 unit. Plain rendering: once a second
// it prints each changed Text on an active object, and each line once both its ends are set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<(GameObject obj, double due)> destroys = new List<(GameObject, double)>();
        static readonly HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static long steps;

        static double time => steps * Time.deltaTime;

        /// <summary>A template that is not in the scene, as a prefab asset is: it runs no scripts.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>Runs the action on the loop's thread at the start of the next step.</summary>
        public static void Post(Action action) => posted.Enqueue(action);

        /// <summary>Drops every object, so a test can load the scene again.</summary>
        public static void Reset()
        {
            scene.Clear(); destroys.Clear(); contacts.Clear(); posted.Clear(); steps = 0;
        }

        internal static void Add(GameObject obj) => scene.Add(obj);

        static IEnumerable<Component> Live => scene.Where(o => o.activeSelf).SelectMany(o => o.components);

        internal static T Find<T>() => Live.OfType<T>().FirstOrDefault();

        internal static void Destroy(GameObject obj, float delay) => destroys.Add((obj, time + delay));

        internal static void Call(Component component, string method, params object[] args)
        {
            MethodInfo m = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Run(() => m?.Invoke(component, m.GetParameters().Length == 0 ? null : args));
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine(e is TargetInvocationException ? e.InnerException : e); }
        }

        public static void Step()
        {
            while (posted.TryDequeue(out Action action)) Run(action);
            List<MonoBehaviour> live = Live.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started).ToList()) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in live) Call(b, "Update");

            List<GameObject> bodies = scene.Where(o => o.activeSelf && o.GetComponent<Rigidbody>() != null).ToList();
            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    var pair = (bodies[i], bodies[j]);
                    if (Vector3.Distance(bodies[i].transform.position, bodies[j].transform.position) >= 1) contacts.Remove(pair);
                    else if (contacts.Add(pair)) { Collide(bodies[i]); Collide(bodies[j]); }
                }

            steps++;
            foreach (var d in destroys.Where(d => d.due <= time + 1e-6).ToList()) { destroys.Remove(d); scene.Remove(d.obj); }
            if (steps % Math.Round(1 / Time.deltaTime) == 0) Render();
        }

        static void Collide(GameObject obj)
        {
            foreach (MonoBehaviour b in obj.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnCollisionEnter", new Collision());
        }

        static void Render()
        {
            foreach (GameObject obj in scene.Where(o => o.activeSelf))
                foreach (Component c in obj.components)
                {
                    if (c is UI.Text t && t.text != t.shown) { t.shown = t.text; Console.WriteLine("[" + obj.name + "] " + t.text); }
                    if (c is LineRenderer l && !l.shown && l.start.HasValue && l.end.HasValue) { l.shown = true; Console.WriteLine("[line] " + l.start + " - " + l.end); }
                }
        }

        /// <summary>Steps the loop in real time, one fixed step every Time.deltaTime.</summary>
        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (long n = 1; ; n++)
            {
                Step();
                long wait = (long)(n * Time.deltaTime * 1000) - clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
            }
        }
    }

    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            // Components are copied field by field, so reference fields keep pointing where the
            // original's did, even at the original's own components. Unity remaps references
            // inside the copied object to the copy.
            copy.components = original.components.Select(c => c.Clone(copy)).ToList();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Awake runs even when the copy is inactive; Unity waits until the object is
            // activated.
            foreach (Component c in copy.components) Engine.Call(c, "Awake");
            return copy;
        }

        /// <summary>
        /// Only a GameObject can be passed here, since anything else fails the cast. Unity also
        /// destroys a single component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy((GameObject)obj, t);

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool inScene;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            components.Add(new Transform { gameObject = this });
            if (inScene) Engine.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only flips the flag, so no Awake runs on first activation. Unity also runs Awake then,
        /// plus OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            if (inScene) Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The stand-in has no child objects, so this looks on the object itself.</summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour b) b.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 forward => rotation.forward;

        public void LookAt(Vector3 worldPosition) => rotation = new Quaternion { forward = (worldPosition - position).normalized };
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Sets the position at once; Unity applies it in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class LineRenderer : Component
    {
        internal Vector3? start, end;
        internal bool shown;

        public void SetPosition(int index, Vector3 position)
        {
            if (index == 0) start = position; else end = position;
        }
    }

    /// <summary>
    /// Carries no data, unlike Unity's Collision, which names the other object and the contact
    /// points.
    /// </summary>
    public class Collision { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    /// <summary>The stand-in keeps a rotation as the direction it turns forward to.</summary>
    public struct Quaternion
    {
        internal Vector3 forward;

        public static Quaternion identity => new Quaternion { forward = new Vector3(0, 0, 1) };
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here; in Unity, deltaTime in Update is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        internal string shown;
    }
}
