/// <summary>
/// Kind of a skill's effect.
/// </summary>
public enum DamageType
{
    Physical,
    Specific,
    Buff,
}
