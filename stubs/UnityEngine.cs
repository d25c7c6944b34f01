// A plain stand-in for the Unity engine, not the engine: the types and members that src/ calls,
// and the few that a host needs to build objects and read back what the scripts set. Engine.cs
// does the engine's own part of running them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// The rotation argument is ignored here, whereas Unity gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position);

        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object's flag changes: its children stay active and keep running, and no
        /// OnEnable or OnDisable is sent. In Unity, an inactive parent stops its whole hierarchy
        /// and those messages are sent.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

        /// <summary>
        /// A tag that was never defined gives an empty array here, whereas Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// The child is only listed under the parent, so its position stays its own and moving the
        /// parent does not move it. It is also not removed from an earlier parent's list, unlike in
        /// Unity.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);

        public void Translate(Vector3 translation) => position += translation;

        internal override Object Copy()
        {
            var copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override string ToString() => $"({x:F2}, {y:F2})";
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Bounds
    {
        Vector3 min, max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }

        public Vector3 center => (min + max) * 0.5f;

        public void Encapsulate(Vector3 point)
        {
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Buttons and axes by the names the scripts build; the host sets them between frames.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetButton(string buttonName, bool down)
        {
            if (down) held.Add(buttonName);
            else held.Remove(buttonName);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void ResetInputAxes()
        {
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
        }

        /// <summary>
        /// A button or axis name that was never set reads as not held, or 0, here, whereas Unity
        /// throws for a name missing from its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldBefore.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && heldBefore.Contains(buttonName);
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only a flag is set and the program goes on running, whereas Unity's player quits.
        /// </summary>
        public static void Quit() => Engine.hasQuit = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>Maps as an orthographic camera of size 5 does on a 1920 x 1080 screen: 108 pixels a unit.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return new Vector3(960 + offset.x * 108, 540 + offset.y * 108, offset.z);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> parameters = new Dictionary<string, int>();

        /// <summary>
        /// Any parameter name is stored and read back here; Unity ignores, with a warning, a
        /// parameter the controller does not define, so reading it gives false or 0.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => GetInteger(name) != 0;
        public int GetInteger(string name) => parameters.GetValueOrDefault(name);

        internal override Object Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, int>(parameters);
            return copy;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int playCount { get; private set; }

        public void Play() => playCount++;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: every enabled collider that the circle overlaps, the caster's own too, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) => Engine.Live<CircleCollider2D>()
            .Where(c => c.enabled && Engine.Distance(c, origin) < c.radius + radius)
            .OrderBy(c => Engine.Distance(c, origin)).Select(c => new RaycastHit2D { collider = c }).ToArray();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            Engine.ignored.Add((collider1, collider2));
            Engine.ignored.Add((collider2, collider1));
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => Engine.ignored.Contains((collider1, collider2));
    }
}
