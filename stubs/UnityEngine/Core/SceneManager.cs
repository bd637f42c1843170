// Stand-in for the game engine (UnityEngine.SceneManagement): SceneManager, loading the scenes the host registered
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{

    /// <summary>
    /// Only a name here; Unity's Scene also carries buildIndex and path.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;


        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.LoadSceneAsync(sceneName); }

        internal static void SetActive(string name) { active = new Scene { name = name }; }
    }
}
