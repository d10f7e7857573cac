/*
 * Serializable AI setup for one creature entry: an id, a level spec of one or two values, equipped
 * skill ids and three alternative cast-order lists. GetSkillEquiped turns the skill ids into
 * cloned SkillData through SkillDataMgr. GetSkillOrder picks one non-empty order list at random.
 * The level methods read daldedorLv either as a fixed level or as an inclusive range.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DaldedorAISettings
{
    /// <summary>hashId</summary>
    public int hashId;

    /// <summary>daldedorId</summary>
    public int daldedorId;


    /// <summary>daldedorLv长度为1或2，为1时为固定等级，为2时为等级区间</summary>
    public List<int> daldedorLv;

    /// <summary>装备的技能列表</summary>
    public List<int> skillEquiped;

    /// <summary>随机抽取一个技能施放的顺序</summary>
    public List<int> skillOrder;

    public List<int> skillOrder1;

    public List<int> skillOrder2;

    public int recoverPP;

    #region method
    /// <summary>
    /// Each id is looked up in SkillDataMgr, and each found entry's SkillData is cloned before it
    /// is added. Missing ids are logged and skipped, so the result can be shorter than
    /// skillEquiped.
    /// </summary>
    public List<SkillData> GetSkillEquiped()
    {
        List<SkillData> res = new List<SkillData>();

        for (int i = 0, max = skillEquiped.Count; i < max; i++)
        {
            var db = SkillDataMgr.Instance.GetData(skillEquiped[i]);
            if (db != null)
            {
                res.Add(db.GetSkillData().Clone());
            }
            else
            {
                Debug.LogWarning("[Error] not find skill database, skillEquiped[" + i + "] = " + skillEquiped[i]);
            }
        }

        return res;
    }

    /// <summary>获取技能施放顺序</summary>
    public List<int> GetSkillOrder()
    {
        List<int> res = new List<int>();

        var order = new List<List<int>>();
        // Only non-empty lists become candidates, so an empty list never takes a share of the
        // pick; e.g. with skillOrder and skillOrder2 filled, count is 2 and each has even odds.
        if (skillOrder.Count > 0)
        {
            order.Add(skillOrder);
        }
        if (skillOrder1.Count > 0)
        {
            order.Add(skillOrder1);
        }
        if (skillOrder2.Count > 0)
        {
            order.Add(skillOrder2);
        }
        int count = order.Count;
        if (count > 0)
        {
            // AddRange copies the elements into res, so changing the result leaves the configured
            // list as it is.
            res.AddRange(order[UnityEngine.Random.Range(0, count)]);
        }
        else
        {
            Debug.LogWarning("[Error] 精灵AI的技能顺序没有？");
        }

        return res;
    }

    /// <summary>
    /// 获取精灵等级
    /// </summary>
    public int GetDaldedorLv()
    {
        int size = daldedorLv.Count;
        if (size == 1)
        {
            return daldedorLv[0];
        }
        if (size == 2)
        {
            // Range(int, int) excludes its maximum, so adding 1 makes daldedorLv[1] reachable;
            // e.g. [5, 8] yields 5, 6, 7 or 8.
            return UnityEngine.Random.Range(daldedorLv[0], daldedorLv[1] + 1);
        }
        Debug.LogWarning("[Error] 长度必须为1或2");
        // Any other length, empty included, is logged and falls back to 100.
        return 100;
    }

    /// <summary>获取最大等级</summary>
    public int GetMaxLv()
    {
        int size = daldedorLv.Count;
        if (size == 1)
        {
            return daldedorLv[0];
        }
        if (size == 2)
        {
            // For a range the upper bound is the maximum; a single value is both the minimum and
            // the maximum.
            return daldedorLv[1];
        }
        Debug.LogWarning("[Error] 长度必须为1或2");
        return 100;
    }
    #endregion
}
