using System;
using System.Collections.Generic;

/// <summary>
/// One lottery box (1 gold single, 2 gold ten, 3 diamond single, 4 diamond ten): its price and the award pools drawn from.
/// </summary>
[Serializable]
public class Lottery_box
{
    public int id;
    /// <summary>Price in gold or diamonds; the draw needs a balance strictly greater.</summary>
    public int amount;
    /// <summary>Award pools (LotteryAward.boxAwardId) merged for the weighted pick.</summary>
    public List<int> boxAwardIds = new List<int>();
}
