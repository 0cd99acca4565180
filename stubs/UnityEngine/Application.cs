// Stand-in for Unity's Application, PlayerPrefs, JsonUtility and the Android bridge (AndroidJavaClass/AndroidJavaObject).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum SystemLanguage { English, ChineseSimplified }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return lang.StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
            }
        }

        // The scene is replaced at the end of the frame.
        public static void LoadLevel(int index) { Engine.pendingScene = index; }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation op = new AsyncOperation { scene = index };
            Engine.loads.Add(op);
            return op;
        }

        /// <summary>
        /// This only prints the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        public static void Quit() { Engine.quitRequested = true; }
    }

    // A JSON file, written on every Set: $PLAYERPREFS_FILE, else playerprefs.json in the user's config folder.
    public static class PlayerPrefs
    {
        private static string loadedPath;
        private static JsonObject prefs;

        private static JsonObject Prefs()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "playerprefs.json");
            if (path != loadedPath)
            {
                loadedPath = path;
                prefs = File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
            }
            return prefs;
        }

        private static void Set(string key, JsonNode value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
            File.WriteAllText(loadedPath, prefs.ToJsonString());
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonNode node = Prefs()[key];
            return node == null ? defaultValue : node.GetValue<string>();
        }

        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value ?? string.Empty)); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonNode node = Prefs()[key];
            return node == null ? defaultValue : node.GetValue<int>();
        }

        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
    }

    // Public instance fields, as Unity's; "" or null gives null; engine objects are not written.
    public static class JsonUtility
    {
        private class NoObjects : JsonConverter<Object>
        {
            public override bool CanConvert(Type type) { return typeof(Object).IsAssignableFrom(type); }
            public override Object Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) { reader.Skip(); return null; }
            public override void Write(Utf8JsonWriter writer, Object value, JsonSerializerOptions options) { writer.WriteNullValue(); }
        }

        /// <summary>
        /// Public properties are read and written too, which Unity's JsonUtility does not do.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Converters = { new NoObjects() },
        };

        public static string ToJson(object obj) { return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, options); }
    }

    public class AndroidJavaObject : IDisposable
    {
        // The activity's "showUnityAd" plays the rewarded video and then rewards through the AdReward object, as the device would.
        public void Call(string methodName, params object[] args)
        {
            // Any other method name is ignored, and no call reaches Java; Unity invokes the named
            // Java method.
            if (methodName != "showUnityAd") return;
            Console.WriteLine("[ad] rewarded video watched");
            GameObject target = GameObject.Find("AdReward");
            if (target != null) target.SendMessage("Reward");
        }

        /// <summary>
        /// This returns a new empty object whatever the field name; Unity reads the Java static
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : class { return new AndroidJavaObject() as T; }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
