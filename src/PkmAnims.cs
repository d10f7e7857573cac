/// <summary>
/// Animation state of a creature in LAN battle.
/// </summary>
public enum PkmAnims
{
    None,
    Idle,
    Enter,
    Exit,
    Attack,
    Wound,
    Dead,
    Abnormal,
    HPBar,
    MdRank,
}
