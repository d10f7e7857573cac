using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 检查表格文件
/// </summary>
public class FightCheckDat : ScriptableObject
{
    //地区划分数据
    public List<GameAreaType> fsWoodAreas;        //木地区
    /// <summary>
    /// Each list groups GameAreaType values under one region type, set on the asset.
    /// </summary>
    public List<GameAreaType> fsWaterAreas;       //水地区
    public List<GameAreaType> fsWindAreas;        //风地区
    public List<GameAreaType> fsFireAreas;        //火地区
    public List<GameAreaType> fsCityAreas;        //城市区
    public List<GameAreaType> fsCaveAreas;        //山洞区
    public List<GameAreaType> fsMacAreas;         //桃源
    public List<GameAreaType> fsThuAreas;         //雷地区
}
