// A stand-in for the Unity engine's scripting API (UnityEngine), written for this project from how
// src/ calls it: it is not the engine. It has only the members that the scripts and the example use,
// with the plain behaviour set out in ../shared/host.md; Host.cs runs the frames and the physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        // Copies the object with its name, tag and components, their field values copied.
        public static GameObject Instantiate(GameObject original)
        {
            // Unlike Unity, which appends "(Clone)" to the copy's name and copies the object's
            // children too, this stub keeps the name and copies only the object's own components.
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Skip(1)) copy.Attach(component.Clone()); // Skip(1): the transform
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Enable();
            }
            return component;
        }

        // Turning an object off stops the coroutines of its behaviours and of its children's; turning
        // it on sends them Awake (the first time) and OnEnable.
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was == activeInHierarchy) return;
            // Unlike Unity, this stub sends no OnDisable when an object goes inactive; it only
            // drops the coroutines.
            foreach (var behaviour in Tree().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (value) behaviour.Enable(); else behaviour.coroutines.Clear();
        }

        IEnumerable<GameObject> Tree() => transform.children.Where(c => c.gameObject.activeSelf)
            .SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    // Position and rotation are kept relative to the parent, so a child follows it.
    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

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

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);

        public void SetParent(Transform newParent)
        {
            Vector3 keptPosition = position;
            Quaternion keptRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = keptPosition;
            rotation = keptRotation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        internal List<Routine> coroutines = new List<Routine>(), invokes = new List<Routine>();

        public void StartCoroutine(string methodName) => Routine.Step(coroutines, new Routine((IEnumerator)Send(methodName)));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Routine.Step(invokes, new Routine(Repeat(methodName, time, repeatRate)));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Send(methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        // Messages are found by name, private methods included; a script's exception is not wrapped.
        internal object Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        internal void Enable()
        {
            if (!awake) Send("Awake");
            awake = true;
            Send("OnEnable");
        }

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awake = copy.started = false;
            copy.coroutines = new List<Routine>();
            copy.invokes = new List<Routine>();
            return copy;
        }
    }

    // A coroutine or a repeating invoke: it resumes once game time reaches `at`.
    internal class Routine
    {
        internal readonly IEnumerator steps;
        internal float at;

        internal Routine(IEnumerator steps) => this.steps = steps;

        internal static void Step(List<Routine> list, Routine routine)
        {
            list.Remove(routine);
            if (!routine.steps.MoveNext()) return;
            routine.at = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
            list.Add(routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        /// <summary>
        /// Only an exact zero vector gives zero here, while Unity also returns zero for very short
        /// vectors.
        /// </summary>
        public Vector3 normalized => this * (x == 0 && y == 0 && z == 0 ? 0 : 1 / MathF.Sqrt(x * x + y * y + z * z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        float x, y, z, w;

        internal static Quaternion identity => new Quaternion { w = 1 };

        internal static Quaternion Inverse(Quaternion q) => new Quaternion { x = -q.x, y = -q.y, z = -q.z, w = q.w };

        // Turns about z, then x, then y, in degrees.
        internal static Quaternion Euler(Vector3 e) => Turn(0, 1, 0, e.y) * Turn(1, 0, 0, e.x) * Turn(0, 0, 1, e.z);

        static Quaternion Turn(float ax, float ay, float az, float degrees)
        {
            float half = degrees * MathF.PI / 360, sin = MathF.Sin(half);
            return new Quaternion { x = ax * sin, y = ay * sin, z = az * sin, w = MathF.Cos(half) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion
        {
            x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
        };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion { x = v.x, y = v.y, z = v.z } * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Random
    {
        internal static System.Random source;
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so this never returns the maximum, unlike Unity's float Range,
        /// which includes both ends.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
    }

    public enum KeyCode { W, A, S, D, LeftShift, RightShift, Space, Mouse0 }

    // Held, pressed on this frame, released on this frame: read against the keys of the frame before.
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>
        /// Returns -1, 0 or 1 at once, while Unity's default axes ramp towards these values over
        /// several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.A)
            : Axis(KeyCode.W, KeyCode.S);

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s, where in Unity the time between frames varies.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws here, where Unity logs "Null".
        /// </summary>
        public static void Log(object message) => Host.log.Add(message.ToString());
    }

    // Sound and particles are not rendered: Play and Stop are written to Host.log.
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void Play() => Host.log.Add(gameObject.name + " plays");
        public void Stop() => Host.log.Add(gameObject.name + " stops");
    }

    public class ParticleSystem : Component
    {
        public void Play() => Host.log.Add(gameObject.name + " plays at " + transform.position);
    }

    // A box of the given size, centred on the object's position and not turned with it.
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        internal Collision(Collider collider) => this.collider = collider;
        public Collider collider { get; }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        internal Vector3 velocity;

        // The mass is 1, so an impulse adds to the velocity as it is.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }
}
