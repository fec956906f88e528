// Stand-in for the Unity engine's scene manager: a scene is what the host's builder for its name makes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        internal static string pending;
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        // The scene changes at the end of the frame, as in the engine.
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void RunPendingLoad()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Load(name);
        }

        internal static void Load(string name)
        {
            World.DestroyScene();
            active = name;
            World.building = true;
            try { if (builders.TryGetValue(name, out var build)) build(); }
            finally { World.building = false; }
            World.WakeSleeping();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset() { active = ""; pending = null; builders.Clear(); sceneLoaded = null; }
    }
}
