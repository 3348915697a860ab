// Stand-in for the engine's runtime services: time, input, the cursor, the application, the
// console, PlayerPrefs and Resources.Load of the settings' JSON data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get; internal set; }
        internal static float time;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these three keys exist here, of Unity's many key codes.
        /// </summary>
        E,
        F,
        Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        internal static bool _mouseHeld;
        internal static bool _mouseDown;
        internal static bool _mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever reported; other buttons always give false, unlike Unity.
            return button == 0 && _mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _mouseUp;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _mouseHeld;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        /// <summary>
        /// A folder beside the program here, not the platform location Unity gives.
        /// </summary>
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>
        /// Raises quitting and saves PlayerPrefs, as the engine does before the program ends.
        /// </summary>
        public static void Quit()
        {
            // The program goes on running after this returns, whereas Quit in a built Unity player
            // ends it.
            quitting?.Invoke();
            PlayerPrefs.Save();
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Application.Log(message?.ToString(), "", LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored, unlike Unity, which links the message to it in the
            // editor console.
            Log(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
            Application.Log(message?.ToString(), "", LogType.Error);
        }

        internal static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
            Application.Log(exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Kept in memory, read from one file under persistentDataPath on first use and written back by
    /// Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Data
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        private static Data _data;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Data Prefs
        {
            get
            {
                if (_data == null)
                {
                    _data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) : new Data();
                }
                return _data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs.Floats.Remove(key);
            Prefs.Ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Prefs.Floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs.Ints.Remove(key);
            Prefs.Floats[key] = value;
        }

        public static void DeleteAll()
        {
            _data = new Data();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    /// <summary>
    /// Loads Resources/&lt;path&gt;.json beside the program into a new asset's serialized fields,
    /// once a path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!_loaded.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    asset = (Object)Serialization.Read(typeof(T), json.RootElement);
                }
                asset.name = Path.GetFileName(path);
                _loaded[path] = asset;
            }
            return asset as T;
        }
    }
}
