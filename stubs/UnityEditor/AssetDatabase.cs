// Stand-in for the Unity editor's AssetDatabase: SaveAssets writes each changed data asset back, as JSON of its public
// fields (the shape Resources reads), to the file it was loaded from.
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

        public static void SaveAssets()
        {
            foreach (Object asset in EditorUtility.s_Dirty)
            {
                string file = Resources.FileOf(asset);
                if (file != null)
                {
                    Dictionary<string, object> fields = new Dictionary<string, object>();
                    foreach (FieldInfo field in asset.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        fields[field.Name] = field.GetValue(asset);
                    }
                    File.WriteAllText(file, JsonSerializer.Serialize(fields, s_Json) + "\n");
                }
            }
            EditorUtility.s_Dirty.Clear();
        }
    }
}
