using UnityEngine;

/// <summary>
/// 排名概率
/// </summary>
[System.Serializable]
public class RankPairOdds
{
    /// <summary>
    /// Serializable, so lists of these pairs can be edited in the Inspector.
    /// </summary>
    public int rank;
    public float odds;
}
