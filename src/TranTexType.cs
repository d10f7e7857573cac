/// <summary>
/// Index into AreaTransition.textures, in that array's order.
/// </summary>
public enum TranTexType
{
    Accsee = 0,
    Fly = 1,
}
