using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads one object from a bundle in the streaming folder and hands back a new instance of it.
/// </summary>
public class ABundleLoad : MonoSingleton<ABundleLoad>
{
    public void LoadABundleByName(string bundleFile, string assetName, Action<GameObject> done)
    {
        StartCoroutine(LoadIn(bundleFile, assetName, done));
    }

    IEnumerator LoadIn(string bundleFile, string assetName, Action<GameObject> done)
    {
        string url = Paths.loadPath + bundleFile;
        WWW www = new WWW(url);
        yield return www;
        GameObject go = null;
        if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
        {
            AssetBundle ab = www.assetBundle;
            AssetBundleRequest rq = ab.LoadAsync(assetName, typeof(GameObject));
            yield return rq;
            GameObject pre = rq.asset as GameObject;
            if (pre != null)
            {
                go = Instantiate(pre) as GameObject;
                go.name = assetName;
            }
            ab.Unload(false);
        }
        if (go == null)
        {
            Debug.LogWarning("[Error] not find asset, name = " + assetName + ", url = " + url);
        }
        if (done != null)
        {
            done(go);
        }
    }
}
