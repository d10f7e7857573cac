using UnityEngine;

/// <summary>
/// 排名比例
/// </summary>
[System.Serializable]
public class RankPairScale
{
    //排名
    public int rank;
    //比例
    public float scale;
}
