using System;
using UnityEngine;

/// <summary>
/// Fixed data of one map object (chest, task pickup, rock, stone, event node) in a game area.
/// Used by reference as a key of the loaded objects.
/// </summary>
[Serializable]
public class MutableObjBase
{
    /// <summary>Id inside its area; matches ItemLoadData.hashId in the save.</summary>
    public int idInArea;
    /// <summary>Start tile.</summary>
    public int defX;
    public int defY;
    public MutObjType mType;
    /// <summary>Positive: fixed award id of a chest; zero or less: a random award.</summary>
    public int itemID;
    public int amount;
    /// <summary>Mission param sent when a task pickup is taken.</summary>
    public int taskID;
    /// <summary>Asset name of the object; empty means mType.ToString().</summary>
    public string assetType;
}
