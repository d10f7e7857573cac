/*
 * Displays one creature of the player's party at a time and runs the actions on it: paging,
 * opening the ability and skill screens, moving it to storage, previewing its evolution and
 * spending the player's shared experience pool on it. OnEnable loads the party list, and
 * ChangeShow fills every label from currDatas[currPage]. Each button handler reads that same
 * index, so page changes and refreshes must go through ChangeShow. The experience sub-panel keeps
 * the chosen amount in allotExpVal, mirrored in the allotExp input. HandleApplyBtnClick applies
 * it, builds levelUpInfo through GetLevelUpPokeData and then chains the level-up and new-skill
 * panels. Textures are loaded and released under groupId.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Panel_Details : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject leftBtn;
    [SerializeField]
    private GameObject rightBtn;
    [SerializeField]
    private GameObject abilityBtn;
    [SerializeField]
    private GameObject skillBtn;
    [SerializeField]
    private GameObject putToStoreBtn;
    [SerializeField]
    private GameObject evolveLevelBtn;

    [SerializeField]
    private UISprite attIcon;
    [SerializeField]
    private UILabel elvesName;
    [SerializeField]
    private UILabel levelVal;
    [SerializeField]
    private UILabel expValShow;
    [SerializeField]
    private UISprite levelImg;
    [SerializeField]
    private GameObject levelAdd;
    [SerializeField]
    private UITexture elvesImg;
    [SerializeField]
    private UILabel HP;
    [SerializeField]
    private UILabel ATK;
    [SerializeField]
    private UILabel DEF;
    [SerializeField]
    private UILabel SPE;
    [SerializeField]
    private UILabel SATK;
    [SerializeField]
    private UILabel SDEF;

    [SerializeField]
    private Transform skill;
    /// <summary>
    /// Filled by GetSkills; ChangeShow reads entries 0 to 3, so this list needs at least four
    /// nodes.
    /// </summary>
    [SerializeField]
    private List<ElvesSkillNode> skillList;

    // 经验分配界面
    [SerializeField]
    private GameObject expAllotPanel;
    [SerializeField]
    private GameObject expCloseBtn;
    [SerializeField]
    private UISprite expAttIcon;
    [SerializeField]
    private UITexture elvesIcon;
    [SerializeField]
    private UILabel elvesNameE;
    [SerializeField]
    private UILabel levelValE;
    [SerializeField]
    private UILabel haveExp;
    [SerializeField]
    private UIInput allotExp;
    [SerializeField]
    private GameObject addBtn;
    [SerializeField]
    private GameObject cutBtn;
    [SerializeField]
    private GameObject maxBtn;
    [SerializeField]
    private GameObject applyBtn;

    // 进化界面
    [SerializeField]
    private GameObject evolveLevePanel;
    [SerializeField]
    private GameObject currPal;
    [SerializeField]
    private GameObject desPal;
    [SerializeField]
    private GameObject evolvePal;
    [SerializeField]
    private UISprite currIcon;
    [SerializeField]
    private UILabel currName;
    [SerializeField]
    private UITexture currImg;
    [SerializeField]
    private UILabel desLabel;
    [SerializeField]
    private UISprite evolveIcon;
    [SerializeField]
    private UILabel evolveName;
    [SerializeField]
    private UITexture evolveImg;
    [SerializeField]
    private UILabel evoHint;
    [SerializeField]
    private GameObject evoCloseBtn;

    [SerializeField]
    private UILabel labCurHp;
    [SerializeField]
    private UISprite spHpBar;

    [SerializeField]
    private UILabel labCurHp2;
    [SerializeField]
    private UISprite spHpBar2;

    [SerializeField]
    private UISprite Rare;
    [SerializeField]
    private UISprite elvesState;

    [SerializeField]
    private UISprite natureBGColor;
    [SerializeField]
    private UILabel natureBGVal;
    #endregion

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance of this panel is
    /// alive.
    /// </summary>
    public static Panel_Details Instance { get; private set; }

    /// <summary>
    /// Experience the player has chosen to spend, kept equal to the allotExp text by every handler
    /// that changes it, and reset to 0 after applying or when the sub-panel is reopened.
    /// </summary>
    private int allotExpVal;
    private List<DaldedorData> currDatas;
    /// <summary>
    /// Last valid index into currDatas, that is Count - 1; the arrow buttons keep currPage between
    /// 0 and this value.
    /// </summary>
    private int maxPage;
    /// <summary>
    /// Static, so the selected page survives this panel being destroyed and recreated; OnEnable
    /// does not reset it.
    /// </summary>
    public static int currPage = 0;
    private AudioManager audioMgr;
    /// <summary>
    /// Snapshots taken just before and just after ApplyExpUp, used to build levelUpInfo and to feed
    /// the level-up chain.
    /// </summary>
    private DaldedorData logOldPokeData;
    private DaldedorData logNewPokeData;

    /// <summary>
    /// One-shot tutorial callback: whichever of the level-add, max or apply handlers runs first
    /// invokes it and then clears it.
    /// </summary>
    private System.Action tutorialEvent;
    /// <summary>
    /// Every texture this panel loads goes into this group, so one UnLoad(groupId) releases them
    /// together.
    /// </summary>
    private int groupId = 200;

    public void SetTutorialEvent(System.Action callback)
    {
        this.tutorialEvent = callback;
    }

    /// <summary>
    /// These getters give the tutorial the widgets of the level-add, max and apply buttons, whose
    /// handlers consume tutorialEvent.
    /// </summary>
    public UIWidget GetAllotExpBtn()
    {
        var rv = this.levelAdd.GetComponent<UIWidget>();
        return rv;
    }

    public UIWidget GetAllotMaxExpBtn()
    {
        var rv = this.maxBtn.GetComponent<UIWidget>();
        return rv;
    }

    public UIWidget GetAcceptAllotExpBtn()
    {
        var rv = this.applyBtn.GetComponent<UIWidget>();
        return rv;
    }

    #region Awake&OnDestroy
    void Awake()
    {
        Instance = this;

        this.audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;

        // An empty input shows 0 as its placeholder; OnInputChange also turns empty text into "0"
        // before parsing it.
        this.allotExp.defaultText = "0";

        // Tints the storage button at creation; it is recoloured again only after a successful
        // unlock in HandlePutToStore.
        UpdateStoreBtnColor();
    }

    void OnDestroy()
    {
        this.Clear();
        this.tutorialEvent = null;

        Instance = null;
    }
    #endregion

    void Start()
    {
        // Both sub-panels start hidden; only the level-add and evolve buttons open them.
        expAllotPanel.SetActive(false);
        evolveLevePanel.SetActive(false);

        #region Click
        UIEventListener.Get(closeBtn).onClick = (go) =>
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            // The elves panel is loaded first, and this panel is deleted only in the load
            // callback, after the menu has been reopened.
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_elves, (ui) => 
            {
                UISingleton<UIDaldedorMenu>.Instance.OpenMenu();

                GameUIControl.Instance.DeletePanel(this.gameObject);
            });
        };

        UIEventListener.Get(leftBtn).onClick = (go) =>
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            // Paging stops at 0 here and at maxPage on the right arrow instead of wrapping;
            // ChangeShow then redraws everything for the new index.
            if (currPage > 0)
            {
                currPage--;
                ChangeShow();
            }
        };

        UIEventListener.Get(rightBtn).onClick = (go) =>
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            if (currPage < maxPage)
            {
                currPage++;
                ChangeShow();
            }
        };

        UIEventListener.Get(abilityBtn).onClick = (go) =>
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            // The ability screen is told which creature to show before it loads, because its
            // UpdatePanel runs in the load callback.
            UIAbilityMenu.SetCurrent(currDatas[currPage]);

            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_ability, (ui) => 
            {
                UISingleton<UIAbilityMenu>.Instance.UpdatePanel();

                GameUIControl.Instance.DeletePanel(this.gameObject);
            });
        };

        UIEventListener.Get(skillBtn).onClick = (go) =>
        {
            // While TimeSpaceMgr.IsInTS() is true, the unclick sound plays and a message is shown;
            // the no-skill check below runs after the normal click sound.
            if (MonoSingleton<TimeSpaceMgr>.Instance.IsInTS())
            {
                this.audioMgr.ClickPlay(SoundType.UnClick);

                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5019"));
                return;
            }

            this.audioMgr.ClickPlay(SoundType.Click);

            var selectedDaldedor = currDatas[currPage];
            if(selectedDaldedor.skillLearned.Count == 0)
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8254"));
                return;
            }

            UISkillSettings.SetCurrent(currDatas[currPage]);

            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_skill, (ui) => 
            {
                UISingleton<UISkillSettings>.Instance.UpdatePanel();

                GameUIControl.Instance.DeletePanel(this.gameObject);
            });
        };

        UIEventListener.Get(putToStoreBtn).onClick = HandlePutToStore;

        UIEventListener.Get(evolveLevelBtn).onClick = EvolveLevelClick;

        UIEventListener.Get(evoCloseBtn).onClick = (go) => 
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            this.evolveLevePanel.SetActive(false);
            // Both preview textures are dropped before the group is unloaded, so the widgets keep
            // no reference to released textures.
            currImg.mainTexture = null;
            evolveImg.mainTexture = null;
        
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        };

        UIEventListener.Get(levelAdd).onClick = LevelAddBtnClick;

        UIEventListener.Get(expCloseBtn).onClick = (go) => 
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            this.expAllotPanel.SetActive(false);
        };

        // Holding the button starts a repeating coroutine that raises the amount, and releasing
        // stops it; the value is read from the input first so typed changes are kept.
        UIEventListener.Get(addBtn).onPress = (go, state) =>
        {
            if(state)
            {
                allotExpVal = Convert.ToInt32(allotExp.value);
                StartCoroutine(HandleAddExp());

                this.audioMgr.ClickPlay(SoundType.Click);
            }
            else
            {
                // StopAllCoroutines stops every coroutine on this component; in this class
                // coroutines are started only for the add and cut loops.
                StopAllCoroutines();
            }
        };

        UIEventListener.Get(cutBtn).onPress = (go, state) =>
        {
            if (state)
            {
                allotExpVal = Convert.ToInt32(allotExp.value);
                StartCoroutine(HandleCutExp());

                this.audioMgr.ClickPlay(SoundType.Click);
            }
            else
            {
                StopAllCoroutines();
            }
        };

        UIEventListener.Get(maxBtn).onClick = (go) => 
        {
            this.audioMgr.ClickPlay(SoundType.Click);

            // Sets the field straight to the largest amount GetMaxExpCanUse allows for the current
            // creature, with no stepping.
            this.allotExpVal = currDatas[currPage].GetMaxExpCanUse();
            this.allotExp.value = this.allotExpVal.ToString();

            if (this.tutorialEvent != null)
            {
                this.tutorialEvent();
                this.tutorialEvent = null;
            }
        };

        UIEventListener.Get(applyBtn).onClick = HandleApplyBtnClick;
        #endregion
    }

    void OnEnable()
    {
        this.elvesImg.mainTexture = null;
        // The party list is fetched again on every enable, so changes made on other screens show
        // when the panel returns.
        currDatas = DataManager.I.currData.GetDaldedors();
        maxPage = currDatas.Count - 1;
        // Shows whatever page currPage was left on at the previous visit.
        ChangeShow();
    }

    void OnDisable()
    {
        this.Clear();
    }

    private void Clear()
    {
        if(ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        }
    }

    /// <summary>
    /// 输入改变事件
    /// </summary>
    public void OnInputChange()
    {
        // Empty text is treated as 0 so Convert.ToInt32 gets a number. Larger values are cut back
        // to GetMaxExpCanUse and written back; for example, typing 5000 with 1200 usable leaves
        // 1200 in the field.
        if (allotExp.value == string.Empty)
            allotExp.value = "0";

        allotExpVal = Convert.ToInt32(allotExp.value);
        int exp = currDatas[currPage].GetMaxExpCanUse();

        if (allotExpVal > exp)
            allotExpVal = exp;

        allotExp.value = allotExpVal.ToString();
    }

    /// <summary>
    /// Steps the amount up with growing increments and shrinking delays. Traced from 0 with a
    /// maximum of 250, it sets 100, then 210 after 0.5 s, then 330 clamped to 250 after 0.4 s,
    /// which ends the loop.
    /// </summary>
    private IEnumerator<WaitForSeconds> HandleAddExp()
    {
        int addVal = 100, acc = 10;
        // The limit is read once at the start, and each step is clamped to it, so holding the
        // button never goes past the usable amount.
        int maxExp = currDatas[currPage].GetMaxExpCanUse();
        float wtime = 0.5f;
        while (allotExpVal < maxExp)
        {
            allotExpVal += addVal;
            if (allotExpVal > maxExp)
                allotExpVal = maxExp;

            allotExp.value = allotExpVal.ToString();

            addVal += acc;

            yield return new WaitForSeconds(wtime);

            // Delays run 0.5, 0.4, 0.3, 0.2 and about 0.1 s; the next subtraction drops below 0.05
            // and is clamped, so a long hold settles at 20 steps per second.
            if (wtime > 0.05f)
            {
                wtime -= 0.1f;
                if (wtime < 0.05f)
                    wtime = 0.05f;
            }
        }
    }

    /// <summary>
    /// Mirror of HandleAddExp going toward 0. From 250 it sets 150, then 40, and then the 120 step
    /// goes below zero and is clamped to 0, which ends the loop.
    /// </summary>
    private IEnumerator<WaitForSeconds> HandleCutExp()
    {
        int cutVal = 100, acc = 10;
        float wtime = 0.5f;
        while (allotExpVal > 0)
        {
            allotExpVal -= cutVal;
            if (allotExpVal < 0)
                allotExpVal = 0;

            allotExp.value = allotExpVal.ToString();

            cutVal += acc;

            yield return new WaitForSeconds(wtime);

            if (wtime > 0.05f)
            {
                wtime -= 0.1f;
                if (wtime < 0.05f)
                    wtime = 0.05f;
            }
        }
    }

    private void HandlePutToStore(GameObject go)
    {
        // Moves the shown creature to storage after several checks: not while IsInTS is true,
        // storage must be unlocked, the party must hold more than one creature, and it must not be
        // the last living one.
        var gd = DataManager.I.currData;

        var box = UISingleton<UIConfirmationBox>.Instance;
        var ctrl = GameUIControl.Instance;

        if(MonoSingleton<TimeSpaceMgr>.Instance.IsInTS())
        {
            box.Show(Localization.Get("k5020"));
            return;
        }

        if(gd.IsAllowToOpenStoreInBagInDaldedorMenu())
        {
            this.audioMgr.ClickPlay(SoundType.Click);
            var daldedorCount = gd.GetDaldedorSize();
            // A party of one creature can never be emptied by this button.
            if (daldedorCount <= 1)
            {
                box.Show(Localization.Get("k5021"));
                return;
            }

            // Deferred confirmation: the creature's name fills the k8185 text, and only on confirm
            // is it stored by index currPage, after which the panel returns to the elves menu.
            Action moveIt = () =>
            {
                var str = string.Format(Localization.Get("k8185"), currDatas[currPage].GetDatabase().GetName());
                box.Show(str, () =>
                {
                    gd.PutDaldedorInStore(currPage);
                    ctrl.LoadUIToPoolNP(GameUIType.pnl_elves, (ui) =>
                    {
                        UISingleton<UIDaldedorMenu>.Instance.OpenMenu();

                        ctrl.DeletePanel(this.gameObject);
                    });
                });
            };

            DaldedorData data = gd.GetDaldedor(currPage);
            // A healthy creature can be stored only if another non-dead one remains; a creature
            // with health 0 or less can always be stored once the size check above has passed.
            if (data.health > 0)
            {
                if (gd.GetDaldedorNotDeadedSize() <= 1)
                {
                    box.Show(Localization.Get("k5022"));
                }
                else
                {
                    moveIt();
                }
            }
            else
            {
                moveIt();
            }
        }
        else
        {
            // Storage is still locked: confirming asks the data layer to unlock it. On success the
            // button is recoloured; otherwise a second box offers to open the mall on diamond
            // recharge.
            box.Show(Localization.Get("k8006"), () => 
            {//解锁购物车按钮
                if(gd.UnlockStoreBtnInDaldedorMenu())
                {
                    UpdateStoreBtnColor();
                }
                else
                {
                    // The follow-up box is shown through LogicHelper.WaitFor with argument 1, not
                    // directly from inside the first box's callback.
                    LogicHelper.WaitFor(() =>
                    {
                        box.Show(Localization.Get("k8009"), Localization.Get("k8010"), Localization.Get("k8007"), () =>
                        {//跳转到商城界面
                            ctrl.LoadUIToPoolNP(GameUIType.panel_Mall, gu => 
                            {
                                if (UISingleton<Panel_Money>.Instance != null)
                                {
                                    UISingleton<Panel_Money>.Instance.Show(true, 0);
                                }
                                gu.GetComponent<Panel_Mall>().Show(Mall.GroupDType.DiamondRecharge, Panel_Mall.SelectType.DiamondRecharge, false);
                                ctrl.DeletePanel(this.gameObject);
                            });
                        }, null);
                    }, 1);
                }
            });
            // In the locked branch the unclick sound plays right after the box opens.
            this.audioMgr.ClickPlay(SoundType.UnClick);
        }
    }

    private void UpdateStoreBtnColor()
    {
        // A cyan tint marks storage as locked and white as unlocked; nothing changes if the button
        // has no UISprite.
        var ui = this.putToStoreBtn.GetComponent<UISprite>();
        if (ui != null)
        {
            if (!DataManager.I.currData.IsAllowToOpenStoreInBagInDaldedorMenu())
            {
                ui.color = new Color(0, 1, 1, 1);
            }
            else
            {
                ui.color = Color.white;
            }
        }
    }

    private void HandleApplyBtnClick(GameObject go)
    {
        // The tutorial callback fires even when nothing is allotted, so its step advances before
        // the zero check returns.
        if (this.tutorialEvent != null)
        {
            this.tutorialEvent();
            this.tutorialEvent = null;
        }

        if (allotExpVal <= 0)
        {//没有经验
            return;
        }

        this.audioMgr.ClickPlay(SoundType.Click);

        // Order matters: the clones are taken before ApplyExpUp changes data, and
        // GetLevelUpPokeData must run before levelUpInfo.Count is tested below.
        var data = currDatas[currPage];
        logOldPokeData = data.Clone();
        int oldLv = data.level;
        var oldPokeData = data.Clone();
        var currentExp = this.allotExpVal;
        data.ApplyExpUp(this.allotExpVal);
        logNewPokeData = data.Clone();
       
        GetLevelUpPokeData(this.logOldPokeData, this.logNewPokeData);

        // The player's shared pool is reduced by the full allotted amount once it has been applied
        // to the creature.
        DataManager.I.currData.exp -= this.allotExpVal;
        this.expAllotPanel.SetActive(false);

        // If no level was gained, no panel opens, but the amount is still spent and the view is
        // refreshed.
        if (data.level > oldLv)
        {
            // An empty levelUpInfo means no evolution chain was found. A single level-up panel is
            // shown, followed by the get-skill panel when TryLearnNewSkill returned skills.
            if (this.levelUpInfo.Count == 0)
            {
                var newSkills = data.TryLearnNewSkill();
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_LevelUp, (go1) =>
                {
                    go1.GetComponent<Panel_LevelUp>().ShowPanel(oldPokeData, data, oldLv, currentExp, () =>
                    {
                        if (newSkills.Count > 0)
                        {//学习新技能
                            GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetSkill, (ui1) =>
                            {
                                var infoGS = new GetNewSkillUIInfo();
                                infoGS.target = data;
                                infoGS.skillLearned.AddRange(newSkills);
                                var getSkilInfo = new List<GetNewSkillUIInfo>();
                                getSkilInfo.Add(infoGS);
                                Panel_GetNewSkill.Instance.Show(getSkilInfo);
                            });
                        }
                    });
                });
            }
            else
            {
                // When entries are present, LevelUp walks them starting at 0 and gets the
                // pre-apply snapshot.
                int index = 0;
                LevelUp(index, this.logOldPokeData, data, currentExp);
            }
        }

        // Reset so that the next open of the sub-panel and the add and cut loops start from 0; the
        // main view then shows the new level, experience and stats.
        this.allotExpVal = 0;
        ChangeShow();
    }

    /// <summary>
    /// Rebuilt by GetLevelUpPokeData on every apply: it is either empty or holds two entries, old
    /// form to in-between form and in-between form to the final data.
    /// </summary>
    List<LvUpInfo> levelUpInfo = new List<LvUpInfo>();
    /// <summary>
    /// 获取进化后源数据
    /// </summary>
    private void GetLevelUpPokeData(DaldedorData oldpoke, DaldedorData newpoke)
    {
        // Cleared first so entries from an earlier apply never carry over. Entries are added only
        // when the old form has a non-zero evolveId and the new form's hashId is greater than it;
        // for example, evolveId 12 with a resulting hashId of 13 gives the two steps, while an
        // equal or lower id leaves the list empty.
        levelUpInfo.Clear();
        var hashID = newpoke.GetDatabase().hashId;
        var evolveID = oldpoke.GetDatabase().evolveId;
        if (evolveID == 0)
            return;

        if (evolveID < hashID)
        {
            LvUpInfo lvInfo = new LvUpInfo();
            lvInfo.oldPkm = oldpoke.Clone();            //老数据
            var oldLevel = oldpoke.GetDatabase().evolveLevel;      //老数据进化等级
            var data = new DaldedorData();
            var evolveDB = DaldedorMgr.Instance.GetDaldedorDataInDB(evolveID);
            // The in-between form is generated at the old form's evolveLevel, so its stats come
            // from RandomDaldedor and not from the creature's own data.
            data = evolveDB.RandomDaldedor(oldLevel);    //进化后数据

            lvInfo.newPkm = data;
            this.levelUpInfo.Add(lvInfo);

            LvUpInfo newlvInfo = new LvUpInfo();
            newlvInfo.oldPkm = data;
            newlvInfo.newPkm = newpoke;
            this.levelUpInfo.Add(newlvInfo);
        }
    }

    /// <summary>
    /// 练级
    /// </summary>
    /// <param name="index">index</param>
    /// <param name="oldpoke">老数据</param>
    private void LevelUp(int index, DaldedorData oldpoke, DaldedorData newpoke, int expup)
    {
        // Skills are checked once on the final data, and getSkillAction shows them after the last
        // panel.
        var newSkills = newpoke.TryLearnNewSkill();
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_LevelUp, (go1) =>
        {
            // index is captured by the callbacks below, so when cb advances it, the next ShowPanel
            // reads a different entry; oldLv stays the level of entry 0's old data.
            DaldedorData oldInfo = levelUpInfo[index].oldPkm;
            int oldLv = oldInfo.level;
            DaldedorData newInfo = levelUpInfo[index].newPkm;

            var getSkillAction = new System.Action(() => {
                if (newSkills.Count > 0)
                {
                    GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetSkill, (ui1) =>
                    {
                        var infoGS = new GetNewSkillUIInfo();
                        infoGS.target = newpoke;
                        infoGS.skillLearned.AddRange(newSkills);
                        var getSkilInfo = new List<GetNewSkillUIInfo>();
                        getSkilInfo.Add(infoGS);
                        Panel_GetNewSkill.Instance.Show(getSkilInfo);
                    });
                }
            });

            var cb = new System.Action(() =>
            {
                // The index is clamped to the last entry, so with two entries the first call of cb
                // shows entry 1, and any later call shows entry 1 again.
                index++;
                if (index >= levelUpInfo.Count)
                    index = levelUpInfo.Count - 1;
                go1.GetComponent<Panel_LevelUp>().ShowPanel(
                                levelUpInfo[index].oldPkm,
                                levelUpInfo[index].newPkm, oldLv, expup, getSkillAction);
            });

            // NewShowPanel gets the pre- and post-apply snapshots plus entry 0's new form, an
            // empty first callback, and cb to move on to the next entry.
            go1.GetComponent<Panel_LevelUp>().NewShowPanel(oldpoke, newpoke, newInfo, oldLv, expup,
                () => { }, cb);
        });
    }

    /// <summary>
    /// 界面数据改变
    /// </summary>
    public void ChangeShow()
    {
        // Every page-dependent widget is rebuilt here from currDatas[currPage], so a change to
        // that creature appears only after this runs.
        DaldedorData data = currDatas[currPage];       

        elvesName.text = data.GetDatabase().GetName();       //名称
        levelVal.text = data.level.ToString();
        levelImg.fillAmount = data.GetExpRate();   //等级显示
        expValShow.text = data.GetExp() + "/" + data.GetExpNeed();    //经验显示
        // battleAttribute indexes AttIconName.names directly, and the sub-panels later copy this
        // sprite name instead of looking it up again.
        attIcon.spriteName = AttIconName.names[data.GetDatabase().battleAttribute];       //属性显示

        natureBGColor.color = NGUIText.ParseColor24("27cbb5", 0);
        natureBGVal.text = data.GetTemperName();         //性格显示

        var atts = data.GetAbility();
        HP.text = atts.health.ToString();            //具体属性
        ATK.text = atts.attack.ToString();
        DEF.text = atts.defence.ToString();
        SPE.text = atts.speed.ToString();
        SATK.text = atts.specificAttack.ToString();
        SDEF.text = atts.specificDefence.ToString();

        // The lower bars repeat the health and experience values of the same creature.
        spHpBar.fillAmount = data.GetHealthRate();           //下层HP
        labCurHp.text = data.GetHealthBarString();
        spHpBar2.fillAmount = data.GetExpRate();           //下层exp
        labCurHp2.text = data.GetExp() + "/" + data.GetExpNeed();

        var skills = data.skillEquiped;
        ElvesSkillNode node;
        SkillData ketSkill;
        // There are always four slots: equipped skills fill from slot 0 and the rest are hidden.
        // For example, two equipped skills show slots 0 and 1 and hide 2 and 3.
        for (int i = 0; i < 4; i++)
        {
            node = skillList[i];
            if (i < skills.Count)
            {//技能存在
                ketSkill = skills[i];
                var db = ketSkill.GetDatabase();
                node.Show(db.attribute, db.nameKey, db.power, ketSkill.times, db.times, -1, db.damageType);
            }
            else
            {//技能不存在
                node.Hide();
            }
        }

        // Equipment icons come from a Panel_Equip on the same GameObject and load into the same
        // texture group.
        var sc = base.GetComponent<Panel_Equip>();
        sc.ShowEquipIcon(data, groupId);
        // The texture loads asynchronously, and the callback assigns and resizes it when it
        // arrives.
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(data.GetDatabase().image, groupId, (tex) =>
        {//宝可梦图片
            elvesImg.mainTexture = tex;
            elvesImg.MakePixelPerfect();
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        });

        GetRare((int)data.GetDatabase().rare); //星级显示
    }

    /// <summary>
    /// 分配经验点击
    /// </summary>
    private void LevelAddBtnClick(GameObject go)
    {
        // Opens the experience sub-panel for the current creature and fills its header partly from
        // widgets ChangeShow already set, such as the name label.
        this.audioMgr.ClickPlay(SoundType.Click);

        DaldedorData data = currDatas[currPage];
        this.elvesIcon.mainTexture = null;

        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(data.GetDatabase().icon, groupId, (tex) =>
        {
            elvesIcon.mainTexture = tex;
        });

        // Death takes priority over status: health 0 or less shows "statedie". Otherwise a
        // positive abnormal value picks "state" plus its number, so 2 gives "state2", and no
        // status hides the marker.
        if (data.health <= 0)
        {
            this.elvesState.spriteName = "statedie";
            this.elvesState.gameObject.SetActive(true);
        }
        else if ((int)data.abnormal > 0)
        {
            this.elvesState.spriteName = "state" + (int)data.abnormal;
            this.elvesState.gameObject.SetActive(true);
        }
        else
        {
            this.elvesState.gameObject.SetActive(false);
        }
        
        elvesNameE.text = elvesName.text;
        expAttIcon.spriteName = AttIconName.names[data.GetDatabase().battleAttribute];
        levelValE.text = data.level.ToString();

        // Shows the player's whole pool, while the allotted amount starts at 0 each time the
        // sub-panel opens.
        haveExp.text = DataManager.I.currData.exp.ToString();
        allotExpVal = 0;
        allotExp.value = "0";
        expAllotPanel.SetActive(true);

        if (this.tutorialEvent != null)
        {
            this.tutorialEvent();
            this.tutorialEvent = null;
        }
    }

    /// <summary>
    /// 进化级种点击
    /// </summary>
    private void EvolveLevelClick(GameObject go)
    {
        // Fills the evolution preview; the current image is copied from the main texture instead
        // of being loaded again.
        this.audioMgr.ClickPlay(SoundType.Click);

        DaldedorDataInDB data = currDatas[currPage].GetDatabase();
        currName.text = data.GetName();
        currImg.mainTexture = elvesImg.mainTexture;
        currImg.MakePixelPerfect();
        currIcon.spriteName = attIcon.spriteName;
        // The k8187 text gets the evolveLevel of the current form.
        desLabel.text = string.Format(Localization.Get("k8187"), data.evolveLevel);

        var dbEvolve = DaldedorMgr.Instance.GetDaldedorDataInDB(data.evolveId);
        // A null lookup means there is no evolved form: the two right-hand panels are hidden, the
        // current panel is centred and the k8186 hint is shown instead.
        if(dbEvolve != null)
        {
            evolveName.text = dbEvolve.GetName();
            evolveIcon.spriteName = attIcon.spriteName;
            ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(dbEvolve.image, groupId, (tex) =>
            {
                evolveImg.mainTexture = tex;
                evolveImg.MakePixelPerfect();
            });

            this.desPal.SetActive(true);
            this.evolvePal.SetActive(true);
            // When an evolved form exists, the current panel moves left to make room for the
            // description and target panels.
            this.currPal.transform.localPosition = new Vector3(-253, 0, 0);
            this.evoHint.gameObject.SetActive(false);
        }
        else
        {
            this.desPal.SetActive(false);
            this.evolvePal.SetActive(false);
            this.currPal.transform.localPosition = new Vector3(0, 20, 0);
            this.evoHint.gameObject.SetActive(true);
            this.evoHint.text = Localization.Get("k8186");
        }

        evolveLevePanel.SetActive(true);
    }

    /// <summary>
    /// 获取技能列表
    /// </summary>
    [ContextMenu("GetSkills")]
    public void GetSkills()
    {
        // Editor helper run from the component's context menu. It keeps the first child of skill,
        // destroys the others, and clones the first three times, so skillList holds exactly four
        // nodes named 0 to 3.
        int count = skill.childCount;
        List<Transform> allChirdren = new List<Transform>();
        // Children are collected first and destroyed afterwards, so removing them does not shift
        // the indices being read.
        for (int i = 1; i < count; i++)
        {
            allChirdren.Add(skill.GetChild(i));
        }

        foreach (var item in allChirdren)
        {
            // ContextMenu methods run in the editor, where DestroyImmediate removes the children
            // at once.
            DestroyImmediate(item.gameObject);
        }

        skillList = new List<ElvesSkillNode>();
        Transform temp = skill.GetChild(0);
        temp.name = "0";
        skillList.Add(temp.GetComponent<ElvesSkillNode>());
        for (int i = 1; i < 4; i++)
        {
            Transform t = Instantiate(temp) as Transform;
            t.parent = skill;
            t.name = i + "";
            t.localScale = Vector3.one;
            ElvesSkillNode node = t.GetComponent<ElvesSkillNode>();
            skillList.Add(node);
        }

        // The table is laid out again so the four nodes do not overlap.
        skill.GetComponent<UITable>().Reposition();
    }

    private void GetRare(int pokerare)
    {
        // Values 1 to 4 map to the four rarity sprites; any other value leaves the previous sprite
        // in place.
        switch (pokerare)
        {
            case 1:
                Rare.spriteName = "Ordinary";
                break;
            case 2:
                Rare.spriteName = "Elite";
                break;
            case 3:
                Rare.spriteName = "Rare";
                break;
            case 4:
                Rare.spriteName = "Celestial";
                break;
            default:
                break;
        }
    }

    public int ReturnCurrPage()
    {
        // Exposes the static currPage to other code through this instance.
        return currPage;
    }
}
