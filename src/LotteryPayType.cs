/// <summary>
/// Currency of a lottery draw.
/// </summary>
public enum LotteryPayType
{
    Gold,
    Diamond,
}
