// Stand-in for Unity's runtime services: Time, Input, Debug, Application, PlayerPrefs, Resources, Screen, SceneManager, Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static bool inFixed;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode { None, Space, Escape }

    public static class Input
    {
        static bool held, down;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Only button 0 is tracked, so any other button gives false; Unity reports the right and
        /// middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        /// <summary>
        /// keysDown is cleared at the end of every frame, so GetKey is true only on the frame
        /// PressKey was called; Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>The host puts the finger down or lifts it.</summary>
        public static void SetMouse(bool pressed)
        {
            down = pressed && !held;
            held = pressed;
        }

        /// <summary>The host presses a key for one frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            down = false;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            held = down = false;
            keysDown.Clear();
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { Console.WriteLine("Error: " + string.Format(format, args)); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }
    public enum SystemLanguage { English, Japanese, Korean }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Fixed values: the platform is always Android and the language always English.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SAUSAGERUN_DATA");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "SausageRun");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints; Unity opens the URL, and its Quit ends the program.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>Key/value store kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every change is written to the file at once; Unity keeps changes in memory until
            // Save is called or the program quits.
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Mesh : Object
    {
        public int[] triangles { get; set; } = new int[0];
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color { get; set; } = Color.white;
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    /// <summary>Loads from the Resources folder beside the program: text files, ScriptableObjects from JSON, blank art and prefabs otherwise.</summary>
    public static class Resources
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            Object result;
            // Sprites, audio clips, meshes, materials and prefabs come back as new blank objects
            // even when no file exists; Unity returns null for a path it cannot find.
            if (file != null && type == typeof(TextAsset)) result = new TextAsset { text = File.ReadAllText(file) };
            else if (file != null && typeof(ScriptableObject).IsAssignableFrom(type)) result = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
            else if (type == typeof(GameObject)) result = Prefab(path);
            else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Mesh) || type == typeof(Material)) result = (Object)Activator.CreateInstance(type);
            else return null;
            result.name = Path.GetFileName(path);
            return result;
        }

        /// <summary>Prefabs that the host builds, by path; others come back blank.</summary>
        public static Func<string, GameObject> Prefabs;

        static GameObject Prefab(string path)
        {
            GameObject prefab = Prefabs?.Invoke(path);
            if (prefab != null) return prefab;
            bool was = Engine.Suspended;
            Engine.Suspended = true;
            prefab = Engine.MakePrefab(new GameObject(Path.GetFileName(path)));
            Engine.Suspended = was;
            return prefab;
        }
    }

    public class WWW
    {
        readonly System.Threading.Tasks.Task<string> request;
        public WWW(string url)
        {
            request = new System.Net.Http.HttpClient().GetStringAsync(url).ContinueWith(t => t.IsCompletedSuccessfully ? t.Result : "");
        }
        /// <summary>
        /// Progress is only ever 0 or 1, and a failed request gives an empty text; Unity reports
        /// fractional progress and an error.
        /// </summary>
        public float progress { get { return request.IsCompleted ? 1f : 0f; } }
        public string text { get { return request.IsCompleted ? request.Result : ""; } }
    }

    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(typeof(FieldType) == typeof(string) ? (object)(className + "." + fieldName) : new AndroidJavaObject(className + "." + fieldName));
        }
        public void Call(string methodName, params object[] args) { Call<AndroidJavaObject>(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            // Only prints the call and returns the type's default value; Unity calls into Java.
            Console.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(ReturnType);
        }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Call<ReturnType>(methodName, args); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "Gameplay";
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>Sign-in stand-in: nobody is signed in and Authenticate answers false.</summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        static readonly SocialPlatforms.ILocalUser user = new LocalUser();
        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public static void ShowAchievementsUI() { Console.WriteLine("Social.ShowAchievementsUI"); }
        public static void ShowLeaderboardUI() { Console.WriteLine("Social.ShowLeaderboardUI"); }
    }
}
