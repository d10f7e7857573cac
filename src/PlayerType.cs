/// <summary>
/// The player's character.
/// </summary>
public enum PlayerType
{
    Boy,
    Girl,
}
