/*
 * Builds sprite names from a role's GameObject name and measures grid gaps between roles.
 * GetRoleName strips "NPC_" and "(Clone)", and the icon and image names prefix the result.
 */
using System;
using UnityEngine;


public static class RoleBaseExtends
{
    /// <summary>
    /// "bust_"
    /// </summary>
    public const string _image = "bust_";

    /// <summary>
    /// "icon_"
    /// </summary>
    public const string _icon = "icon_";


    public const string _role = "Role_";
    public const string _npc = "NPC_";
    public const string _clone = "(Clone)";

    private static string GetRoleName(this RoleBase r)
    {
        // Example: "NPC_Guard(Clone)" becomes "Guard", giving "icon_Guard" and "bust_Guard".
        return r.name.Replace(_npc, string.Empty).Replace(_clone, string.Empty);
    }

    public static string GetRoleIconName(this RoleBase r)
    {
        return _icon + r.GetRoleName();
    }

    public static string GetRoleImageName(this RoleBase r)
    {
        return _image + r.GetRoleName();
    }

    /// <summary>
    /// 计算两个角色之间的距离
    /// 由于网格的特殊性，只能返回0或者其他值
    /// </summary>
    /// <param name="thisR">This role.</param>
    /// <param name="otherR">Other role.</param>
    public static int DistanceTo(this RoleBase thisR, RoleBase otherR)
    {
        // Counts the empty cells between two roles in the same column or row: tY 3 and 7 in one
        // column give 3. Adjacent roles give 0, as do the same role and two roles on one cell.
        // Roles sharing neither row nor column also give 0 after a warning.
        if (thisR != otherR)
        {
            if (thisR.tX == otherR.tX)
            {
                if (thisR.tY > otherR.tY)
                {
                    return thisR.tY - otherR.tY - 1;
                }
                else if (thisR.tY < otherR.tY)
                {
                    return otherR.tY - thisR.tY - 1;
                }
            }
            else if (thisR.tY == otherR.tY)
            {
                if (thisR.tX > otherR.tX)
                {
                    return thisR.tX - otherR.tX - 1;
                }
                else if (thisR.tX < otherR.tX)
                {
                    return otherR.tX - thisR.tX - 1;
                }
            }
            else
            {
                Debug.LogWarning("[Error] 角色" + thisR.name + "和角色" + otherR.name + "不在同一條線上");
            }
        }
        return 0;
    }
}
