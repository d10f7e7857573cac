using System;
using UnityEngine;

/// <summary>
/// One award taken from a chest: paid with MissionManager.ApplyAwards(rewardId, amount).
/// </summary>
[Serializable]
public class Reward
{
    public string rewardName;
    public int rewardId;
    public int amount;
}
