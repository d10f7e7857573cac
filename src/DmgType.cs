/// <summary>
/// Flags of one damage result (kept as a list, not bits).
/// </summary>
public enum DmgType
{
    Physical,
    Specific,
    Double,
    Critical,
    ForceCritical,
    CriticalFailedFromChaos,
    AttUpDmg,
    Restraint,
    AttWeak,
    RemainOneHp,
    OneHitKill,
    OneHitKillFailed,
    Poisoning,
    Burn,
}
