// Engine stand-in for Unity's runtime services: Time, Input, Cursor, Screen, Application, Debug,
// PlayerPrefs, Resources, yield instructions, attributes and SceneManagement, all simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only a few of Unity's key codes are here, and their numeric values differ from Unity's, so a
    /// code cast to or from int does not match the engine.
    /// </summary>
    public enum KeyCode { None, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, F12 }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> previous = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();

        internal static void Reset() { held.Clear(); axes.Clear(); previous.Clear(); down.Clear(); }
        internal static void BeginFrame() { down = new HashSet<string>(held.Where(k => !previous.Contains(k))); }
        internal static void EndFrame() { previous = new HashSet<string>(held); }

        static string Name(KeyCode k)
        {
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
            return k.ToString().ToLowerInvariant();
        }

        public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        /// <summary>
        /// The button name is looked up as a key name, with no Input Manager mapping, whereas Unity
        /// resolves buttons such as Fire1 through its input settings.
        /// </summary>
        public static bool GetButton(string name) { return GetKey(name); }
        public static bool GetButtonDown(string name) { return GetKeyDown(name); }
        /// <summary>
        /// An axis never set gives 0 here, and the name is matched case-sensitively. Unity throws
        /// for an axis that is not defined in its input settings.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        /// <summary>
        /// The new size applies at once and the full-screen flag is ignored. Unity applies a
        /// resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class Application
    {
        internal static string dataPath;
        internal static bool editor;
        /// <summary>Recorded: Quit was asked for.</summary>
        public static bool quitRequested;

        internal static void Reset()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            editor = false; quitRequested = false;
        }

        public static string persistentDataPath { get { if (dataPath == null) Reset(); return dataPath; } }
        public static bool isEditor { get { return editor; } }
        public static bool isPlaying { get { return true; } }
        public static void Quit() { quitRequested = true; }

        /// <summary>Writes a blank 1x1 placeholder PNG at path (nothing is rendered here).</summary>
        public static void CaptureScreenshot(string path, int superSize)
        {
            // superSize is ignored and the file is written at once, while Unity captures the
            // rendered frame.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            File.WriteAllBytes(path, png);
        }
        public static void CaptureScreenshot(string path) { CaptureScreenshot(path, 1); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in a file under persistentDataPath by Save, read back from it on first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        internal static void Reset() { values = null; }
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Values stay in memory until Save is called. Unity also writes them when the application
        /// quits, which never happens here.
        /// </summary>
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && !(v is string) ? Convert.ToSingle(v) : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    /// <summary>Reads Resources/&lt;name&gt;.json beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only TextAsset requests are met, and any other type gives null, whereas Unity also
            // loads prefabs, textures and other assets.
            if (!File.Exists(file) || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<string> buildScenes = new List<string>();
        internal static int activeIndex;

        internal static void Reset() { buildScenes = new List<string>(); activeIndex = 0; }

        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }
        public static Scene GetActiveScene()
        {
            string n = activeIndex >= 0 && activeIndex < buildScenes.Count ? buildScenes[activeIndex] : "";
            return new Scene { name = n, buildIndex = activeIndex };
        }

        /// <summary>Loads at the end of the frame: the current scene's objects are destroyed.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index (" + sceneBuildIndex + ").");
                return;
            }
            EngineHost.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        /// <summary>Set by the host; "" when no headset is loaded.</summary>
        public static string loadedDeviceName = "";
    }
}

namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityStandardAssets.ImageEffects { internal static class NamespaceMarker { } }
