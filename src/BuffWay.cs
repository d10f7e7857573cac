/// <summary>
/// How Buff_ForCountHp changes HP.
/// </summary>
public enum BuffWay
{
    None,
    Same,
    ReduceToSame,
    GetSelfHalfHp,
    GetSelfHpForTenTurn,
    AttackAndGetHp,
}
