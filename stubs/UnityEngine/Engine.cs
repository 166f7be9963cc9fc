// Stand-in for the Unity engine's core, which can't be had here: objects, components, scripts'
// messages, coroutines, Invoke, time and input, with only the members the game's scripts use.
// The Engine class is what the host program drives in the engine's place: it registers and loads
// scenes, runs frames and hands in the contacts that a physics engine would report.
// Transforms are not hierarchical: a position or rotation is the object's own, local or not.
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

        // As in the engine, a destroyed object compares equal to null.
        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b) && (a is null || b is null);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Engine.Toggle(g, false);
                foreach (var child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent = null;
                Engine.objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        public static T FindObjectOfType<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Copies the original and its components (not its children), with fresh script state.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in original.components.Skip(1))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.started = false;
                copy.components.Add(clone);
            }
            copy.activeSelf = original.activeSelf;
            if (copy.activeSelf && !Engine.building) Engine.Toggle(copy, true);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public GameObject gameObject => this;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.building) Engine.Toggle(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.building) Engine.Wake(b);
            return c;
        }

        public void SendMessageUpwards(string methodName)
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position { get; set; }
        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield now; the engine resumes it on later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, it = routine });
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.clock + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        /// <summary>
        /// Calls a script's message by name, public or not, as the engine does. An exception is
        /// logged and the frame goes on.
        /// </summary>
        internal void Call(string methodName, object arg = null)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || destroyed) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Time
    {
        internal static double clock, real;
        public static float time => (float)clock;
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float step)
        {
            real += step;
            deltaTime = step * timeScale;
            clock += deltaTime;
        }
    }

    public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow }
    public enum TouchPhase { Began }
    public struct Touch { public TouchPhase phase; }

    /// <summary>
    /// The host sets the pointer, its button and a key for one frame. There is no touch screen and
    /// no tilt sensor.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp;
        public static KeyCode key;
        public static readonly Vector3 acceleration;
        public static readonly int touchCount;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode k) => k == key;
        public static bool GetKey(KeyCode k) => k == key;
        public static Touch GetTouch(int index) => new Touch();
    }

    /// <summary>
    /// What the host program calls in the engine's place.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public bool realtime; public double until; }
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; }

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static AsyncOperation loading;
        internal static bool building;
        static int frame;
        public static bool quit;

        public static void Register(int sceneIndex, Action build) => scenes[sceneIndex] = build;

        /// <summary>
        /// Takes an object out of the scene, to serve as a prefab for Instantiate.
        /// </summary>
        public static void Prefab(GameObject g) => objects.Remove(g);

        /// <summary>
        /// Unloads the scene and builds the registered one; then, as after a scene's load, Awake and
        /// OnEnable run for every active script.
        /// </summary>
        internal static void Load(int sceneIndex)
        {
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Object.Destroy);
            routines.Clear();
            invokes.Clear();
            loading = null;
            building = true;
            scenes[sceneIndex]();
            building = false;
            foreach (var root in objects.Where(g => g.transform.parent == null && g.activeSelf).ToArray()) Toggle(root, true);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
            }
            b.Call("OnEnable");
        }

        internal static void Toggle(GameObject g, bool on)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (on) Wake(b);
                else
                {
                    b.Call("OnDisable");
                    b.StopAllCoroutines();
                }
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Toggle(child.gameObject, on);
        }

        internal static void Resume(Routine r)
        {
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            routines.Remove(r);
            if (!more || r.owner.destroyed) return;
            r.frame = frame;
            r.realtime = r.it.Current is WaitForSecondsRealtime;
            r.until = r.it.Current is WaitForSeconds s ? Time.clock + s.seconds
                : r.it.Current is WaitForSecondsRealtime rs ? Time.real + rs.seconds : 0;
            routines.Add(r);
        }

        /// <summary>
        /// One frame of the given length: the background scene load, particles, Start before a
        /// script's first Update, Update, due Invokes, then due coroutines. The input is then cleared.
        /// </summary>
        public static void Frame(float step)
        {
            frame++;
            Time.Advance(step);
            if (loading != null)
            {
                if (loading.progress == 0.9f && loading.allowSceneActivation)
                {
                    loading.progress = 1;
                    Load(loading.index);
                }
                else loading.progress = Math.Min(0.9f, loading.progress + 0.05f);
            }
            const double late = 1e-5;
            var active = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();
            foreach (var p in active.OfType<ParticleSystem>()) p.Tick();
            var scripts = active.OfType<MonoBehaviour>().ToArray();
            foreach (var b in scripts.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in scripts.Where(b => b.started && b.gameObject.activeInHierarchy)) b.Call("Update");
            foreach (var i in invokes.ToArray())
            {
                while (invokes.Contains(i) && Time.clock >= i.at - late)
                {
                    if (i.rate < 0) invokes.Remove(i);
                    i.at += i.rate;
                    i.owner.Call(i.method);
                }
            }
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && (r.realtime ? Time.real : Time.clock) >= r.until - late) Resume(r);
            Input.mouseDown = Input.mouseUp = false;
            Input.key = KeyCode.None;
        }

        /// <summary>
        /// A contact between two objects, as a collider and a trigger on each would report it:
        /// each side's scripts get OnCollisionEnter and OnTriggerEnter with the other.
        /// </summary>
        public static void Contact(GameObject a, GameObject b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var s in self.components.OfType<MonoBehaviour>().ToArray())
                {
                    s.Call("OnCollisionEnter", new Collision { gameObject = other });
                    s.Call("OnTriggerEnter", other.GetComponent<Collider>());
                }
        }
    }
}
