/// <summary>
/// Buttons of the battle menu.
/// </summary>
public enum FSelectType
{
    Fight,
    Elves,
    Recover,
    Catch,
    Runaway,
}
