/// <summary>
/// Kind of a mission reward.
/// </summary>
public enum AwardType
{
    Gold,
    Exp,
    Diamond,
    Item,
    Daldedor,
    AcPoint,
}
