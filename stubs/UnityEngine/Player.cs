// Stand-in for the Unity engine: the player loop (scenes, Start, Update, coroutines, time), input
// by clicks on named objects, and a display that prints each change a player would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string pendingScene;
        private static double time;
        private static bool building;

        /// <summary>
        /// Where the display prints, one line a change.
        /// </summary>
        public static TextWriter Output { get; set; } = Console.Out;

        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Registers the code that builds a scene as its file would hold it.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Loads the first scene and runs until idle.
        /// </summary>
        public static void Start(string scene)
        {
            HasQuit = false;
            LoadScene(scene);
            RunUntilIdle();
        }

        /// <summary>
        /// Invokes the topmost active Button in the named object's hierarchy, if it is interactable.
        /// </summary>
        public static void Click(string name)
        {
            GameObject target = GameObject.Find(name);
            if (target == null)
            {
                Write(string.Format("nothing named {0} to click", name));
                return;
            }
            Button button = target.GetComponentsInChildren<Button>().OrderBy(b => b.order).LastOrDefault();
            if (button != null && button.interactable)
                button.onClick.Invoke();
        }

        /// <summary>
        /// Runs frames while a scene load, a Start or a coroutine is still waiting.
        /// </summary>
        public static void RunUntilIdle()
        {
            while (!HasQuit && (pendingScene != null || coroutines.Count > 0 || Behaviours().Any(b => !b.started)))
                Frame();
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        internal static void Quit()
        {
            Write("quit");
            HasQuit = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(GameObject gameObject)
        {
            coroutines.RemoveAll(c => c.owner.gameObject == gameObject);
        }

        internal static void Show(GameObject gameObject, string change)
        {
            Write(string.Format("{0}: {1}", gameObject.path, change));
        }

        internal static void Write(string line)
        {
            if (!building)
                Output.WriteLine(line);
        }

        /// <summary>
        /// Runs one frame: a pending scene load, new Starts, Updates, then due coroutines.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null)
                Load();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started).ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && time >= coroutine.resumeAt)
                    Step(coroutine);
            }
            time += UnityEngine.Time.deltaTime;
        }

        private static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(root);
            Write("scene " + name);
            building = true;
            scenes[name]();
            building = false;
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }

        /// <summary>
        /// Moves the routine to its next yield: null waits a frame, WaitForSeconds that much game time.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            float wait = coroutine.routine.Current is WaitForSeconds seconds ? seconds.seconds : UnityEngine.Time.deltaTime;
            coroutine.resumeAt = time + wait;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step: each frame moves game time on by this much.
        /// </summary>
        public static float deltaTime => 0.05f;
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.Quit();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Player.Write(message.ToString());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the start of the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Player.LoadScene(sceneName);
        }
    }
}
