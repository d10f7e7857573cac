/// <summary>
/// Creature type ids (same numbers as the data's attribute) that BattlePkm checks for immunities.
/// </summary>
public enum AttributeInBattle
{
    Iceberg = 2,
    Fire = 4,
    Poson = 7,
}
