using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lottery data (assets/data/LotteryManager): the boxes and the award pools; loaded once on first use.
/// </summary>
public class LotteryManager : ScriptableObject
{
    private static LotteryManager _instance;
    public static LotteryManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = Resources.Load<LotteryManager>("LotteryManager");
            return _instance;
        }
    }

    [SerializeField]
    private List<Lottery_box> boxes = new List<Lottery_box>();

    [SerializeField]
    private List<LotteryAward> awards = new List<LotteryAward>();

    /// <summary>Returns null for an unknown id.</summary>
    public Lottery_box GetBox(int id)
    {
        for (int i = 0; i < boxes.Count; i++)
        {
            if (boxes[i].id == id)
                return boxes[i];
        }
        return null;
    }

    /// <summary>The awards of one pool, in data order.</summary>
    public List<LotteryAward> GetLotteryAward(int boxAwardId)
    {
        List<LotteryAward> list = new List<LotteryAward>();
        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].boxAwardId == boxAwardId)
                list.Add(awards[i]);
        }
        return list;
    }
}
