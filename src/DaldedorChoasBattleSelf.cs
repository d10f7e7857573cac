/*
 * Serializable setup for a creature with a level spec and three alternative equipped-skill lists.
 * GetSkillEquiped first picks one of the three lists at random through GetRandomSkillList, then
 * turns its ids into cloned SkillData through SkillDataMgr. The level methods read daldedorLv as a
 * fixed level or an inclusive range, both for rolling a level and for reporting the maximum.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DaldedorChoasBattleSelf
{
    public int hashId;

    public int daldedorId;


    public List<int> daldedorLv;

    public List<int> skillEquiped1;

    public List<int> skillEquiped2;

    public List<int> skillEquiped3;

    #region method
    public List<SkillData> GetSkillEquiped()
    {
        List<SkillData> res = new List<SkillData>();

        // Each call rolls again, so two calls on the same entry can return different skill sets.
        List<int> temp = GetRandomSkillList();
        for (int i = 0, max = temp.Count; i < max; i++)
        {
            var db = SkillDataMgr.Instance.GetData(temp[i]);
            if (db != null)
            {
                res.Add(db.GetSkillData().Clone());
            }
            else
            {
                // Missing ids are logged and skipped; the logged index refers to the picked list.
                Debug.LogWarning("[Error] not find skill database, skillEquiped[" + i + "] = " + temp[i]);
            }
        }

        return res;
    }

    /// <summary>
    /// Range(int, int) excludes its maximum, so daldedorLv[1] + 1 makes the upper bound reachable.
    /// Any other length gives 100.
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
            return UnityEngine.Random.Range(daldedorLv[0], daldedorLv[1] + 1);
        }
        Debug.LogWarning("[Error] 长度必须为1或2");
        return 100;
    }

    /// <summary>
    /// Returns the fixed level or the upper bound of the range; any other length is logged and
    /// gives 100.
    /// </summary>
    public int GetMaxLv()
    {
        int size = daldedorLv.Count;
        if (size == 1)
        {
            return daldedorLv[0];
        }
        if (size == 2)
        {
            return daldedorLv[1];
        }
        Debug.LogWarning("[Error] 长度必须为1或2");
        return 100;
    }

    private List<int> GetRandomSkillList()
    {
        // Range(0, 3) yields 0, 1 or 2, so each list has a one in three chance; the list itself is
        // returned, not a copy, and it may be empty.
        int index = UnityEngine.Random.Range(0, 3);
        switch (index)
        {
            case 0:
                return skillEquiped1;
            case 1:
                return skillEquiped2;
            default:
                return skillEquiped3;
        }
    }
    #endregion
}
