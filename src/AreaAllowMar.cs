using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which game areas allow flying, show reflections, allow the bicycle and are caves
/// (Resources "AreaAllowMar", read by TransferManager.Start).
/// </summary>
public class AreaAllowMar : ScriptableObject
{
    public List<GameAreaType> flyAreas = new List<GameAreaType>();
    public List<GameAreaType> reflectionAreas = new List<GameAreaType>();
    public List<GameAreaType> bicycleAreas = new List<GameAreaType>();
    public List<GameAreaType> caveAreas = new List<GameAreaType>();

    public void GetAreaAllowData(out List<GameAreaType> fly, out List<GameAreaType> reflection, out List<GameAreaType> bicycle, out List<GameAreaType> cave)
    {
        fly = flyAreas;
        reflection = reflectionAreas;
        bicycle = bicycleAreas;
        cave = caveAreas;
    }
}
