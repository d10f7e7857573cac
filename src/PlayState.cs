/// <summary>
/// The player character's movement state.
/// </summary>
public enum PlayState
{
    idle,
    walk,
    run,
    bicycle_idle,
    bicycle,
    swim_idle,
    swim,
    fishing,
    fishing_finish,
}
