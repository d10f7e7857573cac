/// <summary>
/// Facing of a character. nullDir marks "use the default animation" on NPC data; None means no turn.
/// </summary>
public enum RoleDir
{
    up,
    down,
    left,
    right,
    nullDir,
    None,
}
