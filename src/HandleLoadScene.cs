/// <summary>
/// Static state of the scene loader: bLoading while a scene change runs, bLoadSave when the Play scene
/// is entered from a save slot rather than from a new game.
/// </summary>
public static class HandleLoadScene
{
    public static bool bLoading;
    public static bool bLoadSave;
}
