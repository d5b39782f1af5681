// Stand-in for the engine's (Unity's) scene manager, events and the two namespaces the scripts only import.
// A scene load is carried out at the end of the frame by Runtime; what a scene holds comes from the host's builder.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Runtime.activeScene;
        public static void LoadScene(string sceneName) => Runtime.pendingScene = sceneName;
        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void Reset() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Assertions
{
    // Imported by a script that uses none of its members.
    internal static class Unused { }
}

namespace UnityEngine.EventSystems
{
    // Imported by a script that uses none of its members.
    internal static class Unused { }
}
