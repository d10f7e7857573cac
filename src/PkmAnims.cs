/// <summary>
/// Animation state of a creature in LAN battle. Idle is None: the state starts unset, and the
/// battle waits for None (LBattleMgr) or Idle (LBattlePkm) alike.
/// </summary>
public enum PkmAnims
{
    None,
    Idle = None,
    Enter,
    Exit,
    Attack,
    Wound,
    Dead,
    Abnormal,
    HPBar,
    MdRank,
}
