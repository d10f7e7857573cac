/*
 * Runs the fishing minigame for a rod item. Using it from the backpack closes the backpack, checks
 * that the map allows fishing, switches the player into the fishing state and binds button A to
 * ClickAcceptBtn. A FishingHelper object hosts the WaitIt coroutine, which moves phase through
 * TooFast, Fishing and TooLate. ClickAcceptBtn stops that coroutine and shows the dialog chosen by
 * the phase at that moment, starting a water battle only in the Fishing window. The dialog
 * callbacks and the battle-end callback call RemoveListener to undo AddListener.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 钓鱼道具
/// </summary>
public class FishingPole : Item
{

    public enum Enums
    {
        Shabby,
        Nice,
        Best,
    }

    private enum Phase
    {
        None,
        TooFast,
        Fishing,
        TooLate
    }

    private const int useFailedDialogId = 6001;
    private const int receiveToFastDiaolgId = 6002;
    private const int fishingNothingDialogId = 6003;
    private const int fishingDaldedorDialogId = 6004;
    private const int escapeDialogId = 6005;
    /// <summary>
    /// Seconds before the bite check; pressing A before then lands in TooFast.
    /// </summary>
    private const float TooFastTime = 4f;//快了
    /// <summary>
    /// Length of both the Fishing window and the following TooLate window, so a bite is resolved
    /// automatically 2 × FishingTime = 2 s after it appears.
    /// </summary>
    private const float FishingTime = 1.0f;//慢了

    public Enums type;
    private Phase phase = Phase.None;
    private int aiId;
    /// <summary>
    /// Item is not a MonoBehaviour, so this helper runs the coroutines for this FishingPole
    /// instance.
    /// </summary>
    private FishingHelper helper;

    /// <summary>
    /// 鱼王概率
    /// </summary>
    [Range(0, 1)]
    public float odds = 1.0f;

    public override void ApplyUsingInPanel(int useAmount)
    {
        CloseBackPackage();
        if (!MapManager.Instance.AllowFishingAction())
        {
            phase = Phase.None;
            MonoSingleton<UIDialogMenu>.Instance.Open(useFailedDialogId);
        }
        else
        {
            PlayerControl.Instance.ChangePlayState(PlayState.fishing);
            phase = Phase.TooFast;
            AddListener();

            // The helper is built lazily and reused on later casts; DontDestroyOnLoad keeps it
            // alive across scene loads.
            if (helper == null)
            {
                helper = FishingHelper.Get();
                Object.DontDestroyOnLoad(helper);
            }

            //执行等候
            helper.StartCoroutine(WaitIt());
        }
    }

    /// <summary>
    /// Timeline example: the cast starts at t=0 and the bite check happens at t=4. On a bite,
    /// pressing A at t=4.5 gives Fishing (battle) and pressing at t=5.5 gives TooLate (escape).
    /// With no press, ClickAcceptBtn runs by itself at t=6 in TooLate.
    /// </summary>
    private IEnumerator WaitIt()
    {
        yield return new WaitForSeconds(TooFastTime);

        //到点了
        if (CaculateResult(out aiId))
        {
            //如果钓鱼成功
            MapManager.Instance.GetExcalmatoryMark().Play(PlayerControl.Instance, () => { });
            phase = Phase.Fishing;
            yield return new WaitForSeconds(FishingTime);
            phase = Phase.TooLate;
            yield return new WaitForSeconds(FishingTime);
            ClickAcceptBtn();
        }
        else
        {
            //如果钓鱼失败
            phase = Phase.None;
            // On no bite, the nothing-caught dialog is opened from the fishing_finish callback,
            // followed by the idle state and listener removal.
            ToNormalState(() =>
            {
                MonoSingleton<UIDialogMenu>.Instance.Open(fishingNothingDialogId, () =>
                {
                    ToIdleState();
                    RemoveListener();
                });
            });
            Panel_ControlExtends.SetupBtnAState(Panel_Control.Instance, false);
        }
    }

    private void CloseBackPackage()
    {
        GameUIControl.Instance.DeletePanel(Panel_Backpack.Instance.gameObject);
        UISingleton<Panel_Money>.Instance.Show(false);
    }

    /// <summary>
    /// Pits the player against a single AI built from the aiId picked by CaculateResult, records it
    /// through AchievementTool.FishPM, and starts a FieldMonster battle in a Water scene.
    /// </summary>
    void StartBattle()
    {
        BattleMgr bat = MonoSingleton<BattleMgr>.Instance;
        bat.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        bat.AddPlayer(BattlePlayer.GenerateAIPlayer(new System.Collections.Generic.List<int>() { aiId }));
        MonoSingleton<AchievementTool>.Instance.FishPM(aiId);
        bat.StartBattle(BattleMode.FieldMonster, FightSceneType.Water, (br) =>
        {
            RemoveListener();
            // After the battle, if BattleMgr.CanStartBattle() returns false, the player is moved
            // to the born point.
            if (!BattleMgr.CanStartBattle())
            {
                MapManager.Instance.ForceToBornPoint();
            }
        });
    }

    void ToIdleState()
    {
        PlayerControl inst = PlayerControl.Instance;
        inst.fishingfinish = null;
        inst.ChangePlayState(PlayState.idle);
    }

    void ClickAcceptBtn()
    {
        // Stopping WaitIt freezes phase at press time; the switch below reads it only when the
        // stored callback runs.
        helper.StopAllCoroutines();
        ToNormalState(() =>
        {
            switch (phase)
            {
                // Pressing A with phase None only logs a warning.
                case Phase.None:
                    Debug.LogWarning("[Error] 还没钓鱼。。。");
                    break;
                case Phase.TooFast:
                    MonoSingleton<UIDialogMenu>.Instance.Open(receiveToFastDiaolgId, () =>
                    {
                        ToIdleState();
                        RemoveListener();
                    });
                    break;
                case Phase.Fishing:
                    // Fishing is the only phase that leads to a battle; RemoveListener is then
                    // left to the battle's end callback in StartBattle.
                    MonoSingleton<UIDialogMenu>.Instance.Open(fishingDaldedorDialogId, () =>
                    {
                        ToIdleState();
                        StartBattle();
                    });
                    break;
                case Phase.TooLate:
                    MonoSingleton<UIDialogMenu>.Instance.Open(escapeDialogId, () =>
                    {
                        ToIdleState();
                        RemoveListener();
                    });
                    break;
            }
            // Reset inside the callback so a later press without a new cast falls into the None
            // case.
            phase = Phase.None;
        });
        Panel_ControlExtends.SetupBtnAState(Panel_Control.Instance, false);
    }

    void AddListener()
    {
        PlayerControl.Instance.bFishing = true;
        Panel_Main.Instance.ShowUI(false);
        var ctrl = Panel_Control.Instance;
        Panel_ControlExtends.ForceSetupBtnAEvent(ctrl, ClickAcceptBtn);
        Panel_ControlExtends.SetupBtnStates(ctrl, false, false, true, false);
        ctrl.ShowUI(true);
    }

    void RemoveListener()
    {
        Panel_Main.Instance.ShowUI(true);
        PlayerControl.Instance.bFishing = false;
        var ctrl = Panel_Control.Instance;
        Panel_ControlExtends.ResetBtnAEvent(ctrl);
        Panel_ControlExtends.SetupBtnStates(ctrl);
        ctrl.ShowUI(true);
    }

    /// <summary>
    /// Stores callback on PlayerControl.fishingfinish and switches to fishing_finish; ToIdleState
    /// later clears that field.
    /// </summary>
    void ToNormalState(System.Action callback)
    {
        PlayerControl inst = PlayerControl.Instance;
        inst.fishingfinish = callback;
        inst.ChangePlayState(PlayState.fishing_finish);
    }

    /// <summary>
	/// 计算结果
	/// </summary>
    bool CaculateResult(out int aiId)
    {
        DaldedorMgr inst = DaldedorMgr.Instance;
        aiId = -1;
        // Random.value lies in [0,1], so odds 0.25 passes about a quarter of casts and odds 1
        // nearly all of them; a failed roll leaves aiId at -1.
        if (Random.value < odds)
        {
            aiId = inst.GetFishingAIInArea(TransferManager.Instance.currGameArea, type);
            // Even after a winning roll, the cast fails unless DaldedorMgr has AI settings for the
            // id chosen for the current area and rod type.
            return inst.GetDaldedorAISettings(aiId) != null;
        }
        return false;
    }
}
