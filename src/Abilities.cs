/// <summary>
/// A creature's six stats; the numbers are the stat rows' order (UIAbilityMenu, DaldedorAbility casts the row index).
/// </summary>
public enum Abilities
{
    Health = 0,
    Attack = 1,
    Defence = 2,
    SpecificAttack = 3,
    SpecificDefence = 4,
    Speed = 5,
}
