using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of Resources prefab instances: Despawn keeps an instance, Spawn reuses it first.
/// </summary>
public static class PoolManager
{
    /// <summary>
    /// Despawned instances by prefab path, waiting for reuse.
    /// </summary>
    private static Dictionary<string, List<GameObject>> dicFree = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// The prefab path of every instance the pool made.
    /// </summary>
    private static Dictionary<GameObject, string> dicKey = new Dictionary<GameObject, string>();
    private static Transform poolRoot;

    /// <summary>
    /// Spawns the prefab path + name active at pos under parent and returns its component T.
    /// </summary>
    public static T Spawn<T>(string name, string path, Vector3 pos, Transform parent = null) where T : Component
    {
        string key = path + name;
        GameObject prefab = ResourcesManager.Load<GameObject>(name, path);
        GameObject go = null;
        List<GameObject> list;
        if (dicFree.TryGetValue(key, out list))
        {
            // Instances destroyed with their scene are dropped.
            while (go == null && list.Count > 0)
            {
                go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        if (go == null)
        {
            go = Object.Instantiate(prefab);
            dicKey[go] = key;
        }
        go.transform.SetParent(parent);
        go.transform.localRotation = prefab.transform.localRotation;
        go.transform.localScale = prefab.transform.localScale;
        go.transform.position = pos;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Spawns the prefab path + name and returns its Transform.
    /// </summary>
    public static Transform Spawn(string name, string path, Vector3 pos, Transform parent = null)
    {
        return Spawn<Transform>(name, path, pos, parent);
    }

    /// <summary>
    /// Hides the instance and keeps it, under a persistent root, for the next Spawn of its prefab.
    /// </summary>
    public static void Despawn(GameObject go)
    {
        go.SetActive(false);
        string key;
        if (!dicKey.TryGetValue(go, out key))
        {
            return;
        }
        List<GameObject> list;
        if (!dicFree.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            dicFree[key] = list;
        }
        if (!list.Contains(go))
        {
            list.Add(go);
            go.transform.SetParent(GetPoolRoot());
        }
    }

    private static Transform GetPoolRoot()
    {
        if (poolRoot == null)
        {
            GameObject root = new GameObject("PoolManager");
            Object.DontDestroyOnLoad(root);
            poolRoot = root.transform;
        }
        return poolRoot;
    }
}
