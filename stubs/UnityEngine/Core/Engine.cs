// Unity engine stand-in (plain, not the real engine): the player loop. Lifecycle messages
// (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy, ...) are found by reflection,
// coroutines are stepped after Update, destroys happen at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        internal static double time;
        internal static double fixedTime;

        // The method `name` with `argc` parameters declared by the type or a base type (any visibility).
        static MethodInfo Find(Type type, string name, int argc)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, argc);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                }
                methods[key] = m;
            }
            return m;
        }

        // Calls the message if the behaviour has it; an exception is logged, as Unity does.
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null || args.Where((a, i) => a != null && !m.GetParameters()[i].ParameterType.IsInstanceOfType(a)).Any())
            {
                return false;
            }
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            IEnumerable<string> stack = (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
                .Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + string.Join(Environment.NewLine, stack));
        }

        // Awake once, then OnEnable when enabled: on AddComponent to an active object or activation.
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Awaken(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // OnDisable and the end of its coroutines for every script of the hierarchy.
        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Disable(mb);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.awoken && mb.gameObject.activeInHierarchy)
            {
                if (mb.enabled)
                {
                    Awaken(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            toDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.children.Remove(go.transform);
                }
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    StopCoroutines(mb);
                    if (mb.awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(mb);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            go.destroyed = true;
            go.components.ForEach(x => x.destroyed = true);
            objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            coroutines.ForEach(c => c.done |= c.owner == mb);
        }

        // Runs the coroutine to its next yield once what it waits for is ready.
        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            if (!c.Ready())
            {
                return;
            }
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    c.done |= c.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitFor = y;
                if (y is WaitForSeconds)
                {
                    c.waitUntil = time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Live().ToArray())
            {
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.frameCount++;
            time += Time.deltaTime;
            foreach (AsyncOperation op in operations.ToArray())
            {
                op.Advance();
            }
            operations.RemoveAll(op => op.isDone);
            foreach (MonoBehaviour mb in Live().Where(x => x.enabled && !x.started).ToArray())
            {
                if (mb.enabled && !mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            float frameDelta = Time.deltaTime;
            // The catch-up loop here has no upper limit, so one long frame runs as many
            // FixedUpdate steps as fit into it. Unity instead caps each frame's time with
            // Time.maximumDeltaTime, which bounds the number of fixed steps per frame.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = frameDelta;
            Physics.MouseDown();
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.lastFrame != Time.frameCount)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Host.RaiseAfterUpdate(Time.deltaTime);
            foreach (KeyValuePair<Object, double> d in toDestroy.ToArray())
            {
                if (d.Value <= time + 1e-6 && toDestroy.Remove(d))
                {
                    DestroyNow(d.Key);
                }
            }
            Host.EndFrameInput();
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            operations.Clear();
            toDestroy.Clear();
            time = fixedTime = 0;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// In this stub fixedDeltaTime is fixed at 0.02 and has no setter, unlike Unity, where
        /// scripts can assign Time.fixedDeltaTime to change the physics step.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double waitUntil;
        internal bool done;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // null and unknown yields wait one frame; WaitForSeconds scaled time; AsyncOperation until done.
        internal bool Ready()
        {
            object w = waitFor;
            // A yielded Coroutine counts as an unknown yield in this stub and waits a single
            // frame. In Unity, yielding a Coroutine suspends the caller until that coroutine has
            // finished.
            bool ready = w is WaitForSeconds ? Engine.time + 1e-5 >= waitUntil
                : w is AsyncOperation ? ((AsyncOperation)w).isDone
                : true;
            if (ready)
            {
                waitFor = null;
            }
            return ready;
        }
    }

    // Finishes after `frames` frames, progress rising to 1, then runs its completion.
    public class AsyncOperation
    {
        readonly int frames;
        int step;
        readonly Action complete;
        float m_Progress;
        bool m_Done;

        public AsyncOperation()
        {
        }

        internal AsyncOperation(int frames, Action complete)
        {
            this.frames = frames;
            this.complete = complete;
            Engine.operations.Add(this);
        }

        public float progress { get { return m_Progress; } }
        public virtual bool isDone { get { return m_Done; } }

        internal void Advance()
        {
            step++;
            m_Progress = Math.Min(1f, (float)step / frames);
            if (step >= frames)
            {
                try
                {
                    complete?.Invoke();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
                m_Done = true;
            }
        }
    }
}
