// Stand-in of the Unity engine: SceneManager. A scene is built by code the host registers (stand-in-only:
// RegisterScene, DefaultSceneBuilder); the load happens at the start of the next frame, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private sealed class Registration
        {
            internal string Name;
            internal Action Build;
        }

        private static readonly List<Registration> s_Registered = new List<Registration>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static SceneData s_Active;
        private static SceneData s_BuildTarget;
        private static int s_LoadsInProgress;
        internal static SceneData s_DontDestroyOnLoad;

        // Builds scenes that nobody registered (called with the scene name); null: such a scene cannot be loaded.
        public static Action<string> DefaultSceneBuilder { get; set; }

        static SceneManager()
        {
            ResetState();
        }

        // Stand-in-only: makes a scene loadable; registration order gives the build index (0, 1, ...).
        public static void RegisterScene(string name, Action build)
        {
            Registration existing = s_Registered.Find(r => r.Name == name);
            if (existing != null)
            {
                existing.Build = build;
                return;
            }
            s_Registered.Add(new Registration { Name = name, Build = build });
        }

        internal static void ResetState()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Active = new SceneData("Untitled", -1, "");
            s_Loaded.Add(s_Active);
            s_DontDestroyOnLoad = new SceneData("DontDestroyOnLoad", -1, "");
            s_BuildTarget = null;
            s_LoadsInProgress = 0;
            DefaultSceneBuilder = null;
        }

        internal static SceneData RegistrationTarget => s_BuildTarget ?? s_Active;

        internal static bool IsLoading => s_LoadsInProgress > 0;


        internal static IEnumerable<SceneData> AllScenes()
        {
            foreach (SceneData scene in s_Loaded.ToArray())
            {
                yield return scene;
            }
            yield return s_DontDestroyOnLoad;
        }

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static void LoadScene(string sceneName)
        {
            Request(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(sceneName, mode);

        private static AsyncOperation Request(string sceneName, LoadSceneMode mode)
        {
            // Only an exact registered name matches, whereas Unity also accepts a scene's path
            // here.
            int index = s_Registered.FindIndex(r => r.Name == sceneName);
            if (index < 0)
            {
                if (DefaultSceneBuilder == null || string.IsNullOrEmpty(sceneName))
                {
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    return null;
                }
                // A scene nobody registered is added here when DefaultSceneBuilder is set, and it
                // takes the next build index. Unity has no such fallback and logs the error above
                // for any scene missing from the build settings.
                s_Registered.Add(new Registration { Name = sceneName, Build = null });
                index = s_Registered.Count - 1;
            }
            AsyncOperation operation = new AsyncOperation();
            s_LoadsInProgress++;
            Engine.EnqueueNextFrame(() =>
            {
                try
                {
                    Load(index, mode);
                }
                finally
                {
                    s_LoadsInProgress--;
                    operation.m_IsDone = true;
                }
            });
            return operation;
        }

        private static void Load(int buildIndex, LoadSceneMode mode)
        {
            Registration registration = s_Registered[buildIndex];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    Engine.DestroyScene(old);
                }
                s_Loaded.Clear();
            }
            // Every scene gets a path made from its name, unlike Unity, where path is the location
            // of the scene asset.
            SceneData scene = new SceneData(registration.Name, buildIndex, "Assets/Scenes/" + registration.Name + ".unity");
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
            }
            Engine.BeginDefer();
            try
            {
                s_BuildTarget = scene;
                if (registration.Build != null)
                {
                    registration.Build();
                }
                else
                {
                    DefaultSceneBuilder?.Invoke(registration.Name);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_BuildTarget = null;
                Engine.EndDefer();
            }
            if (mode == LoadSceneMode.Single)
            {
                Engine.SendLevelWasLoaded(buildIndex);
            }
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneData scene = s_Loaded.Find(s => s.name == sceneName);
            if (scene == null)
            {
                Debug.LogError("Scene '" + sceneName + "' cannot be unloaded: it is not loaded.");
                return false;
            }
            if (s_Loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported.");
                return false;
            }
            Engine.DestroyScene(scene);
            s_Loaded.Remove(scene);
            if (s_Active == scene)
            {
                s_Active = s_Loaded[0];
            }
            return true;
        }
    }
}
