using UnityEngine;

/// <summary>
/// 升级当中的信息
/// </summary>
public class LvUpInfo
{
    //升级前的宝可梦数据
    public DaldedorData oldPkm;
    //升级后的宝可梦数据
    public DaldedorData newPkm;
    //获得的经验值
    public int expUped;
}
