// Stand-in for Unity's prefab and scene assets: reads the plain-text view format (one GameObject a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Creates the objects of a view file in file order; a prefab's top object becomes an asset outside the scene.
        public static List<GameObject> Load(string file, bool asset)
        {
            List<GameObject> created = new List<GameObject>();
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            try
            {
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    bool inactive = line.StartsWith("-");
                    if (inactive) line = line.Substring(1);
                    int colon = line.IndexOf(':');
                    string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                    GameObject go = Get(path, byPath, created, asset);
                    if (inactive) go.active = false;
                    if (colon < 0) continue;
                    foreach (string part in line.Substring(colon + 1).Split(';'))
                    {
                        List<string> tokens = Tokens(part);
                        if (tokens.Count == 0) continue;
                        Component c = Engine.CreateComponent(FindType(tokens[0]), go);
                        for (int i = 1; i < tokens.Count; i++)
                        {
                            int eq = tokens[i].IndexOf('=');
                            Set(c, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1));
                        }
                    }
                }
            }
            finally
            {
                Engine.loading = wasLoading;
            }
            return created;
        }

        private static GameObject Get(string path, Dictionary<string, GameObject> byPath, List<GameObject> created, bool asset)
        {
            if (byPath.TryGetValue(path, out GameObject found)) return found;
            int slash = path.LastIndexOf('/');
            string name = slash < 0 ? path : path.Substring(slash + 1);
            GameObject go;
            if (slash < 0)
            {
                go = new GameObject(name, asset);
                if (!asset) Engine.roots.Add(go);
            }
            else
            {
                GameObject parent = Get(path.Substring(0, slash), byPath, created, asset);
                go = new GameObject(name, false);
                go.transform.parent = parent.transform;
            }
            byPath[path] = go;
            created.Add(go);
            return go;
        }

        private static List<string> Tokens(string text)
        {
            List<string> tokens = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in text)
            {
                if (ch == '"') quoted = !quoted;
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (current.Length > 0) tokens.Add(current.ToString());
                    current.Clear();
                }
                else current.Append(ch);
            }
            if (current.Length > 0) tokens.Add(current.ToString());
            return tokens;
        }

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type type)) return type;
            for (int pass = 0; pass < 2 && type == null; pass++)
            {
                if (pass == 1) Assembly.Load(new AssemblyName("Game"));
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (Type t in a.GetTypes())
                        if (t.Name == name && typeof(Component).IsAssignableFrom(t)) type = t;
                }
            }
            if (type == null) throw new InvalidDataException("unknown component " + name);
            types[name] = type;
            return type;
        }

        private static void Set(Component c, string member, string text)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Convert(text, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(text, p.PropertyType)); return; }
            }
            throw new InvalidDataException(c.GetType().Name + " has no field " + member);
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type.IsArray)
            {
                string[] parts = text.Split(',');
                Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(text, type);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object found)) return found;
            string file = Engine.DataPath("Resources/" + path + ".prefab");
            Object asset = File.Exists(file) ? ViewLoader.Load(file, true)[0] : null;
            prefabs[path] = asset;
            return asset;
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                // Only a .txt file is read here, while Unity also loads text assets from other
                // extensions such as .json or .bytes.
                string file = Engine.DataPath("Resources/" + path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
            }
            if (type == typeof(AudioClip))
            {
                string dir = Path.GetDirectoryName(Engine.DataPath("Resources/" + path));
                string name = Path.GetFileName(path);
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*") : new string[0];
                if (files.Length == 0) return null;
                // The clip lasts as long as its WAV header says.
                using (NAudio.Wave.WaveFileReader wav = new NAudio.Wave.WaveFileReader(files[0]))
                {
                    return new AudioClip { name = name, length = (float)wav.TotalTime.TotalSeconds };
                }
            }
            // Any other type falls back to the prefab lookup without checking the type, while
            // Unity returns null when the asset at the path is not of the requested type.
            return Load(path);
        }
    }
}
