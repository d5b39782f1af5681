// The host's side of the engine stand-in, used by the example start (play/) and the tests, not by src/: it steps
// frames, moves the mouse and presses keys, sets what the device would report, registers scene builders and
// resources, points PlayerPrefs at a file and clears everything between runs.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        public const float FrameTime = 1f / 60f;

        // Clears every object, timer, scene, input, record and preference; PlayerPrefs load from the file given.
        public static void Reset(string playerPrefsFile = null)
        {
            Runtime.Reset();
            sceneBuilders.Clear();
            SceneManager.Reset();
            Resources.registered.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Analytics.AnalyticsEvent.sent.Clear();
            iOSHapticFeedback.Reset();
            Debug.messages.Clear();
            Screen.width = 1080; Screen.height = 1920;
            SystemInfo.supportsGyroscope = false;
            PlayerPrefs.Load(playerPrefsFile);
        }

        // A scene: LoadScene(name) runs its builder, which makes the scene's objects.
        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        // Loads a scene at once, as the engine does with the first scene when the game starts.
        public static void StartScene(string name)
        {
            SceneManager.LoadScene(name);
            Step(0f);
        }

        // A prefab for Resources.Load: the object leaves the scene and is only cloned by Instantiate.
        public static void RegisterResource(string path, Object resource)
        {
            if (resource is GameObject go) go.transform.root.gameObject.asset = true;
            Resources.registered[path] = resource;
        }

        public static void Step(float deltaTime = FrameTime) => Runtime.Frame(deltaTime);
        public static void Run(float seconds, float deltaTime = FrameTime)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += deltaTime) Step(deltaTime);
        }

        public static Vector2 ScreenPointOf(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);
        public static void MoveMouse(Vector2 screen) => Input.hostMouse = new Vector3(screen.x, screen.y, 0f);
        public static void Press(Vector2 screen) { MoveMouse(screen); Input.hostButton = true; Step(); }
        public static void Press(GameObject go) => Press(ScreenPointOf(go));
        public static void Drag(Vector2 screen) { MoveMouse(screen); Step(); }
        public static void Release() { Input.hostButton = false; Step(); }
        public static void Tap(Vector2 screen) { Press(screen); Release(); }
        public static void Tap(GameObject go) => Tap(ScreenPointOf(go));
        public static void PressKey(KeyCode key) { Input.hostKeys.Add(key); Step(); }
        public static void SetAxis(string name, float value) => Input.hostAxes[name] = value;
    }
}
