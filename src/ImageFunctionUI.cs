/// <summary>
/// NPC dialog functions checked by id (FunctionUISettings.hashId). Enter_UnionHead is 2: the id chosen here
/// for the union-head entry, apart from FunctionUIs.PokeStore (1); the function settings data must use it.
/// </summary>
public enum ImageFunctionUI
{
    Enter_UnionHead = 2,
}
