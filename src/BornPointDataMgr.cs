/*
 * Asset holding spawn points plus a table of area names and costs, used to pick the spawn point
 * nearest the player's current area. GetNearest keeps only the points that TransferManager accepts
 * for their map and area, then compares candidates by GetDistance. That distance is the absolute
 * difference of the two areas' costs. An area missing from the areas list has no cost, so a point
 * in that area never wins.
 */
using UnityEngine;
using System.Collections.Generic;

//获得出生点数据管理
public class BornPointDataMgr : ScriptableObject
{
    [SerializeField]
    private List<BornPoint> database = new List<BornPoint>();

    [SerializeField]
    private List<string> areas = new List<string>();

    /// <summary>
    /// costs[i] is the cost of the area named areas[i]; GetCost assumes costs is at least as long
    /// as areas.
    /// </summary>
    [SerializeField]
    private List<int> costs = new List<int>();

    //根据当前区域数据，以及距离算法得出最近的数据返回
    public BornPoint GetNearest()
    {
        #region 只寻找当前场景可选的BornPoint
        List<BornPoint> list = new List<BornPoint>();
        int len = database.Count;
        TransferManager tm = TransferManager.Instance;
        for (int i = 0; i < len; i++)
        {
            BornPoint bp = database[i];
            if (tm.CheckAreaAction(bp.map, bp.area))
            {
                list.Add(bp);
            }
        }
        #endregion
        //如果集合为0个，那么则返回null
        len = list.Count;
        if (0 == len)
            return null;

        BornPoint ret = list[0];
        int minCost = GetDistance(ret.area, tm.currGameArea);
        // If the first candidate's area has no cost, it is dropped and the sentinel 999999 lets
        // any measurable later point replace it; if none is measurable the result is null.
        if (-1 == minCost)
        {
            minCost = 999999;
            ret = null;
        }

        for (int i = 1; i < len; i++)
        {
            BornPoint point = list[i];
            int cost = GetDistance(point.area, tm.currGameArea);
            if (-1 == cost)
                continue;
            // Ties keep the earlier point: with the current area at cost 5 and candidates at costs
            // 3 and 7, both are at distance 2 and the first one stays.
            if (cost < minCost)
            {
                ret = point;
                minCost = cost;
            }
        }

        return ret;
    }

    //得到花销
    private int GetCost(GameAreaType a)
    {
        int index = areas.IndexOf(a.ToString());
        // Areas are matched by the enum's name via ToString, so renaming an enum value without
        // updating areas makes this lookup return -1.
        return (-1 == index) ? -1 : costs[index];
    }

    //得到距离
    private int GetDistance(GameAreaType x, GameAreaType y)
    {
        int xCost = GetCost(x);
        int yCost = GetCost(y);
        return (-1 == xCost || -1 == yCost) ? -1 : Mathf.Abs(xCost - yCost);
    }
}
