/// <summary>
/// Tile maps; the name is the map asset's name. Undefined is no map.
/// </summary>
public enum MapAreaType
{
    Undefined,
    TM_Wood,
    TM_Machinery,
    TM_naimei,
    TM_Suidao,
    TM_Water,
    TM_Wind,
    TM_Fire,
}
