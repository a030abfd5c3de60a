// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value saves kept in memory, and written
// to a JSON file when the host names one (the Player does, so saves outlive a run).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values = new Dictionary<string, string>();
        private static string _path;

        internal static void UseFile(string path)
        {
            _path = path;
            _values = path != null && File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
            if (_path != null) File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
