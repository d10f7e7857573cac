using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map objects of one map, by game area.
/// </summary>
[Serializable]
public class MutableObjData
{
    public MapAreaType mapArea;
    public List<MutableObjArea> areaDatas = new List<MutableObjArea>();
}
