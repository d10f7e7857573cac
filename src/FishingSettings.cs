/*
 * Serializable fishing table for one area that maps a pole type to a weighted random AI id.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

[Serializable]
public class FishingSettings
{
    public int areaId;

    public List<AIPairOdds> setttings = new List<AIPairOdds>();

    public int GetAIId(FishingPole.Enums type)
    {
        // Each AIPairOdds keeps one odds column per pole type, and this index picks the column.
        int deep = 0;

        switch (type)
        {
            case FishingPole.Enums.Shabby:
                deep = 0;
                break;
            case FishingPole.Enums.Nice:
                deep = 1;
                break;
            case FishingPole.Enums.Best:
                deep = 2;
                break;
        }

        float value = UnityEngine.Random.value;

        float temp = 0;
        // Odds are percents summed from the last entry backward against one random value; e.g.
        // with 30 and 50 on the last two entries, values below 0.3 pick the last, below 0.8 the
        // one before, and -1 comes back when no sum exceeds the value.
        for (int i = setttings.Count - 1; i >= 0; i--)
        {
            AIPairOdds aip = setttings[i];
            temp += 0.01f * aip.odds[deep];
            if (value < temp)
            {
                return aip.aiId;
            }
        }

        return -1;
    }
}
