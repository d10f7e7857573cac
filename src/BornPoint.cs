/*
 * Serializable spawn point holding a map, a game area and integer x, y coordinates.
 */
using UnityEngine;

/// <summary>
/// 出生点数据管理
/// </summary>
[System.Serializable]
public class BornPoint
{
    public MapAreaType map;

    public GameAreaType area;

    public int x;

    public int y;
}
