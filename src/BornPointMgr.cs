/*
 * Scene singleton that hands GetNearest to its serialized BornPointDataMgr asset, which must be
 * assigned.
 */
using UnityEngine;

/// <summary>
/// 出生点出生辅助类
/// </summary>
public class BornPointMgr : MonoSingleton<BornPointMgr>
{
    [SerializeField]
    private BornPointDataMgr dataMgr;

    public BornPoint GetNearest()
    {
        return dataMgr.GetNearest();
    }
}
