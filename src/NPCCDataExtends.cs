/*
 * Resolves an NPCCData's related data by its nameKey or the ids in its extendData. This covers
 * save data, the display name with player and rival names substituted, dialogs through DialogMgr,
 * and the missions and function menus it offers. PlayDialog relies on GetDialog, which relies on
 * GetDialogId.
 */
using System;
using System.Collections.Generic;

public static class NPCCDataExtends
{
    /// <summary>
    /// 玩家.name
    /// </summary>
    public const string key1 = "#1#";

    /// <summary>
    /// 勒塔.name
    /// </summary>
    public const string key2 = "#2#";

    public static NPCLoadData GetNPCLoadData(this NPCCData n)
    {
        return DataManager.I.currData.GetNPCLoadData(n.nameKey);
    }


    public static NPCLoadData GetTaskNPCLoadData(this NPCCData n)
    {
        return DataManager.I.currData.GetTaskNPCLoadData(n.nameKey);
    }



    public static string GetNPCName(this NPCCData n)
    {
        // Example: a localized name "#1#'s mother" with playerName "P" becomes "P's mother"; #2#
        // is replaced with rivalName the same way.
        return Localization.Get(n.nameKey).Replace(key1, DataManager.I.currData.playerName).Replace(key2, DataManager.I.currData.rivalName);
    }

    public static void PlayDialog(this NPCCData n, NPCDialogType _type, Action _callback)
    {
        MonoSingleton<UIDialogMenu>.Instance.Open(n.GetDialog(_type), _callback);
    }

    public static int GetDialogId(this NPCCData n, NPCDialogType _type)
    {
        switch (_type)
        {
            case NPCDialogType.Default:
                return n.extendData._default;
            case NPCDialogType.BeforeBattle:
                return n.extendData._beforeBattle;
            case NPCDialogType.AfterBattleWinner:
                return n.extendData._afterBattleWinner;
            case NPCDialogType.AfterBattleLoser:
                return n.extendData._afterBattleLoser;
            case NPCDialogType.InterceptTips:
                return n.extendData._interceptTips;
        }

        // Dialog types without a case give id 0, which is still passed to DialogMgr.
        return 0;
    }

    public static DialogDataInDB GetDialog(this NPCCData n, NPCDialogType _type)
    {
        return DialogMgr.Instance.GetDialogDataInDB(n.GetDialogId(_type));
    }

    public static List<Mission> GetMissions(this NPCCData n)
    {
        var list = new List<Mission>();
        for (int i = 0, max = n.extendData._missions.Count; i < max; i++)
        {
            // Ids with no mission are skipped.
            Mission m = MissionManager.Instance.GetMission(n.extendData._missions[i]);
            if (m == null)
                continue;
            if (m.state == MissionState.Active || m.state == MissionState.canFinish || m.state == MissionState.finished)
            {   //这三个都认为取到了这个任务
                list.Add(m);
            }
        }

        return list;
    }

    public static List<FunctionUISettings> GetFunctions(this NPCCData n)
    {
        var list = new List<FunctionUISettings>();
        for (int i = 0, max = n.extendData._functions.Count; i < max; i++)
        {
            // Function ids with no settings are skipped.
            FunctionUISettings f = GameUIControl.Instance.GetFunctionUISettings(n.extendData._functions[i]);
            if (f != null)
            {
                // Enter_UnionHead is withheld from NPC k10055 until mission 3024 reaches taken,
                // and from k10061 until mission 3028 does. Every other NPC with the function gets
                // it. The check compares enum values, so it depends on MissionState's declared
                // order, and both missions must exist.
                if (f.hashId == (int) ImageFunctionUI.Enter_UnionHead)
                {
                    if (n.nameKey == "k10055")
                    {
                        if (MissionManager.Instance.GetMission(3024).state < MissionState.taken)
                        {
                            continue;
                        }
                    }
                    else if (n.nameKey == "k10061")
                    {
                        if (MissionManager.Instance.GetMission(3028).state < MissionState.taken)
                        {
                            continue;
                        }
                    }
                }
                list.Add(f);
            }
        }

        return list;
    }
}
