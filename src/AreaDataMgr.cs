/*
 * Asset holding the list of area entries; each lookup scans it and uses the first entry whose type
 * matches. An AreaItem turns its localization key into a display name, filling in the player's or
 * rival's name from the current save data.
 */
using System.Collections.Generic;
using UnityEngine;


public class AreaDataMgr : ScriptableObject
{
    [SerializeField]
    private AreaDataMgr mgr = null;

    [SerializeField]
    private List<AreaItem> itemList;

    public AreaItem GetAreItem(GameAreaType type)
    {
        foreach(var v in itemList)
        {
            if(v.type == type)
            {
                return v;
            }
        }
        return null;
    }

    public bool IsExistArea(GameAreaType type)
    {
        foreach (var v in itemList)
        {
            if (v.type == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first matching entry's display name, or an empty string when no entry has that
    /// type.
    /// </summary>
    public string GetAreaName(GameAreaType type, GameAreaType altype)
    {
        foreach (var v in itemList)
        {
            if (v.type == type)
            {
                altype = type;
                return v.GetAreaName();
            }
        }
        return string.Empty;
    }
}

[System.Serializable]
public class AreaItem
{
    private const string PlayerNameKey = "#1#";
    private const string RivalNameKey = "#2#";
    public string Id;
    public string nameKey;
    public GameAreaType type = GameAreaType.Undefined;

    public string GetAreaName()
    {
        string name = Localization.Get(nameKey);
        // Only one placeholder is replaced: if the text holds both, the rival one is left as it
        // is.
        if (name.Contains(PlayerNameKey))
        {
            name = name.Replace(PlayerNameKey, DataManager.I.currData.playerName);
        }
        else if (name.Contains(RivalNameKey))
        {
            name = name.Replace(RivalNameKey, DataManager.I.currData.rivalName);
        }
        return name;
    }
}
