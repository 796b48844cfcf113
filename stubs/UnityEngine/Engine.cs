// Stand-in for the Unity engine (not Unity itself): the lifecycle messages, coroutines, Invoke and the frame
// loop. Engine is the stand-in's own entry for the host (the example and the tests), which plays the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public double time;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> live = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly RenderTexture screenSource = new RenderTexture(), screenTarget = new RenderTexture();
        internal static double time;
        internal static int frameCount;

        /// <summary>Exceptions thrown by scripts: logged and kept, while the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The live root objects, in creation order.</summary>
        public static GameObject[] Roots { get { return roots.ToArray(); } }

        /// <summary>One frame: Start, Update, coroutines, Invokes, the camera's image effects, then deferred destroys.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (Behaviour b in live.ToArray())
            {
                if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            }
            foreach (Behaviour b in live.ToArray())
            {
                if (b.live && b.started) Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.resumeAt >= 0 ? time >= c.resumeAt - 1e-6 : frameCount > c.frame)) Advance(c);
            }
            foreach (PendingInvoke invoke in invokes.Where(i => time >= i.time - 1e-6).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.target != null) Send(invoke.target, invoke.method);
            }
            Camera camera = Camera.main;
            if (camera != null)
            {
                foreach (Behaviour b in camera.gameObject.components.OfType<Behaviour>().Where(b => b.live).ToArray())
                {
                    Send(b, "OnRenderImage", screenSource, screenTarget);
                }
            }
            foreach (Object obj in pendingDestroy.ToArray()) Object.DestroyImmediate(obj);
            pendingDestroy.Clear();
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            Array.Clear(Input.mouseDown, 0, 3);
            Array.Clear(Input.mouseUp, 0, 3);
        }

        /// <summary>Destroys every object and clears the stand-in's own state, so that a new scene can be built.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) Object.DestroyImmediate(root);
            roots.Clear();
            live.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Exceptions.Clear();
            time = 0;
            frameCount = 0;
            Time.deltaTime = 0;
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            Array.Clear(Input.mouseHeld, 0, 3);
            Array.Clear(Input.mouseDown, 0, 3);
            Array.Clear(Input.mouseUp, 0, 3);
            PlayerPrefs.Unload();
            WWW.requests.Clear();
            Application.targetFrameRate = -1;
            ScreenCapture.lastPath = null;
            SceneManagement.SceneManager.activeScene = 0;
        }

        /// <summary>Calls a message by name on the class or its bases, whatever its visibility; a missing one is skipped.</summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            }
            messages[key] = found;
            return found;
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>The object has become active in the hierarchy: Awake and OnEnable for its behaviours, then its children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy) Enable(b);
        }

        /// <summary>The object has stopped being active in the hierarchy: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.live) Disable(b);
                StopCoroutines(b, c => true);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Enable(Behaviour b)
        {
            b.live = true;
            live.Add(b);
            Send(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b.live = false;
            live.Remove(b);
            Send(b, "OnDisable");
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            Transform parent = go.transform.parent_;
            if (parent != null) parent.children.Remove(go.transform); else roots.Remove(go);
            Release(go);
        }

        static void Release(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components.ToArray()) Forget(c);
            foreach (Transform child in go.transform.children.ToArray()) Release(child.gameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour && ((Behaviour)c).live) Disable((Behaviour)c);
            c.gameObject.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.live) { b.live = false; live.Remove(b); }
                StopCoroutines(b, co => true);
                invokes.RemoveAll(i => i.target == b);
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>Runs the coroutine to its next wait: null or anything else waits a frame, WaitForSeconds game time,
        /// and a yielded IEnumerator runs inside it.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    break;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    c.stack.Push((IEnumerator)yielded);
                    continue;
                }
                // Anything that is not a WaitForSeconds waits one frame, a yielded Coroutine
                // included, whereas Unity resumes the caller only once that coroutine has
                // finished.
                var wait = yielded as WaitForSeconds;
                c.resumeAt = wait != null ? time + wait.seconds : -1;
                c.frame = frameCount;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt = -1;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>The host sets the states for the next frame; Engine.Step clears the Down and Up ones after it.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
    }

    public static class Debug
    {
        /// <summary>
        /// Writes only to standard error, not to Unity's console and log file.
        /// </summary>
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped, while Unity's attribute keeps it in its header field.
    /// </summary>
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// Min and max are dropped, while Unity's attribute keeps them in its min and max fields.
    /// </summary>
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
