/*
 * Runs the challenge panel for one of six named monsters: Fire, Wood, Water, Wind, Machine and
 * Thunder. InitChallangePanel takes the name, sets up that monster's labels, textures and particle
 * effect, and loads its saved inspire count. The panel's buttons buy inspires at 20 diamonds each
 * up to 10, open the backpack or store and return, restore HP and PP, close the panel, or start a
 * battle. Starting a battle adds a player side scaled by inspires and one AI monster chosen by
 * name, then releases the panel's textures and references. The battle callback restores HP and PP
 * and records the first win per monster in the save data; Water needs its success count to reach
 * 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose serialized fields are set in the scene or prefab. Awake caches the
/// managers that Start and InitChallangePanel use.
/// </summary>
public class Panel_CelestialMonstersChallange : MonoBehaviour
{
    /// <summary>
    /// Texture slot ids 1 to 4; LoadTexture and ReleaseResource pass the same numbers as literals.
    /// </summary>
    private const int iconGroup1 = 1;
    private const int iconGroup2 = 2;
    private const int iconGroup3 = 3;
    private const int iconGroup4 = 4;

    /// <summary>
    /// Bold markup wrapper for the numeric labels, so 100 becomes [b]100[/b].
    /// </summary>
    private const string LabFormat = "[b]{0}[/b]";

    [SerializeField]
    private UITexture challangeTitleBg;

    [SerializeField]
    private UISprite challangeTitleName;

    [SerializeField]
    private UISprite bigBg;

    [SerializeField]
    private UISprite smallBg;

    [SerializeField]
    private UITexture challangeTitleLab;

    [SerializeField]
    private UITexture celestialMonsterIcon;

    [SerializeField]
    private UITexture stage;

    [SerializeField]
    private UILabel celestialMonsterLevelLab;

    [SerializeField]
    private UISprite celestialMonsterAttribute;

    [SerializeField]
    private UILabel celestialMonsterNameLab;

    [SerializeField]
    private UILabel challangedGetNameLab;

    [SerializeField]
    private UILabel challangeCountLab;

    [SerializeField]
    private GameObject beginChallangeLab1;

    [SerializeField]
    private GameObject beginChallangeLab2;

    [SerializeField]
    private UILabel currentUpAttributeLab;

    [SerializeField]
    private UILabel remainderInpserCountLab;

    [SerializeField]
    private UILabel inspireCountLab;

    [SerializeField]
    private UILabel haveDiamondLab;

    [SerializeField]
    private GameObject beginChallange;

    [SerializeField]
    private GameObject inspireBtn;

    [SerializeField]
    private GameObject pokeBackpackBtn;

    [SerializeField]
    private GameObject recoverBtn;

    [SerializeField]
    private GameObject pokeStoreBtn;

    [SerializeField]
    private GameObject closeBtn;

    [SerializeField]
    private UILabel celestialMonsterDes;

    private TextureMgr textureMgr;

    private DataManager dataMgr;

    /// <summary>
    /// Static, so one value is shared by every instance and outlives the panel. InitChallangePanel
    /// sets it to 0 and then to the stored count for the monster, and the inspire click keeps it at
    /// 10 or less.
    /// </summary>
    private static int inspiredCount;

    /// <summary>
    /// Diamond balance, read again from the save data on each inspire click before the 20-diamond
    /// check.
    /// </summary>
    private static int haveDiamond;

    /// <summary>
    /// Used only for the remaining-count label. The click handler and the mask checks use a literal
    /// 10, so both must change together.
    /// </summary>
    private static int inspireTotal = 10;

    /// <summary>
    /// Set by ChangeTitleAndBackGround. It selects the monster id, fight scene and effect, and
    /// which save flags BattleEnd updates.
    /// </summary>
    private string logChallangeName;

    /// <summary>
    /// Keeps its previous value if a Water challenge starts with a success count below 1, because
    /// no branch in BeginChallangeBtnClick assigns it then.
    /// </summary>
    private int challangeCelestialMonsterId;

    /// <summary>
    /// Cleared when an inspire is bought and set back once PlayInspireAnimation finishes about 0.1
    /// seconds later. Every button handler checks it, so no other action can run in between.
    /// </summary>
    private bool canClick = true;

    /// <summary>
    /// One particle effect per monster. ChangeTitleAndBackGround and PlayEffect() pick one by name,
    /// and nothing in this class switches any of them off.
    /// </summary>
    [SerializeField]
    private ParticleSystem Fire;

    [SerializeField]
    private ParticleSystem Water;

    [SerializeField]
    private ParticleSystem Wind;

    [SerializeField]
    private ParticleSystem Wood;

    [SerializeField]
    private ParticleSystem Machine;

    [SerializeField]
    private ParticleSystem Thunder;

    [SerializeField]
    private GameObject inspireMask;

    private AudioManager audioMgr;

    /// <summary>
    /// Set straight from InitChallangePanel's argument. The inspire click uses it to choose which
    /// per-monster save field gets the new count.
    /// </summary>
    private string logCeleMonsterName;

    private static int woodInspireCount;

    private static int waterInspireCount;

    private static int windInspireCount;

    private static int fireInspireCount;

    /// <summary>
    /// Set in Awake and cleared both in OnDestroy and in ReleaseResource, so it is null once a
    /// battle has started from this panel.
    /// </summary>
    public static Panel_CelestialMonstersChallange Instance { get; private set; }

    /// <summary>
    /// Caches the shared managers before Start and InitChallangePanel use them.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        textureMgr = ResourceMgr<Texture, TextureMgr>.Instance;
        dataMgr = DataManager.I;
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Wires each button's click handler. Every handler does nothing while canClick is false.
    /// </summary>
    private void Start()
    {
        UIEventListener.Get(beginChallange).onClick = BeginChallangeBtnClick;
        UIEventListener.Get(inspireBtn).onClick = delegate
        {
            if (canClick)
            {
                // Reads the balance fresh on each click rather than relying on haveDiamondLab,
                // which shows the value from the last refresh.
                haveDiamond = DataManager.I.currData.GetDiamond();
                // Each inspire costs 20 diamonds. With fewer, the else branch offers to open the
                // mall instead.
                if (haveDiamond >= 20)
                {
                    // Example: at 9 stored inspires a click charges 20 diamonds and raises the
                    // count to 10. The labels then show 50% and 0 remaining, and the mask below is
                    // switched on; later clicks only play the UnClick sound.
                    if (inspiredCount < 10)
                    {
                        audioMgr.PlaySound(SoundType.Click);
                        canClick = false;
                        DataManager.I.currData.ChangeDiamond(-20);
                        inspiredCount++;
                        // Must follow the increment, because Inspire formats the labels from
                        // inspiredCount and the new balance and starts the timer that re-enables
                        // canClick.
                        Inspire();
                        if (inspiredCount >= 10)
                        {
                            inspiredCount = 10;
                        }

                        // Stores the count in the current monster's save field so
                        // InitChallangePanel can restore it next time. A name outside the six
                        // listed leaves the save data unchanged.
                        if (logCeleMonsterName == "Wood")
                        {
                            dataMgr.currData.woodInspire = inspiredCount;
                        }
                        else if (logCeleMonsterName == "Water")
                        {
                            dataMgr.currData.waterInspire = inspiredCount;
                        }
                        else if (logCeleMonsterName == "Wind")
                        {
                            dataMgr.currData.windInspire = inspiredCount;
                        }
                        else if (logCeleMonsterName == "Fire")
                        {
                            dataMgr.currData.fireInspire = inspiredCount;
                        }
                        else if (logCeleMonsterName == "Machine")
                        {
                            dataMgr.currData.machineInspire = inspiredCount;
                        }
                        else if (logCeleMonsterName == "Thunder")
                        {
                            dataMgr.currData.thunderInspire = inspiredCount;
                        }

                        if (inspiredCount == 10)
                        {
                            // The mask is switched on at the cap; nothing in this class switches
                            // it off again.
                            inspireMask.SetActive(value: true);
                        }
                    }
                    else
                    {
                        audioMgr.PlaySound(SoundType.UnClick);
                    }
                }
                else
                {
                    // Its confirm callback shows the money bar and loads the mall panel. Only once
                    // that load finishes is this panel deleted and the gift-package section
                    // opened.
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8009"), Localization.Get("k8062"), Localization.Get("k8007"), delegate
                    {
                        UISingleton<Panel_Money>.Instance.Show(isShow: true);
                        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, delegate
                        {
                            GameUIControl.Instance.DeletePanel(base.gameObject);
                            Panel_Mall.Instance.Show(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage, true);
                        });
                    });
                }
            }
        };
        UIEventListener.Get(pokeBackpackBtn).onClick = delegate
        {
            if (canClick)
            {
                audioMgr.PlaySound(SoundType.Click);
                // Hides this panel while the backpack is open. The return callback hides the money
                // bar, re-activates this panel and restarts the monster's effect through
                // PlayEffect().
                base.gameObject.SetActive(value: false);
                GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_elves, delegate (GameObject gu1)
                {
                    gu1.GetComponent<UIDaldedorMenu>().OpenMenu();
                    UISingleton<Panel_Money>.Instance.Show(isShow: true);
                    gu1.GetComponent<UIDaldedorMenu>().SetReturnBtnCallBack(delegate
                    {
                        UISingleton<Panel_Money>.Instance.Show(isShow: false);
                        base.gameObject.SetActive(value: true);
                        PlayEffect();
                    });
                });
            }
        };
        UIEventListener.Get(recoverBtn).onClick = delegate
        {
            if (canClick)
            {
                audioMgr.PlaySound(SoundType.Click);
                // Restores only when something is missing; either way a confirmation box reports
                // the outcome.
                if (dataMgr.currData.IsFullHpAndPP())
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8011"));
                }
                else
                {
                    dataMgr.currData.ResetAllHpAndPP();
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8012"));
                }
            }
        };
        UIEventListener.Get(pokeStoreBtn).onClick = delegate
        {
            if (canClick)
            {
                audioMgr.PlaySound(SoundType.Click);
                // The store opens only when the save data's store list has at least one entry;
                // otherwise a message box is shown.
                int num = dataMgr.currData.store.Count;
                if (num > 0)
                {
                    // Uses the same hide-and-return pattern as the backpack button.
                    base.gameObject.SetActive(value: false);
                    GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_store, delegate (GameObject gu1)
                    {
                        gu1.GetComponent<UIStoreMenu>().UpdatePanel();
                        UISingleton<Panel_Money>.Instance.Show(isShow: true);
                        gu1.GetComponent<UIStoreMenu>().SetReturnBtnCallBack(delegate
                        {
                            UISingleton<Panel_Money>.Instance.Show(isShow: false);
                            base.gameObject.SetActive(value: true);
                            PlayEffect();
                        });
                    });
                }
                else
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8244"));
                }
            }
        };
        UIEventListener.Get(closeBtn).onClick = delegate
        {
            if (canClick)
            {
                audioMgr.PlaySound(SoundType.Click);
                // Deletes the panel and then forces a full garbage collection.
                GameUIControl.Instance.DeletePanel(base.gameObject);
                GC.Collect();
            }
        };
    }

    /// <summary>
    /// Entry point after the panel is created. It records the name, lays out the monster's visuals,
    /// loads its saved inspire count and then refreshes the inspire labels. UpdateData must come
    /// last because it reads inspiredCount, which is final only after the name lookup.
    /// </summary>
    public void InitChallangePanel(string celeMonsterName)
    {
        logCeleMonsterName = celeMonsterName;
        // Reset first because the field is static, so an unrecognized name starts at 0 rather than
        // keeping another monster's count.
        inspiredCount = 0;
        ChangeTitleAndBackGround(celeMonsterName);
        // Written here as a plain number; UpdateData at the end rewrites it in bold.
        haveDiamondLab.text = DataManager.I.currData.GetDiamond().ToString();
        if (celeMonsterName == "Wood")
        {
            inspiredCount = dataMgr.currData.woodInspire;
        }
        else if (celeMonsterName == "Water")
        {
            inspiredCount = dataMgr.currData.waterInspire;
        }
        else if (celeMonsterName == "Wind")
        {
            inspiredCount = dataMgr.currData.windInspire;
        }
        else if (celeMonsterName == "Fire")
        {
            inspiredCount = dataMgr.currData.fireInspire;
        }
        else if (celeMonsterName == "Machine")
        {
            inspiredCount = dataMgr.currData.machineInspire;
        }
        else if (celeMonsterName == "Thunder")
        {
            inspiredCount = dataMgr.currData.thunderInspire;
        }
        UpdateData();
    }

    /// <summary>
    /// Sets every name-dependent visual: four textures via LoadTexture, sprite names, level,
    /// attribute icon, localized name and description, which start label shows, and the particle
    /// effect. Any other name changes nothing but logChallangeName.
    /// </summary>
    private void ChangeTitleAndBackGround(string name)
    {
        logChallangeName = name;
        switch (name)
        {
            case "Fire":
                LoadTexture("moster_head172", "FireStage", "FireTitleLab", "FireTitleBg");
                challangeTitleName.spriteName = "FireTitleLab";
                bigBg.spriteName = "FireBigBg";
                smallBg.spriteName = "FireSmallBg";
                celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                celestialMonsterAttribute.spriteName = "icon_huo";
                celestialMonsterNameLab.text = Localization.Get("k60072");
                challangedGetNameLab.text = string.Format(Localization.Get("k6041"), Localization.Get("k60072"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6043"));
                SetBeginChallangeLab(lab1: true, lab2: false);
                PlayEffect(Fire);
                break;
            case "Wood":
                LoadTexture("moster_head173", "WoodStage", "WoodTitleLab", "WoodTitleBg");
                challangeTitleName.spriteName = "WoodTitleLab";
                bigBg.spriteName = "WoodBigBg";
                smallBg.spriteName = "WoodSmallBg";
                celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                celestialMonsterAttribute.spriteName = "icon_mu";
                celestialMonsterNameLab.text = Localization.Get("k60073");
                challangedGetNameLab.text = string.Format(Localization.Get("k6041"), Localization.Get("k60073"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6044"));
                SetBeginChallangeLab(lab1: true, lab2: false);
                PlayEffect(Wood);
                break;
            // Water's level follows the saved success count: 1 gives level 60, 2 gives 80, and 3
            // or more gives 100. Below 1, the level label keeps its previous text.
            case "Water":
            {
                int water = dataMgr.currData.successChallangeWaterCelestialMonsterCount;
                LoadTexture("moster_head170", "WaterStage", "WaterTitleLab", "WaterTitleBg");
                challangeTitleName.spriteName = "WaterTitleLab";
                bigBg.spriteName = "WaterBigBg";
                smallBg.spriteName = "WaterSmallBg";
                if (water == 1)
                {
                    celestialMonsterLevelLab.text = string.Format(LabFormat, 60);
                }
                else if (water == 2)
                {
                    celestialMonsterLevelLab.text = string.Format(LabFormat, 80);
                }
                else if (water >= 3)
                {
                    celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                }
                celestialMonsterAttribute.spriteName = "icon_shui";
                celestialMonsterNameLab.text = Localization.Get("k60070");
                challangedGetNameLab.text = string.Format(Localization.Get("k6042"), Localization.Get("k60070"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6045"));
                SetBeginChallangeLab(lab1: false, lab2: true);
                // The start label depends on whether Water has been cleared: not yet cleared shows
                // the second label, cleared shows the first.
                if (!dataMgr.currData.isChallangeWaterCelestialMonster)
                {
                    SetBeginChallangeLab(lab1: false, lab2: true);
                }
                else
                {
                    SetBeginChallangeLab(lab1: true, lab2: false);
                }
                // Only the Water case writes the challenge count label.
                challangeCountLab.text = water.ToString();
                PlayEffect(Water);
                break;
            }
            case "Wind":
                LoadTexture("moster_head171", "WindStage", "WindTitleLab", "WindTitleBg");
                challangeTitleName.spriteName = "WindTitleLab";
                bigBg.spriteName = "WindBigBg";
                smallBg.spriteName = "WindSmallBg";
                celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                celestialMonsterAttribute.spriteName = "icon_feng";
                celestialMonsterNameLab.text = Localization.Get("k60071");
                challangedGetNameLab.text = string.Format(Localization.Get("k6041"), Localization.Get("k60071"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6046"));
                SetBeginChallangeLab(lab1: true, lab2: false);
                PlayEffect(Wind);
                break;
            case "Machine":
                LoadTexture("moster_head189", "MachineStage", "MachineTitleLab", "MachineTitleBg");
                challangeTitleName.spriteName = "MachineTitleLab";
                bigBg.spriteName = "MachineBigBg";
                smallBg.spriteName = "MachineSmallBg";
                celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                celestialMonsterAttribute.spriteName = "icon_jixie";
                celestialMonsterNameLab.text = Localization.Get("k60089");
                challangedGetNameLab.text = string.Format(Localization.Get("k6041"), Localization.Get("k60089"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6047"));
                SetBeginChallangeLab(lab1: true, lab2: false);
                PlayEffect(Machine);
                break;
            case "Thunder":
                LoadTexture("moster_head208", "ThunderStage", "ThunderTitleLab", "ThunderTitleBg");
                challangeTitleName.spriteName = "ThunderTitleLab";
                bigBg.spriteName = "ThunderBigBg";
                smallBg.spriteName = "ThunderSmallBg";
                celestialMonsterLevelLab.text = string.Format(LabFormat, 100);
                celestialMonsterAttribute.spriteName = "icon_lei";
                celestialMonsterNameLab.text = Localization.Get("k60108");
                challangedGetNameLab.text = string.Format(Localization.Get("k6041"), Localization.Get("k60108"));
                celestialMonsterDes.text = string.Format(Localization.Get("k6147"));
                SetBeginChallangeLab(lab1: true, lab2: false);
                PlayEffect(Thunder);
                break;
        }
    }

    /// <summary>
    /// Maps the stored name to an AI monster id and starts the battle, but only while canClick is
    /// true.
    /// </summary>
    private void BeginChallangeBtnClick(GameObject go)
    {
        if (canClick)
        {
            audioMgr.PlaySound(SoundType.Click);
            // The panel is deleted before BattleStart, which still reads logChallangeName,
            // inspiredCount and the managers on this component.
            GameUIControl.Instance.DeletePanel(base.gameObject);
            if (logChallangeName == "Fire")
            {
                challangeCelestialMonsterId = 3006;
                BattleStart(challangeCelestialMonsterId);
            }
            else if (logChallangeName == "Wood")
            {
                challangeCelestialMonsterId = 3001;
                BattleStart(challangeCelestialMonsterId);
            }
            else if (logChallangeName == "Water")
            {
                // Uses the same success-count thresholds as Water's level label, so a count of 2
                // shows level 80 and fights id 3003.
                int num = dataMgr.currData.successChallangeWaterCelestialMonsterCount;
                if (num == 1)
                {
                    challangeCelestialMonsterId = 3002;
                }
                else if (num == 2)
                {
                    challangeCelestialMonsterId = 3003;
                }
                else if (num >= 3)
                {
                    challangeCelestialMonsterId = 3004;
                }
                BattleStart(challangeCelestialMonsterId);
            }
            else if (logChallangeName == "Wind")
            {
                challangeCelestialMonsterId = 3005;
                BattleStart(challangeCelestialMonsterId);
            }
            else if (logChallangeName == "Machine")
            {
                challangeCelestialMonsterId = 3007;
                BattleStart(challangeCelestialMonsterId);
            }
            else if (logChallangeName == "Thunder")
            {
                challangeCelestialMonsterId = 3008;
                BattleStart(challangeCelestialMonsterId);
            }
        }
    }

    /// <summary>
    /// Adds the player side first and the single AI monster second, then picks the fight scene for
    /// the name. It starts the battle with BattleEnd as the result callback and then releases this
    /// panel's textures and references.
    /// </summary>
    private void BattleStart(int aiIds)
    {
        BattleMgr instance = MonoSingleton<BattleMgr>.Instance;
        // The player side is scaled by 1 + 0.05 per inspire: 0 inspires give 1.0, 4 give 1.2, and
        // the cap of 10 gives 1.5.
        instance.AddPlayer(BattlePlayer.GenerateCelestialMonsterChallangeSelfPlayer(1f + (float)inspiredCount * 0.05f, logChallangeName));
        instance.AddPlayer(BattlePlayer.GenerateCelestialMonsterPlayer(new List<int>
            {
                aiIds
            }, isCatchState: false));
        // Stays Default only if the name matches none of the six cases.
        FightSceneType scene = FightSceneType.Default;
        switch (logChallangeName)
        {
            case "Wood":
                scene = FightSceneType.Wood;
                break;
            case "Water":
                scene = FightSceneType.Water;
                break;
            case "Wind":
                scene = FightSceneType.Wind;
                break;
            case "Fire":
                scene = FightSceneType.Fire;
                break;
            case "Machine":
                scene = FightSceneType.Machine;
                break;
            case "Thunder":
                scene = FightSceneType.Thunder;
                break;
        }
        instance.StartBattle(BattleMode.GodMonster, scene, delegate (BattleResult br)
        {
            BattleEnd(br);
        });
        // Runs after StartBattle returns. From then on dataMgr, textureMgr, audioMgr and Instance
        // are null, which is why BattleEnd reads DataManager.I directly.
        ReleaseResource();
    }

    /// <summary>
    /// Activates the effect's GameObject, resets shaders under its transform through
    /// UnifiedChange.ResetShader, then plays it.
    /// </summary>
    private void PlayEffect(ParticleSystem ps)
    {
        ps.gameObject.SetActive(value: true);
        UnifiedChange.ResetShader(ps.transform);
        ps.Play();
    }

    /// <summary>
    /// Public so the backpack and store return callbacks can restart the effect for
    /// logChallangeName once this panel is active again.
    /// </summary>
    public void PlayEffect()
    {
        if (logChallangeName == "Wood")
        {
            PlayEffect(Wood);
        }
        else if (logChallangeName == "Water")
        {
            PlayEffect(Water);
        }
        else if (logChallangeName == "Wind")
        {
            PlayEffect(Wind);
        }
        else if (logChallangeName == "Fire")
        {
            PlayEffect(Fire);
        }
        else if (logChallangeName == "Machine")
        {
            PlayEffect(Machine);
        }
        else if (logChallangeName == "Thunder")
        {
            PlayEffect(Thunder);
        }
    }

    /// <summary>
    /// Restores HP and PP whatever the result. On a win, each of the five single-fight monsters
    /// sets its clear flag and adds 1 to the overall clear count only the first time, so repeat
    /// wins change nothing.
    /// </summary>
    private void BattleEnd(BattleResult br)
    {
        DataManager.I.currData.ResetAllHpAndPP();
        if (br.leftWinner)
        {
            switch (logChallangeName)
            {
                case "Fire":
                    if (!DataManager.I.currData.isChallangeFireCelestialMonster)
                    {
                        DataManager.I.currData.isChallangeFireCelestialMonster = true;
                        DataManager.I.currData.challangeCelestialMonsterCount += 1;
                    }
                    break;
                case "Wood":
                    if (!DataManager.I.currData.isChallangeWoodCelestialMonster)
                    {
                        DataManager.I.currData.isChallangeWoodCelestialMonster = true;
                        DataManager.I.currData.challangeCelestialMonsterCount += 1;
                    }
                    break;
                // A Water win always adds 1 to the attempt count. Before the clear, wins also
                // raise the success count: from 1, three wins in a row give 2, 3 and 4, and
                // reaching 4 sets the clear flag and adds to the overall count.
                case "Water":
                    if (!DataManager.I.currData.isChallangeWaterCelestialMonster)
                    {
                        DataManager.I.currData.challangeWaterCelestialMonsterCount++;
                        DataManager.I.currData.successChallangeWaterCelestialMonsterCount++;
                        if (DataManager.I.currData.successChallangeWaterCelestialMonsterCount == 4)
                        {
                            DataManager.I.currData.isChallangeWaterCelestialMonster = true;
                            DataManager.I.currData.challangeCelestialMonsterCount += 1;
                        }
                    }
                    else
                    {
                        DataManager.I.currData.challangeWaterCelestialMonsterCount++;
                    }
                    break;
                case "Wind":
                    if (!DataManager.I.currData.isChallangeWindCelestialMonster)
                    {
                        DataManager.I.currData.isChallangeWindCelestialMonster = true;
                        DataManager.I.currData.challangeCelestialMonsterCount += 1;
                    }
                    break;
                case "Machine":
                    if (!DataManager.I.currData.isChallangeMachineCelestialMonster)
                    {
                        DataManager.I.currData.isChallangeMachineCelestialMonster = true;
                        DataManager.I.currData.challangeCelestialMonsterCount += 1;
                    }
                    break;
                case "Thunder":
                    if (!DataManager.I.currData.isChallangeThunderCelestialMonster)
                    {
                        DataManager.I.currData.isChallangeThunderCelestialMonster = true;
                        DataManager.I.currData.challangeCelestialMonsterCount += 1;
                    }
                    break;
            }
        }
        else if (logChallangeName == "Water" && !DataManager.I.currData.isChallangeWaterCelestialMonster)
        {
            DataManager.I.currData.challangeWaterCelestialMonsterCount++;
            DataManager.I.currData.successChallangeWaterCelestialMonsterCount = 1;
        }
    }

    /// <summary>
    /// Loads four textures into slots 1 to 4. Each callback assigns its texture and then unloads
    /// its slot through textureMgr.UnLoad. The title background is the only one not resized with
    /// MakePixelPerfect.
    /// </summary>
    private void LoadTexture(string celMonName, string stageName, string labName, string titleBgName)
    {
        textureMgr.LoadUncompressed(celMonName, 1, delegate (Texture tex1)
    {
        celestialMonsterIcon.mainTexture = tex1;
        celestialMonsterIcon.MakePixelPerfect();
        textureMgr.UnLoad(1);
    });
        textureMgr.LoadUncompressed(stageName, 2, delegate (Texture tex2)
    {
        stage.mainTexture = tex2;
        stage.MakePixelPerfect();
        textureMgr.UnLoad(2);
    });
        textureMgr.LoadUncompressed(labName, 3, delegate (Texture tex3)
    {
        challangeTitleLab.mainTexture = tex3;
        challangeTitleLab.MakePixelPerfect();
        textureMgr.UnLoad(3);
    });
        textureMgr.LoadUncompressed(titleBgName, 4, delegate (Texture tex4)
    {
        challangeTitleBg.mainTexture = tex4;
        textureMgr.UnLoad(4);
    });
    }

    /// <summary>
    /// Refreshes the bonus, remaining and diamond labels, so 3 inspires show 15% and 7. It then
    /// starts a 0.1-second coroutine whose callback sets canClick back to true.
    /// </summary>
    private void Inspire()
    {
        // The int is joined to the percent sign before formatting, so 3 inspires give [b]15%[/b].
        currentUpAttributeLab.text = string.Format(LabFormat, inspiredCount * 5 + "%");
        remainderInpserCountLab.text = string.Format(LabFormat, inspireTotal - inspiredCount);
        haveDiamondLab.text = string.Format(LabFormat, DataManager.I.currData.GetDiamond());
        StartCoroutine(PlayInspireAnimation(delegate
        {
            canClick = true;
        }));
    }

    /// <summary>
    /// Shows the mask once the count reaches the cap of 10; UpdateData makes the same check.
    /// </summary>
    private void SetInspireState()
    {
        if (inspiredCount == 10)
        {
            inspireMask.SetActive(value: true);
        }
    }

    /// <summary>
    /// Does the same label refresh as Inspire but without the coroutine, so it leaves canClick
    /// alone. It also shows the mask when the count is 10.
    /// </summary>
    private void UpdateData()
    {
        currentUpAttributeLab.text = string.Format(LabFormat, inspiredCount * 5 + "%");
        remainderInpserCountLab.text = string.Format(LabFormat, inspireTotal - inspiredCount);
        haveDiamondLab.text = string.Format(LabFormat, DataManager.I.currData.GetDiamond());
        if (inspiredCount == 10)
        {
            inspireMask.SetActive(value: true);
        }
    }

    /// <summary>
    /// Every caller passes one true and one false, so one of the two start labels is shown.
    /// </summary>
    private void SetBeginChallangeLab(bool lab1, bool lab2)
    {
        beginChallangeLab1.SetActive(lab1);
        beginChallangeLab2.SetActive(lab2);
    }

    /// <summary>
    /// Waits 0.1 seconds, then invokes callback. It runs on this MonoBehaviour, so deactivating or
    /// destroying the panel before then stops the coroutine and the callback never runs.
    /// </summary>
    private IEnumerator PlayInspireAnimation(Action callback)
    {
        yield return new WaitForSeconds(0.1f);
        callback();
    }

    /// <summary>
    /// Looks up the database entry for id, builds one DaldedorData with RandomDaldedor(1), and adds
    /// it to the save data through CaptureDaldedor.
    /// </summary>
    private void GetSelestialMonster(int id)
    {
        DaldedorData pokemod = new DaldedorData();
        DaldedorDataInDB daldedorDataInDB = new DaldedorDataInDB();
        daldedorDataInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(id);
        pokemod = daldedorDataInDB.RandomDaldedor(1);
        DataManager.I.currData.CaptureDaldedor(pokemod);
    }

    /// <summary>
    /// Unloads the four texture slots, drops the cached managers and the static Instance, clears
    /// the four UITexture textures and forces a garbage collection. Afterwards only code that reads
    /// DataManager.I directly, like BattleEnd, can still reach the save data from this component.
    /// </summary>
    private void ReleaseResource()
    {
        textureMgr.UnLoad(1);
        textureMgr.UnLoad(2);
        textureMgr.UnLoad(3);
        textureMgr.UnLoad(4);
        textureMgr = null;
        audioMgr = null;
        dataMgr = null;
        Instance = null;
        celestialMonsterIcon.mainTexture = null;
        stage.mainTexture = null;
        challangeTitleLab.mainTexture = null;
        challangeTitleBg.mainTexture = null;
        GC.Collect();
    }
}
