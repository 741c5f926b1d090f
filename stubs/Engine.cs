// Stand-in for the Unity player's frame loop: the start (example/) registers the scenes, loads one and
// runs frames through this class. Each frame: Start for new scripts, FixedUpdate, Update, due Invokes,
// coroutines, LateUpdate; then the destroys and the scene load asked for during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The fixed step of every frame, in seconds.</summary>
        public const float Step = 0.02f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static int ActiveScene { get; private set; } = -1;
        public static int SceneLoads { get; private set; }

        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int? next;
        static readonly List<(MonoBehaviour owner, IEnumerator body, double wake, int frame)> routines = new List<(MonoBehaviour, IEnumerator, double, int)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frames;
        static bool building;

        internal static double Now => frames * (double)Step;

        /// <summary>Empties the world: no objects, scenes, keys or waits, time 0.</summary>
        public static void Reset()
        {
            Objects.Clear(); pending.Clear(); doomed.Clear(); keys.Clear(); invokes.Clear(); routines.Clear(); scenes.Clear();
            frames = 0; next = null; ActiveScene = -1;
        }

        public static void Register(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>A template outside the scene, as a prefab asset is: it runs no scripts until cloned.</summary>
        public static GameObject Prefab(string name)
        {
            var template = new GameObject(name) { asset = true };
            Objects.Remove(template);
            return template;
        }

        /// <summary>Every object that DontDestroyOnLoad did not keep goes, then the registered scene is built.</summary>
        public static void Load(int buildIndex)
        {
            foreach (var o in Objects)
                o.destroyed |= !o.Root.kept;
            Flush();
            ActiveScene = buildIndex;
            SceneLoads++;
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            Awake();
            Flush();
        }

        /// <summary>Holds the key down for one frame.</summary>
        public static void Press(KeyCode key)
        {
            keys.Add(key);
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            var live = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var message in new[] { "FixedUpdate", "Update" })
                foreach (var b in live.Where(b => b.started && b.isActiveAndEnabled))
                    Call(b, message);
            foreach (var due in invokes.Where(i => i.due <= Now + 1e-6).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed)
                    Call(due.owner, due.method);
            }
            routines.RemoveAll(r => r.owner.destroyed);
            foreach (var r in routines.Where(Ready).ToList())
            {
                routines.Remove(r);
                Advance(r.owner, r.body);
            }
            foreach (var b in live.Where(b => b.started && b.isActiveAndEnabled))
                Call(b, "LateUpdate");
            frames++;
            keys.Clear();
            Flush();
            if (next is int scene)
            {
                next = null;
                Load(scene);
            }
        }

        static bool Ready((MonoBehaviour owner, IEnumerator body, double wake, int frame) r) =>
            r.frame < frames && r.owner.gameObject.activeInHierarchy && Now >= r.wake - 1e-6 && !(r.body.Current is WWW www && !www.isDone);

        /// <summary>Runs the routine to its first yield at once, as Unity does.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Advance(owner, body);

        static void Advance(MonoBehaviour owner, IEnumerator body)
        {
            try
            {
                if (!body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            routines.Add((owner, body, body.Current is WaitForSeconds wait ? Now + wait.seconds : 0, frames));
        }

        /// <summary>Awake for every script whose object is active in the scene, once.</summary>
        internal static void Awake()
        {
            if (building)
                return;
            foreach (var b in pending.ToList())
            {
                if (b.gameObject.Gone || b.gameObject.asset)
                    pending.Remove(b);
                else if (b.gameObject.activeInHierarchy)
                {
                    pending.Remove(b);
                    Call(b, "Awake");
                }
            }
        }

        static void Flush()
        {
            foreach (var obj in doomed.ToList())
            {
                obj.destroyed = true;
                if (obj is Component c)
                    c.gameObject.components.Remove(c);
            }
            doomed.Clear();
            foreach (var o in Objects.Where(o => o.Gone))
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>Finds the method by name, private too; an exception is printed and ends only this call.</summary>
        static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
