/// <summary>
/// Role of a battle player; Self is 0, the same number as BattlePlayer.Mode.SELF.
/// </summary>
public enum EnumRole
{
    Self = 0,
}
