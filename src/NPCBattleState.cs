/// <summary>
/// Whether and how an NPC fights.
/// </summary>
public enum NPCBattleState
{
    DoNotBattle,
    BattleAndGetAwards,
    BattleAndSendMissionParam,
}
