/*
 * Counts a step for each matching monster ID. Once the state reaches StateComplete, it queues a
 * message to show after battling ends. It then calls the FinishCount hook at once, without waiting
 * for that.
 */
using UnityEngine;

/// <summary>
/// 需要對戰的任務，邏輯基底
/// </summary>
public class BattleMission : Mission
{
    /// <summary>
    /// 要打倒的怪物
    /// </summary>
    public int monsterId;

    public override void HandleParam(MissionParam mp)
    {
        MonsterID md = mp as MonsterID;
        // Any other param type, or a different monster, is ignored.
        if (md == null || monsterId != md.monsterId)
        {
            return;
        }

        AddStep();
        if (state >= StateComplete)
        {
            LogicHelper.WaitFor(() =>
            {
                // 等待對戰結束
                return !BattleMgr.Instance.battling;
            }, 5, () =>
            {
                UIConfirmationBox.Instance.Show(Localization.Get("k130009"));
            });
            FinishCount();
        }
    }

    public virtual void FinishCount()
    {
    }
}
