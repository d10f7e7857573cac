/// <summary>
/// How an animation repeats. Once (MapAnim, FightSearch) and once (RoleManager) are separate values.
/// </summary>
public enum PlayStyle
{
    Once,
    Loop,
    PingPong,
    once,
}
