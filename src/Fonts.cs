/// <summary>
/// Font choice on SetLabelFont (simhei maps to FontType.Boldface, cartoon to FontType.Cartoon).
/// </summary>
public enum Fonts
{
    simhei,
    cartoon,
}
