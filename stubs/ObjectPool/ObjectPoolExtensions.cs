// Stand-in for the community ObjectPool extensions (global namespace): CreatePool keeps a pool per prefab, Spawn
// hands out a recycled clone or makes a new one (active, at the root), Recycle deactivates a spawned clone and
// returns it to its pool; an object that came from no pool is destroyed.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> s_Pools = new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<GameObject, GameObject> s_Spawned = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    public static void CreatePool(this GameObject prefab) => CreatePool(prefab, 0);

    public static void CreatePool(this GameObject prefab, int initialPoolSize)
    {
        if (!s_Pools.TryGetValue(prefab, out Stack<GameObject> pool))
        {
            pool = new Stack<GameObject>();
            s_Pools[prefab] = pool;
        }
        for (int i = pool.Count; i < initialPoolSize; i++)
        {
            GameObject obj = Object.Instantiate(prefab);
            obj.SetActive(false);
            pool.Push(obj);
        }
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        GameObject obj = null;
        if (s_Pools.TryGetValue(prefab, out Stack<GameObject> pool))
        {
            while (obj == null && pool.Count > 0)
            {
                obj = pool.Pop();
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
        }
        else
        {
            obj.transform.SetParent(null, false);
        }
        if (pool != null)
        {
            s_Spawned[obj] = prefab;
        }
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        if (s_Spawned.TryGetValue(obj, out GameObject prefab) && s_Pools.TryGetValue(prefab, out Stack<GameObject> pool))
        {
            s_Spawned.Remove(obj);
            obj.SetActive(false);
            pool.Push(obj);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
