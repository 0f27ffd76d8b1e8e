// Stand-in for the Unity editor's EditorUtility: SetDirty marks an asset as changed, so the next
// AssetDatabase.SaveAssets writes it.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public static class EditorUtility
    {
        internal static readonly HashSet<Object> s_Dirty = new HashSet<Object>();

        public static void SetDirty(Object target) => s_Dirty.Add(target);
    }
}
