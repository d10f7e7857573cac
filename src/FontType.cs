/// <summary>
/// Index into GameUIControl.fonts, in that list's order.
/// </summary>
public enum FontType
{
    Boldface = 0,
    Cartoon = 1,
}
