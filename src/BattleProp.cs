/// <summary>
/// Element of a creature or skill, in the data's attribute numbers 1..11 (index of BattlePkm.appendNum):
/// Wood 1 (grass), Water 2, Wind 3, Fire 4, Soil 5, Machinery 7, Thunder 8, and None 11, the skill data's
/// "no attribute" default.
/// </summary>
public enum BattleProp
{
    Wood = 1,
    Water = 2,
    Wind = 3,
    Fire = 4,
    Soil = 5,
    Machinery = 7,
    Thunder = 8,
    None = 11,
}
