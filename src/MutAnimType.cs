/// <summary>
/// Field-move animations; the name is the animation asset's name.
/// </summary>
public enum MutAnimType
{
    Cut,
    Fly,
    Outfire,
    Smash,
    Surf,
}
