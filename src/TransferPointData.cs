/*
 * Loads transfer, checkpoint, task-event, fast-travel, area-permission and map-grouping tables
 * once in Start, then answers lookups against the current map area and game area. Each pair of
 * transfer data becomes two linked TransferPoint objects, grouped by map area. Each pair of MS
 * data becomes two linked TransferPointX objects in a flat list. A tile lookup finds the point
 * under given coordinates and, through CountPC, sets which entry its partner will use. SetArea
 * changes the current areas, records the area in the current data, reapplies reflection and
 * bicycle rules, and notifies the tips, map name, music and event listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransferManager : MonoBehaviour {
    /// <summary>
    /// Transfer points grouped by map area. There is at most one group per MapAreaType because
    /// AddToAreaTP reuses an existing group.
    /// </summary>
    private List<AreaTPData> atpDatas;
    private List<TPTwain> tpTwains;
    private List<PassCheckNode> checkNodes;
    private List<TaskEventData> taskEventDatas;
    private List<MSTwain> msTwains;
    private List<FastTravelPoint> fastTravelDatas;
    private List<MapAreaNodeData> mapAreaDatas;
    /// <summary>
    /// Second grouping table, searched only after mapAreaDatas has no match; a hit here makes
    /// GetAreaTypeAndID report isArea as false.
    /// </summary>
    private List<MapAreaNodeData> mapRoleDatas;
    private List<GameAreaType> allowFlyAreas;
    private List<GameAreaType> allowreflectionAreas;
    private List<GameAreaType> allowBicycleAreas;
    private List<GameAreaType> allCaveAreas;
    /// <summary>
    /// Linked TransferPointX objects built from msTwains, two per pair, kept in pair order.
    /// </summary>
    private List<TransferPointX> msDatas;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static TransferManager Instance { get; private set; }

    /// <summary>
    /// Starts as TM_Wood at the end of Start and afterwards changes only through SetArea.
    /// </summary>
    public MapAreaType currMapArea { get; private set; }

    public GameAreaType currGameArea { get; private set; }

    void Awake() {
        Instance = this;
    }

    void OnDestroy() {
        Instance = null;
    }

    void Start() {
        // Runs in Start rather than Awake, so ProjFileManager.Instance must already be set by
        // then. The lists filled here are used by later lookups without null checks.
        FixedDataMar fdm = ProjFileManager.Instance.fixedDataMar;
        fdm.GetTransferData(out tpTwains, out checkNodes, out msTwains);
        fdm.GetTaskEventData(out taskEventDatas);
        fdm.GetFastTravelData(out fastTravelDatas);

        AreaAllowMar aam = Resources.Load<AreaAllowMar>("AreaAllowMar");
        aam.GetAreaAllowData(out allowFlyAreas, out allowreflectionAreas, out allowBicycleAreas, out allCaveAreas);

        MapData md = Resources.Load<MapData>("MapData");
        md.GetMapData(out mapAreaDatas, out mapRoleDatas);

        atpDatas = new List<AreaTPData>();
        TransferPoint tp1, tp2;
        // Each pair yields two points that hold each other as correlationPoint. The partner is
        // passed before its own Init, which works because only the reference is stored.
        foreach (TPTwain twain in tpTwains) {
            tp1 = new TransferPoint();
            tp2 = new TransferPoint();
            tp1.Init(twain.tpd1, tp2);
            tp2.Init(twain.tpd2, tp1);
            AddToAreaTP(tp1);
            AddToAreaTP(tp2);
        }
        // The raw pairs are dropped once converted; afterwards only atpDatas is used.
        tpTwains = null;

        msDatas = new List<TransferPointX>();
        TransferPointX tpx1, tpx2;
        foreach (MSTwain twain in msTwains) {
            tpx1 = new TransferPointX();
            msDatas.Add(tpx1);
            tpx2 = new TransferPointX();
            msDatas.Add(tpx2);
            tpx1.Init(twain.msd1, tpx2);
            tpx2.Init(twain.msd2, tpx1);
        }
        msTwains = null;

        // Starting position before any SetArea call. SetArea's side effects (tips, music, event,
        // permissions) are not run for this initial value.
        currMapArea = MapAreaType.TM_Wood;
        currGameArea = GameAreaType.WO_T1_H1_L2;
    }

    /// <summary>
    /// Searches the groups one by one for tp.mapArea and appends to the match. On the first sight
    /// of a map area it creates a new group, so groups keep the order in which areas first appear.
    /// </summary>
    private void AddToAreaTP(TransferPoint tp) {
        foreach (AreaTPData data in atpDatas) {
            if (data.mMapArea == tp.mapArea) {
                data.transferPoints.Add(tp);
                return;
            }
        }
        AreaTPData atpData = new AreaTPData(tp.mapArea);
        atpDatas.Add(atpData);
        atpData.transferPoints.Add(tp);
    }

    /// <summary>
    /// All four checks test whether currGameArea is in a list loaded from AreaAllowMar, so they
    /// follow the last SetArea.
    /// </summary>
    public bool IsAllowFly() {
        return allowFlyAreas.Contains(currGameArea);
    }

    public bool IsAllowReflection() {
        return allowreflectionAreas.Contains(currGameArea);
    }

    public bool IsAllowBicycle() {
        return allowBicycleAreas.Contains(currGameArea);
    }

    public bool IsInCave() {
        return allCaveAreas.Contains(currGameArea);
    }


    /// <summary>
    /// Switches reflection on or off for the player and any henchman to match the current area. The
    /// bicycle is only taken away when disallowed and is never granted here. Does nothing when no
    /// PlayerControl exists.
    /// </summary>
    public void CheckPlayerPermission() {
        PlayerControl pc = PlayerControl.Instance;
        if (pc == null) return;

        if (IsAllowReflection()) {
            pc.AddRoleReflection();
            if (pc.henchman != null) {
                pc.henchman.AddRoleReflection();
            }
        } else {
            pc.RemoveRoleReflection();
            if (pc.henchman != null) {
                pc.henchman.RemoveRoleReflection();
            }
        }

        if (!IsAllowBicycle()) {
            Panel_Control.Instance.ResetBicycleBtn(false);	// 禁止骑自行车
            pc.CancelBicycle();
        }
    }

    /// <summary>
    /// Returns the first entry that matches both areas, or null when none does.
    /// </summary>
    public FastTravelPoint GetFastTravelPoint(MapAreaType mapArea, GameAreaType gameArea) {
        foreach (FastTravelPoint ftp in fastTravelDatas) {
            if (ftp.mapArea == mapArea && ftp.gameArea == gameArea) {
                return ftp;
            }
        }
        return null;
    }

    /// <summary>
    /// The first node containing area1 decides the answer, with map-area nodes searched before role
    /// nodes. Example: area1 only in node A and area2 only in node B gives false. area1 in no node
    /// also gives false.
    /// </summary>
    public bool CheckInSameMapPoint(GameAreaType area1, GameAreaType area2) {
        foreach (MapAreaNodeData data in mapAreaDatas) {
            if (data.gameAreasList.Contains(area1)) {
                return data.gameAreasList.Contains(area2);
            }
        }
        foreach (MapAreaNodeData data in mapRoleDatas) {
            if (data.gameAreasList.Contains(area1)) {
                return data.gameAreasList.Contains(area2);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the stored list of the first node holding area, not a copy, so a caller that edits
    /// it changes the table. Returns null when no node holds it.
    /// </summary>
    public List<GameAreaType> GetMapPointAreas(GameAreaType area) {
        foreach (MapAreaNodeData data in mapAreaDatas) {
            if (data.gameAreasList.Contains(area)) {
                return data.gameAreasList;
            }
        }
        foreach (MapAreaNodeData data in mapRoleDatas) {
            if (data.gameAreasList.Contains(area)) {
                return data.gameAreasList;
            }
        }
        return null;
    }

    /// <summary>
    /// Reports through the ref parameters which table matched and its kID, and returns true on a
    /// match. On false neither ref value is changed. Outside both tables, area values from 575 to
    /// 599 are still reported as a map area with kID 10.
    /// </summary>
    public bool GetAreaTypeAndID(GameAreaType area, ref bool isArea, ref int kID) {
        foreach (MapAreaNodeData data in mapAreaDatas) {
            if (data.gameAreasList.Contains(area)) {
                isArea = true;
                kID = data.kID;
                return true;
            }
        }
        foreach (MapAreaNodeData data in mapRoleDatas) {
            if (data.gameAreasList.Contains(area)) {
                isArea = false;
                kID = data.kID;
                return true;
            }
        }
        int id = (int)area;
        if (id >= 575 && id <= 599) {
            isArea = true;
            kID = 10;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The indexes are positions in mapAreaDatas and mapRoleDatas, not kID values, and an
    /// out-of-range index throws. Lists are joined in order and duplicates are kept. Either array
    /// may be null to skip that table.
    /// </summary>
    public List<GameAreaType> GetGameAreas(int[] aArr, int[] rArr) {

        List<GameAreaType> gas = new List<GameAreaType>();
        if (aArr != null) {
            foreach (int n in aArr) {
                gas.AddRange(mapAreaDatas[n].gameAreasList);
            }
        }

        if (rArr != null) {
            foreach (int n in rArr) {
                gas.AddRange(mapRoleDatas[n].gameAreasList);
            }
        }
        return gas;
    }


    /// <summary>
    /// Builds the localization key from kID: map areas use 100001 + kID and role entries use 101001
    /// + kID. For example, kID 3 gives k100004 or k101004. Areas found in neither table give ???.
    /// </summary>
    public string GetGameAreaName(GameAreaType area) {
        bool isAreaType = true;
        int kID = 0; ;
        if (GetAreaTypeAndID(area, ref isAreaType, ref kID)) {
            if (isAreaType) {
                return Localization.Get("k" + (100001 + kID));
            }
            return Localization.Get("k" + (101001 + kID));
        }
        return "???";
    }

    /// <summary>
    /// Searches only the group for currMapArea, and the first point with an entry at (x, y) wins.
    /// CountPC is called with that entry's index, so the partner's posCount changes as a side
    /// effect before the point is returned.
    /// </summary>
    public TransferPoint GetTPByPoint(int x, int y) {
        foreach (AreaTPData data in atpDatas) {
            if (data.mMapArea == currMapArea) {
                foreach (TransferPoint tp in data.transferPoints) {
                    int pcount = tp.mapPosList.Count;
                    MapPoint pt;
                    for (int i = 0; i < pcount; i++) {
                        pt = tp.mapPosList[i];
                        if (pt.x == x && pt.y == y) {
                            tp.CountPC(i);
                            return tp;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search over msDatas, filtered on each point's inArea. It also updates the partner's
    /// posCount through CountPC.
    /// </summary>
    public TransferPointX GetTPByPointX(int x, int y) {
        foreach (TransferPointX tp in msDatas) {
            if (tp.mapArea == currMapArea) {
                int count = tp.mapPosList.Count;
                MapPoint pt;
                for (int i = 0; i < count; i++) {
                    pt = tp.mapPosList[i];
                    if (pt.x == x && pt.y == y) {
                        tp.CountPC(i);
                        return tp;
                    }
                }
            }
        }
        return null;
    }

    public void SetArea(TransferPoint tp) {
        SetArea(tp.mapArea, tp.gameArea);
    }


    /// <summary>
    /// The current areas are set first because CheckPlayerPermission reads currGameArea through the
    /// IsAllow checks; the other order would apply the previous area's rules.
    /// </summary>
    public void SetArea(MapAreaType mArea, GameAreaType gArea) {
        currMapArea = mArea;
        currGameArea = gArea;
        TileMapTipsMgr.Instance.LoadItems(gArea, mArea);
        MapManager.Instance.ShowAreaName(currGameArea);

        ActionGameArea(mArea, gArea);
        CheckPlayerPermission();

        AudioManager.Instance.BGMAudioPlay(gArea);//播放背景音乐
        EventManager.TriggerEvent("MOE_SET_AREA", gArea);
    }

    /// <summary>
    /// Adds gameArea to the MapActNode for mapArea in DataManager.I.currData, creating the node
    /// when absent. An area already listed is not added again.
    /// </summary>
    private void ActionGameArea(MapAreaType mapArea, GameAreaType gameArea) {
        List<MapActNode> ll = DataManager.I.currData.mapActAreas;
        MapActNode man = null;
        foreach (MapActNode n in ll) {
            if (n.mapArea == mapArea) {
                man = n;
                if (!n.actionAreas.Contains(gameArea)) {
                    n.actionAreas.Add(gameArea);
                }
                break;
            }
        }
        if (man == null) {
            man = new MapActNode();
            man.mapArea = mapArea;
            man.actionAreas = new List<GameAreaType>();
            man.actionAreas.Add(gameArea);
            ll.Add(man);
        }

    }

    /// <summary>
    /// True only if a node for mapArea exists and lists gameArea, as recorded by ActionGameArea.
    /// </summary>
    public bool CheckAreaAction(MapAreaType mapArea, GameAreaType gameArea) {
        List<MapActNode> ll = DataManager.I.currData.mapActAreas;
        foreach (MapActNode n in ll) {
            if (n.mapArea == mapArea) {
                return n.actionAreas.Contains(gameArea);
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on both currMapArea and the event ID; returns null when none matches.
    /// </summary>
    public PassCheckNode GetPCNodeByID(int eID) {
        foreach (PassCheckNode node in checkNodes) {
            if (node.mapArea == currMapArea && node.mEventID == eID) {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored taskIDs list of the first matching event in the current map area, or
    /// null.
    /// </summary>
    public List<int> GetTaskEventData(int eID) {
        foreach (TaskEventData data in taskEventDatas) {
            if (data.mapArea == currMapArea) {
                foreach (TENodeData tnd in data.tenDatas) {
                    if (tnd.mEventID == eID) {
                        return tnd.taskIDs;
                    }
                }
            }
        }
        return null;
    }
}


/// <summary>
/// One group per map area, built by TransferManager.AddToAreaTP.
/// </summary>
public class AreaTPData {
    public List<TransferPoint> transferPoints;

    public AreaTPData(MapAreaType area) {
        mMapArea = area;
        transferPoints = new List<TransferPoint>();
    }

    public MapAreaType mMapArea {
        get;
        private set;
    }
}

/// <summary>
/// Variant whose data also carry a destination map area. Init sets both correlationPoint and
/// correlationPointX to the partner, so the base CountPC also moves the partner's index.
/// </summary>
public class TransferPointX : TransferPoint {

    public TransferPointX() : base() { }

    public MapAreaType toArea {
        get;
        private set;
    }

    public TransferPointX correlationPointX {
        get;
        private set;
    }

    /// <summary>
    /// mapArea comes from data.inArea, which is the field GetTPByPointX filters on. Calls after the
    /// first are ignored once bInit is set.
    /// </summary>
    public void Init(MSData data, TransferPointX tp) {
        if (bInit) return;
        bInit = true;
        mapArea = data.inArea;
        toArea = data.toArea;
        gameArea = data.gameArea;
        mapPosList = new List<MapPoint>();
        mapPosList.AddRange(data.points);
        mEnterDir = data.mEnterDir;
        mLeaveDir = data.mLeaveDir;
        reachActive = data.reachActive;
        isQuickReturnPos = data.isQuickReturnPos;
        correlationPoint = tp;
        correlationPointX = tp;
    }
}

// 传送点
public class TransferPoint {
    /// <summary>
    /// Makes Init one-shot; TransferPointX.Init checks it too.
    /// </summary>
    protected bool bInit = false;
    private int _posCount;

    public TransferPoint() { }

    //地图区域
    public MapAreaType mapArea {
        get;
        protected set;
    }
    //游戏区域
    public GameAreaType gameArea {
        get;
        protected set;
    }

    // 传送点的几对点
    // 在传送点可能对应多对坐标点，数组中应该已经根据角色走向排好序
    public List<MapPoint> mapPosList {
        get;
        protected set;
    }
    // 离开地图方向
    public RoleDir mLeaveDir {
        get;
        protected set;
    }
    // 进入地图方向
    public RoleDir mEnterDir {
        get;
        protected set;
    }
    // 人物运动状态
    public PlayState rolePlayState {
        get;
        set;
    }
    // 到达后地图动画
    public bool reachActive {
        get;
        set;
    }
    // 对应传送点
    public TransferPoint correlationPoint {
        get;
        protected set;
    }

    public bool isQuickReturnPos {
        get;
        protected set;
    }

    /// <summary>
    /// Values at or above the entry count are clamped to the last index. Smaller values, including
    /// negatives, are stored as given. The setter reads mapPosList, so it only works after Init.
    /// </summary>
    public int posCount {
        get {
            return _posCount;
        }
        set {
            if (value >= mapPosList.Count) {
                _posCount = mapPosList.Count - 1;
            } else {
                _posCount = value;
            }
        }
    }

    /// <summary>
    /// Copies the points into a new list, so later edits of the TPData list do not affect this
    /// point. A second call is ignored.
    /// </summary>
    public void Init(TPData data, TransferPoint tp) {
        if (bInit) return;
        bInit = true;
        mapArea = data.mapArea;
        gameArea = data.gameArea;
        mapPosList = new List<MapPoint>();
        mapPosList.AddRange(data.points);
        mEnterDir = data.mEnterDir;
        mLeaveDir = data.mLeaveDir;
        reachActive = data.reachActive;
        isQuickReturnPos = data.isQuickReturnPos;
        correlationPoint = tp;
    }

    //通过坐标计数
    public void CountPC(int pc) {
        // Maps the chosen entry here to the entry at the same relative position on the partner.
        // Example: with 3 entries here, pc = 1 gives cc = 0.25 and mp = 0.5, so a partner with 4
        // entries gets posCount 2. pc = 2 gives mp = 0.75 and partner index 3.
        posCount = pc;
        float cc = 1f / (mapPosList.Count + 1);
        float mp = (posCount + 1) * cc;
        if (mp > 1f) {
            mp = 1f;
        }
        correlationPoint.posCount = (int)(mp * correlationPoint.mapPosList.Count);
    }

    // 返回进入地图的坐标
    public MapPoint GetEnterPos() {
        // Returns the entry chosen by posCount, which is set by the partner's CountPC and starts
        // at 0.
        return mapPosList[posCount];
    }
}






[System.Serializable]
public struct MapPoint {
    public int x;
    public int y;

    public MapPoint(int x, int y) {
        this.x = x;
        this.y = y;
    }
}
#region 存储结构
/// <summary>
/// Serializable records. The TPTwain and MSTwain pairs come from FixedDataMar.GetTransferData, and
/// TransferManager.Start turns each pair into two linked points.
/// </summary>
[System.Serializable]
public class TPData {
    // 区域
    public MapAreaType mapArea;
    // 区域
    public GameAreaType gameArea;
    // 坐标
    public List<MapPoint> points;
    // 离开地图方向
    public RoleDir mLeaveDir;
    // 进入地图方向
    public RoleDir mEnterDir;

    public bool reachActive;

    public bool isQuickReturnPos;

}

[System.Serializable]
public class TPTwain {

    public TPData tpd1;

    public TPData tpd2;
}


/// <summary>
/// Found by GetPCNodeByID using the map area and event ID.
/// </summary>
[System.Serializable]
public class PassCheckNode {
    public MapAreaType mapArea;

    public int mEventID;

    public PassNodeData data1;

    public PassNodeData data2;
}

[System.Serializable]
public class PassNodeData {
    public GameAreaType gameArea;
    public RoleDir handleDir;
}

[System.Serializable]
public class TaskEventData {
    public MapAreaType mapArea;

    public List<TENodeData> tenDatas;
}
[System.Serializable]
public class TENodeData {
    public int mEventID;
    public List<int> taskIDs;
}

[System.Serializable]
public class MSData {

    public MapAreaType inArea;

    public MapAreaType toArea;

    public GameAreaType gameArea;

    public List<MapPoint> points;

    public RoleDir mLeaveDir;

    public RoleDir mEnterDir;

    public bool reachActive;

    public bool isQuickReturnPos;



}

[System.Serializable]
public class MSTwain {

    public MSData msd1;

    public MSData msd2;
}
#endregion

[System.Serializable]
public class MapActNode {

    public MapAreaType mapArea;

    public List<GameAreaType> actionAreas;


    public MapActNode() { }

    /// <summary>
    /// Copies actionAreas into a new list, so the copy can change without touching the original.
    /// </summary>
    public MapActNode Clone() {
        MapActNode newman = new MapActNode();
        newman.mapArea = mapArea;
        newman.actionAreas = new List<GameAreaType>();
        foreach (GameAreaType a in actionAreas) {
            newman.actionAreas.Add(a);
        }
        return newman;
    }

}

[System.Serializable]
public class MapAreaNodeData {

    public int kID;

    public List<GameAreaType> gameAreasList;

}


//快速旅行点
[System.Serializable]
public class FastTravelPoint {

    public MapAreaType mapArea;

    public GameAreaType gameArea;

    public RoleDir roleDir;

    public int x;
    public int y;

    /// <summary>
    /// Copies each field into a new instance.
    /// </summary>
    public FastTravelPoint Clone() {
        FastTravelPoint newman = new FastTravelPoint();
        newman.mapArea = mapArea;
        newman.gameArea = gameArea;
        newman.roleDir = roleDir;
        newman.x = x;
        newman.y = y;
        return newman;
    }
}
