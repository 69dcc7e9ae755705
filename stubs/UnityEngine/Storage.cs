// Stand-in for the Unity engine: PlayerPrefs kept in a file under Application.persistentDataPath,
// JsonUtility handed on to System.Text.Json (public fields only, as Unity writes them), and
// Resources read from the Resources folders under Assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue, JsonValueKind kind)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == kind ? e.Deserialize<T>() : defaultValue;
        }

        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue, JsonValueKind.String); }
        /// <summary>
        /// Ints and floats are both stored as JSON numbers, so GetInt reads a key set by SetFloat
        /// and truncates it: 2.7 gives 2. Unity keeps the types apart and returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return (int)Get<double>(key, defaultValue, JsonValueKind.Number); }
        public static float GetFloat(string key, float defaultValue = 0) { return (float)Get<double>(key, defaultValue, JsonValueKind.Number); }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        /// <summary>
        /// Nothing is written to the file until Save is called; Unity also writes the prefs when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        /// <summary>
        /// Only public fields remain, so a private field marked [SerializeField] is left out, while
        /// Unity's JsonUtility writes and reads it.
        /// </summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var field = info.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || field.IsDefined(typeof(NonSerializedAttribute)))
                    info.Properties.RemoveAt(i);
            }
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static IEnumerable<string> Folders()
        {
            string assets = Path.Combine(AppContext.BaseDirectory, "Assets");
            if (!Directory.Exists(assets))
                return new string[0];
            return Directory.GetDirectories(assets, "Resources", SearchOption.AllDirectories);
        }

        static Object Read(string file)
        {
            string key = file.ToLowerInvariant();
            Object o;
            if (loaded.TryGetValue(key, out o))
                return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt":
                case ".xml":
                case ".json":
                    o = new TextAsset(File.ReadAllText(file)) { name = name };
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    o = AudioClip.Create(name, BitConverter.ToInt32(wav, 40) / BitConverter.ToInt16(wav, 32), 1, BitConverter.ToInt32(wav, 24), false);
                    break;
                case ".png":
                case ".jpg":
                case ".jpeg":
                    var texture = new Texture2D(2, 2) { name = name };
                    texture.LoadImage(File.ReadAllBytes(file));
                    o = texture;
                    break;
                default:
                    return null;
            }
            loaded[key] = o;
            return o;
        }

        static IEnumerable<string> Files(string folder)
        {
            foreach (string root in Folders())
            {
                string dir = root;
                foreach (string part in folder.Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    dir = Directory.Exists(dir) ? Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) : null;
                    if (dir == null)
                        break;
                }
                if (dir != null)
                    foreach (string file in Directory.GetFiles(dir))
                        yield return file;
            }
        }

        public static Object Load(string path)
        {
            int slash = path.LastIndexOf('/');
            string name = path.Substring(slash + 1);
            foreach (string file in Files(slash < 0 ? "" : path.Substring(0, slash)))
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    Object o = Read(file);
                    if (o != null)
                        return o;
                }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (string file in Files(path))
                if (Read(file) is T)
                    list.Add((T)Read(file));
            return list.ToArray();
        }
    }
}
