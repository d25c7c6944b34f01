// A plain stand-in for the Unity engine's own part, not the engine: it keeps the scene's objects,
// steps the frames, sends the scripts their messages, runs coroutines and plain 2D physics, and
// loads a scene through the host's builder, as there are no scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds what the named scene holds, each time it is loaded.</summary>
        public static Action<string> sceneBuilder;
        public static bool hasQuit;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        internal static string activeScene = "", pendingScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static double time, physicsTime;
        const float fixedDeltaTime = 0.02f;
        static int frame;

        /// <summary>Unloads every object and builds the named scene at once.</summary>
        public static void Open(string sceneName)
        {
            scene.Clear();
            doomed.Clear();
            coroutines.Clear();
            contacts.Clear();
            ignored.Clear();
            activeScene = sceneName;
            pendingScene = null;
            sceneBuilder?.Invoke(sceneName);
        }

        /// <summary>Keeps an object and its children out of the scene, to be instantiated.</summary>
        public static GameObject Prefab(GameObject original)
        {
            scene.Remove(original);
            foreach (var child in original.transform.children) Prefab(child.gameObject);
            return original;
        }

        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            // What is made during this frame waits for the next one.
            var present = scene.Where(g => g.activeSelf).ToList();
            var behaviours = present.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            // Only Start, Update, LateUpdate and the physics messages are sent here; Awake and
            // OnEnable never are, whereas Unity calls both before Start.
            foreach (var b in behaviours.Where(b => !b.started && Runs(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            // The physics steps every fixedDeltaTime of play, however many frames come between.
            for (; physicsTime < time - 1e-6; physicsTime += fixedDeltaTime) Physics(present);
            foreach (var b in behaviours.Where(b => b.started)) Call(b, "Update");
            foreach (var c in coroutines.ToList()) Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var b in behaviours.Where(b => b.started)) Call(b, "LateUpdate");
            scene.RemoveAll(doomed.Contains);
            doomed.Clear();
            Input.EndFrame();
            if (pendingScene != null) Open(pendingScene);
        }

        internal static IEnumerable<T> Live<T>() => scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>();

        internal static float Distance(CircleCollider2D collider, Vector2 point) => ((Vector2)collider.transform.position - point).magnitude;

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeSelf;

        /// <summary>Calls a message method as Unity does: public or private, declared on the type or a base type.</summary>
        static void Call(MonoBehaviour b, string message, object argument = null)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method)) messages[key] = method = Find(b.GetType(), message);
            // A disabled script gets no message here, collisions and triggers included, whereas
            // Unity still sends collision and trigger messages to disabled MonoBehaviours.
            if (method == null || !Runs(b)) return;
            method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
        }

        static MethodInfo Find(Type type, string message) => type == null ? null
            : type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? Find(type.BaseType, message);

        static void Send(GameObject target, string message, object argument)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, message, argument);
        }

        static void Physics(List<GameObject> present)
        {
            // Bodies only move by their velocity, with no gravity, and overlapping colliders are
            // never pushed apart, unlike Unity, which resolves contacts between non-trigger
            // colliders.
            foreach (var body in present.SelectMany(g => g.components).OfType<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * fixedDeltaTime);
            var colliders = present.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<CircleCollider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // Only circle colliders are tested, and no Rigidbody2D is needed for a
                    // contact, while Unity reports a contact only when at least one of the pair
                    // has a Rigidbody2D.
                    if (Distance(a, b.transform.position) < a.radius + b.radius && !ignored.Contains((a, b))) touching.Add((a, b));
                }
            foreach (var (a, b) in touching)
            {
                if (a.isTrigger || b.isTrigger) Touch(a, b, contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                else if (!contacts.Contains((a, b)))
                {
                    // Only OnCollisionEnter2D is sent here; Unity also sends OnCollisionStay2D and
                    // OnCollisionExit2D.
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
                Touch(a, b, "OnTriggerExit2D");
            contacts = touching;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            Send(a.gameObject, message, b);
            Send(b.gameObject, message, a);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && c.routine == routine)) c.done = true;
        }

        static void Resume(Coroutine c)
        {
            var owner = c.owner.gameObject;
            if (!owner.activeSelf || !scene.Contains(owner)) c.done = true;
            else if (!c.done && frame >= c.resumeFrame && time >= c.resumeTime - 1e-6 && !(c.routine.Current is Coroutine { done: false })) Advance(c);
        }

        /// <summary>Runs a coroutine to its next yield, and notes when it may go on.</summary>
        static void Advance(Coroutine c)
        {
            c.done = !c.routine.MoveNext();
            c.resumeFrame = frame + 1;
            c.resumeTime = time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        /// <summary>Copies an object, its children and their components, and points the copies' fields at one another.</summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(original, copies);
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var mapped)) field.SetValue(component, mapped);
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copies[original] = copy;
            copy.components = original.components.Select(c => (Component)(copies[c] = c.Copy())).ToList();
            foreach (var child in original.transform.children) copy.transform.children.Add(Copy(child.gameObject, copies).transform);
            return copy;
        }
    }
}
