/*
 * Serializable encounter settings for one map area: an odds value, AI setting ids and a list of
 * area types paired with those ids by index. GetDaldedorAIId picks a random AI id, either from all
 * entries or from those whose area type matches. GetMaxLvInArea resolves each id through
 * DaldedorMgr and keeps the highest level any of them allows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DaldedorAreaSettings
{
    /// <summary>地图区域Id</summary>
    public int areaId;

    public float odds;

    public List<int> aiSettings = new List<int>();

    public List<int> areaTypes = new List<int>();

    #region method
    public float GetOddsInArea()
    {
        return odds;
    }

    // 区域获取精灵ai，-100则为所有随机
    public int GetDaldedorAIId(int areaType = -100)
    {
        // -1 means no AI id is available, for an empty list and also for a type with no match.
        int countAI = aiSettings.Count;
        if (countAI <= 0)
        {
            return -1;
        }

        if (areaType == -100)
        {
            return aiSettings[UnityEngine.Random.Range(0, countAI)];
        }
        else
        {
            countAI = aiSettings.Count;
            List<int> temp = new List<int>();
            // areaTypes is read at the same index as aiSettings; e.g. aiSettings [10, 11, 12] with
            // areaTypes [1, 2, 1] and areaType 1 gives candidates 10 and 12, and one of them is
            // returned at random.
            for (int i = 0; i < countAI; i++)
            {
                int areaId = areaTypes[i];
                if (areaId == areaType)
                {
                    temp.Add(aiSettings[i]);
                }
            }

            countAI = temp.Count;
            if (countAI == 0)
            {
                return -1;
            }
            else
            {
                return temp[UnityEngine.Random.Range(0, countAI)];
            }
        }
    }

    public int GetMaxLvInArea()
    {
        int maxLv = 0;
        DaldedorMgr pm = DaldedorMgr.Instance;
        // Ids that DaldedorMgr can't resolve are skipped; when none resolve, the result stays 0.
        for (int i = 0, max = aiSettings.Count; i < max; i++)
        {
            DaldedorAISettings pas = pm.GetDaldedorAISettings(aiSettings[i]);
            if (pas != null)
            {
                int t = pas.GetMaxLv();
                if (maxLv < t)
                {
                    maxLv = t;
                }
            }
        }

        return maxLv;
    }
    #endregion
}
