/// <summary>
/// How an animation repeats. Once (MapAnim, FightSearch) and once (RoleManager's MoveCtrlNode) are one
/// value under two names: FightSearch sets Once on the path that MoveCtrlNode walks as once.
/// </summary>
public enum PlayStyle
{
    Once,
    Loop,
    PingPong,
    once = Once,
}
