/// <summary>
/// Point in a battle turn at which buffs act.
/// </summary>
public enum BattlePhase
{
    None,
    AfterAttach,
    TurnBegin,
    BeforeAction,
    AfterDamage,
    AfterDodge,
    AfterAction,
    TurnEnd,
}
