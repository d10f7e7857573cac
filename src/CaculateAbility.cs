/*
 * Computes a daldedor's battle stats from its species' racial values, its individual and
 * struggling values, a per-stat temper multiplier, and its level. Get looks up the species and
 * temper entries through DaldedorMgr. It then feeds health to GetHP and each of the other five
 * stats to the private Get. Health takes no temper factor.
 */
using UnityEngine;

/// <summary>
/// 宝可梦能力值战斗计算类
/// </summary>
public static class CaculateAbility
{
    /// <summary>
    /// 根据宝可梦id13位，基因个体值、基因努力值6位，性格系数6位计算出战斗中的宝可梦能力值
    /// </summary>
    /// <param name="hashId">宝可梦id13位</param>
    /// <param name="temper">性格系数</param>
    /// <param name="level">等级</param>
    /// <param name="individual">个体值DaldedorAbility——int型</param>
    /// <param name="struggling">努力值DaldedorAbility——int型</param>
    /// <returns>DaldedorAbility</returns>
    public static DaldedorAbility Get(int hashId, int temper, int level, DaldedorAbility individual, DaldedorAbility struggling)
    {
        // If the manager, the species entry or the temper entry is missing, this logs a warning
        // and returns a default DaldedorAbility.
        DaldedorMgr mgr = DaldedorMgr.Instance;
        if (null != mgr)
        {
            DaldedorDataInDB data = mgr.GetDaldedorDataInDB(hashId);
            if(null != data)
            {
                DaldedorTemper temperData = mgr.GetTemper(temper);
                if (null != temperData)
                {
                    return new DaldedorAbility()
                    {
                        health          = GetHP(data.racialAbility.health,          individual.health,          struggling.health,          level),
                        attack          = Get(data.racialAbility.attack,            individual.attack,          struggling.attack,          temperData.attack,          level),
                        defence         = Get(data.racialAbility.defence,           individual.defence,         struggling.defence,         temperData.defence,         level),
                        specificAttack  = Get(data.racialAbility.specificAttack,    individual.specificAttack,  struggling.specificAttack,  temperData.specificAttack,  level),
                        specificDefence = Get(data.racialAbility.specificDefence,   individual.specificDefence, struggling.specificDefence, temperData.specificDefence, level),
                        speed           = Get(data.racialAbility.speed,             individual.speed,           struggling.speed,           temperData.speed,           level)
                    };
                }
            }
        }

        Debug.LogWarning("[Error]");
        return new DaldedorAbility();
    }

    private static int GetHP(int racial, int individual, int struggling, int level)
    {
        // Example: racial 50, individual 10, struggling 100, level 50 gives (100 + 10 + 25) * 50 *
        // 0.01 = 67.5, floored to 67, plus 50 + 10 for 127.
        return Mathf.FloorToInt((racial * 2 + individual + struggling * 0.25f) * level * 0.01f) + level + 10;
    }

    private static int Get(int racial, int individual, int struggling, float temper, int level)
    {
        // The temper multiplies the unrounded value plus 5 before flooring; with the same inputs
        // and temper 1.1, (67.5 + 5) * 1.1 = 79.75 becomes 79.
        return Mathf.FloorToInt(((racial * 2 + individual + struggling * 0.25f) * level * 0.01f + 5) * temper);
    }
}
