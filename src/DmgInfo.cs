using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 伤害信息
/// </summary>
[System.Serializable]
public class DmgInfo
{
    //伤害
    public int dmgAmount;
    //伤害类型
    public List<DmgType> dmgTypes = new List<DmgType>();
}
