/*
 * An asset holding the layer dungeon's configuration: the per-layer award and battle tables, the
 * three tile positions of a layer's scene objects, and the travel points for leaving and entering.
 * Lookups by layer scan a list and return the first entry whose layer matches, or log a warning
 * and return null when none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeSpaceDataMgr : ScriptableObject
{
    [SerializeField]
    List<TimeSpaceAwardData> awardData = new List<TimeSpaceAwardData>();

    [SerializeField]
    List<TimeSpaceBattleData> battleData = new List<TimeSpaceBattleData>();

    /// <summary>
    /// Tile coordinates of the three slots. TimeSpaceMgr also uses each Vector2's ToString as the
    /// child object name for that slot.
    /// </summary>
    [SerializeField]
    Vector2[] pos = new Vector2[3] {
        new Vector2(98f, 210f),
        new Vector2(103f, 210f),
        new Vector2(108f, 210f)
    };

    [SerializeField]
    FastTravelPoint exit = new FastTravelPoint()
    {
        mapArea = MapAreaType.TM_Machinery,
        gameArea = GameAreaType.MA_T1_H8_L1,
        roleDir = RoleDir.up,
        x = 103,
        y = 207
    };

    [SerializeField]
    FastTravelPoint entrance = new FastTravelPoint()
    {
        mapArea = MapAreaType.TM_Machinery,
        gameArea = GameAreaType.MA_T1,
        roleDir = RoleDir.down,
        x = 139,
        y = 123
    };

    public FastTravelPoint GetEntrance()
    {
        return entrance;
    }

    public FastTravelPoint GetExit()
    {
        return exit;
    }

    /// <summary>
    /// With the default three-entry array, index must be 0 to 2, and anything else throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Vector2 GetPos(int index)
    {
        return pos[index];
    }

    public TimeSpaceAwardData GetAward(int layer)
    {
        for (int i = 0, len = awardData.Count; i < len; ++i)
        {
            var ad = awardData[i];
            if (ad.layer == layer)
            {
                return ad;
            }
        }
        Debug.LogWarning("[Error] Out of layer, layer = " + layer);
        return null;
    }

    public TimeSpaceBattleData GetBattle(int layer)
    {
        for (int i = 0, len = battleData.Count; i < len; ++i)
        {
            var bd = battleData[i];
            if (bd.layer == layer)
            {
                return bd;
            }
        }
        Debug.LogWarning("[Error] Out of layer, layer = " + layer);
        return null;
    }
}
