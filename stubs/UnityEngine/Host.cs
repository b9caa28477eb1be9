// The stand-in engine's own host API: what the engine does between the scripts (frames, scene
// building, input), used only by the example and the tests. The engine has no twin of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Action> afterFrame = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static int frame;

        /// <summary>Everything written through Debug, as "Log: text", "Warning: text", "Error: text".</summary>
        public static readonly List<string> Logs = new List<string>();

        internal static void Print(string kind, object message)
        {
            Logs.Add(kind + ": " + message);
        }

        /// <summary>Builds the objects of the named scene when it is loaded.</summary>
        public static void SetSceneBuilder(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        internal static void BuildScene(string name)
        {
            if (scenes.TryGetValue(name, out var build))
                build();
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetReachability(NetworkReachability reachability)
        {
            Application.internetReachability = reachability;
        }

        public static void SetPointer(Vector3 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.pressed = pressed;
        }

        /// <summary>Drops every object, routine, saved value and scene; time starts at 0.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            afterFrame.Clear();
            scenes.Clear();
            Logs.Clear();
            PlayerPrefs.values.Clear();
            Time.time = Time.deltaTime = 0;
            Application.loadedLevelName = string.Empty;
            SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            SetPointer(Vector3.zero, false);
            SetScreen(1280, 720);
        }

        /// <summary>One frame: Start, Update, coroutines, end of frame, then the frame's destroys.</summary>
        public static void Step(float deltaTime = 1 / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var c in Scripts())
            {
                if (!c.started && Live(c))
                {
                    c.started = true;
                    c.Call("Start", null);
                }
            }
            // Only Start, Update and coroutines run. FixedUpdate, LateUpdate and OnGUI are never
            // sent, though Unity calls them every frame.
            foreach (var c in Scripts())
                if (Live(c))
                    c.Call("Update", null);
            foreach (var r in routines.ToArray())
                if (!r.endOfFrame && r.waitUntil())
                    Resume(r);
            foreach (var r in routines.ToArray())
                if (r.endOfFrame)
                    Resume(r);
            var actions = afterFrame.ToArray();
            afterFrame.Clear();
            foreach (var a in actions)
                a();
            var doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in doomed)
                DestroyNow(o);
        }

        /// <summary>Steps frames until the condition holds or the frames run out; tells which.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 600, float deltaTime = 1 / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Step(deltaTime);
                System.Threading.Thread.Sleep(routines.Any(r => !r.done && r.waitUntil != null) ? 1 : 0);
            }
            return condition();
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
        }

        static bool Live(MonoBehaviour c)
        {
            return !c.destroyed && c.enabled && c.awoken && c.gameObject.activeInHierarchy;
        }

        internal static Coroutine Start(Coroutine routine)
        {
            routines.Add(routine);
            Resume(routine);
            return routine;
        }

        static void Resume(Coroutine r)
        {
            if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext())
            {
                r.done = true;
                routines.Remove(r);
                return;
            }
            var current = r.routine.Current;
            var due = Time.time + (current is WaitForSeconds w ? w.seconds : 0);
            var resumedAt = frame;
            r.endOfFrame = current is WaitForEndOfFrame;
            if (current is AsyncOperation op)
                r.waitUntil = () => op.isDone;
            else if (current is WWW www)
                r.waitUntil = () => www.isDone;
            else
                r.waitUntil = () => frame > resumedAt && Time.time >= due && !r.done;
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null)
                return;
            var go = o as GameObject;
            if (go == null)
            {
                var c = (Component)o;
                c.gameObject.components.Remove(c);
                Kill(c);
                return;
            }
            foreach (var child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray())
                Kill(c);
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c.awoken)
                c.Call("OnDestroy", null);
            c.destroyed = true;
        }
    }
}
