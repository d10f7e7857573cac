/// <summary>
/// Experience curve class of a species (letters A..D).
/// </summary>
public enum ExpRare
{
    A,
    B,
    C,
    D,
}
