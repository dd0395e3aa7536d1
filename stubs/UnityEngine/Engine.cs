// Stand-in for the Unity engine (not Unity's code): the frame loop, messages, coroutines, scene
// loading, time and debug output. Engine is the stand-in's own class, driven by the start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame is exactly one 0.02 s step, and Time.deltaTime always returns it. In Unity,
        /// deltaTime is measured, and FixedUpdate may run zero or several times in a frame.
        /// </summary>
        public const float step = 0.02f;
        internal static long frame;
        internal static int building;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(double due, Animator animator, string message)> animationEvents = new List<(double, Animator, string)>();
        /// <summary>Called once a frame after the coroutines, with the step; the tweening library hooks in here.</summary>
        public static event Action<float> afterCoroutines;
        /// <summary>Scene builders by name and prefab builders by Resources path, registered by the start.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static string scene { get; private set; }
        static string sceneToLoad;
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public double due; }

        /// <summary>Every object in the scene, depth first, in the order the scene draws them.</summary>
        public static List<GameObject> All()
        {
            var all = new List<GameObject>();
            void Walk(Transform t) { all.Add(t.gameObject); foreach (Transform c in t) Walk(c); }
            foreach (var r in roots.ToList()) Walk(r.transform);
            return all;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                 .Where(b => b.enabled && !b.destroyed).ToList();

        /// <summary>The first method of that name, public or not, from the object's own type up.</summary>
        internal static void Call(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m)) {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == message);
                messages[key] = m;
            }
            if (m == null || b.destroyed) return;
            try {
                m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            } catch (TargetInvocationException e) {
                Debug.Log("Exception: " + e.InnerException);
            }
        }

        internal static void Send(GameObject go, string message, object arg = null)
        {
            if (go.activeInHierarchy) foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) Call(b, message, arg);
        }

        internal static void Awake(MonoBehaviour b) { b.awoken = true; Call(b, "Awake"); }

        internal static void AwakeAll(GameObject root)
        {
            // Every component gets Awake here, even on inactive objects. Unity delays Awake until
            // the object is first activated.
            void Walk(Transform t) { foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!b.awoken) Awake(b); foreach (Transform c in t) Walk(c); }
            Walk(root.transform);
        }

        internal static void Resume(Routine r)
        {
            try {
                if (r.owner.destroyed || !r.it.MoveNext()) { routines.Remove(r); return; }
            } catch (Exception e) {
                Debug.Log("Exception: " + e);
                routines.Remove(r);
                return;
            }
            r.due = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0.001);
        }

        /// <summary>Loads a scene at once, dropping every object but those kept across loads.</summary>
        public static void Load(string name)
        {
            foreach (var g in roots.Where(g => !kept.Contains(g)).ToList()) Kill(g);
            scene = name;
            building++;
            scenes[name]();
            building--;
            foreach (var g in roots.ToList()) AwakeAll(g);
        }

        internal static void LoadAtEndOfFrame(string name) => sceneToLoad = name;

        /// <summary>Drops every object, kept ones too, and every pending coroutine and event.</summary>
        public static void Reset()
        {
            foreach (var g in roots.ToList()) Kill(g);
            kept.Clear();
            routines.Clear();
            animationEvents.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
        }

        static void Kill(Object o)
        {
            if (o is GameObject g) {
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
                kept.Remove(g);
                void Mark(Transform t) { t.gameObject.destroyed = true; t.gameObject.components.ForEach(c => c.destroyed = true); foreach (Transform c in t) Mark(c); }
                Mark(g.transform);
            } else if (o is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            routines.RemoveAll(r => r.owner.destroyed);
        }

        /// <summary>One frame of one fixed step: Start, FixedUpdate, physics, Update, coroutines,
        /// tweens, animation events, OnGUI, then the end-of-frame Destroy and scene load.</summary>
        public static void Step()
        {
            frame++;
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live()) Call(b, "FixedUpdate");
            Physics2D.Simulate(step);
            foreach (var b in Live()) Call(b, "Update");
            foreach (var r in routines.ToList()) if (routines.Contains(r) && Time.time >= r.due - 1e-6) Resume(r);
            afterCoroutines?.Invoke(step);
            foreach (var e in animationEvents.Where(e => Time.time >= e.due - 1e-6).ToList()) {
                animationEvents.Remove(e);
                if (e.animator) Send(e.animator.gameObject, e.message);
            }
            // OnGUI runs once a frame here. Unity calls it several times a frame, once per GUI
            // event such as layout and repaint, so anything advanced inside OnGUI runs more slowly
            // here.
            foreach (var b in Live()) Call(b, "OnGUI");
            foreach (var o in toDestroy.ToList()) if (!o.destroyed) Kill(o);
            toDestroy.Clear();
            if (sceneToLoad != null) {
                string name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++) Step();
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime => Engine.step;
        public static float time => (float)(Engine.frame * (double)Engine.step);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// This stub prints the endpoints and ignores color and duration. Unity draws the line only
        /// in the Scene view and prints nothing.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) => Console.WriteLine("line " + (Vector2)start + " -> " + (Vector2)end);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, where Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GUI
    {
        public static Color color;
        /// <summary>The stand-in renders nothing.</summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum EventType { MouseDrag, Repaint }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public static Event current = new Event();
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The start sets the fields for the frame of an input; Clear ends that frame's input.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool down, up;
        internal static Touch? touch;
        /// <summary>
        /// Only button 0 can report a press here. Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => touch == null ? 0 : 1;
        /// <summary>
        /// The index is ignored here, and the single touch is returned. Unity returns the touch at
        /// that index.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        internal static void Clear()
        {
            down = up = false;
            touch = null;
            Event.current.type = EventType.Repaint;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadAtEndOfFrame(sceneName);
    }
}
