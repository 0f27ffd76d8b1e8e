// Stand-in for the Unity editor's AssetDatabase: CreateAsset makes a new data asset file under the game's Resources
// folder, and SaveAssets writes each changed data asset back, as JSON of its public fields (the shape Resources reads),
// to the file it was loaded from.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>The path is the project's ("Assets/Resources/Level-2/Level 21.asset"); the file is written at once.</summary>
        public static void CreateAsset(Object asset, string path)
        {
            string resourcePath = Path.ChangeExtension(path.Substring(path.IndexOf("Resources/") + "Resources/".Length), null);
            asset.name = Path.GetFileName(resourcePath);
            Write(asset, Resources.AddFile(resourcePath, asset));
        }

        public static void SaveAssets()
        {
            foreach (Object asset in EditorUtility.s_Dirty)
            {
                string file = Resources.FileOf(asset);
                if (file != null)
                {
                    Write(asset, file);
                }
            }
            EditorUtility.s_Dirty.Clear();
        }

        private static void Write(Object asset, string file)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (FieldInfo field in asset.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                fields[field.Name] = field.GetValue(asset);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(fields, s_Json) + "\n");
        }
    }
}
