/// <summary>
/// How a skill action ended (LAN battle).
/// </summary>
public enum SkillActionEndType
{
    None,
    Skip,
    Damage,
    Buff,
    DodgeBuff,
    DodgeDamage,
}
