/// <summary>
/// Title shown by the capture tip.
/// </summary>
public enum CapturedTitle
{
    CapANewPkm,
    GetANewPkm,
    GetCeleMonster,
}
