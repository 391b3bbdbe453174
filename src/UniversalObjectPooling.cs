using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiate that reuses copies: a copy of the prefab that was deactivated (as Item and
/// TextPopUp do) is placed and activated again instead of making a new one.
/// </summary>
public static class UniversalObjectPooling
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject PooledInstantiate(GameObject prefab)
    {
        return PooledInstantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject PooledInstantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools.Add(prefab, pool);
        }
        // Copies destroyed with their scene are dropped.
        pool.RemoveAll(n => n == null);
        GameObject copy = pool.Find(n => !n.activeSelf);
        if (copy == null)
        {
            copy = Object.Instantiate(prefab, position, rotation);
            pool.Add(copy);
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.SetActive(true);
        return copy;
    }
}
