/// <summary>
/// Battle background, chosen by name.
/// </summary>
public enum FightSceneType
{
    Default,
    Wood,
    Water,
    Wind,
    Fire,
    Machine,
    Thunder,
}
