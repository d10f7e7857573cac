/*
 * Keeps the registered roles and the NPCs configured per map area and game area. Start reads the
 * configuration once as a tree of map area, game area and NPC entries, and the query methods walk
 * that tree. LoadAreaNPC and DestroyAreaNPC run as coroutines that share bLoadingNPC, bDeleteNPC
 * and npcDeleteCount: a destroy waits for a prefab load in flight, and a load abandons itself once
 * a destroy has begun after it started. Spawned NPCs are tracked in rcCurrNPCs, keyed by their
 * config entry, and the save helpers read and restore them by name key. MoveCtrlNode steps an NPC
 * through a list of moves.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region 移动捕获节点(NPC循环移动)
/// <summary>
/// A move sequence walked by Next. index is the position of the last returned entry and bReverse
/// the current walking direction. Reverse rewrites the stored moves' directions in place, so each
/// NPC should step its own Clone.
/// </summary>
[Serializable]
public class MoveCtrlNode
{
    public PlayStyle playStyle;
    
    public List<MoveCtrlData> moveDatas;

    public MoveCtrlNode()
    {
        this.moveDatas = new List<MoveCtrlData>();
    }

    public int index { get; set; }

    public bool bReverse { get; set; }

    /// <summary>
    /// Puts index one step outside the list, so the next call to Next lands on the first entry in
    /// the current direction: going forward, -1 becomes 0; going in reverse with 4 moves, 4 becomes
    /// 3.
    /// </summary>
    public void Reset()
    {
        if (bReverse)
        {
            index = moveDatas.Count;
        }
        else
        {
            index = -1;
        }
    }

    /// <summary>
    /// Moves index one step in the current direction and returns that move. It returns null when
    /// the list is empty, before index changes, and in once mode when a run passes its end.
    /// </summary>
    public MoveCtrlData Next()
    {
        if (moveDatas.Count < 1)
        {
            return null;
        }

        // In once mode index keeps moving on every call past the end, so a finished run needs
        // Reset before it can be replayed.
        if (playStyle == PlayStyle.once)
        {
            if (!bReverse)
            {
                index += 1;
                if (index >= moveDatas.Count)
                {
                    return null;
                }
            }
            else
            {
                index -= 1;
                if (index < 0)
                {
                    return null;
                }
            }
        }
        else if (playStyle == PlayStyle.Loop)
        {
            // Loop mode wraps: forward past the last entry restarts at 0, and reverse before 0
            // restarts at the last entry.
            if (!bReverse)
            {
                index += 1;
                if (index >= moveDatas.Count)
                {
                    index = 0;
                }
            }
            else
            {
                index -= 1;
                if (index < 0)
                {
                    index = moveDatas.Count - 1;
                }
            }
        }
        else if (playStyle == PlayStyle.PingPong)
        {
            // At an end, PingPong clamps index back and flips direction, so the end move is
            // returned twice in a row. With 3 moves going forward from index 2, index becomes 3,
            // is set back to 2 and reversed, and moveDatas[2] is returned again; the next call
            // returns index 1.
            if (!bReverse)
            {
                index += 1;
                if (index >= moveDatas.Count)
                {
                    index = moveDatas.Count - 1;
                    Reverse();
                }
            }
            else
            {
                index -= 1;
                if (index < 0)
                {
                    index = 0;
                    Reverse();
                }
            }
        }
        return moveDatas[index];
    }

    /// <summary>
    /// Toggles the walking direction and passes each stored move's roleDir through
    /// RoleBase.DirectionReverse, so a path walked backwards also faces the opposite way. It
    /// changes the MoveCtrlData objects themselves, and calling it twice restores them.
    /// </summary>
    public void Reverse()
    {
        bReverse = !bReverse;
        foreach (MoveCtrlData data in moveDatas)
        {
            data.roleDir = RoleBase.DirectionReverse(data.roleDir);
        }
    }

    /// <summary>
    /// Deep copy: each MoveCtrlData is cloned, so Reverse on the copy leaves this node's directions
    /// as they are. index and bReverse carry over, so the copy resumes at the same point.
    /// </summary>
    public MoveCtrlNode Clone()
    {
        MoveCtrlNode temp = new MoveCtrlNode();
        temp.playStyle = this.playStyle;
        foreach (MoveCtrlData mData in moveDatas)
        {
            temp.moveDatas.Add(mData.Clone());
        }
        temp.index = this.index;
        temp.bReverse = this.bReverse;
        return temp;
    }
}

[Serializable]
public class MoveCtrlData
{
    public RoleDir roleDir;
    public int step;
    public float standTime;

    /// <summary>
    /// standTime defaults to 0.1 when the caller gives none.
    /// </summary>
    public MoveCtrlData(RoleDir dir, int step, float sdTime = 0.1f)
    {
        this.roleDir = dir;
        this.step = step;
        this.standTime = sdTime;
    }

    public MoveCtrlData Clone()
    {
        return new MoveCtrlData(roleDir, step, standTime);
    }
}
#endregion

public class IgnoreCollision
{
    public bool bIgnore;
    public bool bApplyAll;
    public List<RoleBase> ignoreList;

    public IgnoreCollision()
    {
        // ignoreList starts as an empty list, not null.
        ignoreList = new List<RoleBase>();
    }
}


public class RoleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake runs and after this
    /// object is destroyed.
    /// </summary>
    private static RoleManager instance;
    private List<RoleBase> rolesList;
    /// <summary>
    /// Filled through the ref call in Start; the NPC lookups below iterate npcAreaDatas, so they
    /// depend on Start having run.
    /// </summary>
    private List<MoveCtrlNode> moveDatas;
    private List<NPCAreaData> npcAreaDatas;

    private TransferManager tranMar;
    private Transform npcContainer;
    private Transform preContainer;
    /// <summary>
    /// bLoadingNPC is true while a prefab load is in flight and bDeleteNPC while a destroy pass
    /// runs. npcDeleteCount counts destroy requests, which lets a load tell whether a destroy began
    /// after it started.
    /// </summary>
    private bool bLoadingNPC;
    private bool bDeleteNPC;
    private int npcDeleteCount;

    /// <summary>
    /// rolePres caches one inactive template per NPCType under preContainer. rcCurrNPCs maps each
    /// spawned NPC's config entry to its live instance.
    /// </summary>
    private Dictionary<NPCType, GameObject> rolePres;
    private Dictionary<NPCCData, NPCBase> rcCurrNPCs;

    public static RoleManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool npcLoadSave { get; set; }

    void Awake()
    {
        instance = this;
        rolesList = new List<RoleBase>();
        rolePres = new Dictionary<NPCType, GameObject>();
        rcCurrNPCs = new Dictionary<NPCCData, NPCBase>();
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        ProjFileManager.Instance.fixedDataMar.GetRoleMarData(ref moveDatas, ref npcAreaDatas);
        tranMar = TransferManager.Instance;
        npcContainer = new GameObject("AllNPC").transform;
        // Both containers survive scene loads, so cached templates and spawned NPCs stay until
        // they are destroyed explicitly.
        DontDestroyOnLoad(npcContainer);
        preContainer = new GameObject("AllPre").transform;
        DontDestroyOnLoad(preContainer);
    }

    #region 游戏角色及碰撞相关
    /// <summary>
    /// Registers a role once; a repeated add is ignored. Registered roles are kept across scene
    /// loads, and they are the set that the collision, point and grass checks scan.
    /// </summary>
    public void AddRole(RoleBase role)
    {
        if (!rolesList.Contains(role))
        {
            rolesList.Add(role);
            DontDestroyOnLoad(role.gameObject);
        }
    }

    public void RemoveRole(RoleBase role)
    {
        rolesList.Remove(role);
    }

    /// <summary>
    /// Each collision overload returns true at the first registered role that reports a hit, and
    /// false when the list is empty or no role hits.
    /// </summary>
    public bool CheckRoleCollision(RoleBase role, int x, int y)
    {
        foreach (RoleBase role2 in rolesList)
        {
            if (role2.CheckCollision(role, x, y))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckRoleCollision(int x, int y)
    {
        foreach (RoleBase role2 in rolesList)
        {
            if (role2.CheckCollision(x, y))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan, but only roles whose inLayer equals layer are tested.
    /// </summary>
    public bool CheckRoleCollision(int x, int y, int layer)
    {
        foreach (RoleBase role2 in rolesList)
        {
            if (role2.inLayer == layer && role2.CheckCollision(x, y))
                return true;
        }
        return false;
    }

    public bool CheckRoleInPoint(int x, int y)
    {
        foreach (RoleBase role2 in rolesList)
        {
            if (role2.IsInPoint(x, y))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first registered role whose tile is (x, y). The search stops at that role: if
    /// its GameObject is inactive the result is null, even when a later role shares the tile.
    /// </summary>
    public RoleBase GetRoleInPoint(int x, int y)
    {
        foreach (RoleBase role in rolesList)
        {
            if (role.tX == x && role.tY == y)
            {
                if (role.gameObject.activeSelf)
                    return role;
                return null;
            }
        }
        return null;
    }

    #endregion

    #region NPC相关

    /// <summary>
    /// Linear search; the first entry for the map area wins, and null means that map area has no
    /// config.
    /// </summary>
    private NPCAreaData GetNPCAreaData(MapAreaType mArea)
    {
        foreach (NPCAreaData area in npcAreaDatas)
        {
            if (area.mapArea == mArea)
            {
                return area;
            }
        }
        return null;
    }

    private NPCArea GetNPCArea(MapAreaType mArea, GameAreaType gArea)
    {
        NPCAreaData mapData = GetNPCAreaData(mArea);
        if (mapData == null)
            return null;

        foreach (NPCArea gData in mapData.areaDatas)
        {
            if (gData.gameArea == gArea)
            {
                return gData;
            }
        }
        return null;
    }

    /// <summary>
    /// Same two-level search as GetNPCArea, but returns only the entry list, or null when either
    /// level is missing.
    /// </summary>
    private List<NPCCData> GetNPCCData(MapAreaType mArea, GameAreaType gArea)
    {
        NPCAreaData mapData = GetNPCAreaData(mArea);
        if (mapData == null)
            return null;

        foreach (NPCArea gData in mapData.areaDatas)
        {
            if (gData.gameArea == gArea)
            {
                return gData.npccDatas;
            }
        }
        return null;
    }

    /// <summary>
    /// The Get…NPCData filters walk every map area and game area and keep entries by roleFunType.
    /// Each call builds a new list, but the entries in it are the shared config objects.
    /// </summary>
    public List<NPCCData> GetBlockadeNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                foreach (NPCCData nData in gData.npccDatas)
                {
                    if (nData.roleFunType == RoleFunType.Blockade)
                    {
                        list.Add(nData);
                    }
                }
            }
        }
        return list;
    }

    public List<NPCCData> GetNormalFightNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                foreach (NPCCData nData in gData.npccDatas)
                {
                    if (nData.roleFunType == RoleFunType.Fight)
                    {
                        list.Add(nData);
                    }
                }
            }
        }
        return list;
    }

    public List<NPCCData> GetTaskNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                foreach (NPCCData nData in gData.npccDatas)
                {
                    if (nData.roleFunType == RoleFunType.Task)
                    {
                        list.Add(nData);
                    }
                }
            }
        }
        return list;
    }

    public List<NPCCData> GetNormalNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                foreach (NPCCData nData in gData.npccDatas)
                {
                    if (nData.roleFunType == RoleFunType.Normal)
                    {
                        list.Add(nData);
                    }
                }
            }
        }
        return list;
    }

    public List<NPCCData> GetNoTaskNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                foreach (NPCCData nData in gData.npccDatas)
                {
                    if (nData.roleFunType != RoleFunType.Task)
                    {
                        list.Add(nData);
                    }
                }
            }
        }
        return list;
    }

    public List<NPCCData> GetAllNPCData()
    {
        List<NPCCData> list = new List<NPCCData>();
        foreach (NPCAreaData mData in npcAreaDatas)
        {
            foreach (NPCArea gData in mData.areaDatas)
            {
                list.AddRange(gData.npccDatas);
            }
        }
        return list;
    }

    /// <summary>
    /// Searches only spawned NPCs in rcCurrNPCs and skips null values, which with Unity's
    /// overloaded comparison include destroyed objects. The first match by nameKey wins.
    /// </summary>
    public NPCBase GetNPCByNameKey(string key)
    {
        foreach (NPCBase npc in rcCurrNPCs.Values)
        {
            if (npc != null && key == npc.nameKey)
            {
                return npc;
            }
        }
        return null;
    }

    public NPCCData GetNPCDataInCurrArea(string key)
    {
        return GetNPCDataInArea(key, tranMar.currMapArea, tranMar.currGameArea);
    }

    /// <summary>
    /// Finds a config entry by nameKey within one area; returns null when the area or the key is
    /// missing.
    /// </summary>
    public NPCCData GetNPCDataInArea(string key, MapAreaType mapArea, GameAreaType gameArea)
    {
        List<NPCCData> nList = GetNPCCData(mapArea, gameArea);
        if (nList == null)
            return null;

        foreach (NPCCData data in nList)
        {
            if (data.nameKey == key)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Spawns a fresh NPC of the entry's type through LoadResourceManager and hands it to fl once
    /// it is loaded, or calls fl(null) at once when no entry matches. The new NPC gets only its
    /// nameKey and is not added to rcCurrNPCs.
    /// </summary>
    public void GetNpcInArea(string key, MapAreaType mapArea, GameAreaType gameArea, Action<NPCBase> fl)
    {
        NPCCData data = GetNPCDataInArea(key, mapArea, gameArea);
        if (data == null)
        {
            fl(null);
            return;
        }
        LoadResourceManager.Instance.LoadNPC(data.type, delegate(GameObject go)
        {
            NPCBase npc = go.GetComponent<NPCBase>();
            npc.nameKey = data.nameKey;
            fl(npc);
        });
    }

    /// <summary>
    /// Inserts or replaces the live NPC for a config entry; a null entry is ignored. Keys compare
    /// by reference, since NPCCData does not override equality.
    /// </summary>
    public void SetToRCNPC(NPCCData data, NPCBase npc)
    {
        if (data == null)
            return;

        if (rcCurrNPCs.ContainsKey(data))
        {
            rcCurrNPCs[data] = npc;
        }
        else
        {
            rcCurrNPCs.Add(data, npc);
        }
    }

    public void DestroyCurrAreaNPC()
    {
        DestroyAreaNPC(tranMar.currMapArea, tranMar.currGameArea);
    }

    /// <summary>
    /// Returns at once when the area has no config. Otherwise destruction runs in a coroutine, so
    /// the NPCs may still exist right after this call returns.
    /// </summary>
    public void DestroyAreaNPC(MapAreaType mArea, GameAreaType gArea)
    {
        NPCArea area = GetNPCArea(mArea, gArea);
        if (area == null)
            return;

        StartCoroutine(DestroyAreaNPCIn(area, mArea, gArea));
    }

    /// <summary>
    /// Raising bDeleteNPC and npcDeleteCount before waiting makes a running HandleAreaNPCLoad pause
    /// and then stop at its next check. The loop then destroys every NPC in rcCurrNPCs, whichever
    /// area it came from, and empties the dictionary.
    /// </summary>
    private IEnumerator DestroyAreaNPCIn(NPCArea area, MapAreaType mArea, GameAreaType gArea)
    {
        bDeleteNPC = true;
        npcDeleteCount++;
        // Waits out a prefab load in flight, so the loader's callback finishes storing its
        // template before anything is destroyed.
        while (bLoadingNPC)
        {
            yield return null;
        }

        foreach (NPCBase npc in rcCurrNPCs.Values)
        {
            if (npc != null)
            {
                Destroy(npc.gameObject);
            }
        }
        rcCurrNPCs.Clear();
        // Frees assets left unreferenced once the NPCs are gone; templates cached in rolePres stay
        // loaded.
        Resources.UnloadUnusedAssets();

        bDeleteNPC = false;
    }

    /// <summary>
    /// When the area has no config, fl runs at once. Otherwise HandleAreaNPCLoad calls it only
    /// after every entry is spawned, and never when a destroy cuts the load short.
    /// </summary>
    public void LoadAreaNPC(MapAreaType mArea, GameAreaType gArea, Action fl)
    {
        NPCArea area = GetNPCArea(mArea, gArea);
        if (area != null)
        {
            StartCoroutine(HandleAreaNPCLoad(area, fl));

        }
        else if (fl != null)
        {
            fl();
        }
    }

    private IEnumerator HandleAreaNPCLoad(NPCArea area, Action fl)
    {
        // Snapshot of the destroy counter. For example, a load that starts when the counter is 2
        // and later reads 3 after a DestroyAreaNPC call stops with yield break before spawning
        // more.
        int deleteCount = npcDeleteCount;
        foreach (NPCCData nData in area.npccDatas)
        {
            // Each entry waits while a destroy pass runs, so spawning never overlaps the clearing
            // of rcCurrNPCs.
            while (bDeleteNPC)
            {
                yield return null;
            }
            if (deleteCount != npcDeleteCount)
            {
                yield break;
            }

            // Each NPCType's prefab is loaded once and cached. bLoadingNPC holds off a destroy
            // pass until the callback has stored the template.
            if (!rolePres.ContainsKey(nData.type))
            {
                bLoadingNPC = true;
                bool bLoadingPre = true;
                ResourceManager.LoadPrefab("NPC/" + nData.type.ToString(), go =>
                {
                    // The loaded object is kept inactive under preContainer and serves as the
                    // template for Instantiate below.
                    rolePres.Add(nData.type, go);
                    go.transform.parent = preContainer;
                    go.SetActive(false);
                    bLoadingPre = false;
                });
                while (bLoadingPre)
                {
                    yield return null;
                }
                bLoadingNPC = false;
                // A destroy requested during the prefab load ends this pass here; the cached
                // template stays for later loads.
                if (deleteCount != npcDeleteCount)
                {
                    yield break;
                }
            }

            // rolePres has an entry for this type here, either cached earlier or added just above.
            GameObject go2 = Instantiate(rolePres[nData.type]) as GameObject;
            go2.transform.parent = npcContainer;
            NPCBase npc2 = go2.GetComponent<NPCBase>();
            npc2.nameKey = nData.nameKey;
            npc2.InitRoleBase(nData.tX, nData.tY, nData.defDirection, nData.defAction, nData.roleFunType);
            // Blockade NPCs take blockadeDir and Fight NPCs face by their horizon value; both
            // override the default direction passed to InitRoleBase.
            if (nData.roleFunType == RoleFunType.Blockade)
            {
                npc2.SetDirection(nData.blockadeDir);
            }
            else if (nData.roleFunType == RoleFunType.Fight)
            {
                npc2.SetFaceDirByHorizon(nData.horizon);
            }
            npc2.SetRoleLoadData(nData);
            // Dictionary.Add throws if this entry is already tracked, for example when the same
            // area is loaded twice without a destroy in between.
            rcCurrNPCs.Add(nData, npc2);

            if (nData.roleFunType == RoleFunType.Fight)
            {
                // A Fight NPC's BlockTheWay component is linked to the FightSearch component on
                // the same object.
                BlockTheWay btw = npc2.GetComponent<BlockTheWay>();
                FightSearch frs = npc2.GetComponent<FightSearch>();
                btw.SetFightSearch(frs);
            }
        }

        if (fl != null)
        {
            fl();
        }
    }

    /// <summary>
    /// Builds independent copies of the configured move sequences by index, so NPCs can step and
    /// reverse them without changing the shared moveDatas. An id outside the list throws.
    /// </summary>
    private List<MoveCtrlNode> GetNPCAction(List<int> actIds)
    {
        List<MoveCtrlNode> nodes = new List<MoveCtrlNode>();
        foreach(int id in actIds)
        {
            nodes.Add(moveDatas[id].Clone());
        }
        return nodes;
    }

    /// <summary>
    /// Destroys every cached template and empties the cache, so the next area load fetches prefabs
    /// again.
    /// </summary>
    public void ClearRolePres()
    {
        foreach (GameObject go in rolePres.Values)
        {
            Destroy(go);
        }
        rolePres.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Snapshots each live NPC's tile, facing, mpCount and current move node for saving. The
    /// entries come from rcCurrNPCs only.
    /// </summary>
    public List<NPCSavData> GetAreaNPCPoints(MapAreaType mArea, GameAreaType gArea)
    {
        List<NPCSavData> mps = new List<NPCSavData>();
        foreach (NPCBase npc in rcCurrNPCs.Values)
        {
            if (npc != null)
            {
                mps.Add(new NPCSavData()
                {
                    tX = npc.tX,
                    tY = npc.tY,
                    npcName = npc.nameKey,
                    rDir = npc.roleDir,
                    mpCount = npc.mpCount,
                    mcNode = npc.currMNode
                });
            }
        }
        return mps;
    }

    /// <summary>
    /// Restores NPC positions from the current save data, using the map and area stored in that
    /// data.
    /// </summary>
    public void SetAreaNPCPoints()
    {
        GameData data = DataManager.I.currData;
        SetAreaNPCPoints(data.mapType, data.areaType, data.npcAreaPoints);
    }

    /// <summary>
    /// Matches each saved entry to the first live NPC with the same name key and puts that NPC back
    /// on its tile and facing. Movement resumes only for active NPCs. Nothing happens when the area
    /// has no config, and saved names with no live NPC are skipped.
    /// </summary>
    public void SetAreaNPCPoints(MapAreaType mArea, GameAreaType gArea, List<NPCSavData> mps)
    {
        List<NPCCData> nList = GetNPCCData(mArea, gArea);
        if (nList == null)
            return;

        foreach (NPCSavData data in mps)
        {
            foreach (NPCBase npc in rcCurrNPCs.Values)
            {
                if (npc != null && data.npcName == npc.nameKey)
                {
                    npc.SetRolePoint(data.tX, data.tY);
                    npc.SetDirection(data.rDir);
                    if (npc.gameObject.activeSelf)
                    {
                        npc.StartMoveSL(data.mcNode, data.mpCount);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Plays the grass effect on each registered role that stands on a grass tile.
    /// </summary>
    public void CheckRolesEvent()
    {
        foreach (RoleBase role in rolesList)
        {
            if (MapManager.Instance.CheckInGrass(role.tX, role.tY))
            {
                MapManager.Instance.GetGrassEffect().PlayEF(role);
            }
        }
    }

    #endregion

    #region 脚本辅助
    
    public void FindNPCInCurrArea(string key, Action<NPCBase> fl)
    {
        StartCoroutine(FindNPCInCurrAreaIn(key, fl));
    }

    /// <summary>
    /// Polls every 0.1 s until an NPC with the key is tracked, then calls fl once. The loop ends
    /// only on a match or when the coroutine is stopped.
    /// </summary>
    private IEnumerator FindNPCInCurrAreaIn(string key, Action<NPCBase> fl)
    {
        while (true)
        {
            NPCBase npc = instance.GetNPCByNameKey(key);
            if (npc != null)
            {
                if (fl != null)
                    fl(npc);
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion
}
