/// <summary>
/// What BattleMgr does when the action list runs out.
/// </summary>
public enum WhenAcListEmpty
{
    ToPlayTurnCounterAnim,
    ToTurnEnd,
    ToNextTurn,
}
