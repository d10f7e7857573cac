using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floors of the wind city: each use point is a floor (id) with the area and tile where the
/// player arrives on it.
/// </summary>
public class UsePointManager : MonoSingleton<UsePointManager>
{
    public List<UsePoint> points = new List<UsePoint>();

    /// <summary>The floor of the area, or 0 when the area is no floor.</summary>
    public int GetFloor(GameAreaType area)
    {
        foreach (UsePoint p in points)
        {
            if (p.area == area)
                return p.id;
        }
        return 0;
    }

    /// <summary>The arrival point of a floor, or null.</summary>
    public UsePoint GetPoint(int floor)
    {
        foreach (UsePoint p in points)
        {
            if (p.id == floor)
                return p;
        }
        return null;
    }
}
