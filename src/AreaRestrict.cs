using System;
using System.Collections.Generic;

/// <summary>
/// Saved area restriction: while bRestrict is set the player may only be in allowAreas.
/// </summary>
[Serializable]
public class AreaRestrict
{
    public bool bRestrict;
    public List<GameAreaType> allowAreas = new List<GameAreaType>();
}
