/*
 * Serializable door plate record that links a door id, position names, an area type and an event
 * id to a localized name key. GetName localizes the key and fills in the player or rival name from
 * the current game data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class DoorPlateItem 
{
    private const string PlayerNameKey = "#1#";

    private const string RivalNameKey = "#2#";

    public int doorId;

    public List<string> position;

    public string nameKey;

    public int EventID;

    public GameAreaType areType;

    void Awake()
    {
        if (EventID == 0)
        {
            EventID = -1;
        }
    }
    public string GetName()
    {
        string res = Localization.Get(nameKey);
        // Only one placeholder kind is replaced: when the player key is present, a rival key in
        // the same text stays unchanged.
        if (res.Contains(PlayerNameKey))
        {
            res = res.Replace(PlayerNameKey, DataManager.I.currData.playerName);
        }
        else if (res.Contains(RivalNameKey))
        {
            res = res.Replace(RivalNameKey, DataManager.I.currData.rivalName);
        }
        return res;
    }

}
