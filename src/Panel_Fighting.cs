using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle HUD: the VS intro, the battle log, the rising hit texts, the command menu (fight,
/// creatures, items, balls, run) with its lists, and the win/lose result panels. The battle
/// managers set the click hooks; the HUD only shows and forwards.
/// </summary>
public class Panel_Fighting : MonoBehaviour
{
    public static Panel_Fighting Instance { get; private set; }

    /// <summary>Most log lines kept on the message box.</summary>
    const int MaxMsgLines = 6;

    /// <summary>Frames the VS intro stays up.</summary>
    const int VSAnimFrames = 15;

    [SerializeField] GameObject root;

    [SerializeField] GameObject vsRoot;
    [SerializeField] UILabel labVSLeft;
    [SerializeField] UILabel labVSRight;

    [SerializeField] GameObject msgRoot;
    [SerializeField] UILabel labMsg;

    [SerializeField] UILabel labRise;
    [SerializeField] RiseTextMar riseTextMar;
    [SerializeField] GameObject dieingTip;

    [SerializeField] GameObject selectRoot;
    [SerializeField] UIButton btnSkill;
    [SerializeField] UIButton btnElves;
    [SerializeField] UIButton btnRecover;
    [SerializeField] UIButton btnCatch;
    [SerializeField] UIButton btnRunaway;

    [SerializeField] GameObject skillListRoot;
    [SerializeField] GameObject elvesListRoot;
    [SerializeField] GameObject recoverListRoot;
    [SerializeField] GameObject catchListRoot;
    [SerializeField] List<UILabel> skillList = new List<UILabel>();
    [SerializeField] List<UILabel> elvesList = new List<UILabel>();
    [SerializeField] List<UILabel> recoverList = new List<UILabel>();

    /// <summary>Rows of the creatures a skill may be aimed at, when it needs a choice.</summary>
    [SerializeField] GameObject targetListRoot;
    [SerializeField] List<UILabel> targetList = new List<UILabel>();

    /// <summary>Ball rows (the tutorial binds the first one).</summary>
    public List<UILabel> catchList = new List<UILabel>();

    /// <summary>The command buttons as laid out (the tutorial binds the first one, Catch).</summary>
    public List<UIButton> selNodes = new List<UIButton>();

    [SerializeField] GameObject winRoot;
    [SerializeField] UILabel labWin;
    [SerializeField] GameObject loseRoot;
    [SerializeField] UILabel labLose;
    [SerializeField] UIButton btnResetAll;

    /// <summary>skillId, target on the left side, target place.</summary>
    public Action<int, bool, int> skillClick;
    /// <summary>in-bag index of the creature to send out.</summary>
    public Action<int> elvesClick;
    /// <summary>item id → 0 when used, negative when refused.</summary>
    public Func<int, int> recoverClick;
    /// <summary>ball item id.</summary>
    public Action<int> catchClick;
    public Action runawayClick;

    /// <summary>Called once when the result panel closes.</summary>
    public Action finishShowResult;

    List<string> msgLines = new List<string>();
    List<SkillData> skills = new List<SkillData>();
    List<UIPkmInBag> elves = new List<UIPkmInBag>();
    List<ItemData> recovers = new List<ItemData>();
    List<ItemData> balls = new List<ItemData>();
    List<int> targetPlaces = new List<int>();
    int targetSkillId;
    bool targetLeft;
    bool[] btnEnabled = new bool[5];
    FSelectType selected = FSelectType.Fight;
    bool allowResetAll;

    void Awake()
    {
        Instance = this;

        Bind(btnSkill, () => Select(FSelectType.Fight));
        Bind(btnElves, () => Select(FSelectType.Elves));
        Bind(btnRecover, () => Select(FSelectType.Recover));
        Bind(btnCatch, () => Select(FSelectType.Catch));
        Bind(btnRunaway, ClickRunaway);

        BindRows(skillList, ClickSkill);
        BindRows(elvesList, ClickElves);
        BindRows(recoverList, ClickRecover);
        BindRows(catchList, ClickCatch);
        BindRows(targetList, ClickTarget);

        var ok = FindButtons("BtnResultOk");
        for (int i = 0; i < ok.Count; i++)
        {
            UIEventListener.Get(ok[i]).onClick = (go) => CloseResult(false);
        }
        Bind(btnResetAll, () => CloseResult(true));
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        skillClick = null;
        elvesClick = null;
        recoverClick = null;
        catchClick = null;
        runawayClick = null;
        finishShowResult = null;
    }

    List<GameObject> FindButtons(string name)
    {
        var list = new List<GameObject>();
        list.Add(winRoot.transform.FindChild(name).gameObject);
        list.Add(loseRoot.transform.FindChild(name).gameObject);
        return list;
    }

    void Bind(UIButton btn, Action act)
    {
        UIEventListener.Get(btn.gameObject).onClick = (go) => act();
    }

    /// <summary>Row i of the list calls click(i).</summary>
    void BindRows(List<UILabel> rows, Action<int> click)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            int k = i;
            BindRow(rows[i], () => click(k));
        }
    }

    /// <summary>
    /// Row clicks reach the hook on the next frame, so a handler the tutorial adds to the same row
    /// (ClickIt) has set its hook first.
    /// </summary>
    void BindRow(Component row, Action act)
    {
        UIEventListener.Get(row.gameObject).onClick = (go) => LogicHelper.WaitFor(act);
    }

    /// <summary>Shows the HUD for a battle (FightManager).</summary>
    public void Open()
    {
        root.SetActive(true);
        msgLines.Clear();
        labMsg.text = string.Empty;
        labRise.text = string.Empty;
        vsRoot.SetActive(false);
        msgRoot.SetActive(false);
        dieingTip.SetActive(false);
        winRoot.SetActive(false);
        loseRoot.SetActive(false);
        ShowSelectPanel(false);
    }

    /// <summary>Hides the HUD after a battle (FightManager).</summary>
    public void Close()
    {
        ShowSelectPanel(false);
        winRoot.SetActive(false);
        loseRoot.SetActive(false);
        root.SetActive(false);
    }

    #region intro and log
    public void PlayVSAnim(VSAnimInfo info, Action done)
    {
        vsRoot.SetActive(true);
        labVSLeft.text = info.leftName;
        labVSRight.text = info.rightName;
        StartCoroutine(VSAnim(done));
    }

    IEnumerator VSAnim(Action done)
    {
        for (int i = 0; i < VSAnimFrames; i++)
        {
            yield return null;
        }
        vsRoot.SetActive(false);
        if (done != null)
        {
            done();
        }
    }

    public void ShowMsgBoxPanel(bool show)
    {
        msgRoot.SetActive(show);
    }

    /// <summary>Adds one line (NGUI colour markup kept) to the battle log.</summary>
    public void AddMsgToMsgBox(string msg)
    {
        msgLines.Add(msg);
        Debug.Log("[battle] " + msg);
        while (msgLines.Count > MaxMsgLines)
        {
            msgLines.RemoveAt(0);
        }
        labMsg.text = string.Join("\n", msgLines.ToArray());
    }

    /// <summary>Picture words of RiseText: 1 critical, 2 super effective, 3 immune, 4 miss, 5 weak.</summary>
    static readonly string[] riseWords = { string.Empty, "baoji", "kezhi", "mianyi", "weimingzhong", "weiruo" };

    public void PlayRiseText(Vector3 pos, int kind)
    {
        labRise.text = (kind >= 0 && kind < riseWords.Length) ? riseWords[kind] : string.Empty;
        riseTextMar.PlayRiseText(pos, kind);
    }

    public void PlayRiseText(Vector3 pos, string text)
    {
        labRise.text = text;
        riseTextMar.PlayRiseText(pos, text);
    }

    /// <summary>Warns that, from this turn on, the celestial Machine's blow fells the player's creature at the end of each turn.</summary>
    public void ShowDieingMessage()
    {
        dieingTip.SetActive(true);
    }
    #endregion

    #region command menu
    public void ShowSelectPanel(bool show)
    {
        selectRoot.SetActive(show);
        if (show)
        {
            ShowList(selected);
        }
    }

    UIButton GetBtn(FSelectType type)
    {
        switch (type)
        {
            case FSelectType.Fight: return btnSkill;
            case FSelectType.Elves: return btnElves;
            case FSelectType.Recover: return btnRecover;
            case FSelectType.Catch: return btnCatch;
            default: return btnRunaway;
        }
    }

    public void SetSelectBtnState(FSelectType btn, bool enabled, bool selected)
    {
        btnEnabled[(int)btn] = enabled;
        GetBtn(btn).isEnabled = enabled;
        // A disabled button can be marked selected (the tutorial does) without taking the list.
        if (selected && enabled && btn != FSelectType.Runaway)
        {
            this.selected = btn;
            ShowList(btn);
        }
    }

    void Select(FSelectType type)
    {
        if (!btnEnabled[(int)type])
        {
            return;
        }
        selected = type;
        ShowList(type);
    }

    void ShowList(FSelectType type)
    {
        skillListRoot.SetActive(type == FSelectType.Fight);
        elvesListRoot.SetActive(type == FSelectType.Elves);
        recoverListRoot.SetActive(type == FSelectType.Recover);
        catchListRoot.SetActive(type == FSelectType.Catch);
        targetListRoot.SetActive(false);
    }

    void ClickRunaway()
    {
        if (!btnEnabled[(int)FSelectType.Runaway] || runawayClick == null)
        {
            return;
        }
        ShowSelectPanel(false);
        runawayClick();
    }

    public void UpdateSkillList(BattlePkm pkm, List<SkillData> list, int attribute = -1)
    {
        FillSkills(list, attribute);
    }

    public void UpdateSkillList(LBattlePkm pkm, List<SkillData> list, int attribute)
    {
        FillSkills(list, attribute);
    }

    /// <summary>Name, PP and (facing a single foe) the type scale against it.</summary>
    void FillSkills(List<SkillData> list, int attribute)
    {
        skills = list;
        FillRows(skillList, skills, sk =>
        {
            SkillDataInDB db = sk.GetDatabase();
            string text = string.Format(Localization.Get("k5291"), db.GetName(), sk.times, sk.MaxTimes());
            if (attribute >= 0 && db.damageType != DamageType.Buff)
            {
                text += string.Format(Localization.Get("k5292"), BattleDataMgr.Instance.GetBADS(db.attribute, attribute));
            }
            return text;
        });
    }

    /// <summary>Row i shows text(data[i]); the rows past the data are emptied and hidden.</summary>
    static void FillRows<T>(List<UILabel> rows, List<T> data, Func<T, string> text)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            bool shown = i < data.Count;
            rows[i].text = shown ? text(data[i]) : string.Empty;
            rows[i].gameObject.SetActive(shown);
        }
    }

    /// <summary>
    /// A skill that needs a choice (more than one creature it may be aimed at) shows those creatures
    /// in place of the skill list; otherwise it goes with no target, which the skill's own default fills.
    /// </summary>
    void ClickSkill(int index)
    {
        if (index >= skills.Count || skillClick == null)
        {
            return;
        }
        SkillData sk = skills[index];
        if (sk.times <= 0)
        {
            return;
        }
        SelectTargetInfo info = sk.GetDatabase().GetSelectTargetInfo();
        if (info.needSelect)
        {
            ShowTargetList(sk.hashId, info.selectLeft);
            return;
        }
        ShowSelectPanel(false);
        skillClick(sk.hashId, info.selectLeft, -1);
    }

    /// <summary>A row for each place of that side with a creature on the field, in place order.</summary>
    void ShowTargetList(int skillId, bool left)
    {
        targetSkillId = skillId;
        targetLeft = left;
        targetPlaces.Clear();
        var names = new List<string>();
        for (int place = 0; place < targetList.Count; place++)
        {
            BattlePkm pkm;
            if (BattlePkm.Get(left, place, out pkm))
            {
                targetPlaces.Add(place);
                names.Add(string.Format(Localization.Get("k5294"), pkm.pkmName, pkm.level));
            }
        }
        FillRows(targetList, names, name => name);
        skillListRoot.SetActive(false);
        targetListRoot.SetActive(true);
    }

    void ClickTarget(int index)
    {
        if (index >= targetPlaces.Count || skillClick == null)
        {
            return;
        }
        ShowSelectPanel(false);
        skillClick(targetSkillId, targetLeft, targetPlaces[index]);
    }

    public void UpdateElvesList(List<UIPkmInBag> list, List<string> messages)
    {
        elves = list;
        FillRows(elvesList, elves, p => string.Format(Localization.Get("k5293"), p.pkmName, p.level, Mathf.RoundToInt(p.hpRate * 100f)));
    }

    void ClickElves(int index)
    {
        if (index >= elves.Count || elvesClick == null)
        {
            return;
        }
        ShowSelectPanel(false);
        elvesClick(elves[index].inBagIndex);
    }

    public void UpdateRecoverList(List<ItemData> list, List<string> icons)
    {
        recovers = list;
        FillItems(recoverList, recovers);
    }

    public void UpdateCatchList(List<ItemData> list, List<string> icons)
    {
        balls = list;
        FillItems(catchList, balls);
    }

    static void FillItems(List<UILabel> rows, List<ItemData> items)
    {
        FillRows(rows, items, d =>
        {
            return string.Format(Localization.Get("k5298"), d.Get().GetName(), d.amount);
        });
    }

    void ClickRecover(int index)
    {
        if (index >= recovers.Count || recoverClick == null)
        {
            return;
        }
        if (recoverClick(recovers[index].hashId) >= 0)
        {
            ShowSelectPanel(false);
        }
    }

    void ClickCatch(int index)
    {
        if (index >= balls.Count || catchClick == null)
        {
            return;
        }
        ShowSelectPanel(false);
        catchClick(balls[index].hashId);
    }
    #endregion

    #region result
    public void ShowWinPanel(List<UIInfo> infos)
    {
        ShowSelectPanel(false);
        var lines = new List<string>();
        for (int i = 0, size = infos.Count; i < size; i++)
        {
            UIInfo u = infos[i];
            string line = string.Format(Localization.Get("k5294"), u.daldedorName, u.newLevel);
            if (u.LevelUped())
            {
                line = string.Format(Localization.Get("k5295"), u.daldedorName, u.oldLevel, u.newLevel);
            }
            line += string.Format(Localization.Get("k5296"), u.curExp, u.expMax);
            if (!DaldedorAbility.IsEmptyOrNull(u.abilitiesUp))
            {
                line += string.Format(Localization.Get("k5297"), u.abilitiesUp.health, u.abilitiesUp.attack,
                    u.abilitiesUp.defence, u.abilitiesUp.specificAttack, u.abilitiesUp.specificDefence, u.abilitiesUp.speed);
            }
            lines.Add(line);
        }
        labWin.text = string.Join("\n", lines.ToArray());
        winRoot.SetActive(true);
    }

    /// <summary>With allowResetAll the panel also offers to heal the whole party (HP and PP).</summary>
    public void ShowLosePanel(bool allowResetAll)
    {
        ShowSelectPanel(false);
        this.allowResetAll = allowResetAll;
        btnResetAll.gameObject.SetActive(allowResetAll);
        loseRoot.SetActive(true);
    }

    void CloseResult(bool resetAll)
    {
        winRoot.SetActive(false);
        loseRoot.SetActive(false);
        if (resetAll && allowResetAll)
        {
            DataManager.I.currData.ResetAllHpAndPP();
        }
        allowResetAll = false;
        Action cb = finishShowResult;
        finishShowResult = null;
        if (cb != null)
        {
            cb();
        }
    }
    #endregion
}
