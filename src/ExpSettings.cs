/*
 * Serializable experience table for one ExpRare grade, where data[lv - 1] is the amount for level
 * lv.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExpSettings
{
    public ExpRare expRare = ExpRare.A;

    public List<int> data = new List<int>();

    /// <summary>
    /// 获取经验模板[fromLv, toLv)固定等级区间总共获得的经验,左闭右开区间
    /// </summary>
    public int GetExp(int fromLv, int toLv)
    {
        if(fromLv >= toLv)
        {
            Debug.LogWarning("[Error] fromLv must bigger than toLv, fromLv = " + fromLv + ", toLv = " + toLv);
            return 0;
        }

        int res = 0;
        // Sums levels fromLv through toLv - 1; e.g. GetExp(3, 5) adds data[2] and data[3], so
        // fromLv must be at least 1.
        for (int i = fromLv; i < toLv; i++)
        {
            res += data[i - 1];
        }

        return res;
    }
}
