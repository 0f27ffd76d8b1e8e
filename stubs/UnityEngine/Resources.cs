// Stand-in for Unity's Resources: assets loaded by path. Data assets are JSON files under the game's Resources folder
// (copied beside the program), read into the asked type once and cached; objects that cannot be JSON (prefabs, sprites,
// assets holding them) are registered by the host under their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

        private static readonly Dictionary<Object, string> s_Files = new Dictionary<Object, string>();
        private static string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The folder of the JSON assets; a new one drops the assets read from the old one.</summary>
        public static string Root
        {
            get => s_Root;
            set
            {
                foreach (KeyValuePair<string, Object> loaded in new List<KeyValuePair<string, Object>>(s_Loaded))
                {
                    if (s_Files.ContainsKey(loaded.Value))
                    {
                        s_Loaded.Remove(loaded.Key);
                    }
                }
                s_Files.Clear();
                s_Root = value;
            }
        }

        /// <summary>The file a JSON asset was read from (for the editor's AssetDatabase); null for a registered object.</summary>
        internal static string FileOf(Object asset) => s_Files.TryGetValue(asset, out string file) ? file : null;

        /// <summary>A new JSON asset at that path (for the editor's AssetDatabase); returns its file.</summary>
        internal static string AddFile(string path, Object asset)
        {
            path = Normalize(path);
            s_Loaded[path] = asset;
            return s_Files[asset] = Path.Combine(Root, path + ".json");
        }

        public static void Register(string path, Object asset) => s_Loaded[Normalize(path)] = asset;

        public static T Load<T>(string path) where T : Object => Load(Normalize(path), typeof(T)) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Normalize(path);
            SortedSet<string> paths = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string key in s_Loaded.Keys)
            {
                if (key.StartsWith(folder + "/", StringComparison.Ordinal))
                {
                    paths.Add(key);
                }
            }
            string dir = Path.Combine(Root, folder);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                {
                    string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    paths.Add(relative.Substring(0, relative.Length - ".json".Length));
                }
            }
            List<T> result = new List<T>();
            foreach (string p in paths)
            {
                if (Load(p, typeof(T)) is T asset)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        private static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        private static Object Load(string path, Type type)
        {
            if (s_Loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, s_Json);
            asset.name = Path.GetFileName(path);
            s_Loaded[path] = asset;
            s_Files[asset] = file;
            return asset;
        }
    }
}
