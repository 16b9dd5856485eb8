// Stands in for the Unity engine: objects, components, messages, coroutines and the frame that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        /// <summary>
        /// Only a GameObject is destroyed here, at once and with no OnDestroy; Unity also destroys
        /// components, sends OnDestroy and defers removal until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g) Engine.Destroy(g);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // While a scene is built, messages wait until the whole scene is there.
            if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Engine.loading) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
        /// <summary>
        /// A tag no object carries gives an empty array here; Unity throws for a tag the project
        /// does not define.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string t) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == t).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new();

        public Vector3 position
        {
            // Adds the parent's position only, without its rotation, unlike Unity's transform
            // hierarchy.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        // A copy, so a child destroyed while its parent is walked does not break the walk.
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it neither sends OnEnable or OnDisable nor stops Update,
        /// both of which Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;

        /// <summary>
        /// Returns nothing here; Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, steps = routine });
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The host's side of the engine: it runs frames, drives the devices and sees every live object.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static bool loading;
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float until; public int frame; }
        static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        // A held value for an action, as a key or stick would give it; zero releases it.
        public static void Hold(string action, Vector2 value) => InputAction.held[action] = value;
        public static void Release(string action) => InputAction.held.Remove(action);

        /// <summary>
        /// Each frame advances one fixed step of scaled time and runs at most one FixedUpdate;
        /// Unity's frames vary in length and may run several FixedUpdates or none.
        /// </summary>
        public static void Frame()
        {
            SceneManager.LoadPending();
            Time.frameCount++;
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live()) if (b.on && !b.started) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step();
                Time.deltaTime = frameDelta;
            }
            InputAction.Step();
            Each("Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < Time.frameCount && Time.time >= r.until) { routines.Remove(r); Resume(r); }
            }
        }

        public static void Safely(Action act)
        {
            try { act(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException t ? t.InnerException : e).ToString()); }
        }

        // Messages are found by name on the script's own methods, private ones too.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Safely(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : args));
        }

        static List<MonoBehaviour> Live() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        static void Each(string message)
        {
            foreach (var b in Live()) if (b.on) Send(b, message);
        }

        internal static void Resume(Routine r)
        {
            bool more = false;
            Safely(() => more = r.steps.MoveNext());
            if (!more) return;
            r.frame = Time.frameCount;
            r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        internal static void Wake(Component c)
        {
            if (c is not MonoBehaviour b) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.on && b.gameObject.activeInHierarchy) { b.on = true; Send(b, "OnEnable"); }
        }

        internal static void WakeAll()
        {
            foreach (var o in objects.ToList())
                if (o.activeInHierarchy) foreach (var c in o.components.ToList()) Wake(c);
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToList()) Wake(c);
            foreach (Transform t in g.transform) if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.on).ToList()) { b.on = false; Send(b, "OnDisable"); }
            foreach (Transform t in g.transform) Deactivate(t.gameObject);
        }

        internal static void Destroy(GameObject g)
        {
            if (g.destroyed) return;
            Deactivate(g);
            g.transform.SetParent(null);
            Forget(g);
        }

        static void Forget(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children) Forget(t.gameObject);
        }
    }
}
