/*
 * Routes mission parameters to Mission components by hashId, picks which story mission starts when
 * map task events arrive, and saves and restores mission state. Hash lookups work only after
 * LoadData or SaveData fills the missions list from child components. MapManager reaches
 * HandleMissions through the callback set in Start. The static Mission.storying blocks new stories
 * while one runs. Static afterLoad holds state pairs that are applied only after every saved
 * record is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 任務用特殊參數＊＊＊
/// 1. 用SendParam的方式來實作任務功能，所以需要解析的參數會是List<MissionParam>，內
///    含 mp.hashId 對應是哪個任務！
/// </summary>
/// 
public class MissionParam
{
    public int hashId;
}

public class BattleMissionParam : MissionParam
{
    public NPCBase npc;
}

public class MonsterID : MissionParam
{
    public int monsterId;
}

public class FindNpcSetStep : MissionParam
{
    public int step;
}

public class DaldedorTrans : MissionParam
{
    public DaldedorData daldedor;
}

public class GetDaldedorNum : MissionParam
{
    /// <summary>
    /// Number of catches in one batch report; CatchMission adds up to this many steps.
    /// </summary>
    public int count;
    public bool isfinished;
}

public class MissionPass : MissionParam
{
    public bool pass;
}

public class STFloors : MissionParam
{
    public int currentfloor;
}

/// <summary>
/// 依主類型、狀態（大的在前）、hashId 排序
/// </summary>
public class SortMissionList : IComparer<Mission>
{
    /// <summary>
    /// Orders by mainType ascending, then higher state first, then hashId ascending. For example,
    /// with the same type, states 2 and 1 put the state-2 mission first; equal states with hashIds
    /// 10 and 7 put 7 first.
    /// </summary>
    public int Compare(Mission x, Mission y)
    {
        int typeX = (int)x.mainType;
        int typeY = (int)y.mainType;
        if (typeX != typeY)
        {
            return typeX.CompareTo(typeY);
        }

        if (x.state == y.state)
        {
            return x.hashId.CompareTo(y.hashId);
        }

        return -x.state.CompareTo(y.state);
    }
}


public class MissionManager : MonoSingleton<MissionManager>
{

    [SerializeField] private MissionDataMgr dataMgr;

    /// <summary>
    /// Holds -1 when no target is set; it is saved and restored with the game data.
    /// </summary>
    private int targetStoryMissionId;

    /// <summary>
    /// 仍然會有重複任務的可能性，例如暗影要塞有用到
    /// </summary>
    private List<Mission> missions = new List<Mission>();

    /// <summary>
    /// 在讀取 SaveData 中 for 迭代設置前先判斷 Mission.Storying 會出現
    /// Bug，因此延遲設置這兩個值的 Pair！
    /// ( List<Mission.IdPairState> )
    /// </summary>
    public static List<Mission.IdPairState> afterLoad = new List<Mission.IdPairState>();

    // Use this for initialization
    private void Start()
    {
        MapManager.Instance.taskEventDataCB = HandleMissions;
    }

    private bool HandleMissions(List<int> missionIds)
    {
        // A running story blocks any new one; returning false means none was started.
        if (Mission.storying != null) // 如果有劇情正在處理就離開
        {
            return false;
        }

        Mission story = null;
        Mission targetMission = GetTargetStoryMission();

        for (int i = 0, count = missionIds.Count; i < count; ++i)
        {
            story = GetMission(missionIds[i]);
            if (story != null)
            {
                // Takes the first listed mission in state 2. When a target story exists, only that
                // target qualifies, so other state-2 missions in the list are passed over.
                if (story.state == 2 &&
                   (targetMission == null || story == targetMission))
                {
                    break;
                }
            }
            // Reset so that a mission failing the test is not left in story after the final pass.
            story = null;
        }

        if (story != null)
        {
            Mission.storying = story;


            // Clears the target once it is reached, so it no longer filters later events.
            if (story == targetMission)
            {
                SetTargetStoryMission(null);
            }

            // Starts the story with a bare param carrying the mission's own hashId.
            Mission.storying.HandleParam(new MissionParam()
            {
                hashId = Mission.storying.hashId
            });

            return true;
        }

        return false;
    }

    public Mission GetCurrentMissionOnMainPanel()
    {
        // Candidates are missions with child missions and a state below StateComplete, searched
        // across the whole scene; the local array shadows the field.
        List<Mission> sideMissions = new List<Mission>();

        // 找出可能的主線任務
        Mission[] missions = FindObjectsOfType<Mission>();
        for (int i = 0, count = missions.Length; i < count; ++i)
        {
            Mission m = missions[i];
            if (m.HasChildMissions() && m.state < Mission.StateComplete)
            {
                sideMissions.Add(m);
            }
        }

        // 優先顯示的原則為： M > S
        int sideN = sideMissions.Count;
        if (sideN > 1)
        {
            // The lowest mainType value wins, and within it the highest state.
            sideMissions.Sort(new SortMissionList());
        }

        if (sideN > 0)
        {
            return sideMissions[0];
        }

        return null;
    }

    /// <summary>
    /// 迭代所有的Mission來進行初始化
    /// </summary>
    public void DataDefaultData()
    {
        Mission[] missions = FindObjectsOfType<Mission>();
        for (int i = 0, count = missions.Length; i < count; ++i)
        {
            missions[i].DataDefaultData();
        }
    }

    #region 讀取跟儲存

    /// <summary>
    /// 讀取上次儲存的任務資訊
    /// </summary>
    public void LoadData()
    {
        // 重要：Mission.storying是靜態變數，因此必須先強制設定成 null！
        Mission.storying = null;


        List<MissionData> mds = DataManager.I.currData.missions;

        // 先讀取，不然下個迴圈不能用！
        // 不能在 OnAwake 或 OnStart 呼叫，因為現在是自動讀取的哲學，整個應該呼叫遊
        // 戲物件更新流程
        missions.Clear();
        // Only children of this object are counted, unlike the scene-wide search in
        // GetCurrentMissionOnMainPanel.
        missions.AddRange(GetComponentsInChildren<Mission>());

        // （主要是為了等會兒的Mission.GetData）
        for (int j = 0, jn = missions.Count; j < jn; ++j)
        {
            // Every mission gets defaults first, so missions with no saved record still hold them.
            missions[j].SetUpDefaultData();
        }

        for (int i = 0, count = mds.Count; i < count; ++i)
        {
            MissionData md = mds[i];

            // 讀取存檔
            Mission m = GetMission(md.hashId);
            // Saved records whose hashId matches no child mission are skipped.
            if (m != null)
            {
                m.LoadData(md);
            }
        }

        // 讀取儲存
        targetStoryMissionId = DataManager.I.currData.targetStoryMissionId;

        // 設置先前卡住要在讀取MissionMgr全部成功後再讀取的數值
        for (int i = 0, count = afterLoad.Count; i < count; ++i)
        {
            // Applied last, after every mission has its loaded data, then cleared so a later load
            // does not apply them again.
            afterLoad[i].SetState();
        }
        afterLoad.Clear();
    }

    public void SaveData()
    {
        // Rebuilds the list from the children present now; the saved mission list is replaced, not
        // merged.
        missions.Clear();
        missions.AddRange(GetComponentsInChildren<Mission>());

        List<MissionData> mds = new List<MissionData>();
        for (int i = 0, count = missions.Count; i < count; ++i)
        {
            mds.Add(missions[i].GetData());
        }
        DataManager.I.currData.missions = mds;
        DataManager.I.currData.targetStoryMissionId = targetStoryMissionId;
    }

    #endregion

    #region 其他

    /// <summary>
    /// Linear search returning the first match; when hashIds are duplicated, later missions are
    /// never returned here.
    /// </summary>
    public Mission GetMission(int id)
    {
        Mission m = null;
        for (int i = 0, count = missions.Count; i < count; ++i)
        {
            m = missions[i]; 
            if (m.hashId == id)
            {
                return m;
            }
        }
        return null;
    }

    public List<Mission> GetMissions(Mission.MainType type, bool panelCheck = false)
    {
        List<Mission> ms = new List<Mission>();
        Mission m = null;
        for (int i = 0, count = missions.Count; i < count; ++i)
        {
            m = missions[i];
            if (m.mainType == type)
            {
                if (panelCheck)
                {
                    if (m.showInPanel)
                    {
                        ms.Add(m);
                    }
                }
                else
                {
                    ms.Add(m);
                }
            }
        }
        ms.Sort(new SortMissionList());
        return ms;
    }

    /// <summary>
    /// Unlike GetMission, every mission with the matching hashId receives the param, so duplicates
    /// all handle it.
    /// </summary>
    public void SendParam(MissionParam mp)
    {
        Mission m = null; // for中的currMission 
        for (int i = 0, count = missions.Count; i < count; ++i)
        {
            m = missions[i];
            if (m.hashId == mp.hashId)
            {
                m.HandleParam(mp);
            }
        }
    }

    /// <summary>
    /// 輸出目標任務
    /// </summary>
    public Mission GetTargetStoryMission()
    {
        return GetMission(targetStoryMissionId);
    }

    public StoryBattle GetStoryBattle(int storyBattleMissionId)
    {
        return dataMgr.GetStoryBattle(storyBattleMissionId);
    }

    /// <summary>
    /// 設置目標任務
    /// </summary>
    public void SetTargetStoryMission(Mission m)
    {
        // -1 marks no target; GetMission(-1) then finds nothing unless a mission uses that id.
        if (m == null)
        {
            targetStoryMissionId = -1;
        }
        else
        {
            targetStoryMissionId = m.hashId;
        }
    }

    public MissionAward GetAward(int awardId)
    {
        return dataMgr.GetAward(awardId);
    }

    public bool ApplyAwards(List<int> awardIds, List<int> amounts)
    {
        return dataMgr.ApplyAwards(awardIds, amounts);
    }
    public bool ApplyAwards(int awardId, int amount)
    {
        return dataMgr.ApplyAwards(awardId, amount);
    }

    /// <summary>
    /// 輸出符合mid的任務物品獎勵
    /// </summary>
    public bool ApplyAwards(int missionId)
    {
        // Applies the mission's own award ids and amounts; returns false with a warning if no
        // mission has that id.
        Mission m = GetMission(missionId);
        if (m == null)
        {
            Debug.LogWarning("[Error] 沒有該任務, " + missionId);
            return false;
        }
        return dataMgr.ApplyAwards(m.awards, m.awardsAmount);
    }
    #endregion

}
