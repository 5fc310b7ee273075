// Stand-in for Unity's SceneManager: the host registers each scene by build index and name with
// the code that builds it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();
        static Scene active = new Scene { buildIndex = -1 };
        static int pending = -1;

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes.Add((new Scene { name = name, buildIndex = buildIndex }, build));
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene GetSceneByName(string name)
        {
            return scenes.Find(s => s.scene.name == name).scene;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(GetSceneByName(sceneName).buildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        /// <summary>
        /// One scene is loaded at a time, so this unloads the objects the active scene made.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.Equals(active))
            {
                DestroySceneObjects();
                active = new Scene { buildIndex = -1 };
            }
            return new AsyncOperation();
        }

        /// <summary>
        /// Destroys every root object not kept with DontDestroyOnLoad and builds the new scene.
        /// </summary>
        internal static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            var entry = scenes.Find(s => s.scene.buildIndex == pending);
            pending = -1;
            DestroySceneObjects();
            active = entry.scene;
            EngineLoop.Build(entry.build);
        }

        static void DestroySceneObjects()
        {
            foreach (GameObject root in EngineLoop.Roots)
            {
                if (!root.keepOnLoad)
                {
                    EngineLoop.DestroyNow(root);
                }
            }
        }
    }
}
