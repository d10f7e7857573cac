/// <summary>
/// Rarity of a species: Rare 1 .. UltraRare 4 (Panel_Details.GetRare uses the same numbers; capture odds
/// read index rare + 3).
/// </summary>
public enum PkmRare
{
    Rare = 1,
    HighRare = 2,
    SuperRare = 3,
    UltraRare = 4,
}
