/// <summary>
/// Stat change shown on a creature.
/// </summary>
public enum SkillMaskType
{
    AbilityUp,
    AbilityDown,
}
