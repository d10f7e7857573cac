/*
 * Runs an NPC battle from dialog to outcome as a lazily created plain singleton. AfterFight
 * removes the NPC's FightSearch and plays its BeforeBattle dialog. ToFight then registers the
 * player and the NPC and starts the battle, with EndFight as the callback.
 */
using UnityEngine;

public class FightTalk
{
    private static FightTalk _instance;
    public static FightTalk Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FightTalk();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Set by AfterFight and read by ToFight and EndFight, so it holds the NPC of the latest
    /// AfterFight call.
    /// </summary>
    NPCBase target;
    public void AfterFight(NPCBase npcBase)
    {
        if (!BattleMgr.CanStartBattle())
        {
            return;
        }
        target = npcBase;
        FightSearch fs = target.GetComponent<FightSearch>();
        if (fs != null)
        {
            Object.Destroy(fs);
        }
        NPCCData npccd = RoleManager.Instance.GetNPCDataInCurrArea(target.nameKey);
        npccd.PlayDialog(NPCDialogType.BeforeBattle, ToFight);
    }

    void ToFight()
    {
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateNPCPlayer(target.nameKey, false));
        BattleMgr.Instance.StartBattle(BattleMode.NPC, FightSceneType.Default, EndFight);
    }

    void EndFight(BattleResult br)
    {
        string key = target.nameKey;
        NPCCData npccd = RoleManager.Instance.GetNPCDataInCurrArea(key);
        // A win writes DoNotBattle to both the save record and the NPC's own loadData, so
        // FightSearch.Start will not arm this NPC again.
        if(br.leftWinner)
        {
            PlayerControl.Instance.moveFinish = null;
            target.moveFinish = null;
            NPCLoadData info = DataManager.I.currData.GetNPCLoadData(key);
            info.battleState = NPCBattleState.DoNotBattle;
            if (target.loadData != null)
            {
                target.loadData.battleState = NPCBattleState.DoNotBattle;
            }
            npccd.PlayDialog(NPCDialogType.AfterBattleWinner, null);
        }else
        {
            NPCLoadData info = DataManager.I.currData.GetNPCLoadData(key);
            // A loss marks the NPC escaped, which also keeps FightSearch.Start from arming it; the
            // player is sent to the born point only if BattleMgr.CanStartBattle then reports
            // false.
            info.isEscaped = true;
            npccd.PlayDialog(NPCDialogType.AfterBattleLoser, 
                ()=>
                    {
                        if (!BattleMgr.CanStartBattle())
                        {
                            MapManager.Instance.ForceToBornPoint(
                                ()=>
                                    {
                                        PlayerControl.Instance.moveFinish = null;
                                    });
                        }
                    });
        }
    }
}
