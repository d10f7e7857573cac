/// <summary>
/// Kind of a changeable map object; the name is the prefab name when the data gives none.
/// </summary>
public enum MutObjType
{
    Task,
    Treasure,
    Smash,
    EventNode,
    Push,
}
