/*
 * ScriptableObject asset holding area and role node lists; GetMapData hands out the stored list
 * references themselves, not copies.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 这实际上是一个地图数据的可序列话的类
/// </summary>
public class MapData : ScriptableObject {
    public List<MapAreaNodeData> mapAreaDatas;
    public List<MapAreaNodeData> mapRoleDatas;

    public void GetMapData(out List<MapAreaNodeData> areaDats, out List<MapAreaNodeData> roleDats)
    {
        areaDats = this.mapAreaDatas;
        roleDats = this.mapRoleDatas;
    }
}    
