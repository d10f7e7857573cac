/// <summary>
/// Skill attribute ids; 无 ("none") is 11, the skill data's "no attribute" value (BattleProp.None).
/// </summary>
public enum DaldedorAttributes
{
    无 = 11,
}
