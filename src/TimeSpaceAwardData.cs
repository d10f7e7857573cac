/*
 * A per-layer reward table whose lists line up by index. awardIds[i] pairs with amounts0[i],
 * amounts1[i] and amounts2[i], and odds holds the percentages for picking one of the three amount
 * tiers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TimeSpaceAwardData
{
    public int layer;
    public List<int> awardIds = new List<int>();
    public List<int> amounts0 = new List<int>();
    public List<int> amounts1 = new List<int>();
    public List<int> amounts2 = new List<int>();
    public List<int> odds = new List<int>();

    /// <summary>
    /// Example: odds of 30 and 50 give thresholds 0.3 and 0.8, so a Random.value below 0.3 picks
    /// amounts0, below 0.8 picks amounts1, and anything else picks amounts2. Non-positive amounts
    /// are skipped, and false means the chosen tier gave nothing.
    /// </summary>
    public bool GetAwardInfo(out List<int> ids, out List<int> amounts)
    {
        ids = new List<int>();
        amounts = new List<int>();

        float grade0 = odds[0] * 0.01f;
        float grade1 = odds[1] * 0.01f + grade0;
        var rnd = Random.value;

        List<int> selectGrade = null;

        if (rnd < grade0)
        {
            selectGrade = amounts0;
        }
        else if (rnd < grade1)
        {
            selectGrade = amounts1;
        }
        else
        {
            selectGrade = amounts2;
        }

        for (int i = 0, len = selectGrade.Count; i < len; ++i)
        {
            int amount = selectGrade[i];
            if (amount <= 0) continue;

            ids.Add(awardIds[i]);
            amounts.Add(amount);
        }

        if (ids.Count == 0)
            return false;

        return true;
    }
}
