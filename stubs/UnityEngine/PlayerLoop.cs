// Engine stand-in: the player loop that the host (the player program or a test) runs, frame by frame, and Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The host's part of the engine: one frame is <see cref="Step"/>. Time moves only when a frame runs.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Queue<Action> mainThreadActions = new Queue<Action>();
        private static bool runtimeInitialized;

        static PlayerLoop()
        {
            Application.quitRequested += () => quitRequested = true;
        }

        /// <summary>Set once Application.Quit() is called; the host's loop ends.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>Set while OnApplicationQuit runs and after it.</summary>
        public static bool isQuitting { get; private set; }

        /// <summary>Runs one frame: scene loads, FixedUpdate, Start, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            RunMainThreadActions();
            SceneManagement.SceneManager.ProcessPendingLoads();
            ForEachActive("FixedUpdate");
            Rigidbody2D.Simulate(Time.deltaTime);
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started || behaviour.destroyed || !behaviour.isActiveAndEnabled || IsBeingDestroyed(behaviour)) continue;
                behaviour.started = true;
                var result = Messages.Send(behaviour, "Start");
                if (result is System.Collections.IEnumerator routine && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.StartCoroutine(routine);
            }
            ForEachActive("Update");
            ResumeCoroutines(false);
            ForEachActive("LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroys();
            if (quitRequested && !isQuitting) Quit();
        }

        /// <summary>Runs frames in real time until Application.Quit() or the given number of seconds.</summary>
        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            var clock = Stopwatch.StartNew();
            var last = 0.0;
            while (!quitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                var now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                var wait = frameTime - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            if (!isQuitting) Quit();
        }

        /// <summary>Sends OnApplicationQuit to every behaviour, as the engine does before the player closes.</summary>
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Send("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour, as when the app goes to the background.</summary>
        public static void SendApplicationPause(bool paused)
        {
            Send("OnApplicationPause", paused);
        }

        /// <summary>Runs an action on the loop's thread at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            lock (mainThreadActions) mainThreadActions.Enqueue(action);
        }

        /// <summary>
        /// Destroys every object and forgets every coroutine, scene and quit request, so a test starts from nothing.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
            }
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            lock (mainThreadActions) mainThreadActions.Clear();
            quitRequested = false;
            isQuitting = false;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
        }

        // As in the engine, a behaviour destroyed (or on an object destroyed) before its first frame never starts.
        private static bool IsBeingDestroyed(MonoBehaviour behaviour)
        {
            return pendingDestroys.Any(p => p.Value <= Time.time && !p.Key.destroyed && (ReferenceEquals(p.Key, behaviour)
                || (p.Key is GameObject go && behaviour.transform.IsChildOf(go.transform))));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void RunRuntimeInitializeMethods()
        {
            if (runtimeInitialized) return;
            runtimeInitialized = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only the engine's assembly and those built on it hold such methods (others may not even resolve).
                if (assembly.IsDynamic || (assembly != typeof(PlayerLoop).Assembly && !assembly.GetReferencedAssemblies().Any(a => a.Name == "UnityEngine"))) continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) method.Invoke(null, null);
                    }
                }
            }
        }

        private static void RunMainThreadActions()
        {
            while (true)
            {
                Action action;
                lock (mainThreadActions)
                {
                    if (mainThreadActions.Count == 0) return;
                    action = mainThreadActions.Dequeue();
                }
                action();
            }
        }

        private static void ForEachActive(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled) Messages.Send(behaviour, message);
            }
        }

        private static void Send(string message, params object[] args)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Messages.Send(behaviour, message, args);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.waitsForEndOfFrame == endOfFrame && coroutine.CanResume()) coroutine.Advance();
            }
            coroutines.RemoveAll(c => c.finished);
        }

        private static void ProcessDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var pair in due)
            {
                if (pair.Key) pair.Key.DestroyNow();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        private static float levelLoadTime;

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            unscaledTime += delta;
            time += deltaTime;
            frameCount++;
        }

        internal static void MarkLevelLoad()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
