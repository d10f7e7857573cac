/*
 * Serializable data shapes for NPCs. NPCAreaData holds one NPCArea per game area under a map area,
 * and each NPCArea lists its NPCCData entries. An NPCCData entry holds one NPC's configured tile,
 * type, role function, rewards, dialogue and extra ids. NPCSavData is the saved runtime state of
 * one NPC: tile, facing, move node and mpCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using LitJson;

#region 编辑器数据结构

/// <summary>
/// NPC 在 区域ID下的基本数据
/// </summary>
[Serializable]
public class NPCSavData
{
    public int tX;
    public int tY;
    public string npcName;
    public RoleDir rDir;
    public int mpCount;

    public MoveCtrlNode mcNode;

    /// <summary>
    /// Copies the value fields and deep-copies mcNode through MoveCtrlNode.Clone, so the copy can
    /// be stepped and reversed without touching this one; a null mcNode stays null.
    /// </summary>
    public NPCSavData Clone()
    {
        NPCSavData savData = new NPCSavData();
        savData.tX = this.tX;
        savData.tY = this.tY;
        savData.npcName = this.npcName;
        savData.rDir = this.rDir;
        savData.mpCount = this.mpCount;
        if (mcNode != null)
        {
            savData.mcNode = this.mcNode.Clone();
        }
        return savData;
    }
}

[Serializable]
public class NPCAreaData
{
    public MapAreaType mapArea;

    public List<NPCArea> areaDatas;
}

[Serializable]
public class NPCArea
{
    public GameAreaType gameArea;

    public List<NPCCData> npccDatas;
}

[Serializable]
public class NPCCData
{
    public MapAreaType mapArea;

    public GameAreaType gameArea;

    public int tX;

    public int tY;

    public NPCType type;

    public string nameKey;

    public int defAction;

    public RoleFunType roleFunType;

    public RoleDir blockadeDir;

    public int horizon;          //NPC出现的视野 以此为前提才能有NPC头像

    public List<int> elvesIDs;

    public List<AwardData> awardDatas;

    public NPCExtendData extendData;

    public List<DefaultDialogBlock> defDialogDatas;

    /// <summary>
    /// An NPC faces down unless the data sets another direction.
    /// </summary>
    public RoleDir defDirection = RoleDir.down;
}

[Serializable]
public class AwardData
{
    public int mID;
    public int number;
    /// <summary>
    /// Public parameterless constructor, which reflection-based serializers such as XmlSerializer
    /// need to create instances.
    /// </summary>
    public AwardData() {}
}

[Serializable]
public class NPCExtendData
{
    public int _default;
    public int _beforeBattle;
    public int _afterBattleWinner;
    public int _afterBattleLoser;
    public int _interceptTips;
    /// <summary>
    /// Both lists start empty rather than null on a new instance.
    /// </summary>
    public List<int> _missions = new List<int>();
    public List<int> _functions = new List<int>(); 

    public NPCExtendData() { }
}
#endregion
