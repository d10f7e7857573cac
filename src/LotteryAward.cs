using System;

/// <summary>
/// One lottery prize: an item id (else a creature id), how many, its pool and its weight in the pick.
/// </summary>
[Serializable]
public class LotteryAward
{
    public int hashId;
    public int amount;
    /// <summary>Pool id; pool 4 is the rare pool.</summary>
    public int boxAwardId;
    public int weight;
}
