/// <summary>
/// Which dialog an NPC plays.
/// </summary>
public enum NPCDialogType
{
    Default,
    BeforeBattle,
    AfterBattleWinner,
    AfterBattleLoser,
    InterceptTips,
}
