/*
 * Shows NPC dialogue and NPC menus in one panel. Open(DialogDataInDB) loads the dialogue's
 * portraits into texture group TexGroupId, then plays one DialogItem per Next click and types each
 * line in with PlayLabel. A click during typing shows the whole line, and a click after the last
 * line closes the panel. Open(NPCBase) uses the NPC's role, load data and mission states to choose
 * between a battle hand-off, a single dialogue, or a menu of task titles and function entries
 * built in tabLeft. Close hides the root, resets state and unloads textures through Release, and
 * then fires the stored onClose callback once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class UIDialogMenu : MonoSingleton<UIDialogMenu>
{
    /// <summary>
    /// Static handler for a chosen function entry; ClickFunctionItem passes it the id cast to
    /// FunctionUIs and skips the call when it is unset.
    /// </summary>
    public static Action<FunctionUIs> openFunctionUI;

    /// <summary>
    /// Group id under which all portrait textures of this panel are loaded, and which Release
    /// unloads as a whole.
    /// </summary>
    const int TexGroupId = 2341;

    /// <summary>
    /// Seconds waited before each visible character appears; a 20-character line takes about 0.6
    /// seconds.
    /// </summary>
    const float speed = 0.03f;

    /// <summary>
    /// Background height while a dialogue plays; the NPC menus use SetBgHeight(380).
    /// </summary>
    const int height2 = 280;

    /// <summary>
    /// Run and cleared by Close; OnDestroy drops it without running it.
    /// </summary>
    Action onClose;

    [SerializeField]
    GameObject root;

    [SerializeField]
    GameObject leftRoot;

    [SerializeField]
    GameObject rightRoot;

    [SerializeField]
    GameObject taskPrefab;
    [SerializeField]
    GameObject funcPrefab;

    [SerializeField]
    UITable tabLeft;

    [SerializeField]
    UILabel labLeftName;
    [SerializeField]
    UILabel labRightName;

    [SerializeField]
    UILabel labLeftDialog;
    [SerializeField]
    UILabel labRightDialog;

    [SerializeField]
    UITexture texLeftImage;
    [SerializeField]
    UITexture texRightImage;

    [SerializeField]
    GameObject btnNext;

    [SerializeField]
    GameObject tipPrefab;

    [SerializeField]
    UITexture texBg;

    /// <summary>
    /// Dialogue being played; it is set to null once its last line has been fully shown, which
    /// makes the next Next click close the panel.
    /// </summary>
    DialogDataInDB dialog;

    /// <summary>
    /// Label that PlayLabel is typing into, so TryStopPlayLabel can fill it with the full line.
    /// </summary>
    UILabel lab;

    /// <summary>
    /// Index of the item the next Next click plays; PlayDialog advances it after showing a line,
    /// except on the last line.
    /// </summary>
    int index;

    /// <summary>
    /// Full colour-wrapped text of the current line.
    /// </summary>
    string cacheText;

    /// <summary>
    /// True while PlayLabel is typing; a Next click then completes the line instead of advancing.
    /// </summary>
    bool tweening;

    /// <summary>
    /// Set when the current line is the dialogue's last one.
    /// </summary>
    bool lastDialog;

    /// <summary>
    /// True from Open(DialogDataInDB) until Release; while it is true, another Open(DialogDataInDB)
    /// is refused with a warning.
    /// </summary>
    public bool opening { get; private set; }

    void SetBgHeight(int h = 380)
    {
        this.texBg.height = h;
    }

    /// <summary>
    /// 打开对话面板
    /// </summary>
    public void Open(DialogDataInDB _dialog, Action _callback)
    {
        // A running dialogue is neither interrupted nor queued; the new request and its callback
        // are dropped.
        if (this.opening)
        {
            Debug.LogWarning("[Error] some dialog is not finished");
            return;
        }

        this.opening = true;

        // Stops any typing coroutine left over before the state below is reset.
        base.StopAllCoroutines();

        this.index = 0;

        this.dialog = _dialog;
        this.onClose = _callback;

        this.lastDialog = false;

        this.lab = null;
        this.cacheText = string.Empty;

        this.tweening = false;

        this.labLeftName.text = string.Empty;
        this.labRightName.text = string.Empty;

        this.labLeftDialog.text = string.Empty;
        this.labRightDialog.text = string.Empty;

        this.texLeftImage.mainTexture = null;
        this.texRightImage.mainTexture = null;

        // Next stays disabled until the images have loaded and the first line is on screen.
        this.btnNext.collider.enabled = false;

        Transform t = this.tabLeft.transform;

        for (int i = t.childCount - 1; i >= 0; --i)
        {
            Destroy(t.GetChild(i).gameObject);
        }

        this.tabLeft.gameObject.SetActive(false);

        this.leftRoot.SetActive(false);
        this.rightRoot.SetActive(false);

        // A null dialogue still goes through Close, which clears opening and runs _callback
        // straight away.
        if (this.dialog == null)
        {
            this.Close();
            return;
        }

        List<string> assetNames = this.dialog.GetImageAssetNames();

        // All portraits the dialogue uses are loaded before any line plays; the first line is item
        // 0 because index was reset above.
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(
            assetNames,
            TexGroupId,
            delegate()
            {
                DialogItem item = this.dialog.GetDialogItem(this.index);

                if (item == null)
                {
                    Debug.LogWarning("[Error] item == null, index = 0, dialog.hashId = " + this.dialog.hashId);
                    this.Close();
                    return;
                }

                this.PlayDialog(item);
                // ClickBtnNext is assigned here; the NPC menus reassign onClick to a handler that
                // only closes.
                UIEventListener.Get(this.btnNext).onClick = this.ClickBtnNext;
                this.btnNext.collider.enabled = true;

                this.SetBgHeight(height2);

                this.root.SetActive(true);
            }
        );
    }

    /// <summary>
    /// 打开指定Id的对话
    /// </summary>
    public void Open(int _dialogId, Action _callback = null)
    {
        // If the lookup gives null, Open closes at once and runs _callback.
        this.Open(DialogMgr.Instance.GetDialogDataInDB(_dialogId), _callback);
    }

    /// <summary>
    /// 打开NPC的对话窗口
    /// </summary>
    public void Open(NPCBase _npc, Action<bool> _callback = null)
    {
        // Task NPCs are looked up in the current save data by nameKey, and other NPCs use load
        // data from their own NPC data. _callback receives false when the NPC hands off to a
        // battle or fight, and true when a dialogue or menu has closed.
        NPCCData data = _npc.GetNPCCData();

        if (data.roleFunType == RoleFunType.Task)
        {
            NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData(_npc.nameKey);

            if (loadData != null)
            {
                // Plays the dialogue for a mission title, chosen from the menu or, with one
                // mission and no functions, directly. The dialogue depends on the mission state: 1
                // gives pick-up; 2 gives this NPC's own DialogMission dialogue (calling Step01 and
                // setting dialogTask) or else the undone one; 3 gives success. Any other state
                // leaves dialog null, so Open closes at once and the callback runs straight away.
                Action<int> clickTaskTitle = delegate(int taskId)
                {
                    Mission task = MissionManager.Instance.GetMission(taskId);
                    DialogDataInDB dialog = null;

                    bool dialogTask = false;

                    switch (task.state)
                    {
                        case 1:
                            //可接取
                            dialog = task.GetDialog(Mission.DialogType.PickUp);
                            break;

                        case 2:
                            //可提交

                            DialogMission dialogMission = task as DialogMission;

                            if (dialogMission != null)
                            {
                                if (data.nameKey == dialogMission.npcKey)
                                {
                                    dialog = DialogMgr.Instance.GetDialogDataInDB(dialogMission.dialogId);

                                    dialogMission.Step01();
                                    dialogTask = true;
                                }
                                else
                                {
                                    dialog = task.GetDialog(Mission.DialogType.Undone);
                                }
                            }
                            else
                            {
                                dialog = task.GetDialog(Mission.DialogType.Undone);
                            }

                            break;

                        case 3:
                            //已经提交

                            dialog = task.GetDialog(Mission.DialogType.Success);
                            break;
                    }

                    // Runs after the dialogue closes and advances the mission by its state at that
                    // moment. State 1 becomes 2, with a pick-up tip for a parent's first mission;
                    // 2 becomes 3 only when this NPC's DialogMission dialogue played; 3 becomes 4,
                    // with a finish tip for a mission without children.
                    Action callback = delegate()
                    {
                        switch (task.state)
                        {
                            case 1:
                                task.SetState(2);

                                if (task.IsFirstMissionInParent())
                                {
                                    this.PlayTaskTips(true);
                                }

                                break;
                            case 2:
                                if (dialogTask)
                                {
                                    task.SetState(3);

                                    // The state is read again after SetState(3). A mission with
                                    // children shows the finish tip only if it then reads 4, and a
                                    // child mission shows it when its parent reads 4.
                                    if (task.HasChildMissions())
                                    {
                                        if (task.state == 4)
                                        {
                                            //所有任务子任务都完成  播放完成动画
                                            this.PlayTaskTips(false);
                                        }
                                    }
                                    else
                                    {
                                        //子任务  检测任务是否完成 父任务播放动画
                                        Mission parentTask = task.GetParentMission();

                                        if (parentTask != null)
                                        {
                                            if (parentTask.state == 4)
                                            {
                                                this.PlayTaskTips(false);
                                            }
                                        }
                                    }
                                }

                                break;
                            case 3:
                                task.SetState(4);

                                if (!task.HasChildMissions())
                                {
                                    this.PlayTaskTips(false);
                                }

                                break;
                            default:
                                break;
                        }

                        if (_callback != null)
                        {
                            _callback(true);
                        }
                    };

                    // Open resets the panel and replaces onClose, so the menu's own close callback
                    // is dropped and this callback reports _callback(true) itself.
                    this.Open(dialog, callback);
                };

                // A battle hand-off sends the mission parameter and reports false without opening
                // any panel.
                switch (loadData.battleState)
                {
                    case NPCBattleState.BattleAndSendMissionParam:
                        {
                            MissionManager.Instance.SendParam(new BattleMissionParam()
                            {
                                hashId = loadData.missionId,
                                npc = _npc,
                            });

                            if (_callback != null)
                            {
                                _callback(false);
                            }
                        }
                        break;
                    default:
                        {
                            // The first default block whose undone mission is in state 2 and whose
                            // dialogue exists wins, and its dialogue replaces the menu entirely.
                            List<DefaultDialogBlock> defDialogDatas = data.defDialogDatas;

                            bool opened = false;

                            if (defDialogDatas != null)
                            {
                                for (int i = 0, count = defDialogDatas.Count; i < count; ++i)
                                {
                                    DefaultDialogBlock block = defDialogDatas[i];

                                    Mission task = MissionManager.Instance.GetMission(block.undoneMissionId);

                                    if (task != null)
                                    {
                                        if (task.state == 2)
                                        {
                                            DialogDataInDB dialog = DialogMgr.Instance.GetDialogDataInDB(block.undoneDialogId);

                                            if (dialog != null)
                                            {
                                                this.Open(dialog, delegate()
                                                {
                                                    if (_callback != null)
                                                    {
                                                        _callback(true);
                                                    }
                                                });
                                                opened = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (opened)
                                {
                                    return;
                                }
                            }

                            // Set for the menu path, which closes through Close; the
                            // single-dialogue path below replaces it through Open.
                            this.onClose = delegate()
                            {
                                if (_callback != null)
                                {
                                    _callback(true);
                                }
                            };

                            List<FunctionUISettings> funcSettings = data.GetFunctions();

                            List<Mission> missions = data.GetMissions();

                            int cMission = missions.Count;

                            int cFunction = funcSettings.Count;

                            // Builds the menu once the NPC's bust texture has loaded: portrait and
                            // default line on the left, then in tabLeft one UIDialogTask row per
                            // mission followed by one UIDialogFunc row per function.
                            Action initPanel = delegate()
                            {
                                ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(
                                    "bust_" + data.type,
                                    TexGroupId,
                                    delegate()
                                    {
                                        this.SetBgHeight(380);

                                        this.root.SetActive(true);

                                        DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);
                                        // Leaves the name and line empty when no default dialogue
                                        // is set.
                                        DialogItem defDialogItem = defDialog != null ? defDialog.GetDialogItem(0) : null;

                                        this.texLeftImage.mainTexture = ResourceMgr<Texture, TextureMgr>.Instance.Get2("bust_" + data.type, TexGroupId);

                                        if (this.texLeftImage.mainTexture != null)
                                        {
                                            this.texLeftImage.MakePixelPerfect();
                                        }

                                        this.labLeftName.text = defDialogItem != null ? defDialogItem.GetNameWithColon() : string.Empty;
                                        this.labLeftDialog.text = defDialogItem != null ? string.Format("[3f2a2a]{0}[-]", defDialogItem.GetContent()) : string.Empty;

                                        this.leftRoot.SetActive(true);

                                        this.tabLeft.gameObject.SetActive(true);

                                        for (int i = 0, count = missions.Count; i < count; ++i)
                                        {
                                            GameObject go = NGUITools.AddChild(this.tabLeft.gameObject, this.taskPrefab);
                                            UIDialogTask compo = go.GetComponent<UIDialogTask>();

                                            Mission mission = missions[i];

                                            compo.UpdatePanel(mission.hashId, mission.GetTitleWithUnderLine(), clickTaskTitle);
                                        }

                                        for (int i = 0, count = funcSettings.Count; i < count; ++i)
                                        {
                                            GameObject go = NGUITools.AddChild(this.tabLeft.gameObject, this.funcPrefab);
                                            UIDialogFunc compo = go.GetComponent<UIDialogFunc>();
                                            compo.UpdatePanel(funcSettings[i]);
                                        }

                                        // Lays out the rows just added.
                                        this.tabLeft.Reposition();

                                        // In the menu, Next only closes and runs the stored
                                        // onClose; missions and functions are chosen through the
                                        // rows.
                                        UIEventListener.Get(this.btnNext).onClick = delegate(GameObject go)
                                        {
                                            this.btnNext.collider.enabled = false;
                                            this.Close();
                                        };
                                        this.btnNext.collider.enabled = true;
                                    }
                                );
                            };

                            // With no missions and no functions, the default dialogue plays; with
                            // one mission and no functions, that mission's dialogue plays
                            // directly; anything else builds the menu.
                            if (cMission == 0)
                            {
                                if (cFunction == 0)
                                {
                                    DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);

                                    this.Open(defDialog, delegate()
                                    {
                                        if (_callback != null)
                                        {
                                            _callback(true);
                                        }
                                    });
                                }
                                else
                                {
                                    initPanel();
                                }
                            }
                            else if (cMission == 1)
                            {
                                if (cFunction == 0)
                                {
                                    clickTaskTitle(missions[0].hashId);
                                }
                                else
                                {
                                    initPanel();
                                }
                            }
                            else
                            {
                                initPanel();
                            }
                        }
                        break;
                }
            }
            else
            {
                Debug.LogWarning("该NPC没有设置任务NPC加载信息");
                this.Close();
            }
        }
        else
        {
            // Non-task NPCs read load data from their own NPC data rather than from the save.
            NPCLoadData loadData = data.GetNPCLoadData();

            if (loadData != null)
            {
                switch (loadData.battleState)
                {
                    // A fight NPC stops, turns to the player and hands over to FightTalk, and
                    // _callback receives false.
                    case NPCBattleState.BattleAndGetAwards:
                        {
                            _npc.StopMove();
                            _npc.TowardToRole(PlayerControl.Instance);

                            FightTalk.Instance.AfterFight(_npc);

                            if (_callback != null)
                            {
                                _callback(false);
                            }
                        }
                        break;
                    default:
                        List<FunctionUISettings> funcSettings = data.GetFunctions();

                        int cFunction = funcSettings.Count;

                        // With no functions the default dialogue plays; if it is missing, a
                        // warning is logged and Open closes at once, still running the callback.
                        if (cFunction == 0)
                        {
                            DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);

                            if (defDialog == null)
                            {
                                Debug.LogWarning("该NPC忘记填默认对话Id？");
                            }

                            this.Open(defDialog, delegate()
                            {
                                if (_callback != null)
                                {
                                    _callback(true);
                                }
                            });
                        }
                        else
                        {
                            // With functions, a menu like the task NPC's is built but without
                            // mission rows, and onClose reports true when it closes.
                            this.onClose = delegate()
                            {
                                if (_callback != null)
                                {
                                    _callback(true);
                                }
                            };

                            ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(
                                "bust_" + data.type,
                                TexGroupId,
                                delegate()
                                {
                                    this.SetBgHeight(380);

                                    this.root.SetActive(true);

                                    DialogDataInDB defDialog = data.GetDialog(NPCDialogType.Default);
                                    DialogItem defDialogItem = defDialog.GetDialogItem(0);

                                    this.texLeftImage.mainTexture = ResourceMgr<Texture, TextureMgr>.Instance.Get2("bust_" + data.type, TexGroupId);

                                    if (this.texLeftImage.mainTexture != null)
                                    {
                                        this.texLeftImage.MakePixelPerfect();
                                    }

                                    this.labLeftName.text = defDialogItem.GetNameWithColon();
                                    this.labLeftDialog.text = string.Format("[3f2a2a]{0}[-]", defDialogItem.GetContent());

                                    this.leftRoot.SetActive(true);

                                    this.tabLeft.gameObject.SetActive(true);

                                    for (int i = 0, count = funcSettings.Count; i < count; ++i)
                                    {
                                        GameObject go = NGUITools.AddChild(this.tabLeft.gameObject, this.funcPrefab);
                                        UIDialogFunc compo = go.GetComponent<UIDialogFunc>();
                                        compo.UpdatePanel(funcSettings[i]);
                                    }

                                    this.tabLeft.Reposition();

                                    UIEventListener.Get(this.btnNext).onClick = delegate(GameObject go)
                                    {
                                        this.btnNext.collider.enabled = false;
                                        this.Close();

                                    };
                                    this.btnNext.collider.enabled = true;
                                }
                            );
                        }
                        break;
                }
            }
            else
            {
                Debug.LogWarning("没有关于该普通NPC的加载信息");
                this.Close();
            }
        }
    }

    public void PlayTaskTips(bool pickupTip)
    {
        // Each call adds a new tip instance under this panel, and the tip destroys itself.
        UIMissionTipAnim anim = NGUITools.AddChild(this.gameObject, this.tipPrefab).GetComponent<UIMissionTipAnim>();

        if (anim != null)
        {
            anim.Play(pickupTip);
        }
    }

    void PlayDialog(DialogItem item)
    {
        // With three items, Open shows item 0 and sets index to 1, and clicks then show items 1
        // and 2; on item 2 the index stays at 2 and lastDialog becomes true.
        if (!this.dialog.IsLastDialogItem(this.index))
        {
            ++this.index;
        }
        else
        {
            this.lastDialog = true;
        }

        // Only one side is shown at a time; the left side hides the menu rows, and the right side
        // destroys them.
        if (item.left)
        {
            this.texRightImage.mainTexture = null;
            this.labRightName.text = string.Empty;
            this.labRightDialog.text = string.Empty;

            this.rightRoot.SetActive(false);
            this.leftRoot.SetActive(true);

            this.tabLeft.gameObject.SetActive(false);

            // Portraits come from the texture group loaded in Open.
            this.texLeftImage.mainTexture = item.GetImage(TexGroupId);

            if (this.texLeftImage.mainTexture != null)
            {
                this.texLeftImage.MakePixelPerfect();
            }

            this.labLeftName.text = item.GetNameWithColon();
        }
        else
        {
            this.texLeftImage.mainTexture = null;
            this.labLeftName.text = string.Empty;
            this.labLeftDialog.text = string.Empty;

            Transform t = this.tabLeft.transform;

            for (int i = t.childCount - 1; i >= 0; --i)
            {
                Destroy(t.GetChild(i).gameObject);
            }

            this.tabLeft.gameObject.SetActive(false);

            this.leftRoot.SetActive(false);
            this.rightRoot.SetActive(true);

            this.texRightImage.mainTexture = item.GetImage(TexGroupId);

            if (this.texRightImage.mainTexture != null)
            {
                this.texRightImage.MakePixelPerfect();
            }

            this.labRightName.text = item.GetNameWithColon();
        }

        // Typing runs as a coroutine, so the Next button stays live and TryStopPlayLabel can cut
        // it short.
        base.StartCoroutine(this.PlayLabel(item));
    }

    IEnumerator PlayLabel(DialogItem item)
    {
        this.tweening = true;

        // Wraps the content in an NGUI colour tag for the dark text colour.
        this.cacheText = string.Format("[3f2a2a]{0}[-]", item.GetContent());

        this.lab = (item.left ? this.labLeftDialog : this.labRightDialog);

        this.lab.text = string.Empty;

        bool skip = false;

        // Characters from [ to ] count as markup and are added without a wait, so only visible
        // characters cost speed seconds; each step shows the text up to the current visible
        // character, tags included.
        for (int i = 1, len = this.cacheText.Length; i <= len; ++i)
        {
            char c = this.cacheText[i - 1];

            if (c == '[')
            {
                skip = true;
            }
            else if (c == ']')
            {
                skip = false;
            }
            else if (!skip)
            {
                yield return new WaitForSeconds(speed);

                this.lab.text = this.cacheText.Substring(0, i);
            }
        }

        // Waits one more frame before the line counts as finished.
        yield return 1;

        // After the last line, clearing dialog makes the next click close the panel.
        if (this.lastDialog)
        {
            this.dialog = null;
        }

        this.tweening = false;
    }

    void ClickBtnNext(GameObject go)
    {
        // No dialogue left means the last line has finished, so this click closes the panel.
        if (this.dialog == null)
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);

            this.Close();
            return;
        }

        // A click during typing only completes the current line, with no sound.
        if (this.TryStopPlayLabel())
        {
            return;
        }

        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);

        DialogItem item = this.dialog.GetDialogItem(this.index);

        this.PlayDialog(item);
    }

    bool TryStopPlayLabel()
    {
        if (this.tweening)
        {
            // Stopping all coroutines ends PlayLabel, and with it any other coroutine on this
            // component.
            base.StopAllCoroutines();
            this.lab.text = this.cacheText;
            this.tweening = false;

            // Repeats the end of PlayLabel, which does not reach its own cleanup once stopped.
            if (this.lastDialog)
            {
                this.dialog = null;
            }

            return true;
        }

        return false;
    }

    void OnDestroy()
    {
        this.Release();

        // Cleared without being run, so destroying the panel does not notify the caller.
        this.onClose = null;

        MonoSingleton<UIDialogMenu>._instance = null;
    }

    void Release()
    {
        base.StopAllCoroutines();

        this.opening = false;

        this.lastDialog = false;

        this.tweening = false;

        this.btnNext.collider.enabled = false;

        this.index = 0;
        this.cacheText = string.Empty;

        this.labLeftName.text = string.Empty;
        this.labRightName.text = string.Empty;

        this.labLeftDialog.text = string.Empty;
        this.labRightDialog.text = string.Empty;

        this.lab = null;
        this.dialog = null;

        this.texLeftImage.mainTexture = null;
        this.texRightImage.mainTexture = null;

        Transform t = this.tabLeft.transform;

        for (int i = t.childCount - 1; i >= 0; --i)
        {
            Destroy(t.GetChild(i).gameObject);
        }

        this.tabLeft.gameObject.SetActive(false);

        this.leftRoot.SetActive(false);
        this.rightRoot.SetActive(false);

        // Unloads only while the texture manager instance still exists.
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TexGroupId);
        }
    }

    void Close()
    {
        this.root.SetActive(false);

        this.Release();

        // The callback is taken and cleared before it runs, and Release has already cleared
        // opening, so the callback can open a new dialogue whose own onClose is kept.
        Action callback = this.onClose;
        this.onClose = null;

        if (callback != null)
        {
            callback();
        }
    }

    public void ClickFunctionItem(int funcId)
    {
        if (UIDialogMenu.openFunctionUI != null)
        {
            // The id is cast straight to FunctionUIs; the panel closes whether or not a handler is
            // set.
            UIDialogMenu.openFunctionUI((FunctionUIs)funcId);
        }

        this.Close();
    }
}
