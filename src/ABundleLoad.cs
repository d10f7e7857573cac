using System;
using UnityEngine;

/// <summary>
/// Loads one object from a bundle in the streaming folder and hands back a new instance of it, named
/// after the asset.
/// </summary>
public class ABundleLoad : MonoSingleton<ABundleLoad>
{
    public void LoadABundleByName(string bundleFile, string assetName, Action<GameObject> done)
    {
        LoadResourceManager.Instance.LoadObject(bundleFile, assetName, (go) =>
        {
            if (go != null)
            {
                go.name = assetName;
            }
            if (done != null)
            {
                done(go);
            }
        });
    }
}
