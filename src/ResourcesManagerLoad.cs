using UnityEngine;

public partial class ResourcesManager
{
    /// <summary>
    /// Loads path + name from Resources once and then serves it from the cache.
    /// </summary>
    public static T Load<T>(string name, string path) where T : Object
    {
        string key = path + name;
        Object cached;
        if (dicResources.TryGetValue(key, out cached))
        {
            T asset = cached as T;
            if (asset != null)
            {
                return asset;
            }
        }
        T loaded = Resources.Load<T>(key);
        if (loaded != null)
        {
            dicResources[key] = loaded;
        }
        return loaded;
    }
}
