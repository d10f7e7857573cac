/// <summary>
/// What an NPC does for the player.
/// </summary>
public enum RoleFunType
{
    Normal,
    Fight,
    Blockade,
    Task,
}
