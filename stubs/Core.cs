// A plain stand-in for the engine: objects, components, messages and the frame loop that the host
// (example/ and tests/) runs. It does what the scripts in src/ call of the engine, and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(int height) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null check here; in Unity a destroyed object also tests false, but here it still
        /// tests true.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null;

        /// <summary>
        /// Only a GameObject is removed, at the end of the frame. A component passed here is left
        /// in place, while Unity would remove it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) Engine.destroyed.Add(g);
        }

        public static T FindAnyObjectByType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        /// <summary>Copies the object with its children and components, active, at the given place.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, map);
            foreach (var component in map.Values.OfType<Component>().Where(c => c is not Transform))
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(component, Remap(field.GetValue(component), map));
            copy.name += "(Clone)";
            // The copy is always active here, unlike Unity, where it keeps the original's active
            // state.
            copy.SetActive(true);
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        // A reference into the original's own hierarchy points into the copy's instead.
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out var mapped)) return mapped;
            if (value is not Object[] array) return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
            return copy;
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool gone;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !gone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Awake, OnEnable, OnDisable and OnDestroy are never sent in this stub, unlike Unity; a
    /// behaviour's first message is Start, on the first frame it is active.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) =>
            Engine.timers.Add((this, Time.time + time, () => Engine.Call(this, methodName, null)));

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.timers.Add((this, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? Time.deltaTime), () => StartCoroutine(routine)));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting it keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unlike Unity, whose parent setter keeps the world position, this keeps
            // localPosition, so a reparented object moves with its new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 right => rotation * new Vector3(1, 0, 0);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, where Unity measures each frame; Time.time thus grows by exactly 0.02 a
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host's loop reads it to stop.</summary>
        public static bool quitting;
        /// <summary>
        /// Only sets the flag that the host reads, where Unity closes the player.
        /// </summary>
        public static void Quit() => quitting = true;
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Runs the frames of the scene that the host's builders make.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static string pending;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, float due, Action run)> timers = new List<(MonoBehaviour, float, Action)>();
        static int frames;

        /// <summary>The objects of the scene that are active, as they stand now.</summary>
        public static List<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>Removes every object of the scene and has the builder of that name make the new one.</summary>
        public static void Load(string name)
        {
            foreach (var g in objects) g.gone = true;
            objects.Clear();
            destroyed.Clear();
            timers.Clear();
            Physics2D.touching.Clear();
            pending = null;
            scene = name;
            scenes[name]();
        }

        public static void Frame()
        {
            Time.time = ++frames * Time.deltaTime;
            Input.Next();
            Run(null);
            Run("FixedUpdate");
            Physics2D.Step();
            Run("Update");
            foreach (var timer in timers.Where(t => t.due <= Time.time + 1e-4f).ToList())
            {
                timers.Remove(timer);
                if (!timer.owner.gameObject.gone) timer.run();
            }
            foreach (var g in destroyed.ToList()) Remove(g);
            destroyed.Clear();
            if (pending != null) Load(pending);
        }

        static void Remove(GameObject g)
        {
            g.gone = true;
            objects.Remove(g);
            foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
            g.transform.parent = null;
        }

        // Start comes once, before a behaviour's first other message of the loop.
        static void Run(string message)
        {
            foreach (var b in Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList())
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
                if (message != null) Call(b, message, null);
            }
        }

        internal static void Send(GameObject g, string message, object argument)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled && g.activeInHierarchy).ToList())
                Call(b, message, argument);
        }

        internal static void Call(MonoBehaviour b, string message, object argument)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }
    }
}
