/// <summary>
/// Who chooses a battle creature's actions; None (0, the field default) means the player.
/// </summary>
public enum PkmAIMode
{
    None = 0,
    Auto,
    UseSettings,
}
