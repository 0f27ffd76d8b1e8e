/*
 * Routes prefab pooling, spawning and release through GameObject extension calls, with clone
 * variants that copy the prefab's placement or sprite onto the spawned object.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class PrefabHelper
    {
        public static void SetUpPrefab(GameObject prefab)
        {
            prefab.CreatePool();
        }
        
        public static void SetUpPrefab(GameObject prefab, int initNumber)
        {
            prefab.CreatePool(initNumber);
        }
        
        public static GameObject Clone(GameObject prefab)
        {
            return prefab.Spawn();
        }
        
        public static GameObject CloneTransform(GameObject prefab)
        {
            var clone = prefab.Spawn();
            // Copies world position and rotation from the prefab onto the clone; scale is left as
            // spawned.
            clone.transform.position = prefab.transform.position;
            clone.transform.rotation = prefab.transform.rotation;
            return clone;
        }
        
        public static GameObject CloneRenderer(GameObject prefab)
        {
            var clone = prefab.Spawn();
            // Both prefab and clone need a SpriteRenderer, or GetComponent yields null and this
            // line throws.
            clone.GetComponent<SpriteRenderer>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
            return clone;
        }
        
        public static void Destroy(GameObject obj)
        {
            obj.Recycle();
        }
    
    }
}
