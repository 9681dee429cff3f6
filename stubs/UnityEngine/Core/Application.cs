// Stand-in for UnityEngine's Debug (console), Application (persistent data folder from the
// PERSISTENT_DATA_PATH variable or a setter, blank screenshots, settable network reachability)
// and PlayerPrefs (kept in a JSON file in the persistent data folder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // Errors logged since the last EngineLoop.Reset, for tests to check.
        public static readonly List<string> errors = new List<string>();
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { errors.Add(message + ""); Console.Error.WriteLine("Error: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string _persistentDataPath;
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                    _persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; PlayerPrefs.Unload(); }
        }

        // There is no screen: a blank 1x1 PNG lands under the persistent data folder.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (_prefs == null)
                    _prefs = File.Exists(FilePath)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _prefs;
            }
        }
        internal static void Unload() { _prefs = null; }

        // Values are stored with a type prefix; a key read as another type gives the default.
        static string Get(string key, string type) { return Prefs.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null; }
        static void Set(string key, string type, string value) { Prefs[key] = type + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v != null ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:", value.ToString()); }
        public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Prefs)); }
    }
}
