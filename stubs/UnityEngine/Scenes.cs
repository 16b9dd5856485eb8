// Stands in for the Unity engine's scene manager: the host registers a builder for each scene name, as the build settings list scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new();
        static string active, pending;
        static AsyncOperation operation;

        public static Scene GetActiveScene() => new() { name = active };
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        // Both loads happen at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pending = sceneName;
            return operation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var root in Engine.objects.Where(o => o.transform.parent == null).ToList()) Engine.Destroy(root);
            Engine.loading = true;
            try { builders[name](); }
            finally { Engine.loading = false; }
            active = name;
            Engine.WakeAll();
            operation.Complete();
        }
    }
}
