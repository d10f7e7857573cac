/*
 * Models one quest node as a Unity component whose sub-quests are listed in childs and whose
 * parent is the Mission on the transform parent. Its integer state only moves forward, from Locked
 * through UnLocked, PickUped and Finished to Awarded. SetState drives each transition: it raises
 * onStateChange, may retarget the parent's panel entry, passes the state down to the first child
 * or up to the parent, pushes the missions in the matching when list to their configured states,
 * and updates NPC task signs. When a child finishes it sets the parent's step through SetStep, so
 * the last child to finish also finishes the parent. Panel text and icons are resolved through
 * GetTargetInPanel, dialog ids fall back from the current child to this mission, and story
 * battles, awards and save data are all keyed by hashId.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mission : MonoBehaviour, IComparable<Mission>
{
    #region 任务状态

    /// <summary>
    /// The values match the int constants below, so a State can be compared with the state field
    /// after a cast, as SetState does with modifyTargetInPanel.trigger; NotApply and Start are
    /// aliases sharing the values 1 and 2.
    /// </summary>
    public enum State
    {
        Locked = 0,     //锁
        UnLocked,       //不能做
        PickUped,       //进行中
        Finished,       //已完成
        Awarded,        //已领奖
        NotApply = UnLocked,    // older name: unlocked but not yet taken (GameData.UpGrade)
        Start = PickUped,       // older name: in progress
    }

    /// <summary>
    /// Sits one below the state constants because it has no Locked entry; IdPairState.SetState adds
    /// 1, so ToState.Finished (2) becomes state 3.
    /// </summary>
    public enum ToState
    {
        UnLocked = 0,   //不能做
        PickUped,       //开始(进行中)
        Finished,       //已完成
        Awarded,        //已领奖
    }

    public const int Locked = 0;        //锁
    public const int UnLocked = 1;      //不能做
    public const int PickUped = 2;      //开始(进行中)
    public const int Finished = 3;      //已完成
    public const int Awarded = 4;       //已领取奖励
    /// <summary>
    /// Same value as Finished.
    /// </summary>
    public const int StateComplete = 3; //Finished

    /// <summary>
    /// Localization keys for the state text returned by GetStateDesc, one for each state value.
    /// </summary>
    const string LockedKey = "k8209";   //已锁定 
    const string UnLockedKey = "k8210"; //未开始(解锁)
    const string PickUpedKey = "k8211"; //已接受(进行中)
    const string FinishedKey = "k8212"; //已完成
    const string AwardedKey = "k8213";  //已领取奖励(已完成)

    #endregion

    #region 任务状态改变 事件

    /// <summary>
    /// Raised by SetState with (hashId, previous state, new state) before any cascade runs, so
    /// handlers see the change ahead of the child, parent and linked-mission updates it triggers.
    /// </summary>
    public static System.Action<int, int, int> onStateChange = null;
    /// <summary>
    /// 主线任务 结束
    /// </summary>
    public static System.Action mainEnd = null;
    /// <summary>
    /// 支线任务 结束
    /// </summary>
    public static System.Action sideEnd = null;

    #endregion

    /// <summary>
    /// Shared by all missions; SetState clears it when the referenced mission reaches Finished or
    /// Awarded, and both story battle end handlers set it to null.
    /// </summary>
    public static Mission storying;

    #region 任务对话类型

    public enum DialogType
    {
        PickUp,
        Undone,
        Failure,
        Success,
    }

    #endregion

    #region 任务类型

    public enum MainType
    {
        Unknown = 0,
        Main = 1,       //主线
        Side = 2,       //支线
        Achievement = 3,//成就线
        Entrustment=4,   //委托线
    }
    #endregion

    /// <summary>
    /// Used as the step count only when there are no child missions; otherwise GetMaxStep returns
    /// the child count.
    /// </summary>
    [SerializeField] int maxStep = 1;
    public MainType mainType;
    /// <summary>
    /// Optional rule applied in SetState: when this mission reaches the trigger state, the parent's
    /// panel target is switched.
    /// </summary>
    public ModifyTargetInPanel modifyTargetInPanel;

    public bool immediately;                //任务完成时直接领取奖励，并且设置任务状态到已领取
    public bool forceToHandleNextMainMission;   //强制执行下个主线任务

    /// <summary>
    /// Only the first entry is read, through pickUpDialogId.
    /// </summary>
    public List<int> pickUpDialogIds = new List<int>();
    /// <summary>
    /// Missions pushed to their configured state when this mission enters UnLocked; the four when
    /// lists pair with the four SetState cases in the same way.
    /// </summary>
    public List<IdPairState> whenUnLocked;
    public List<IdPairState> whenPickUped;
    public List<IdPairState> whenFinished;
    public List<IdPairState> whenAwarded;
    /// <summary>
    /// NPC task signs applied in the same SetState cases as the matching when lists.
    /// </summary>
    public List<NPCPairTaskSign> toSignWhenUnLocked;
    public List<NPCPairTaskSign> toSignWhenPickUped;
    public List<NPCPairTaskSign> toSignWhenFinished;
    public List<NPCPairTaskSign> toSignWhenAwarded;
    /// <summary>
    /// Award ids, paired by index with awardsAmount; ApplyAwards stops at the first id that has no
    /// amount entry.
    /// </summary>
    public List<int> awards = new List<int>();
    public List<int> awardsAmount = new List<int>();
    /// <summary>
    /// Sub-missions in order; the first one not yet Awarded is treated as the current one, and a
    /// child's index plus one becomes the parent's step when that child finishes.
    /// </summary>
    public List<Mission> childs = new List<Mission>();
    /// <summary>
    /// NPCs that RemoveBlockadeNPC hides and marks as not to load when this mission finishes.
    /// </summary>
    public List<BlockadeNPCData> blockNPCData;

    public int hashId;
    /// <summary>
    /// Holds one of the int constants Locked to Awarded; SetState only moves it upward, while
    /// LoadData and SetUpDefaultData overwrite it without raising events.
    /// </summary>
    public int state;
    [SerializeField] int step;
    /// <summary>
    /// When positive, the id of the mission whose target text, icon and step count the panel shows
    /// instead of this one; children set it on their parent through modifyTargetInPanel.
    /// </summary>
    [SerializeField] int targetIdInPanel;
    public int undoneDialogId;  //radioButton的头文件用，任务逻辑中不需要配置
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
    public bool showStepInPanel=true;
    public bool showInPanel = true;
    /// <summary>
    /// Snapshot of state, step and targetIdInPanel taken by DataDefaultData and restored by
    /// SetUpDefaultData.
    /// </summary>
    int dState;
    int dStep;
    int dTargetIdInPanel;
    /// <summary>
    /// Returns -1 when no pick-up dialog is configured, and GetDialogId treats that like any other
    /// non-positive id.
    /// </summary>
    public int pickUpDialogId
    {
        get
        {
            if (pickUpDialogIds.Count == 0)
            {
                return -1;
            }
            return pickUpDialogIds[0];
        }
    }

    /// <summary>
    /// Polls RoleManager for the NPC by name key through LogicHelper.WaitFor; when the wait
    /// completes, getnpc receives the last lookup result, othandle runs only when the completion
    /// flag is true, and callback runs last.
    /// </summary>
    protected void FindNPCInCurrArea(Action<NPCBase> getnpc, string namekey, Action callback, Action othandle = null)
    {
        NPCBase npc = null;
        LogicHelper.WaitFor(delegate
        {
            npc = RoleManager.Instance.GetNPCByNameKey(namekey);
            return npc != null;
        }, 1, 0.5f, btc =>
        {
            getnpc(npc);
            if (btc && othandle != null)
                othandle();
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Must run before SetUpDefaultData; otherwise the restore writes the zero-initialised snapshot
    /// fields.
    /// </summary>
    public void DataDefaultData()
    {
        dState = state;
        dStep = step;
        dTargetIdInPanel = targetIdInPanel;
    }

    /// <summary>
    /// Assigns the fields directly and bypasses SetState, so no events, cascades or NPC sign
    /// changes happen.
    /// </summary>
    public void SetUpDefaultData()
    {
        state = dState;
        step = dStep;
        targetIdInPanel = dTargetIdInPanel;
    }

    #region 设置任务相关

    /// <summary>
    /// Identifies an NPC by name key, plus the area to search when the NPC is not spawned; gameArea
    /// is cast to GameAreaType.
    /// </summary>
    [Serializable]
    public class BlockadeNPCData
    {
        public string npcNameKey;
        public int gameArea;
    }

    /// <summary>
    /// 删除任务NPC
    /// </summary>
    public void RemoveBlockadeNPC()
    {
        if (blockNPCData == null)
            return;
        for (int i = 0, len = blockNPCData.Count; i < len; i++)
        {
            var item = blockNPCData[i];
            // A spawned NPC is deactivated and its own load data is used; otherwise the saved load
            // data for the configured area is looked up.
            var npc = RoleManager.Instance.GetNPCByNameKey(item.npcNameKey);
            NPCLoadData loadData;
            if (npc != null)
            {
                loadData = npc.loadData;
                npc.gameObject.SetActive(false);
            }
            else
            {
                // May be null if the NPC has no load data for that area.
                loadData = DataManager.I.currData.GetNPCLoadData(item.npcNameKey, (GameAreaType)item.gameArea);
            }
            // Both branches end by setting the load state to DoNotLoad whenever load data was
            // found.
            if (loadData != null)
                loadData.loadState = LoadState.DoNotLoad;
        }
    }

    /// <summary>
    /// Configured link that moves another mission, found by id, to a target state; an unknown id
    /// only logs a warning.
    /// </summary>
    [Serializable]
    public class IdPairState
    {
        public int id;
        public ToState toState;

        public void SetState()
        {
            var m = MonoSingleton<MissionManager>.Instance.GetMission(id);
            if (m != null)
            {
                // Maps ToState onto the state constants, so UnLocked 0 becomes 1 and Awarded 3
                // becomes 4; the target's SetState ignores the call if that mission is already at
                // or past that state.
                m.SetState((int)toState + 1);
            }
            else
            {
                Debug.LogWarning(string.Format("查找不到该任务:[{0}][{1}]", id, toState));
            }
        }
    }

    /// <summary>
    /// 获取对应任务Id
    /// </summary>
    public int GetNextMainMissionId()
    {
        // Only the first whenFinished entry is considered: it must move its mission to PickUped,
        // and that mission must be MainType.Main; any other case logs a warning and returns 0.
        if (whenFinished != null && whenFinished.Count > 0)
        {
            var s = whenFinished[0];
            if (s.toState == ToState.PickUped)
            {
                var m = MonoSingleton<MissionManager>.Instance.GetMission(s.id);
                if (m != null && m.mainType == Mission.MainType.Main)
                {
                    return s.id;
                }
            }
        }
        Debug.LogWarning(string.Format("[{0}]:當完成任務時要接取的任務Id，當要接取主線任務時，請把主線任務的Id填在第一個元素", hashId));
        return 0;
    }

    private bool HasAward()
    {
        // Requires both lists to be non-empty; ApplyAwards checks their lengths against each other
        // index by index.
        return awards.Count > 0 && awardsAmount.Count > 0;
    }
    #endregion


    #region 逻辑代码

    /// <summary>
    /// Sets step and, unless autoToFinishedState is false, finishes the mission once step reaches
    /// GetMaxStep; with 3 children, SetStep(3) calls SetState(Finished), which does nothing if the
    /// mission is already Finished or Awarded.
    /// </summary>
    public void SetStep(int val, bool autoToFinishedState = true)
    {
        step = val;
        if (autoToFinishedState)
        {
            if (step >= GetMaxStep())
            {
                SetState(Finished);
            }
        }
    }

    /// <summary>
    /// Always increments by one with auto-finish on.
    /// </summary>
    public void AddStep()
    {
        SetStep(step + 1);
    }

    public DialogDataInDB GetDialog(DialogType type)
    {
        return DialogMgr.Instance.GetDialogDataInDB(GetDialogId(type));
    }

    int GetDialogId(DialogType type)
    {
        // Reads from the current child first; with no children the current mission is this one.
        var m = GetCurrentMission();
        var id = 0;
        if (m == null)
        {
            Debug.LogWarning("[Error] 你子任务的引用丢失了?");
        }
        else
        {
            switch (type)
            {
                case DialogType.PickUp:
                    id = m.pickUpDialogId;
                    if (id <= 0 && m.pickUpDialogIds.Count > 0)
                    {
                        id = m.pickUpDialogIds[0];
                    }
                    break;
                case DialogType.Undone:
                    id = m.undoneDialogId;
                    break;
                case DialogType.Failure:
                    id = m.failureDialogId;
                    break;
                case DialogType.Success:
                    id = m.successDialogId;
                    break;
            }
            if (id <= 0)   //no dialog id in current mission, using info from parent mission
            {
                // Falls back to this mission's own ids only when the current mission is a child; a
                // mission without children just logs a warning.
                if (m != this)
                {
                    switch (type)
                    {
                        case DialogType.PickUp:
                            id = this.pickUpDialogId;
                            if (id <= 0 && this.pickUpDialogIds.Count > 0)
                            {
                                id = this.pickUpDialogIds[0];
                            }
                            break;
                        case DialogType.Undone:
                            id = this.undoneDialogId;
                            break;
                        case DialogType.Failure:
                            id = this.failureDialogId;
                            break;
                        case DialogType.Success:
                            id = this.successDialogId;
                            break;
                    }
                    if (id <= 0)
                    {
                        Debug.LogWarning("[Error] 父任务和当前子任务内也找不到对应对话的Id: type = " + type + ", 正在进行的子任务的Id = " + m.hashId);
                    }
                }
                else
                {
                    Debug.LogWarning("[Error] 当前任务内找不到对应对话的Id: type = " + type + ", Id = " + m.hashId);
                }
            }
        }
        // Returns 0 when there is no current mission; a non-positive result means no dialog was
        // found.
        return id;
    }

    public int CompareTo(Mission other)
    {
        // Orders missions by hashId alone.
        return hashId.CompareTo(other.hashId);
    }

    public bool HasParentMission()
    {
        var pm = GetParentMission();
        return pm != null;
    }

    public Mission GetParentMission()
    {
        // The parent comes from the Unity transform hierarchy, not from any childs list, so a
        // mission has a parent only when its GameObject is nested under another Mission.
        var parent = transform.parent;
        if (parent != null)
        {
            return parent.GetComponent<Mission>();
        }
        return null;
    }

    public string GetTitleWithState()
    {
        string c = string.Empty;
        if (state == Mission.PickUped)
        {
            // NGUI color tag, red while in progress and green in every other state; the closing
            // [-] in the return value ends the color.
            c = string.Format("[{0}](", NGUIText.EncodeColor(Color.red));
        }
        else
        {
            c = string.Format("[{0}](", NGUIText.EncodeColor(Color.green));
        }
        return GetTitle() + c + GetStateDesc() + ")[-]";
    }

    /// <summary>
    /// Works like the overload above, but the title itself is also colored with c through
    /// GetTitle(c).
    /// </summary>
    public string GetTitleWithState(Color c)
    {
        string color = string.Empty;
        if (state == Mission.PickUped)
        {
            color = string.Format("[{0}](", NGUIText.EncodeColor(Color.red));
        }
        else
        {
            color = string.Format("[{0}](", NGUIText.EncodeColor(Color.green));
        }
        return GetTitle(c) + color + GetStateDesc() + ")[-]";
    }

    string GetStateDesc()
    {
        if (state == Locked)
        {
            return Localization.Get(LockedKey);
        }
        else if (state == UnLocked)
        {
            return Localization.Get(UnLockedKey);
        }
        else if (state == PickUped)
        {
            return Localization.Get(PickUpedKey);
        }
        else if (state == Finished)
        {
            return Localization.Get(FinishedKey);
        }
        else if (state == Awarded)
        {
            return Localization.Get(AwardedKey);
        }
        // Returned for any state outside 0 to 4.
        return "Error";
    }

    public string GetTargetDesc()
    {
        // Both the target key and the step suffix come from the panel target, which need not be
        // this mission.
        string format = LocalizationEx.Get(Color.black, GetTargetInPanel().targetKey, GetStepInfoInPanel());
        return format;
    }

    public string GetTargetDesc(Color c)
    {
        string format = LocalizationEx.Get(c, GetTargetInPanel().targetKey, GetStepInfoInPanel());
        return format;
    }

    /// <summary>
    /// Same text as GetTargetDesc(c), without the step suffix.
    /// </summary>
    public string GetTargetDescWithoutSetp(Color c)
    {
        string format = LocalizationEx.Get(c, GetTargetInPanel().targetKey);
        return format;
    }

    public string GetPickUpDesc()
    {
        // This method and the three after it read this mission's own keys in black, with no
        // panel-target or parent fallback.
        return LocalizationEx.Get(Color.black, pickUpSiteKey);
    }

    public string GetPickUpNPCName()
    {
        return LocalizationEx.Get(Color.black, pickUpKey);
    }

    public string GetFinishNPCName()
    {
        return LocalizationEx.Get(Color.black, finishKey);
    }

    public string GetFinishDesc()
    {
        return LocalizationEx.Get(Color.black, finishSiteKey);
    }

    public Texture GetTargetIcon(int group)
    {
        // Icons are loaded by name from the texture resource manager using the caller's group.
        return ResourceMgr<Texture, TextureMgr>.Instance.Get2(GetTargetIconName(), group);
    }

    public Texture GetPickUpIcon(int group)
    {
        return ResourceMgr<Texture, TextureMgr>.Instance.Get2(GetPickUpIconName(), group);
    }

    public Texture GetFinishIcon(int group)
    {
        return ResourceMgr<Texture, TextureMgr>.Instance.Get2(GetFinishIconName(), group);
    }

    public string GetTargetIconName()
    {
        var m = GetTargetInPanel();
        var iconName = m.targetIcon;
        // The panel target's icon is used first; an empty name falls back to this mission's
        // targetIcon.
        return string.IsNullOrEmpty(iconName) ? targetIcon : iconName;
    }

    public string GetPickUpIconName()
    {
        return pickUpIcon;
    }

    public string GetFinishIconName()
    {
        return finishIcon;
    }

    /// <summary>
    /// Resolution order: a positive targetIdInPanel that exists; else the first child not yet
    /// Awarded; else the last child if every child is Awarded; else this mission when it has no
    /// children.
    /// </summary>
    Mission GetTargetInPanel()
    {
        var rt = this;

        if (targetIdInPanel > 0)
        {
            // GetMission may return null here; this mission is used instead.
            rt = MonoSingleton<MissionManager>.Instance.GetMission(targetIdInPanel);
            if (rt == null)
                rt = this;
        }
        else
        {
            for (int i = 0, len = childs.Count; i < len; i++)
            {
                rt = childs[i];
                if (rt.state != Awarded)
                    break;
            }
        }
        return rt;
    }

    /// <summary>
    /// Same child scan as GetTargetInPanel but ignoring targetIdInPanel; for example, children in
    /// states 4, 2 and 1 yield the second child.
    /// </summary>
    Mission GetCurrentMission()
    {
        var rt = this;

        for (int i = 0, len = childs.Count; i < len; i++)
        {
            rt = childs[i];
            if (rt.state != Awarded)
                break;
        }

        if (rt != null && rt.state == Locked)//任务异常
        {
            Debug.LogWarning("是一个未解鎖的任务, hashId = " + rt.hashId);
        }

        return rt;
    }

    /// <summary>
    /// 检测是否是父任务里的当前激活任务的唯一一个子任务
    /// </summary>
    public bool IsFirstMissionInParent()
    {
        // True only for a leaf mission that is the first entry in its parent's childs; any mission
        // with children returns false.
        if (childs.Count == 0)
        {
            var pm = GetParentMission();
            if (pm != null && pm.childs != null && pm.childs.Count > 0)
            {
                if (pm.childs[0] == this)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool HasChildMissions()
    {
        return childs.Count > 0;
    }

    public string GetTitle()
    {
        // An empty titleKey borrows the parent's key when the parent has one; otherwise the empty
        // key is still passed to Localization.
        if (string.IsNullOrEmpty(titleKey))
        {
            var parent = GetParentMission();
            if (parent != null && !string.IsNullOrEmpty(parent.titleKey))
            {
                return Localization.Get(parent.titleKey);
            }
        }
        return Localization.Get(titleKey);
    }

    /// <summary>
    /// Colored variant with the same parent fallback.
    /// </summary>
    public string GetTitle(Color c)
    {
        if (string.IsNullOrEmpty(titleKey))
        {
            var parent = GetParentMission();
            if (parent != null && !string.IsNullOrEmpty(parent.titleKey))
            {
                return LocalizationEx.Get(c, parent.titleKey);
            }
        }
        return LocalizationEx.Get(c, titleKey);
    }

    public string GetTitleWithUnderLine()
    {
        // Wraps the title in NGUI underline tags.
        return string.Format("[u]{0}[/u]", GetTitle());
    }

    #region data save

    public bool LoadData(MissionData md)
    {
        // Rejects data saved for another mission; the fields are assigned directly, so no state
        // events or cascades run.
        if (md.hashId != this.hashId) return false;
        state = md.state;
        step = md.step;
        targetIdInPanel = md.targetIdInPanel;
        return true;
    }

    public MissionData GetData()
    {
        // Captures only the progress fields; configuration such as children or awards is not
        // included.
        return new MissionData()
        {
            hashId = hashId,
            state = state,
            step = step,
            targetIdInPanel = targetIdInPanel,
        };
    }

    #endregion

    /// <summary>
    /// Jumps this mission to its max step and Finished, then forwards mp to the next main mission
    /// only if that mission is already PickUped; the return value says whether mp was forwarded.
    /// When called from the Awarded case, the SetState(Finished) here has no effect because the
    /// state is already higher.
    /// </summary>
    bool ForceToHandleNextMainMission(MissionParam mp)
    {
        step = GetMaxStep();
        SetState(Finished);
        var m = GetNextMainMission();
        if (m != null)
        {
            if (m.state == PickUped)
            {
                m.HandleParam(mp);
                return true;
            }
            else
            {
                Debug.LogWarning("[Error] next main mission's state not equal to Mission.PickUped, m.hashId = " + m.hashId + ", this.hashId = " + this.hashId);
            }
        }
        else
        {
            Debug.LogWarning("[Error] not find next main mission, hashId = " + this.hashId);
        }
        return false;
    }

    Mission GetNextMainMission()
    {
        var nextId = GetNextMainMissionId();
        // An id of 0 from GetNextMainMissionId is passed to the lookup unchanged.
        return MonoSingleton<MissionManager>.Instance.GetMission(nextId);
    }

    public bool SetState(int want)
    {
        // States only move forward: a request at or below the current state returns false with no
        // side effects, which also ends the recursive calls made further down.
        if (state >= want)
            return false;
        var last = state;
        state = want;
        if (onStateChange != null)
        {
            onStateChange(hashId, last, state);
        }

        // Used only for UnLocked and PickUped. A mission with children raises its first child when
        // every child is below the new state, and the recursion continues down from there; a leaf
        // instead raises its parent if the parent lags.
        Action tryToSetParent = delegate
        {
            //仅仅设置第一个子任务
            var pass = 0;
            var total = childs.Count;
            for (int i = 0; i < total; i++)
            {
                if (childs[i].state < state)
                {
                    ++pass;
                }
            }
            // pass counts the children below the new state; for example, 3 children in state 1
            // while the parent moves to 2 give pass 3, so only childs[0] is picked up.
            if (pass == total && total > 0)
            {
                childs[0].SetState(state);
            }
            if (total == 0)    //当前任务是子任务，设置父任务状态
            {
                var parent = GetParentMission();
                if (parent != null && parent.state < state)
                {
                    parent.SetState(state);
                }
            }
        };

        // Compares the new state with the trigger's State value; self points the parent's panel at
        // this mission, otherwise a non-zero other id is used.
        if (modifyTargetInPanel != null && state == (int)modifyTargetInPanel.trigger)
        {
            var parent = GetParentMission();
            if (parent != null)
            {
                if (modifyTargetInPanel.self)
                {
                    parent.targetIdInPanel = this.hashId;
                }
                else if (modifyTargetInPanel.other != default(int))
                {
                    parent.targetIdInPanel = modifyTargetInPanel.other;
                }
            }
        }

        switch (state)
        {
            case UnLocked:
                tryToSetParent();
                SetUpOtherMissionState(whenUnLocked);
                SetNPCSign(toSignWhenUnLocked);
                break;
            case PickUped:
                tryToSetParent();
                SetUpOtherMissionState(whenPickUped);
                SetNPCSign(toSignWhenPickUped);
                break;
            case Mission.Finished:
                {
                    // Forces the step to its maximum, so full progress is shown even when the
                    // mission was finished by a direct SetState call.
                    step = GetMaxStep();

                    if (storying == this)
                        storying = null;

                    var m = GetParentMission();
                    if (m != null)   //是子任务
                    {
                        // A finishing child sets the parent's step to its 1-based position, which
                        // finishes the parent when it is the last child; for example, the third of
                        // three children calls m.SetStep(3), and 3 >= 3.
                        var index = m.childs.IndexOf(this);
                        if (index >= 0)
                        {
                            m.SetStep(index + 1);
                        } 
                    }
                    else
                    {
                        // Only root missions raise the main or side end events; Achievement,
                        // Entrustment and Unknown types raise nothing.
                        if (mainType == MainType.Main)
                        {
                            if (mainEnd != null)
                            {
                                mainEnd();
                            }
                        }
                        else if (mainType == MainType.Side)
                        {
                            if (sideEnd != null)
                            {
                                sideEnd();
                            }
                        }
                    }

                    // Linked missions and NPC signs are updated after the parent's step, so a
                    // parent finished above has already run its own Finished handling.
                    SetUpOtherMissionState(whenFinished);
                    SetNPCSign(toSignWhenFinished);
                    RemoveBlockadeNPC();

                    // With immediately set, awards are granted and SetState(Awarded) runs nested
                    // inside this call, so the Awarded effects happen before this Finished call
                    // returns; a failed award only logs a warning, and the mission is still marked
                    // Awarded.
                    if (immediately)
                    {
                        if (HasAward())
                        {
                            if (!ApplyAwards())
                            {
                                Debug.LogWarning(string.Format("获得奖励失败:[{0}]", hashId));
                            }
                        }
                        SetState(Mission.Awarded);
                    }
                }
                break;
            case Mission.Awarded:
                {
                    // Can also be reached straight from an earlier state, because SetState accepts
                    // any higher value, and in that case the Finished case above never runs.
                    step = GetMaxStep();

                    if (storying == this)
                        storying = null;

                    SetUpOtherMissionState(whenAwarded);
                    SetNPCSign(toSignWhenAwarded);

                    // Hands a null MissionParam on to the next main mission's HandleParam.
                    if (forceToHandleNextMainMission)
                    {
                        ForceToHandleNextMainMission(null);
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Sets a task sign on an NPC: a spawned NPC is updated directly, else its task load data, else
    /// its load data for inArea; if none of these exists, a warning is logged.
    /// </summary>
    [Serializable]
    public class NPCPairTaskSign
    {
        public string npcKey;
        public GameAreaType inArea;
        public TaskSignType toSign;

        public void SetSign()
        {
            var targetNpc = RoleManager.Instance.GetNPCByNameKey(npcKey);
            if (targetNpc != null)
            {
                NPCBaseExtends.SetTaskSign(targetNpc, toSign);
            }
            else
            {
                var target = DataManager.I.currData.GetTaskNPCLoadData(npcKey);
                if (target != null)
                {
                    target.taskSignType = toSign;
                }
                else
                {
                    target = DataManager.I.currData.GetNPCLoadData(npcKey, inArea);
                    if (target != null)
                        target.taskSignType = toSign;
                    else
                    {
                        Debug.LogWarning(string.Format("[Error] 没有该NPC的加载信息:[{0}][{1}][{2}]", npcKey, (int)inArea, toSign));
                    }
                }
            }
        }
    }

    void SetNPCSign(List<NPCPairTaskSign> list)
    {
        if(list == null)
        {
            return;
        }

        for(int i = 0, len = list.Count; i < len; ++i)
        {
            list[i].SetSign();
        }
    }

    /// <summary>
    /// Grants awards in list order and stops at the first missing award, missing amount or failed
    /// TryGet; awards granted before the failure stay granted, and each TryGet also queues its
    /// award for display.
    /// </summary>
    private bool ApplyAwards()
    {
        for (int i = 0, len = awards.Count; i < len; i++)
        {
            var award = MonoSingleton<MissionManager>.Instance.GetAward(awards[i]);
            if (award == null)
            {
                Debug.LogWarning("[Error] 奖励表忘记导入或奖励Id填错或奖励表没有这个Id ? " + awards[i]);
                return false;
            }
            if (awardsAmount.Count <= i)
            {
                Debug.LogWarning("[Error] 奖励表奖励数目忘填？" + awards[i]);
                return false;
            }
            if (!award.TryGet(awardsAmount[i]))
            {
                Debug.LogWarning("[Error] 233 : " + awards[i]);
                return false;
            }
        }
        return true;
    }

    private void SetUpOtherMissionState(List<IdPairState> list)
    {
        if (list == null)
            return;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            list[i].SetState();
        }
    }

    /// <summary>
    /// With children, counts those that are Finished or Awarded regardless of their order, so
    /// states 4, 3 and 2 give 2; leaf missions return the step field.
    /// </summary>
    protected int GetCurentStep()
    {
        int currStep = 0;
        int total = childs.Count;
        if (total > 0)
        {
            for (var i = 0; i < total; i++)
            {
                if (childs[i].state == Awarded || childs[i].state == Finished)
                {
                    currStep++;
                }
            }
            return currStep;
        }
        return step;
    }

    public int GetMaxStep()
    {
        var total = childs.Count;
        return total == 0 ? maxStep : total;
    }

    /// <summary>
    /// -100 is a sentinel meaning the panel target hides its step count; GetStepInfoInPanel checks
    /// for it.
    /// </summary>
    int GetCurrentStepInPanel()
    {
        var m = GetTargetInPanel();
        if (!m.showStepInPanel)
        {
            return -100;
        }
        return GetTargetInPanel().GetCurentStep();
    }

    int GetMaxStepInPanel()
    {
        return GetTargetInPanel().GetMaxStep();
    }

    /// <summary>
    /// Returns "(current/max)" only when the panel target has more than one step and shows steps;
    /// for example, 1 of 3 children finished gives (1/3), while a single-step target gives an empty
    /// string.
    /// </summary>
    string GetStepInfoInPanel()
    {
        var maxStepInPanel = GetMaxStepInPanel();
        if (maxStepInPanel <= 1)
        {
            return string.Empty;
        }
        var currStepInPanel = GetCurrentStepInPanel();
        if (currStepInPanel == -100)
        {
            return string.Empty;
        }
        return string.Format("({0}/{1})", currStepInPanel, maxStepInPanel);
    }

    #region 戰鬥配置

    /// <summary>
    /// Runs the non-solo story battle configured for this hashId; a missing config or a solo one
    /// invokes winner, so the caller goes on as after a win.
    /// </summary>
    protected void StartStroyBattle(System.Action winner, System.Action loser, bool toBornPointWhenLose = true, int winDlgId = -1, int loseDlgId = -1)
    {
        var battle = MonoSingleton<MissionManager>.Instance.GetStoryBattle(hashId);
        Action onFailure = delegate
        {
            if (winner != null)
                winner();
        };
        if (battle == null)
        {
            Debug.LogWarning("[Error] 需要對應的劇情戰鬥配置, hashId = " + hashId);
            onFailure();
            return;
        }
        if (battle.solo)
        {
            Debug.LogWarning("[Error] 配置錯誤 battle.solo = true, hashId = " + hashId);
            onFailure();
            return;
        }

        System.Action<bool> battleEnd = delegate (bool win)
        {
            storying = null;

            if (win)
            {
                Action winAction1 = delegate
                {
                    if (winner != null)
                        winner();
                };
                // -1 means use this mission's successDialogId; a non-positive result skips the
                // dialog and calls winner at once.
                if (winDlgId < 0)
                    winDlgId = successDialogId;
                if (winDlgId > 0)
                {
                    MonoSingleton<UIDialogMenu>.Instance.Open(winDlgId, winAction1);
                }
                else
                {
                    winAction1();
                }
            }
            else
            {
                // Order after a loss: optional failure dialog, then an optional return to the born
                // point, then loser and re-enabling player control.
                Action loseAction1 = delegate
                {
                    Action loseAction2 = delegate
                    {
                        if (loser != null)
                            loser();
                        GameUIControl.Instance.AllowControl();
                    };
                    if (toBornPointWhenLose)
                    {
                        MapManager.Instance.ForceToBornPoint(loseAction2);
                    }
                    else
                    {
                        loseAction2();
                    }
                };
                // -1 means use failureDialogId, and a non-positive result skips straight to the
                // lose steps.
                if (loseDlgId < 0)
                    loseDlgId = failureDialogId;
                if (loseDlgId > 0)
                {
                    MonoSingleton<UIDialogMenu>.Instance.Open(loseDlgId, loseAction1);
                }
                else
                {
                    loseAction1();
                }
            }
        };

        battle.StartBattle(battleEnd);
    }

    /// <summary>
    /// Solo variant: key names an NPC in the current area, and the battle config must be flagged
    /// solo.
    /// </summary>
    protected void StartStroyBattle(string key, System.Action winner, System.Action loser)
    {
        var battle = MonoSingleton<MissionManager>.Instance.GetStoryBattle(hashId);
        Action onFailure = delegate
        {
            if (winner != null)
                winner();
        };
        if (battle == null)
        {
            Debug.LogWarning("[Error] 需要對應的劇情戰鬥配置, hashId = " + hashId);
            onFailure();
            return;
        }
        if (!battle.solo)
        {
            Debug.LogWarning("[Error] 配置錯誤 battle.solo = false, hashId = " + hashId);
            onFailure();
            return;
        }

        System.Action<bool> battleEnd = delegate (bool win)
        {
            storying = null;

            if (win)
            {
                if (winner != null)
                    winner();
            }
            else
            {
                // A solo loss always returns the player to the born point before loser runs.
                MapManager.Instance.ForceToBornPoint(delegate
                {
                    if (loser != null)
                        loser();
                    GameUIControl.Instance.AllowControl();
                });
            }
        };

        System.Action onTrigger = delegate
        {
            battle.StartSoloBattle(key, battleEnd);
        };

        // If the NPC has data in the current area and its before-battle dialog exists, that dialog
        // opens with the battle start as its callback; otherwise the battle starts immediately.
        var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
        if (npcData == null)
        {
            onTrigger();
            return;
        }

        var dialogId = npcData.extendData._beforeBattle;
        var dialog = DialogMgr.Instance.GetDialogDataInDB(dialogId);
        if (dialog == null)
        {
            onTrigger();
            return;
        }
        MonoSingleton<UIDialogMenu>.Instance.Open(dialog, onTrigger);
    }

    #endregion

    /// <summary>
    /// other is ignored when it is 0 or when self is true.
    /// </summary>
    [Serializable]
    public class ModifyTargetInPanel
    {
        public State trigger;
        public bool self;
        public int other;
    }


    /// <summary>
    /// Does nothing in the base class; ForceToHandleNextMainMission calls it on the next main
    /// mission, possibly with null.
    /// </summary>
    public virtual void HandleParam(MissionParam mp)
    {

    }

    #endregion
}
