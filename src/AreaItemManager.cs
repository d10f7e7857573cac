/*
 * Scene singleton that forwards area lookups to an AreaDataMgr asset set in the inspector. When
 * that reference is missing, each call logs a message and returns null, false or an empty string.
 */
using UnityEngine;


public class AreaItemManager : MonoSingleton<AreaItemManager>
{
    [SerializeField]
    private AreaDataMgr mgr;

    public GameAreaType AlreadyShow
    {
        get;
        private set;
    }

    public AreaItem GetAreItem(GameAreaType type)
    {
        if(mgr == null)
        {
            Debug.Log("AreaDataMgr丢失了");
            return null;
        }
        return mgr.GetAreItem(type);
    }

    public bool IsExistArea(GameAreaType type)
    {
        if (mgr == null)
        {
            Debug.Log("AreaDataMgr丢失了");
            return false;
        }
        return mgr.IsExistArea(type);
    }

    public string GetAreaName(GameAreaType type)
    {
        if (mgr == null)
        {
            Debug.Log("AreaDataMgr丢失了");
            return string.Empty;
        }
        return mgr.GetAreaName(type, AlreadyShow);
    }
}
