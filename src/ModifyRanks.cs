/*
 * Holds seven signed rank deltas for a daldedor's stats and turns them into display data. AddValue
 * and SubValue apply another set field by field. GetAbnAnims gives each stat's direction as 1, 0
 * or -1, and GetIcons gives icon names for five of the stats. ResetModifyRanks zeroes one stat,
 * using the same index order as GetAbnAnims.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 增减能力等级类
/// </summary>
[System.Serializable]
public class ModifyRanks
{
    /// <summary>
    /// Each field is a signed delta, read as up when positive, down when negative and unchanged
    /// when zero.
    /// </summary>
    public int ATK;
    public int DEF;
    public int SATK;
    public int SDEF;
    public int SPE;
    public int CRI;
    public int DEX;

    [HideInInspector]
    public bool canSubValue = true;
    [HideInInspector]
    public bool canAddValue = true;

    public void AddValue(ModifyRanks other)
    {
        // Plain integer addition with no clamping; for example, ATK 2 plus other.ATK 3 gives 5.
        ATK     += other.ATK;
        DEF     += other.DEF;
        SATK    += other.SATK;
        SDEF    += other.SDEF;
        SPE     += other.SPE;
        DEX     += other.DEX;
        CRI     += other.CRI;
    }

    public void SubValue(ModifyRanks other)
    {
        // Subtracting a set right after adding it restores the earlier values, since both steps
        // are unclamped integer arithmetic.
        ATK     -= other.ATK;
        DEF     -= other.DEF;
        SATK    -= other.SATK;
        SDEF    -= other.SDEF;
        SPE     -= other.SPE;
        DEX     -= other.DEX;
        CRI     -= other.CRI;
    }

    public int[] GetAbnAnims()
    {
        // The order is ATK, DEF, SATK, SDEF, SPE, DEX, CRI, matching the ResetModifyRanks indices.
        // For example, ATK 3 and DEF -1 with the rest 0 give [1, -1, 0, 0, 0, 0, 0].
        int[] anims     = new int[7];

        //atk 1升，0不变-1降
        anims[0]        = (0 == ATK) ? 0 : ((ATK > 0) ? 1 : -1);
        anims[1]        = (0 == DEF) ? 0 : ((DEF > 0) ? 1 : -1);
        anims[2]        = (0 == SATK) ? 0 : ((SATK > 0) ? 1 : -1);
        anims[3]        = (0 == SDEF) ? 0 : ((SDEF > 0) ? 1 : -1);
        anims[4]        = (0 == SPE) ? 0 : ((SPE > 0) ? 1 : -1);
        anims[5]        = (0 == DEX) ? 0 : ((DEX > 0) ? 1 : -1);
        anims[6]        = (0 == CRI) ? 0 : ((CRI > 0) ? 1 : -1);

        return anims;
    }

    public List<string> GetIcons()
    {
        // Only ATK, DEF, SPE, SATK and SDEF produce icons, in that order; DEX and CRI never do.
        // Each of those stats adds at most one name: up when positive, down when negative, none
        // when zero. For example, ATK -2 and SPE 1 give ["atk_down", "spe_up"].
        List<string> list = new List<string>();

        if (ATK > 0)
        {
            if (!string.IsNullOrEmpty("atk_up") && !list.Contains("atk_up"))
                list.Add("atk_up");
        }
        else if (ATK < 0)
        {
            if (!string.IsNullOrEmpty("atk_down") && !list.Contains("atk_down"))
                list.Add("atk_down");
        }

        if (DEF > 0)
        {
            if (!string.IsNullOrEmpty("def_up") && !list.Contains("def_up"))
                list.Add("def_up");
        }
        else if (DEF < 0)
        {
            if (!string.IsNullOrEmpty("def_down") && !list.Contains("def_down"))
                list.Add("def_down");
        }

        if (SPE > 0)
        {
            if (!string.IsNullOrEmpty("spe_up") && !list.Contains("spe_up"))
                list.Add("spe_up");
        }
        else if (SPE < 0)
        {
            if (!string.IsNullOrEmpty("spe_down") && !list.Contains("spe_down"))
                list.Add("spe_down");
        }

        if (SATK > 0)
        {
            if (!string.IsNullOrEmpty("specialAtk_up") && !list.Contains("specialAtk_up"))
                list.Add("specialAtk_up");
        }
        else if (SATK < 0)
        {
            if (!string.IsNullOrEmpty("specialAtk_down") && !list.Contains("specialAtk_down"))
                list.Add("specialAtk_down");
        }

        if (SDEF > 0)
        {
            if (!string.IsNullOrEmpty("specialDef_up") && !list.Contains("specialDef_up"))
                list.Add("specialDef_up");
        }
        else if (SDEF < 0)
        {
            if (!string.IsNullOrEmpty("specialDef_down") && !list.Contains("specialDef_down"))
                list.Add("specialDef_down");
        }

        return list;
    }

    /// <summary>
    /// Zeroes one stat by index: 0 ATK, 1 DEF, 2 SATK, 3 SDEF, 4 SPE, 5 DEX, 6 CRI; any other index
    /// changes nothing.
    /// </summary>
    public static void ResetModifyRanks(ModifyRanks mr, int num)
    {
        switch (num)
        {
            case 0:
                mr.ATK = 0;
                break;
            case 1:
                mr.DEF = 0;
                break;
            case 2:
                mr.SATK = 0;
                break;
            case 3:
                mr.SDEF = 0;
                break;
            case 4:
                mr.SPE = 0;
                break;
            case 5:
                mr.DEX = 0;
                break;
            case 6:
                mr.CRI = 0;
                break;
            default:
                break;
        }
    }

}
