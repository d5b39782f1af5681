// Stand-in for the engine's (Unity's) services that the scripts call: Time, Input, Application, Screen, Camera,
// PlayerPrefs, Resources, Debug, GUI, QualitySettings, Cursor, SystemInfo and the scene manager. Values that a
// device or the player would give are set by the host (EngineHost); calls that a device would carry out are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            unscaledTime += dt;
        }
        internal static void Reset() { deltaTime = time = unscaledTime = 0f; }
    }

    public enum KeyCode { Escape }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        internal static Vector3 hostMouse;
        internal static bool hostButton;
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> hostAxes = new Dictionary<string, float>();
        static bool held, wasHeld;
        static Vector3 lastMouse;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration;
        public static Gyroscope gyro = new Gyroscope();
        public static bool multiTouchEnabled = true;

        internal static void BeginFrame()
        {
            wasHeld = held; held = hostButton;
            lastMouse = mousePosition; mousePosition = hostMouse;
            keysDown.Clear(); keysDown.UnionWith(hostKeys); hostKeys.Clear();
        }
        internal static void Reset()
        {
            hostMouse = lastMouse = mousePosition = Vector3.zero; hostButton = held = wasHeld = false;
            hostKeys.Clear(); keysDown.Clear(); hostAxes.Clear();
            acceleration = Vector3.zero; gyro = new Gyroscope(); multiTouchEnabled = true;
        }

        /// <summary>
        /// Only button 0, the left button, is ever reported as held, pressed or released in this
        /// stub, unlike Unity, which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        // "Fire1" is the left mouse button.
        public static bool GetButton(string name) => name == "Fire1" && GetMouseButton(0);
        public static bool GetButtonDown(string name) => name == "Fire1" && GetMouseButtonDown(0);
        public static bool GetButtonUp(string name) => name == "Fire1" && GetMouseButtonUp(0);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string name)
        {
            // The mouse axes are the pointer's movement this frame at the engine's default sensitivity of 0.1.
            if (name == "Mouse X") return (mousePosition.x - lastMouse.x) * 0.1f;
            if (name == "Mouse Y") return (mousePosition.y - lastMouse.y) * 0.1f;
            // An axis the host has not set gives 0 here, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up in the input settings.
            return hostAxes.TryGetValue(name, out float v) ? v : 0f;
        }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish, Ukrainian, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static bool quitCalled { get; internal set; }
        public static string lastOpenedURL { get; internal set; }
        /// <summary>
        /// Quit and OpenURL only record the call in this stub, while Unity closes the running
        /// player and opens the address in the system's browser.
        /// </summary>
        public static void Quit() => quitCalled = true;
        public static void OpenURL(string url) => lastOpenedURL = url;
        internal static void Reset() { systemLanguage = SystemLanguage.English; version = "1.0"; targetFrameRate = -1; quitCalled = false; lastOpenedURL = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields, unlike Unity, where the size is read-only and comes
        /// from the device.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope;
    }

    public static class QualitySettings
    {
        public static string[] names = { "Low", "Medium", "High" };
        public static int level { get; private set; }
        /// <summary>
        /// Only the index is stored and applyExpensiveChanges is ignored, while Unity also applies
        /// that level's rendering settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public enum CursorMode { }

    public static class Cursor
    {
        public static bool visible = true;
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Only the texture is kept; the hotspot and mode are ignored, whereas Unity uses them to
        /// place and draw the cursor.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hot, CursorMode mode) => texture = tex;
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();
        /// <summary>
        /// Messages go into the messages list rather than to Unity's console.
        /// </summary>
        public static void Log(object message) => messages.Add(message?.ToString());
    }

    public class Texture2D : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // A prefab the host registered under the path, else the text file <path>.txt shipped in the Resources folder.
        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object o)) return o;
            string file = Path.Combine(folder, path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> store = new Dictionary<string, object>();
        internal static string file;

        public static int GetInt(string key, int defaultValue = 0) => store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => store[key] = value;
        public static void SetFloat(string key, float value) => store[key] = value;
        public static void SetString(string key, string value) => store[key] = value;
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteAll() => store.Clear();
        // The host's read-out of the store (the example start prints it); src/ does not use it.
        public static IReadOnlyDictionary<string, object> Entries => store;

        // Written as JSON: each key with its kind ("i", "f" or "s") and its value.
        public static void Save()
        {
            if (file == null) return;
            var rows = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> p in store)
                rows[p.Key] = p.Value switch
                {
                    int i => new[] { "i", i.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    float f => new[] { "f", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) },
                    _ => new[] { "s", (string)p.Value },
                };
            File.WriteAllText(file, JsonSerializer.Serialize(rows));
        }

        internal static void Load(string path)
        {
            store = new Dictionary<string, object>();
            file = path;
            if (path == null || !File.Exists(path)) return;
            foreach (KeyValuePair<string, string[]> p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
                store[p.Key] = p.Value[0] switch
                {
                    "i" => int.Parse(p.Value[1], System.Globalization.CultureInfo.InvariantCulture),
                    "f" => float.Parse(p.Value[1], System.Globalization.CultureInfo.InvariantCulture),
                    _ => (object)p.Value[1],
                };
        }
    }

    // Immediate-mode GUI: a button is pressed when the mouse goes down inside its rectangle (GUI y runs downwards).
    public static class GUI
    {
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which renders the text.
        /// </summary>
        public static void Label(Rect r, string text) { }
        public static bool Button(Rect r, string text)
        {
            Vector3 m = Input.mousePosition;
            // Unity's GUI.Button reports a click when the button is released over the rectangle,
            // not on the frame it goes down as here.
            return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public class GUILayoutOption { }

    public static class GUILayout
    {
        static float y;
        public static void BeginVertical(params GUILayoutOption[] options) => y = 0f;
        public static void EndVertical() { }
        /// <summary>
        /// Width and Height options have no effect here, unlike Unity, which sizes the control from
        /// them.
        /// </summary>
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            // Laid out as a column of 200 x 40 buttons.
            bool pressed = GUI.Button(new Rect(0f, y, 200f, 40f), text);
            y += 40f;
            return pressed;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // An orthographic camera looking down +z: the screen's centre is the camera's x and y.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Always maps as an orthographic camera centred on its position, ignoring the
            // transform's rotation and the camera's rect, which Unity's conversion takes into
            // account.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }
}
