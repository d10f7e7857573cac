/// <summary>
/// UI and map sounds. The number is the index into AudioDataManager.SoundName: entries 0..15 are these,
/// entries 16..43 are BattleSound's (see there).
/// </summary>
public enum SoundType
{
    Click = 0,
    UnClick = 1,
    CenterBolld = 2,
    Achievement = 3,
    SwitchScene = 4,
    ArchiveComplete = 5,
    GameRewarded = 6,
    Sell = 7,
    ReleaseBall = 8,
    ExcalamationMark = 9,
    OpenTreasure = 10,
    SpecialGravel = 11,
    SpecialDiving = 12,
    SpecialFlight = 13,
    TaskStart = 14,
    TaskEnd = 15,
}
