/// <summary>
/// Sets the award entry and advances the step. Only when state is already 3 or more does it lock
/// input and show a localized confirmation. Confirming releases input, points "k10012" at the next
/// main mission with a FinishM sign and sets state 3.
/// </summary>
public class Mission_M_15_2 : Mission
{
    public override void HandleParam(MissionParam mp)
    {
        GetAwardsManager.Instance.SetAwardsItem(1, "icon_goods_Task01", Localization.Get("k70064"));

        AddStep();

        if (state >= 3)
        {
            GameUIControl.Instance.NotAllowControl();
            UIConfirmationBox.Instance.Show(Localization.Get("k130000"), Procedure01);
        }
    }

    void Procedure01()
    {
        GameUIControl.Instance.AllowControl();

        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10012");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();
        data.taskSignType = TaskSignType.FinishM;

        SetState(3);
    }
}
