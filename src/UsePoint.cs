/*
 * Plain data: an id, map and area types, and x and y values.
 */
using UnityEngine;

public class UsePoint
{
    public int id;
    public MapAreaType map;
    public GameAreaType area;
    public int x;
    public int y;
}
