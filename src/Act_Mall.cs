using System;

/// <summary>
/// One row of the activity mall: the award (MissionManager award id) and amount sold, its description and price in
/// one currency.
/// </summary>
[Serializable]
public class Act_Mall
{
    public enum ActMall_PayType
    {
        Gold,
        Diamond,
        Game_Exchang_ticket,
        ST_fragment
    }

    public int id;
    public int amount;
    public string descKey;
    public double price;
    public int awardId;
    public ActMall_PayType payType;
}
