/// <summary>
/// Battle music and skill sounds. The number is the index into AudioDataManager.SoundName, which SoundType
/// shares: SoundType takes 0..15, these 16..43. Empty is 0, SkillTypeData's "no sound" answer; it is never
/// played.
/// </summary>
public enum BattleSound
{
    Empty = 0,
    CombatMusic = 16,
    BattleSucess = 17,
    BattleFailure = 18,
    Recover = 19,
    Death = 20,
    WoodXL = 21,
    FireXL = 22,
    WaterXL = 23,
    SoilXL = 24,
    OrdPower = 25,
    MachinePower = 26,
    ThunderPower = 27,
    WoodDD = 28,
    FireDD = 29,
    WindDD = 30,
    SoilDD = 31,
    WaterBallistic = 32,
    MachineBallistic = 33,
    ThunderBallistic = 34,
    ClawSJ = 35,
    DaoSJ = 36,
    FireSJ = 37,
    WaterSJ = 38,
    WindSJ = 39,
    SoilSJ = 40,
    GrassHi = 41,
    PhysicalImpact = 42,
    MachineHit = 43,
}
