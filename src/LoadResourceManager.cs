using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads views, effects, map objects, maps and NPCs from bundles in the streaming folder. Every loader
/// answers through its callback with a new instance (null when the asset is missing), on a later
/// frame.
/// </summary>
public class LoadResourceManager : MonoSingleton<LoadResourceManager>
{
    /// <summary>The tile maps of the current map, replaced by the next LoadMapByAName.</summary>
    private GameObject currMapObj;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadObject(string bundleFile, string assetName, Action<GameObject> done)
    {
        StartCoroutine(LoadIn(bundleFile, assetName, done));
    }

    public void LoadGameUIType(GameUIType type, Action<GameObject> done)
    {
        LoadObject(type + ".unity3d", type.ToString(), done);
    }

    /// <summary>The instance carries the animation's ParticleSystem.</summary>
    public void LoadMutAnim(MutAnimType type, Action<GameObject> done)
    {
        LoadObject(type + ".unity3d", type.ToString(), done);
    }

    public void LoadMutObj(string assetName, Action<GameObject> done)
    {
        LoadObject(assetName + ".unity3d", assetName, done);
    }

    public void LoadNPC(NPCType type, Action<GameObject> done)
    {
        LoadObject("npc.unity3d", "NPC/" + type, done);
    }

    /// <summary>
    /// Loads the map's view (named after the map) and points MapManager's current map at its
    /// children EventMap and ShowMap, each a tk2dTileMap.
    /// </summary>
    public void LoadMapByAName(MapAreaType map, Action done)
    {
        LoadObject(map + ".unity3d", map.ToString(), (go) =>
        {
            if (currMapObj != null)
            {
                Destroy(currMapObj);
            }
            currMapObj = go;
            if (go != null)
            {
                MapCtrlNode node = MapManager.Instance.currMap;
                node.eventMap = go.transform.Find("EventMap").GetComponent<tk2dTileMap>();
                node.showMap = go.transform.Find("ShowMap").GetComponent<tk2dTileMap>();
            }
            if (done != null)
            {
                done();
            }
        });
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
