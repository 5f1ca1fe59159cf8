// Stand-in for the engine's player loop (HOST: Engine.Frame / Engine.Clear), messages by name, Time, Physics and Input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string, bool), (MethodInfo, bool)> methods = new Dictionary<(Type, string, bool), (MethodInfo, bool)>();

        /// <summary>HOST: runs one frame of the player loop.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            var scene = objects.ToArray();
            foreach (var go in scene) if (go.activeInHierarchy) Wake(go);
            foreach (var mb in Live<MonoBehaviour>(scene, true))
                if (!mb.started) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in Live<MonoBehaviour>(scene, true)) if (mb.started) Send(mb, "Update");
            // Each yield resumes on the next frame whatever value was yielded, unlike Unity, which
            // honours yield instructions such as WaitForSeconds.
            foreach (var mb in Live<MonoBehaviour>(scene, false))
                foreach (var c in mb.coroutines.ToArray())
                    if (c.frame < Time.frameCount && mb.coroutines.Contains(c) && mb.gameObject.activeInHierarchy) Step(mb, c);
            // Bodies move once per frame after Update using deltaTime, while Unity runs physics on
            // a fixed timestep with FixedUpdate before Update.
            foreach (var rb in Live<Rigidbody>(scene, false)) rb.Integrate(deltaTime);
            foreach (var ps in Live<ParticleSystem>(scene, false)) ps.Tick(deltaTime);
            foreach (var a in Live<AudioSource>(scene, true)) a.Tick(deltaTime);
            DG.Tweening.DOTween.ManualUpdate(deltaTime);
            foreach (var mb in Live<MonoBehaviour>(scene, true)) if (mb.started) Send(mb, "LateUpdate");
        }

        /// <summary>HOST: forgets every object and resets Time, Input and Physics.gravity (for a new scene).</summary>
        public static void Clear()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            Time.frameCount = 0;
            Time.deltaTime = 0;
            Physics.gravity = Physics.defaultGravity;
            Input.Reset();
        }

        static IEnumerable<T> Live<T>(GameObject[] scene, bool enabledOnly) where T : Component
        {
            foreach (var go in scene)
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is T t && !c.destroyed && go.activeInHierarchy && (!enabledOnly || !(c is Behaviour b) || b.enabled))
                            yield return t;
        }

        // Sends Awake to behaviours that have not had it, on the whole subtree; stops the coroutines of those turned off.
        internal static void Activate(GameObject go)
        {
            if (go.activeInHierarchy) Wake(go);
            else
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Wake(GameObject go)
        {
            // Only Awake is sent on activation, while Unity also sends OnEnable (and OnDisable
            // when an object is turned off), which this stub does not.
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
        }

        // Calls the method of that name (any visibility, most-derived declaration) with no argument or the value.
        internal static void Send(Component target, string name, object value = null)
        {
            var key = (target.GetType(), name, value != null);
            if (!methods.TryGetValue(key, out var found))
            {
                MethodInfo m = null;
                for (var t = key.Item1; m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (value != null ? 1 : 0) ? 0 : 1).FirstOrDefault();
                methods[key] = found = (m, m?.GetParameters().Length == 1);
            }
            // When reached through GameObject.SendMessage, a missing method is skipped silently,
            // while Unity logs an error by default when no receiver is found.
            if (found.Item1 == null) return;
            try { found.Item1.Invoke(target, found.Item2 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
        }

        internal static void Step(MonoBehaviour mb, Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e, mb); more = false; }
            if (!more) mb.coroutines.Remove(c);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity = defaultGravity;
    }

    public static class Input
    {
        static bool held;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && held;

        /// <summary>HOST: the pointer's state for the next frame.</summary>
        public static void SetMouse(bool down, Vector3 position)
        {
            mousePosition = position;
            held = down;
        }

        internal static void Reset()
        {
            held = false;
            mousePosition = Vector3.zero;
        }
    }
}
