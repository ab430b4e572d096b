// Engine stand-in: scenes. The host registers what each scene holds; a scene nobody registered loads empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        private class Entry
        {
            public string name;
            public Action build;
        }

        private class Load
        {
            public Entry entry;
            public int index;
            public LoadSceneMode mode;
            public LoadOperation operation;
            public int framesLeft;
        }

        private sealed class LoadOperation : AsyncOperation
        {
            public void Finish()
            {
                SetDone();
            }
        }

        private static readonly List<Entry> buildScenes = new List<Entry>();
        private static readonly List<Load> pending = new List<Load>();
        private static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers a scene at the next build index: what the host or a test puts in it.</summary>
        public static void RegisterScene(string name, Action build)
        {
            var existing = buildScenes.FirstOrDefault(s => s.name == name);
            if (existing != null) existing.build = build;
            else buildScenes.Add(new Entry { name = name, build = build });
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Queue(EntryAt(sceneBuildIndex), sceneBuildIndex, LoadSceneMode.Single, 0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(EntryNamed(sceneName), IndexOf(sceneName), mode, 0);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(EntryNamed(sceneName), IndexOf(sceneName), mode, 2);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Queue(EntryAt(sceneBuildIndex), sceneBuildIndex, LoadSceneMode.Single, 2);
        }

        private static Entry EntryAt(int index)
        {
            // An index outside the registered scenes still loads an empty scene named "Scene" plus
            // the index; Unity logs an error and loads nothing.
            return index >= 0 && index < buildScenes.Count ? buildScenes[index] : new Entry { name = "Scene" + index };
        }

        private static Entry EntryNamed(string name)
        {
            // A name never registered loads as an empty scene with build index -1; Unity logs an
            // error and loads nothing instead.
            return buildScenes.FirstOrDefault(s => s.name == name) ?? new Entry { name = name };
        }

        private static int IndexOf(string name)
        {
            return buildScenes.FindIndex(s => s.name == name);
        }

        private static AsyncOperation Queue(Entry entry, int index, LoadSceneMode mode, int frames)
        {
            // An async load activates on the third ProcessPendingLoads call (framesLeft 2, 1, then
            // 0), a fixed delay unlike Unity's real load time.
            var load = new Load { entry = entry, index = index, mode = mode, operation = new LoadOperation(), framesLeft = frames };
            pending.Add(load);
            return load.operation;
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.framesLeft-- > 0) continue;
                pending.Remove(load);
                Activate(load);
            }
        }

        private static void Activate(Load load)
        {
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.all.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) go.DestroyNow();
                }
            }
            // An additive load also becomes the active scene here; Unity keeps the active scene
            // until SetActiveScene is called.
            activeScene = new Scene { name = load.entry.name, buildIndex = load.index };
            Time.MarkLevelLoad();
            load.entry.build?.Invoke();
            PlayerLoop.RunRuntimeInitializeMethods();
            load.operation.Finish();
            sceneLoaded?.Invoke(activeScene, load.mode);
        }

        internal static void Reset()
        {
            buildScenes.Clear();
            pending.Clear();
            activeScene = default(Scene);
            sceneLoaded = null;
        }
    }
}
