/*
 * Tracks a catch quest. Single catch reports for the target ID and batch counts both add steps,
 * capped at the max step. A finished batch report on a completed quest opens a bag picker. The
 * picker hands the chosen creatures to Process01. If any of them is not the target, the hand-in is
 * refused. Otherwise they are removed from the bag, the state is set to 4, NPC load data is
 * rewritten from infoList, and a plain param goes to the mission whose hashId is one above this
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatchMission : Mission
{
    /// <summary>
    /// 要抓那隻寶可夢
    /// </summary>
    public int daldedorId;

    public int daldedorCount;

    public List<StepInfo> infoList;

    public override void HandleParam(MissionParam mp)
    {
        MonsterID md = mp as MonsterID;
        if (md != null)
        {
            // Steps stop at the max, so extra catches of the same ID are not counted.
            if (md.monsterId == daldedorId && GetCurentStep() < GetMaxStep())
            {
                AddStep();
            }
        }
        else
        {
            GetDaldedorNum gpn = mp as GetDaldedorNum;
            if (gpn != null)
            {
                // 一次三顆時，只會送出GetDaldedorNum
                // 但該任務有可能在後面的任務
                for (int i = 0; i < gpn.count; ++i)
                {
                    // The cap is checked on every pass: with count 3 and one step left before the
                    // max, only one step is added.
                    if (GetCurentStep() >= GetMaxStep())
                    {
                        break;
                    }
                    AddStep();
                }

                // 到達該步驟
                if (gpn.isfinished && state == StateComplete)
                {
                    Step01();
                }
            }
            else
            {
                Debug.LogWarning(string.Format("Side Mission {0} MissionParam is null", hashId));
            }
        }
    }

    /// <summary>
    /// 孵蛋所導致的，所以不會判斷與主任務的關係
    /// </summary>
    private void Step01()
    {
        // The player picks daldedorCount creatures from the bag to hand in.
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Backpack_SelectPanel,
            (GameObject go) =>
            {
                go.GetComponent<Panel_Backpack_SelectPanel>().ShowUI(
                    Process01, daldedorCount, ()=> {
                    GameUIControl.Instance.AllowControl();
                });
            });
    }

    private void Process01(List<DaldedorData> list, System.Action callBack)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            // One wrong creature rejects the whole selection before the removal loop runs, so the
            // bag is never partly emptied.
            if (list[i].hashId != daldedorId)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k5018"));
                return;
            }
        }

        // ＊移除背包中的寶可夢
        for (int i = 0; i < list.Count; ++i)
        {
            bool done = DataManager.I.currData.BagRemoveDaldedor(list[i]);
            if (!done)
            {
                Debug.LogWarning(string.Format(" Daldedor isn't to delete, please to check code"));
            }
        }

        #region Mission

        SetState(4);
        Process02();
        MissionManager.Instance.SendParam(new MissionParam()
        {
            hashId = this.hashId + 1
        });
        callBack.Invoke();
        #endregion


    }

    private void Process02()
    {
        if (infoList != null)
        {
            for (int i = 0; i < infoList.Count; ++i)
            {
                StepInfo sio = infoList[i];
                var load = DataManager.I.currData;
                NPCLoadData npcd = load.GetTaskNPCLoadData(sio.npcKey);
                npcd.areaType = sio.area;
                npcd.loadState = sio.loadState;
                npcd.battleState = sio.state;
                npcd.missionId = sio.missionId;
            }
        }
    }


}
