/*
 * Serializable plain-data copy of a mission's configuration and progress, field for field with
 * Mission. Children are stored as int ids rather than Mission references, and the pick-up dialog
 * appears both as a single id and as a list. Every list and modifyTargetInPanel start initialised,
 * so a fresh entry has empty collections rather than nulls.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionDataInDB
{
    public Mission.MainType mainType;
    public bool immediately;
    public bool forceToHandleNextMainMission;
    public int hashId;
    public int state;
    public int step;
    /// <summary>
    /// Defaults to 1, like Mission's maxStep.
    /// </summary>
    public int maxStep = 1;
    public int targetIdInPanel;
    public int pickUpDialogId;
    public int undoneDialogId;
    public int failureDialogId;
    public int successDialogId;
    public string titleKey;
    public string targetKey;
    public string pickUpKey;
    public string finishKey;
    public string pickUpSiteKey;
    public string finishSiteKey;
    public string targetIcon;
    public string pickUpIcon;
    public string finishIcon;
    public bool showStepInPanel = true;
    public bool showInPanel = true;

    public List<int> pickUpDialogIds = new List<int>();
    public Mission.ModifyTargetInPanel modifyTargetInPanel = new Mission.ModifyTargetInPanel();
    public List<Mission.IdPairState> whenUnLocked = new List<Mission.IdPairState>();
    public List<Mission.IdPairState> whenPickUped = new List<Mission.IdPairState>();
    public List<Mission.IdPairState> whenFinished = new List<Mission.IdPairState>();
    public List<Mission.IdPairState> whenAwarded = new List<Mission.IdPairState>();
    public List<Mission.NPCPairTaskSign> toSignWhenUnLocked = new List<Mission.NPCPairTaskSign>();
    public List<Mission.NPCPairTaskSign> toSignWhenPickUped = new List<Mission.NPCPairTaskSign>();
    public List<Mission.NPCPairTaskSign> toSignWhenFinished = new List<Mission.NPCPairTaskSign>();
    public List<Mission.NPCPairTaskSign> toSignWhenAwarded = new List<Mission.NPCPairTaskSign>();
    public List<int> awards = new List<int>();
    public List<int> awardsAmount = new List<int>();
    /// <summary>
    /// Child mission hashIds in order, the same order Mission uses to turn a finishing child into
    /// its parent's step.
    /// </summary>
    public List<int> childs = new List<int>();
    public List<Mission.BlockadeNPCData> blockNPCData = new List<Mission.BlockadeNPCData>();
}
