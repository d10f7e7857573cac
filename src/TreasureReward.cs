using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random chest award table (MapManager.treasureReward): each entry is an award id, an amount and a
/// weight; GetReward picks one entry by weight.
/// </summary>
[Serializable]
public class TreasureReward
{
    [Serializable]
    public class RewardItem
    {
        public int rewardId;
        public int amount = 1;
        public int weight = 1;
    }

    public List<RewardItem> rewards = new List<RewardItem>();

    /// <summary>
    /// A new Reward of a weighted random entry, named from the mission award table; null when the
    /// table is empty.
    /// </summary>
    public Reward GetReward()
    {
        int total = 0;
        foreach (RewardItem item in rewards)
        {
            total += Mathf.Max(0, item.weight);
        }
        if (total <= 0)
            return null;
        int roll = UnityEngine.Random.Range(0, total);
        foreach (RewardItem item in rewards)
        {
            int w = Mathf.Max(0, item.weight);
            if (roll < w)
            {
                Reward rew = new Reward();
                rew.rewardId = item.rewardId;
                rew.amount = item.amount;
                rew.rewardName = Localization.Get(MissionManager.Instance.GetAward(item.rewardId).titleKey);
                return rew;
            }
            roll -= w;
        }
        return null;
    }
}
