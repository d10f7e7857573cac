/// <summary>
/// Whether a map object or NPC is loaded, and active when loaded.
/// </summary>
public enum LoadState
{
    DoNotLoad,
    LoadAndActive,
    LoadAndInactive,
}
