/// <summary>
/// NPC dialog functions, by FunctionUISettings.hashId (UIDialogMenu casts the clicked id). PokeStore is 1:
/// the id chosen here for the store entry; the function settings data must use the same id.
/// </summary>
public enum FunctionUIs
{
    PokeStore = 1,
}
