using System;
using UnityEngine;

/// <summary>
/// Loads prefab templates from Resources by path.
/// </summary>
public static class ResourceManager
{
    /// <summary>
    /// done gets the template itself (not a copy), or null when there is none at path.
    /// </summary>
    public static void LoadPrefab(string path, Action<GameObject> done)
    {
        GameObject pre = Resources.Load<GameObject>(path);
        if (pre == null)
        {
            Debug.LogWarning("[Error] not find prefab, path = " + path);
        }
        done(pre);
    }
}
