/// <summary>
/// Kind of the running battle; NotBattling is 0, the value BattleMgr.mode has before any battle.
/// </summary>
public enum BattleMode
{
    NotBattling = 0,
    Story,
    NPC,
    FieldMonster,
    GodMonster,
    BigChaosFight,
    SpaceTimeGate,
}
