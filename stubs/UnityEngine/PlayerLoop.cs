// Stand-in for the Unity engine's player loop: the host advances it frame by frame (Start, Update, coroutines, Invoke, OnGUI, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int suspendAwake;
        internal static bool tap;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by the game's scripts; the loop logs them and goes on, as the engine does.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public int frame; }

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Back to a fresh, empty engine: no objects, time 0, no pending work, and the SDK stand-ins' shared state gone with the app.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); errors.Clear();
            suspendAwake = 0; tap = false;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Vungle.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs one frame; touch is whether the screen was touched in it.</summary>
        public static void Step(float dt, bool touch = false)
        {
            Time.Advance(dt);
            tap = touch;
            SceneManagement.SceneManager.Advance();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine) Start(mb, routine);
                }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!(c.wait is WaitForEndOfFrame)) Resume(c);
            foreach (Invocation inv in invokes.ToArray())
                if (Time.timeAsDouble >= inv.due && Time.frameCount > inv.frame)
                {
                    invokes.Remove(inv);
                    if (!inv.owner.destroyed) Send(inv.owner, inv.method);
                }
            // No FixedUpdate or LateUpdate is sent in this loop, while Unity calls FixedUpdate on
            // its fixed timestep and LateUpdate after Update each frame.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "OnGUI");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.wait is WaitForEndOfFrame) Resume(c);
            tap = false;
            DestroyPending();
            SceneManagement.SceneManager.Activate();
        }

        /// <summary>
        /// No OnDestroy message is sent here, while Unity sends OnDestroy to each destroyed
        /// behaviour that has woken.
        /// </summary>
        internal static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyTree(go, true);
                else if (obj is Component c && !c.destroyed)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    // A single destroyed behaviour gets no OnDisable either, unlike Unity, which
                    // disables an enabled one before destroying it.
                    if (c is MonoBehaviour mb) { StopAll(mb); behaviours.Remove(mb); }
                }
                else obj.destroyed = true;
            }
        }

        internal static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) go.Deactivated();
            go.destroyed = true;
            if (detach && go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopAll(mb); behaviours.Remove(mb); }
            }
            objects.Remove(go);
            foreach (Transform child in go.transform._children.ToArray()) DestroyTree(child.gameObject, false);
        }

        // Calls a message method (private ones too) by name, with or without one argument; exceptions are logged.
        internal static object Send(MonoBehaviour mb, string name, object arg = null)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1) { method = m; break; }
                messages[(type, name)] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
                return null;
            }
        }

        static void Fail(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.stopped = true;
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
        }

        static void Resume(Coroutine c)
        {
            if (c.done || c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
            if (Time.frameCount <= c.frame && !(c.wait is WaitForEndOfFrame)) return;
            object wait = c.wait;
            if (wait is WaitForSeconds w && Time.timeAsDouble < c.frameTime + w.seconds - 1e-6) return;
            if (wait is WWW www && !www.isDone) return;
            if (wait is AsyncOperation op && !op.isDone) return;
            if (wait is Coroutine inner && !inner.done && !inner.stopped) return;
            Step(c);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Fail(e); more = false; }
            if (!more || c.stopped) { coroutines.Remove(c); c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            c.frameTime = Time.timeAsDouble;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double frameTime;
        internal bool stopped, done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        internal static double timeAsDouble;
        public static float time { get { return (float)timeAsDouble; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Only stored: nothing here runs at this interval, while Unity runs FixedUpdate on it.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Not capped, while Unity limits deltaTime to Time.maximumDeltaTime after a long
            // frame.
            deltaTime = dt * timeScale;
            timeAsDouble += deltaTime;
        }

        internal static void Reset()
        {
            timeAsDouble = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Only the left button (0), and true only in a frame the host stepped with touch, while
        /// Unity tracks every mouse button from real input.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && PlayerLoop.tap; }
    }
}
