/*
 * Keeps the fixed data as serialized lists on one asset and lets other code read them through
 * getters, each filling ref or out parameters. Only the loading-tip getter copies its list; every
 * other getter hands back the asset's own list objects, so callers share one set of data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed game data (asset FixedDataMar): loading tips, map objects, NPCs and routes, transfer
/// points, task events and fast travel points. Each getter hands out the stored lists.
/// </summary>
public class FixedDataMar : ScriptableObject
{
    [SerializeField]
    private List<string> loadingTextKeys = new List<string>();
    [SerializeField]
    private List<MutableObjData> mutObjDatas = new List<MutableObjData>();
    [SerializeField]
    private List<MoveCtrlNode> moveDatas = new List<MoveCtrlNode>();
    [SerializeField]
    private List<NPCAreaData> npcAreaDatas = new List<NPCAreaData>();
    [SerializeField]
    private List<TPTwain> tpTwains = new List<TPTwain>();
    [SerializeField]
    private List<PassCheckNode> passCheckNodes = new List<PassCheckNode>();
    [SerializeField]
    private List<MSTwain> msTwains = new List<MSTwain>();
    [SerializeField]
    private List<TaskEventData> taskEventDatas = new List<TaskEventData>();
    [SerializeField]
    private List<FastTravelPoint> fastTravelDatas = new List<FastTravelPoint>();

    public void GetLoadingTextData(ref List<string> keys)
    {
        // A new list each call, so a caller can remove or reorder tips without touching the
        // asset's keys; whatever list the caller passed in is replaced, not filled.
        keys = new List<string>(loadingTextKeys);
    }

    public void GetMutObjData(ref List<MutableObjData> data)
    {
        // The stored list itself: adding or removing entries here changes what every later caller
        // of this getter sees.
        data = mutObjDatas;
    }

    public void GetRoleMarData(ref List<MoveCtrlNode> moves, ref List<NPCAreaData> npcAreas)
    {
        moves = moveDatas;
        npcAreas = npcAreaDatas;
    }

    public void GetTransferData(out List<TPTwain> tps, out List<PassCheckNode> checks, out List<MSTwain> mss)
    {
        tps = tpTwains;
        checks = passCheckNodes;
        mss = msTwains;
    }

    public void GetTaskEventData(out List<TaskEventData> events)
    {
        events = taskEventDatas;
    }

    public void GetFastTravelData(out List<FastTravelPoint> points)
    {
        points = fastTravelDatas;
    }
}
