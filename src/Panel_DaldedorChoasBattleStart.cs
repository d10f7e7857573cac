/*
 * Entry panel for the chaos battle, shown in three stages. UI1 requires three party members at
 * level 60, then UI2 plays for two seconds before UI3 shows random teams of three ids: self from
 * 4001–4028, enemy from 5001–5028. Paid refreshes reroll only the self team, and may seed it with
 * a special id from 4029–4032. Starting a battle hands the icon names to DaldedorChoasBattleMgr,
 * deletes this panel and launches the fight. A win raises the streak and best record and reopens a
 * fresh panel on UI3; a loss resets the streak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_DaldedorChoasBattleStart : MonoBehaviour
{
    /// <summary>
    /// The self and enemy ranges are inclusive. Special self ids are drawn from maxNumSelf + 1 up
    /// to spNumSelf, which is 4029 to 4032.
    /// </summary>
    const int minNumSelf = 4001;
    const int maxNumSelf = 4028;
    const int spNumSelf = 4032;
    const int minNumEnemy = 5001;
    const int maxNumEnemy = 5028;
    /// <summary>
    /// Team id lists: RandomNumber only tops a list up to three, so callers clear or seed it first.
    /// </summary>
    private List<int> selfpokeid = new List<int>();
    private List<int> enemypokeid = new List<int>();
    /// <summary>
    /// Icon texture groups; each icon load unloads its group as soon as its own texture arrives.
    /// </summary>
    private const int selfgroup = 666;
    private const int enemygroup = 6666;
    [SerializeField]
    private GameObject UI1;
    [SerializeField]
    private GameObject UI2;
    [SerializeField]
    private GameObject UI3;
    [SerializeField]
    private GameObject gotoChoasbattleBtn;
    [SerializeField]
    private GameObject returnBtn;
    [SerializeField]
    private UILabel victoriesed;
    [SerializeField]
    private UILabel currentVictories;
    [SerializeField]
    private List<UITexture> enemyPokeIcon;
    [SerializeField]
    private List<UISprite> enemyPokeAttribute;
    [SerializeField]
    private List<UITexture> selfPokeIcon;
    [SerializeField]
    private List<UISprite> selfPokeAttribute;
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject goldRefreshBtn;
    [SerializeField]
    private GameObject diamondRefreshBtn;
    [SerializeField]
    private GameObject battleStartBtn;
    [SerializeField]
    private ParticleSystem circleeffect;

    /// <summary>
    /// Image names rebuilt by SetDaldedorData in id order, handed to DaldedorChoasBattleMgr when
    /// the battle starts.
    /// </summary>
    List<string> selfPkIconName = new List<string>();
    List<string> enemyPkIconName = new List<string>();

    void Start()
    {
        UIEventListener.Get(gotoChoasbattleBtn).onClick = GotoChoasBattleBtnClick;
        UIEventListener.Get(returnBtn).onClick = ReturnBtnClick;
        UIEventListener.Get(closeBtn).onClick = CloseBtnClick;
        UIEventListener.Get(goldRefreshBtn).onClick = GoldRefreshBtnClick;
        UIEventListener.Get(diamondRefreshBtn).onClick = DiamondRefreshBtnClick;
        UIEventListener.Get(battleStartBtn).onClick = BattleStartBtnClick;

        // Shows the saved best record next to the current streak held by the manager.
        victoriesed.text = DataManager.I.currData.DaldedorChoasBattleVictoried.ToString();
        currentVictories.text = MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory.ToString();
    }

    void GotoChoasBattleBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        if (FitCondition())
        {
            UI1.SetActive(false);
            UnifiedChange.ResetShader(circleeffect.transform);
            UI2.SetActive(true);
            // On a fresh panel both id lists are empty, so these draw full teams of three.
            RandomSelfDaldedor();
            RandomEnemyDaldedor();
            StartCoroutine(ShowUI2());
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5207"), Localization.Get("k8008"));
        }
    }

    void ReturnBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        GameUIControl.Instance.DeletePanel(gameObject);
    }

    void CloseBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // After confirmation, closing ends the run: it hides the money panel, resets the streak to
        // 0 and deletes this panel.
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5208"), Localization.Get("k8008"), Localization.Get("k8007"),
            () => 
            {
                UISingleton<Panel_Money>.Instance.Show(false, 0);
                MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory = 0;
                GameUIControl.Instance.DeletePanel(gameObject);
            }, null);
    }

    void GoldRefreshBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // A gold refresh costs 500. It clears the self team, seeds a special id with 2 % chance,
        // then fills the remaining slots. The enemy team stays as it was.
        if (DataManager.I.currData.GetGold() >= 500)
        {
            DataManager.I.currData.ChangeGold(-500);
            selfpokeid.Clear();
            ProbabilityGetCeleMonster();
            RandomSelfDaldedor();
        }
        else
        {
            // When gold or diamonds run short, the box offers the mall's gift package page; this
            // panel is deleted once the mall has loaded.
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5209"), Localization.Get("k8062"), Localization.Get("k8007"),
                () => 
                {
                    UISingleton<Panel_Money>.Instance.Show(true, 0);
                    GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, (gu) =>
                    {
                        GameUIControl.Instance.DeletePanel(gameObject);
                        Panel_Mall.Instance.Show(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage, true);
                    });
                }, null);
        }
    }

    void DiamondRefreshBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // A diamond refresh costs 10 and always seeds one special id, so the new team is that
        // special id plus two regular ids.
        if (DataManager.I.currData.GetDiamond() >= 10)
        {
            DataManager.I.currData.ChangeDiamond(-10);
            selfpokeid.Clear();
            selfpokeid.Add(GetSpecialDaldedorNumber(maxNumSelf,spNumSelf));
            RandomSelfDaldedor();
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5210"), Localization.Get("k8062"), Localization.Get("k8007"),
                () =>
                {
                    UISingleton<Panel_Money>.Instance.Show(true, 0);
                    GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, (gu) =>
                    {
                        GameUIControl.Instance.DeletePanel(gameObject);
                        Panel_Mall.Instance.Show(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage, true);
                    });
                }, null);
        }
    }

    void BattleStartBtnClick(GameObject go)
    {
        UISingleton<Panel_Money>.Instance.Show(false, 0);
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // The manager gets these list instances themselves, not copies.
        MonoSingleton<DaldedorChoasBattleMgr>.Instance.selfIconName = selfPkIconName;
        MonoSingleton<DaldedorChoasBattleMgr>.Instance.enemyIconName = enemyPkIconName;
		GameUIControl.Instance.DeletePanel(gameObject);
        var mgr = MonoSingleton<BattleMgr>.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateDaldedorChoasBattleSelfPlayer(selfpokeid));
        mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(enemypokeid, false));
        mgr.NotAllResetHPAndPPWhenBattleEnd();
        mgr.StartBattle(BattleMode.BigChaosFight, FightSceneType.Default, (br) =>
        {
            if (br.leftWinner)
            {
                MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory += 1;
                GameData temp = DataManager.I.currData;
                // The best record keeps the larger of the saved count and the new streak: saved 5
                // with streak 6 becomes 6, saved 8 with streak 6 stays 8.
                temp.DaldedorChoasBattleVictoried = temp.DaldedorChoasBattleVictoried >= MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory ?
                temp.DaldedorChoasBattleVictoried : MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory;
                // A new panel instance opens straight on UI3. Its id lists start empty, so both
                // teams are full rerolls.
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_DaldedorChoasBattleStart, (go1) =>
                {
                    Panel_DaldedorChoasBattleStart pcbs = go1.GetComponent<Panel_DaldedorChoasBattleStart>();
                    pcbs.Show(false, false, true);
                    pcbs.RandomSelfDaldedor();
                    pcbs.RandomEnemyDaldedor();
                    UISingleton<Panel_Money>.Instance.Show(true, 0);
                });
            }
            else
            {
                // A loss only resets the streak; no panel is reopened here.
                MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory = 0;
            }
        }); 
    }

    /// <summary>
    /// Each stage object is switched independently, so any mix of the three can be visible.
    /// </summary>
    public void Show(bool cd1, bool cd2 = false, bool cd3 = false)
    {
        UI1.SetActive(cd1);
        UI2.SetActive(cd2);
        UI3.SetActive(cd3);
    }

    public void RandomSelfDaldedor()
    {
        RandomNumber(minNumSelf, maxNumSelf, selfpokeid);
        SetDaldedorData(selfPokeIcon, selfPokeAttribute, selfpokeid, selfPkIconName, true);
    }

    public void RandomEnemyDaldedor()
    {
        RandomNumber(minNumEnemy, maxNumEnemy, enemypokeid);
        SetDaldedorData(enemyPokeIcon, enemyPokeAttribute, enemypokeid, enemyPkIconName, false);
    }

    /// <summary>
    /// Partial Fisher–Yates draw: fills pkid up to three distinct values from min..max inclusive.
    /// Each picked value is overwritten by the last live candidate so it can't be drawn again. For
    /// 4001–4028 there are 28 candidates; a list already holding one special id gets two more, and
    /// a list of three or more gets none.
    /// </summary>
    void RandomNumber(int min, int max, List<int> pkid)
    {
        List<int> lastIndex = new List<int>();
        for (int i = min; i <= max; i++)
        {
            lastIndex.Add(i);
        }
        int leftCount = lastIndex.Count;
        int randomIndex = 0;
        int dvalue = 3 - pkid.Count;
        for (int i = 0; i < dvalue; i++)
        {
            randomIndex = UnityEngine.Random.Range(0, leftCount);
            pkid.Add(lastIndex[randomIndex]);   
            lastIndex[randomIndex] = lastIndex[leftCount - 1];
            leftCount--;
        }
    }

    private int GetSpecialDaldedorNumber(int min, int max)
    {
        // Integer Random.Range excludes its upper bound, so this returns min+1 through max; with
        // 4028 and 4032 that is 4029–4032.
        int index = UnityEngine.Random.Range(min + 1, max + 1);
        return index;
    }

    void ProbabilityGetCeleMonster()
    {
        // Range(1, 101) yields 1–100, so pro <= 2 is a 2 % chance.
        int pro = UnityEngine.Random.Range(1, 101);
        if (pro <= 2)
        {
            selfpokeid.Add(GetSpecialDaldedorNumber(maxNumSelf, spNumSelf));
        }
    }

    /// <summary>
    /// Resolves each id to its database entry, through self-team settings or AI settings, and
    /// rebuilds iconname in pkid order. It then loads each icon texture and sets each attribute
    /// sprite. icon and attribute need at least pkid.Count slots.
    /// </summary>
    void SetDaldedorData(List<UITexture> icon, List<UISprite> attribute, List<int> pkid, List<string> iconname, bool isself)
    {
        DaldedorMgr m = DaldedorMgr.Instance;
        int groupid = isself ? selfgroup : enemygroup;
        List<DaldedorDataInDB> pdtdb = new List<DaldedorDataInDB>();
        iconname.Clear();
        for (int i = 0, imax = pkid.Count; i < imax; i++)
        {
            if (isself)
            {
                DaldedorChoasBattleSelf pcbself = m.GetDaldedorChoasBattleSelfSettings(pkid[i]);
                pdtdb.Add(m.GetDaldedorDataInDB(pcbself.daldedorId));
            }
            else
            {
                DaldedorAISettings ais = m.GetDaldedorAISettings(pkid[i]);
                pdtdb.Add(m.GetDaldedorDataInDB(ais.daldedorId));
            }
            iconname.Add(pdtdb[i].image);
        }

        for (int i = 0, imax = pkid.Count; i < imax; i++)
        {
            // index copies i so each load callback writes its own slot, not the loop's final
            // value.
            int index = i;
            ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(pdtdb[index].icon, groupid, (tex) =>
            {
                icon[index].mainTexture = tex;
                ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupid);
            });
            attribute[index].spriteName = BattleAttributeUtil.GetIconName(pdtdb[index].battleAttribute);
        }
    }

    void ReleaseResource()
    {
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(selfgroup);
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(enemygroup);
    }

    /// <summary>
    /// After two seconds the money panel is shown and UI2 is swapped for UI3.
    /// </summary>
    IEnumerator ShowUI2()
    {
        yield return new WaitForSeconds(2f);
        UISingleton<Panel_Money>.Instance.Show(true, 0);
        UI2.SetActive(false);
        UI3.SetActive(true);
    }

    /// <summary>
    /// Returns true early once three members at level 60 or more are found; fewer than three, or an
    /// empty party, gives false.
    /// </summary>
    bool FitCondition()
    {
        GameData gd = DataManager.I.currData;
        int levelNum = 0;
        for (int i = 0, imax = gd.daldedors.Count; i < imax; i++)
        {
            if (gd.daldedors[i].level >= 60)
            {
                levelNum++;
            }

            if (levelNum >= 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only empties the serialized icon lists; texture groups are unloaded by the load callbacks.
    /// </summary>
    void OnDestroy()
    {
        selfPokeIcon.Clear();
        enemyPokeIcon.Clear();
    }
}
