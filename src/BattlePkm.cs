/*
 * Models one creature fighting in a turn-based battle as a Unity component: its level, stats,
 * health, abnormal state, buffs, rank changes and skills with remaining uses. Static factories
 * build an unparented GameObject from saved creature data or from AI settings in the creature
 * database. Init or InitCelestialMonster then parents it, marks it as in the bag and creates its
 * immunity list. ApplyEnterRoom loads the texture and takes a controller from the parent player's
 * cache or from the fight scene; ApplyExitRoom, ApplyDead and a successful ApplyCaptured put the
 * fighter back in the bag, and the first two return the controller to that cache. Static queries
 * scan every BattlePkm in the scene and filter on side, bag and fainted state. Each playing flag
 * is raised when an animation starts and lowered in its completion callback, and
 * WaitForAllPkmAnims and the coroutines poll these flags before going on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattlePkm : MonoBehaviour
{
    /// <summary>
    /// Texture group passed with this fighter's image on every load and unload, so UnLoad matches
    /// the group used by LoadUncompressed in ApplyEnterRoom.
    /// </summary>
    private const int TexGroupId = 159;

    /// <summary>
    /// Field slot used by Get and passed to AddElvesControl on entry; -1 means no slot, and
    /// ApplyDead resets it to -1.
    /// </summary>
    private int sceneIndex = -1;
    /// <summary>
    /// None for fighters built from saved data or chaos-battle settings; the AI factories set Auto
    /// or UseSettings, and needRecoverPP stays false while this is None.
    /// </summary>
    private PkmAIMode aiMode;
    /// <summary>
    /// Entries are 1-based positions into skillEquiped, walked in a cycle by SelectNextSkill; only
    /// the AI factories fill it.
    /// </summary>
    private List<int> skillOrder = new List<int>();
    private DaldedorAbility ability;
    /// <summary>
    /// Stat stage changes read by GetAbility and shown as icons; ApplyExitRoom replaces it with a
    /// fresh instance, so stages do not survive leaving the field.
    /// </summary>
    private ModifyRanks modifyRanks = new ModifyRanks();
    /// <summary>
    /// Buffs currently attached; every removal path in this class also destroys the buff's
    /// GameObject.
    /// </summary>
    private List<BattleBuff> allbuffs = new List<BattleBuff>();
    [HideInInspector]
    public int[] appendNum = new int[12];
    [HideInInspector]
    public Dictionary<int, BattleProp> changgeSkillAttr = new Dictionary<int, BattleProp>();
    [HideInInspector]
    public List<Dictionary<int, BattleProp>> changeSkillAttrBuffList = new List<Dictionary<int, BattleProp>>();
    /// <summary>
    /// Turn of the first damage taken; 0 means this fighter has not been hit, which is what battled
    /// reports.
    /// </summary>
    private int lastTurn;
    /// <summary>
    /// Counts how many of the two one-shot escape checks in needEscape have fired; at 2 no more
    /// rolls happen.
    /// </summary>
    private int checkEscapeTimes = 0;
    private bool checkEscapeByHp = false;
    private bool checkEscapeByTurns = false;
    private int itemEquipedId;
    /// <summary>
    /// Index into skillOrder of the last pick; the AI factories start it at -1 so the first
    /// SelectNextSkill lands on 0.
    /// </summary>
    private int lastSkillIndex;
    /// <summary>
    /// Period, in skill selections, of needRecoverPP; 0 turns it off and is the value for every
    /// non-AI factory.
    /// </summary>
    private int recoverPP;
    private int selectSkillTimes;
    /// <summary>
    /// Stat multipliers set by ApplyTSBattleScale and left at 1 otherwise; GetAbility applies the
    /// five combat ones, while hpS is applied once to maxHealth.
    /// </summary>
    private float hpS = 1f;
    private float atkS = 1f;
    private float defS = 1f;
    private float satkS = 1f;
    private float sdefS = 1f;
    private float speS = 1f;

    /// <summary>
    /// Set by SetUpPlayerId; GetSelf and GetLeftPairTarget match or report on it.
    /// </summary>
    public int playerId { get; private set; }
    public int hashId { get; private set; }
    public int inBagIndex { get; private set; }
    /// <summary>
    /// True while the fighter is off the field; it only turns false in the entry animation callback
    /// of ApplyEnterRoom.
    /// </summary>
    public bool inBag { get; set; }
    /// <summary>
    /// Derived from health alone, so any write that leaves health at 0, including a successful
    /// capture, makes the fighter count as fainted.
    /// </summary>
    public bool deaded { get { return this.health <= 0; } }
    /// <summary>
    /// These stat properties are recomputed through GetAbility on every read, so they reflect the
    /// current abnormal state, rank stages and multipliers.
    /// </summary>
    public int attack { get { return this.GetAbility(Abilities.Attack); } }
    public PkmRare rare { get; private set; }
    public DaldedorAbility strugglingAbilityGetWhenDead { get; private set; }
    public int defence { get { return this.GetAbility(Abilities.Defence); } }
    public int specificAttack { get { return this.GetAbility(Abilities.SpecificAttack); } }
    public int specificDefence { get { return this.GetAbility(Abilities.SpecificDefence); } }
    public int speed { get { return this.GetAbility(Abilities.Speed); } }
    /// <summary>
    /// Looked up through the parent chain on every read, so it depends on where Init placed this
    /// object.
    /// </summary>
    public BattlePlayer player { get { return this.GetComponentInParent<BattlePlayer>(); } }
    public bool left { get; private set; }
    /// <summary>
    /// True once UpdateLastTurn has stored a positive turn; ApplyDamage stores it on the first hit.
    /// </summary>
    public bool battled { get { return this.lastTurn > 0; } }
    public List<SkillData> skillEquiped { get; private set; }
    /// <summary>
    /// Each of these six flags is true while its animation runs and is cleared in that animation's
    /// callback; WaitForAllPkmAnims waits until all are false.
    /// </summary>
    public bool playingHPBarAnim { get; private set; }
    public bool playingBuffFxAnim { get; private set; }
    public bool playingModifyRanksAnim { get; private set; }
    public bool playingAbnormalFxAnim { get; private set; }
    public bool playingDeadAnim { get; private set; }
    public bool playingFlickerAnim { get; private set; }
    /// <summary>
    /// Reading this property changes state: each of two checks can fire once and then rolls a 10%
    /// chance. The turn check is in an else branch, so it is only reached after the health check
    /// has fired.
    /// </summary>
    public bool needEscape
    {
        get
        {
            if (this.checkEscapeTimes >= 2) return false;
            if (!this.checkEscapeByHp)
            {
                // Threshold is 20% of max health, rounded: with maxHealth 123 it is
                // RoundToInt(24.6) = 25, so health 25 fires the check and health 26 does not.
                if (this.health <= Mathf.RoundToInt(this.maxHealth * 0.2f))
                {
                    ++this.checkEscapeTimes;
                    this.checkEscapeByHp = true;
                    float value = UnityEngine.Random.value;
                    return value < 0.1f;
                }
            }
            else if (!this.checkEscapeByTurns)
            {
                // Only reached after the health check was used; fires from turn 6 of the battle
                // on.
                int turns = BattleMgr.Instance.turns;
                if (turns >= 6)
                {
                    ++this.checkEscapeTimes;
                    this.checkEscapeByTurns = true;
                    float value = UnityEngine.Random.value;
                    return value < 0.1f;
                }
            }
            return false;
        }
    }
    public List<AbnormalState> immuneAbnormal { get; private set; }
    public AbnormalState abnormal { get; private set; }
    public bool actionAble { get; set; }
    public bool skillAble { get; set; }
    public bool switchAble { get; set; }
    public int sleepCounter { get; set; }
    public FightElvesControl controller { get; private set; }
    public string icon { get; private set; }
    public string image { get; private set; }
    public int exp { get; private set; }
    /// <summary>
    /// True on every recoverPP-th skill selection of an AI fighter: with recoverPP 3 it holds after
    /// selections 3, 6, 9 and so on, since selectSkillTimes is counted in SelectNextSkill.
    /// </summary>
    public bool needRecoverPP
    {
        get
        {
            return this.selectSkillTimes != 0 && this.recoverPP != 0 &&
                this.selectSkillTimes % this.recoverPP == 0 &&
                this.aiMode != PkmAIMode.None;
        }
    }
    public int level { get; private set; }
    public string pkmName { get; private set; }
    public int health { get; set; }
    public int maxHealth { get; private set; }
    public int attribute { get; private set; }

    public bool TryEscape()
    {
        // One random roll per call, with the chance worked out in CaculateEscapeResult.
        return this.CaculateEscapeResult();
    }

    private bool CaculateEscapeResult()
    {
        // Living fighters on the field of the opposing side.
        var pkms = BattlePkm.GetAll(!this.left, false, false);

        var sumSpeed = 0;
        for (int i = 0, size = pkms.Count; i < size; i++)
        {
            sumSpeed += pkms[i].speed;
        }

        // Chance grows with the opponents' total speed over this fighter's speed, clamped to
        // [0.05, 1]. Example: opponents total 300, own speed 100 gives 0.2 + 0.01 * 200 / 20 =
        // 0.3; with no opponents and own speed 100 it is 0.2 - 0.05 = 0.15.
        var et = Mathf.Clamp(0.2f + 0.01f * (sumSpeed - this.speed) / 20f, 0.05f, 1f);
        Debug.LogWarning(et);
        return UnityEngine.Random.value <= et;
    }

    /// <summary>
    /// Overwrites level and all six multipliers from p. Experience is rebuilt from the database
    /// expParam times level times p.exp when the entry exists, and max health is scaled and
    /// refilled.
    /// </summary>
    public void ApplyTSBattleScale(TimeSpaceBattleData p)
    {
        this.level = p.lv;
        this.hpS = p.hp;
        this.atkS = p.atk;
        this.defS = p.def;
        this.satkS = p.satk;
        this.sdefS = p.sdef;
        this.speS = p.spe;
        var data = DaldedorMgr.Instance.GetDaldedorDataInDB(this.hashId);
        if (data != null)
        {
            this.exp = Mathf.RoundToInt(data.expParam * this.level * p.exp);
        }

        // Scales the current maxHealth in place, so a second call scales the already scaled value.
        // Example: maxHealth 200 with p.hp 1.5 becomes 300 and health is set to 300.
        this.maxHealth = Mathf.RoundToInt(this.maxHealth * hpS);
        this.health = maxHealth;
    }

    public void SetUpTeamPos(int pos)
    {
        // Slot read by Get and by the fight scene when a new controller is created on entry.
        this.sceneIndex = pos;
    }
    public void SetUpPlayerId(int id)
    {
        this.playerId = id;
    }
    public bool HasPP()
    {
        // No skill list counts as having no uses left.
        if (this.skillEquiped == null)
        {
            return false;
        }
        // True as soon as one equipped skill has a use left.
        for (int i=0,size=this.skillEquiped.Count;i<size;i++)
        {
            if (this.skillEquiped[i].times > 0)
            {
                return true;
            }
        }
        return false;
    }

    private void Release()
    {
        // Clears the owned lists, drops the controller reference and unloads the texture; the
        // manager null check lets this run when no texture manager instance exists.
        if (this.immuneAbnormal != null)
        {
            this.immuneAbnormal.Clear();
        }
        if (this.skillOrder != null)
        {
            this.skillOrder.Clear();
        }
        if (this.allbuffs != null)
        {
            this.allbuffs.Clear();
        }
        if (this.controller != null)
        {
            this.controller = null;
        }

        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(this.image, TexGroupId);
        }
    }
    private void OnDestroy()
    {
        // Unity calls OnDestroy when the object is destroyed, so destroying a fighter releases its
        // texture group entry.
        this.Release();
    }
    public static void WaitForAllPkmDead(Action callback)
    {
        // Every fainted fighter still on the field plays its defeat; the callback waits for all
        // animations.
        var sus = BattlePkm.GetAll(false, true);
        for (int i=0,size=sus.Count;i<size;i++)
        {
            sus[i].ApplyDead(null);
        }
        WaitForAllPkmAnims(callback);
    }
    public static void WaitForAllPkmAnims(Action callback)
    {
        // The fighter set is captured once here; fighters created afterwards are not polled, and
        // destroyed ones are skipped by the null check.
        var sus = GameObject.FindObjectsOfType<BattlePkm>();
        var len = sus.Length;
        LogicHelper.WaitFor(() =>
        {
            for (int i = 0; i < len; i++)
            {
                var sm = sus[i];
                // Fighters in the bag are ignored even if one of their flags is still raised.
                if (sm == null || sm.inBag) continue;
                if (sm.playingHPBarAnim || sm.playingBuffFxAnim ||
	                sm.playingModifyRanksAnim || sm.playingAbnormalFxAnim ||
	                sm.playingDeadAnim || sm.playingFlickerAnim)
                {
                    return false;
                }
            }
            // The predicate passes once no polled fighter has any animation flag raised;
            // LogicHelper.WaitFor then receives the callback to run.
            return true;
        }, 1, callback);
    }
    public static void UpdateAllPkmIconsUnerHPBar()
    {
        BattlePkm[] all = FindObjectsOfType<BattlePkm>();

        for(int i=0;i<all.Length;i++)
        {
            var bp = all[i];

            if (bp == null) continue;

            // The instance method returns early for fighters with no controller, in the bag or
            // fainted, so this is safe to call on every object found.
            bp.UpdateIconsUnerHPBar();
        }
    }
    public static void GetSelfsUIInBag(out List<UIPkmInBag> uiInfo, out List<string> icons)
    {
        uiInfo = new List<UIPkmInBag>();
        icons = new List<string>();
        // Default argument leaves out fainted fighters, and the two output lists are filled in
        // step so icons[i] is uiInfo[i].pkmIcon.
        var selfs = GetSelfsInBag();
        for (int i = 0, size = selfs.Count; i < size; ++i)
        {
            var p = selfs[i].GetUIPkmInBag();
            uiInfo.Add(p);
            icons.Add(p.pkmIcon);
        }
    }
    public static List<BattlePkm> GetSelfsInBag(bool includeDeaded = false)
    {
        var self = new List<BattlePkm>();
        BattlePlayer[] players = FindObjectsOfType<BattlePlayer>();
        for (int i = 0, size = players.Length; i < size; ++i)
        {
            var player = players[i];
            // Only the first BattlePlayer whose mode equals Self is searched, because of the break
            // below; with no such player the result is empty.
            if ((int)player.mode == (int)EnumRole.Self)
            {
                BattlePkm[] bpkms = player.GetComponentsInChildren<BattlePkm>();
                for (int j = 0, size1 = bpkms.Length; j < size1; ++j)
                {
                    var be = bpkms[j];
                    if (be.inBag)
                    {
                        // Keeps fighters in the bag, and includes fainted ones only when
                        // includeDeaded is true.
                        if (!be.deaded || includeDeaded)
                        {
                            self.Add(be);
                        }
                    }
                }
                break;
            }
        }
        return self;
    }
    public static List<BattlePkm> GetSelfs()
    {
        var self = new List<BattlePkm>();
        BattlePlayer[] players = FindObjectsOfType<BattlePlayer>();
        for (int i = 0, size = players.Length; i < size; ++i)
        {
            var player = players[i];
            if ((int)player.mode == (int)EnumRole.Self)
            {
                // Returns every fighter under the Self player, whether on the field, in the bag or
                // fainted.
                self.AddRange(player.GetComponentsInChildren<BattlePkm>());
                break;
            }
        }
        return self;
    }
    //在队伍栏中选择宝可梦
    public static BattlePkm GetSelf(int inBagIndex, int playerId)
    {
        BattlePkm[] bps = FindObjectsOfType<BattlePkm>();
        for (int i=0,size=bps.Length;i<size;i++)
        {
            BattlePkm bp = bps[i];
            // Matches only a living fighter in the bag on the left side with the given bag index
            // and player id; returns the first match or null.
            if (bp.deaded == false && bp.inBag && bp.left && bp.inBagIndex == inBagIndex && bp.playerId == playerId)
            {
                return bp;
            }
        }
        return null;
    }
    public bool CheckAllPPIsFull()
    {
        // Returns false at the first skill not at its maximum uses; an empty list gives true.
        for (int i = 0, size = this.skillEquiped.Count; i < size; ++i)
        {
            if (!this.skillEquiped[i].IsMaxTimes())
            {
                return false;
            }
        }

        return true;
    }
    public int GetBattleSkillAttr(int skillID)
    {
        // A per-skill override wins over the skill table; the BattleProp value is cast to int.
        if (this.changgeSkillAttr.ContainsKey(skillID))
        {
            return (int)this.changgeSkillAttr[skillID];
        }
        var sd = SkillDataMgr.Instance.GetData(skillID);
        return sd.attribute;
    }
    public static bool Get(bool left, int sceneIndex, out BattlePkm pkm)
    {
        pkm = null;

        BattlePkm[] bps = FindObjectsOfType<BattlePkm>();
        for (int i = 0, size = bps.Length; i < size; ++i)
        {
            BattlePkm bp = bps[i];
            // First living fighter on the field of the given side at the given slot; pkm stays
            // null when there is none.
            if (!bp.deaded && !bp.inBag && bp.left == left && bp.sceneIndex == sceneIndex)
            {
                pkm = bp;
                return true;
            }
        }

        return false;
    }
    public static BattlePkm GetRandom(bool left)
    {
        // Uniform pick among living fighters on the field of one side; the int overload of
        // Random.Range excludes its upper bound, so the index is 0 to count - 1.
        var list = GetAll(left, false, false);
        int count = list.Count;
        if (count > 0)
        {
            return list[UnityEngine.Random.Range(0, count)];
        }
        return null;
    }

    /// <summary>
    /// Filters every fighter in the scene on bag and fainted state only, across both sides.
    /// </summary>
    public static List<BattlePkm> GetAll(bool inBag, bool deaded)
    {
        var list = new List<BattlePkm>();
        BattlePkm[] pkms = GameObject.FindObjectsOfType<BattlePkm>();

        for (int i = 0, size = pkms.Length; i < size; ++i)
        {
            var pkm = pkms[i];
            if (pkm.inBag == inBag && pkm.deaded == deaded)
            {
                list.Add(pkm);
            }
        }
        return list;
    }
    /// <summary>
    /// Same filter plus side; GetAll(side, false, false) is the usual set of living fighters on the
    /// field.
    /// </summary>
    public static List<BattlePkm> GetAll(bool left, bool inBag, bool deaded)
    {
        var list = new List<BattlePkm>();
        BattlePkm[] pkms = GameObject.FindObjectsOfType<BattlePkm>();

        for (int i = 0, size = pkms.Length; i < size; ++i)
        {
            var pkm = pkms[i];
            if (pkm.left == left && pkm.inBag == inBag && pkm.deaded == deaded)
            {
                list.Add(pkm);
            }
        }
        return list;
    }
    /// <summary>
    /// Every fighter of one side, whatever its bag or fainted state.
    /// </summary>
    public static List<BattlePkm> GetAll(bool left)
    {
        var list = new List<BattlePkm>();
        BattlePkm[] pkms = GameObject.FindObjectsOfType<BattlePkm>();

        for (int i = 0, size = pkms.Length; i < size; ++i)
        {
            var pkm = pkms[i];
            if (pkm.left == left)
            {
                list.Add(pkm);
            }
        }
        return list;
    }

    /// <summary>
    /// Counts with the same filter as the three-argument GetAll; the defaults count living fighters
    /// on the field.
    /// </summary>
    public static int GetSize(bool left, bool inBag = false, bool deaded = false)
    {
        int cuount = 0;
        BattlePkm[] bps = FindObjectsOfType<BattlePkm>();
        for (int i = 0, size = bps.Length; i < size; ++i)
        {
            BattlePkm bp = bps[i];
            if (bp.left == left && bp.inBag == inBag && bp.deaded == deaded)
            {
                ++cuount;
            }
        }

        return cuount;
    }

    /// <summary>
    /// Shares health evenly across the given fighters that are on the field and returns the shared
    /// value. It removes fighters in the bag from the caller's list.
    /// </summary>
    public static int AverageHealth(List<BattlePkm> daldedors)
    {
        int total = 0;
        int count = daldedors.Count;

        // Walks backwards so RemoveAt does not shift entries still to be visited.
        for (int i = count - 1; i >= 0; i--)
        {
            BattlePkm daldedor = daldedors[i];
            if (daldedor.inBag)
            {
                daldedors.RemoveAt(i);
            }
            else
            {
                total += daldedor.health;
            }
        }

        count = daldedors.Count;
        // Integer division drops the remainder and the result is raised to at least 1. Example:
        // healths 30 and 71 give 101 / 2 = 50.
        total /= count;

        if (total <= 0) total = 1;

        for (int i=0;i<count;i++)
        {
            var pkm = daldedors[i];
            // Each fighter is capped at its own max: with a shared 50, a fighter with maxHealth 40
            // gets 40 while the return value stays 50.
            pkm.health = total <= pkm.maxHealth ? total : pkm.maxHealth;
            // Only the last fighter raises playingHPBarAnim, so waiters track that one bar; the
            // others refresh without a completion callback.
            if (i != count - 1)
            {
                pkm.controller.Refresh(pkm.GetUIPkmNotInBag(),null);
            }
            else
            {
                pkm.playingHPBarAnim = true;
                pkm.controller.Refresh(pkm.GetUIPkmNotInBag(), () =>
                {
                    pkm.playingHPBarAnim = false;
                });
            }
        }

        return total;
    }
    public static BattlePkm GenerateDaldedor(DaldedorData data, bool left)
    {
        // Static values come from the database entry found by hash id, while health, abnormal
        // state, sleep counter, item and skills come from the saved data.
        var dataInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(data.hashId);
        BattlePkm bp = new GameObject(dataInDB.GetName()).AddComponent<BattlePkm>();
        bp.aiMode = PkmAIMode.None;
        bp.hashId = data.hashId;
        bp.level = data.level;
        bp.attribute = dataInDB.battleAttribute;
        bp.exp = dataInDB.expParam * data.level;
        bp.abnormal = data.abnormal;
        bp.health = data.health;
        bp.icon = dataInDB.icon;
        // Left-side fighters use the database's back-view image, the other side the front image.
        bp.image = left ? dataInDB.imageBack : dataInDB.image;
        bp.pkmName = dataInDB.GetName();
        bp.sleepCounter = data.sleepCounter;
        bp.itemEquipedId = data.itemId;
        bp.skillEquiped = data.CloneSkillEquiped();
        bp.ability = data.GetAbility();
        // Max health comes from the ability block, so saved health may be lower than max.
        bp.maxHealth = bp.ability.health;
        bp.strugglingAbilityGetWhenDead = dataInDB.strugglingAbilityGetWhenDead.Clone();
        bp.left = left;
        bp.rare = dataInDB.rare;

        // A fighter built at 0 health starts unable to act or use skills.
        if (bp.health <= 0)
        {
            bp.actionAble = false;
            bp.skillAble = false;
        }
        return bp;
    }
    public static List<BattlePkm> GenerateDaldedors(List<DaldedorData> dataList, bool left)
    {
        var list = new List<BattlePkm>();
        for (int i = 0, size = dataList.Count; i < size; ++i)
        {
            // One fighter per entry, in input order.
            list.Add(GenerateDaldedor(dataList[i], left));
        }

        return list;
    }

    public static List<BattlePkm> GenerateDaldedorChoasBattle(List<int> aiIds, bool left)
    {
        var list = new List<BattlePkm>();
        for (int i = 0, size = aiIds.Count; i < size; i++)
        {
            // One fighter per settings id, in input order.
            list.Add(GenerateDaldedorChoasBattleDaldedor(aiIds[i], left));
        }
        return list;
    }
    public static BattlePkm GenerateDaldedorChoasBattleDaldedor(int aiId, bool left)
    {
        var mgr = DaldedorMgr.Instance;
        // Settings come from the chaos-battle table; hashId is taken from those settings while the
        // database entry is looked up by their creature id.
        var ai = mgr.GetDaldedorChoasBattleSelfSettings(aiId);
        var data = mgr.GetDaldedorDataInDB(ai.daldedorId);
        BattlePkm bp = new GameObject(data.GetName()).AddComponent<BattlePkm>();

        bp.aiMode = PkmAIMode.None;
        bp.hashId = ai.hashId;
        bp.level = ai.GetDaldedorLv();
        bp.attribute = data.battleAttribute;
        bp.exp = data.expParam * bp.level;
        bp.abnormal = AbnormalState.None;
        // Starts at full health for its level and with no abnormal state; aiMode None means no
        // skill order or PP recovery, and itemEquipedId keeps its default.
        bp.ability = data.GetAIAbility(bp.level);
        bp.health = bp.ability.health;
        bp.icon = data.icon;
        bp.image = left ? data.imageBack : data.image;
        bp.pkmName = data.GetName();
        bp.skillEquiped = ai.GetSkillEquiped();
        bp.maxHealth = bp.ability.health;
        bp.strugglingAbilityGetWhenDead = data.strugglingAbilityGetWhenDead.Clone();
        bp.left = left;
        bp.rare = data.rare;

        if (bp.health <= 0)
        {
            bp.actionAble = false;
            bp.skillAble = false;
        }
        return bp;
    }
    public static BattlePkm GenerateCelestialMonsterDaldedor(DaldedorData data, bool left, float scale, string name)
    {
        var dataInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(data.hashId);
        BattlePkm bp = new GameObject(dataInDB.GetName()).AddComponent<BattlePkm>();
        bp.aiMode = PkmAIMode.None;
        bp.hashId = data.hashId;
        bp.level = data.level;
        bp.attribute = dataInDB.battleAttribute;
        bp.exp = dataInDB.expParam * data.level;
        bp.abnormal = data.abnormal;
        bp.health = data.health;
        bp.icon = dataInDB.icon;
        bp.image = left ? dataInDB.imageBack : dataInDB.image;
        bp.pkmName = dataInDB.GetName();
        bp.sleepCounter = data.sleepCounter;
        bp.itemEquipedId = data.itemId;
        bp.skillEquiped = data.CloneSkillEquiped();
        bp.ability = data.GetAbility();
        // Stats and current health are scaled by the same factor; health is rounded separately.
        // Example: scale 2 turns saved health 150 into 300.
        bp.ability = bp.ability.Scale(scale);
        bp.health = Mathf.RoundToInt(bp.health * scale);
        bp.maxHealth = bp.ability.health;
        bp.strugglingAbilityGetWhenDead = dataInDB.strugglingAbilityGetWhenDead.Clone();
        bp.left = left;
        bp.rare = dataInDB.rare;

        // For this name both defences drop to 30% after scaling, so a scaled defence of 100
        // becomes 30.
        if (name == "Thunder")
        {
            bp.ability.defence = Mathf.RoundToInt(bp.ability.defence * 0.3f);
            bp.ability.specificDefence = Mathf.RoundToInt(bp.ability.specificDefence * 0.3f);
        }

        if (bp.health <= 0)
        {
            bp.actionAble = false;
            bp.skillAble = false;
        }
        return bp;
    }
    public static List<BattlePkm> GenerateCelestialMonsterDaldedor(List<DaldedorData> dataList, bool left, float scale, string name)
    {
        var list = new List<BattlePkm>();
        for (int i = 0, size = dataList.Count; i < size; ++i)
        {
            // One fighter per entry, sharing scale and name, in input order.
            list.Add(GenerateCelestialMonsterDaldedor(dataList[i], left, scale, name));
        }

        return list;
    }

    public static BattlePkm GenerateAIDaldedor(int aiId, bool left)
    {
        var mgr = DaldedorMgr.Instance;
        // Settings come from the AI table; the fighter starts at full health for its level, with
        // no item (-1) and no abnormal state.
        var ai = mgr.GetDaldedorAISettings(aiId);
        var data = mgr.GetDaldedorDataInDB(ai.daldedorId);
        BattlePkm bp = new GameObject(data.GetName()).AddComponent<BattlePkm>();

        bp.hashId = data.hashId;
        bp.level = ai.GetDaldedorLv();
        bp.attribute = data.battleAttribute;
        bp.exp = data.expParam * bp.level;
        bp.abnormal = AbnormalState.None;
        bp.ability = data.GetAIAbility(bp.level);
        bp.maxHealth = bp.ability.health;
        bp.health = bp.ability.health;
        bp.icon = data.icon;
        bp.image = left ? data.imageBack : data.image;
        bp.pkmName = data.GetName();
        bp.itemEquipedId = -1;
        bp.recoverPP = ai.recoverPP;
        bp.skillEquiped = ai.GetSkillEquiped();
        bp.skillOrder = ai.GetSkillOrder();
        bp.lastSkillIndex = -1;
        bp.strugglingAbilityGetWhenDead = data.strugglingAbilityGetWhenDead.Clone();
        bp.left = left;
        bp.rare = data.rare;
        int orderCount = bp.skillOrder.Count;
        // An empty skill order makes the fighter Auto and logs a warning; otherwise
        // SelectNextSkill follows the configured order.
        if (orderCount == 0)
        {
            bp.aiMode = PkmAIMode.Auto;
            Debug.LogWarning(string.Format("[Info] 精灵{0}的AIMode被设为自动", bp.pkmName));
        }
        else
        {
            bp.aiMode = PkmAIMode.UseSettings;
        }

        return bp;
    }
    public static BattlePkm GenerateCelestialMonsterAIDaldedor(int aiId, bool left)
    {
        var mgr = DaldedorMgr.Instance;
        var ai = mgr.GetDaldedorAISettings(aiId);
        var data = mgr.GetDaldedorDataInDB(ai.daldedorId);
        BattlePkm bp = new GameObject(data.GetName()).AddComponent<BattlePkm>();
		
        bp.hashId = data.hashId;
        bp.level = ai.GetDaldedorLv();
        bp.attribute = data.battleAttribute;
		bp.exp = data.expParam * bp.level;
        bp.abnormal = AbnormalState.None;
        // Starts from the regular AI stats for its level; the switch below then replaces health
        // and sometimes speed for specific hash ids.
        bp.ability = data.GetAIAbility(bp.level);

        bp.maxHealth = bp.ability.health;
        bp.health = bp.ability.health;
        int pkmHashId = bp.hashId;
        // The overrides change bp.maxHealth and bp.health only, not ability.health; ids not listed
        // keep the computed health.
        switch (pkmHashId)
        {
            case 10073:
                bp.maxHealth = 2500;
                bp.health = 2500;
                // Speed multipliers round to int: speed 100 becomes 110 here and 120 in the 10071
                // case.
                bp.ability.speed = Mathf.RoundToInt(bp.ability.speed * 1.1f);
                break;
            case 10070:
                // This id's health depends on how many times the player has beaten this challenge;
                // a count of 0 keeps the computed health.
                int challangeCount = DataManager.I.currData.successChallangeWaterCelestialMonsterCount;
                if (challangeCount == 1)
                {
                    bp.maxHealth = 999;
                    bp.health = 999;
                }
                else if (challangeCount == 2)
                {
                    bp.maxHealth = 2000;
                    bp.health = 2000;
                }
                else if (challangeCount >= 3)
                {
                    bp.maxHealth = 3000;
                    bp.health = 3000;
                    bp.ability.speed = Mathf.RoundToInt(bp.ability.speed * 1.05f);
                }
                break;
            case 10071:
                bp.maxHealth = 3000;
                bp.health = 3000;
                bp.ability.speed = Mathf.RoundToInt(bp.ability.speed * 1.2f);
                break;
            case 10072:
                bp.maxHealth = 3500;
                bp.health = 3500;
                break;
            case 10089:
                bp.maxHealth = 3000;
                bp.health = 3000;
                break;
            case 10108:
                bp.maxHealth = 3000;
                bp.health = 3000;
                break;
        }

        // Attack, special attack and both defences rise by 30% for every id, after the switch:
        // attack 100 becomes 130.
        bp.ability.attack = Mathf.RoundToInt(bp.ability.attack * 1.3f);
        bp.ability.specificAttack = Mathf.RoundToInt(bp.ability.specificAttack * 1.3f);
        bp.ability.defence = Mathf.RoundToInt(bp.ability.defence * 1.3f);
        bp.ability.specificDefence = Mathf.RoundToInt(bp.ability.specificDefence * 1.3f);

        bp.icon = data.icon;
        bp.image = left ? data.imageBack : data.image;
        bp.pkmName = data.GetName();
        bp.itemEquipedId = -1;
        bp.recoverPP = ai.recoverPP;
        bp.skillEquiped = ai.GetSkillEquiped();
        // Appended after the AI skills, so 1-based order entries keep their meaning; an order
        // entry beyond the AI skills is clamped onto this last slot by SelectNextSkill.
        bp.skillEquiped.Add(new SkillData() { hashId = 1160, times = 99 }); 
        bp.skillOrder = ai.GetSkillOrder();
        bp.lastSkillIndex = -1;
        bp.strugglingAbilityGetWhenDead = data.strugglingAbilityGetWhenDead.Clone();
        bp.left = left;
        bp.rare = data.rare;

        int orderCount = bp.skillOrder.Count;
        if (orderCount == 0)
        {
            bp.aiMode = PkmAIMode.Auto;
            Debug.LogWarning(string.Format("[Info] 精灵{0}的AIMode被设为自动", bp.pkmName));
        }
        else
        {
            bp.aiMode = PkmAIMode.UseSettings;
        }

        return bp;
    }
    public LeftPairTarget GetLeftPairTarget()
    {
        // Target is the bag index, tagged with side and player id.
        LeftPairTarget lpt = new LeftPairTarget();
        lpt.left = this.left;
        lpt.target = this.inBagIndex;
        lpt.SetPlayerId(this.playerId);
        return lpt;
    }
    public void SkillTimesTick(int skillId)
    {
        // Decrements only the first skill with that id and stops at 0; an unknown id changes
        // nothing.
        for (int i = 0, size = skillEquiped.Count; i < size; i++)
        {
            SkillData sd = skillEquiped[i];
            if (sd.hashId == skillId)
            {
                if (sd.times > 0)
                {
                    sd.times--;
                }
                break;
            }
        }
    }
    public void SleepCounterTick()
    {
        // No lower bound here; the sleep logic that reads the counter decides when it has run out.
        this.sleepCounter--;
    }
    public UIPkmNotInBag GetUIPkmNotInBag()
    {
        // Snapshot for the on-field bar with absolute health and max health, unlike the bag view,
        // which carries a ratio.
        UIPkmNotInBag up = new UIPkmNotInBag();
        up.level = this.level;
        up.attribute = this.attribute;
        up.hp = this.health;
        up.hp = this.health;
        up.maxHp = this.maxHealth;
        up.pkmIcon = this.icon;
        up.pkmName = this.pkmName;
        up.teamLeft = this.left;
        return up;
    }
    public UIPkmInBag GetUIPkmInBag()
    {
        UIPkmInBag up = new UIPkmInBag();
        up.inBagIndex = this.inBagIndex;
        up.level = this.level;
        up.attribute = this.attribute;
        // Bag view gets health as a 0 to 1 ratio from GetHealthRate.
        up.hpRate = this.GetHealthRate();
        up.pkmIcon = this.icon;
        up.pkmName = this.pkmName;
        up.teamLeft = this.left;
        return up;
    }
    public static List<BattlePkm> GenerateAIDaldedors(List<int> aiIds, bool left)
    {
        var list = new List<BattlePkm>();
        for (int i = 0, size = aiIds.Count; i < size; ++i)
        {
            // One AI fighter per settings id, in input order.
            list.Add(GenerateAIDaldedor(aiIds[i], left));
        }

        return list;
    }

    public static List<BattlePkm> GenerateCelestialMonsterAIDaldedors(List<int> aiIds, bool left)
    {
        var list = new List<BattlePkm>();
        for (int i = 0, size = aiIds.Count; i < size; ++i)
        {
            // One boosted AI fighter per settings id, in input order.
            list.Add(GenerateCelestialMonsterAIDaldedor(aiIds[i], left));
        }

        return list;
    }
    public bool GetSkill(int skillId, out SkillData sk)
    {
        sk = null;
        if (this.skillEquiped != null)
        {
            // First equipped skill with that id; sk stays null and the result is false when none
            // matches or the list is missing.
            for (int i = 0, size = this.skillEquiped.Count; i < size; ++i)
            {
                SkillData data = this.skillEquiped[i];
                if (data.hashId == skillId)
                {
                    sk = data;
                    return true;
                }
            }
        }
        return false;
    }

    public void Init(Transform parent, int indexInBag)
    {
        // Places the fighter under its owner and in the bag with every action allowed; the
        // immunity list starts empty here.
        this.transform.parent = parent;
        this.inBagIndex = indexInBag;
        this.inBag = true;
        this.actionAble = true;
        this.skillAble = true;
        this.switchAble = true;
        this.immuneAbnormal = new List<AbnormalState>();
    }

    public void InitCelestialMonster(Transform parent, int indexInBag)
    {
        this.transform.parent = parent;
        this.inBagIndex = indexInBag;
        this.inBag = true;
        this.actionAble = true;
        this.skillAble = true;
        this.switchAble = true;
        // Same setup, but immune to these seven states, which CanToAbnormalState then rejects with
        // a message.
        this.immuneAbnormal = new List<AbnormalState>() {
            AbnormalState.Afraid,
            AbnormalState.Burn,
            AbnormalState.Chaos,
            AbnormalState.Frozen,
            AbnormalState.Palsy,
            AbnormalState.Poisoning,
            AbnormalState.Sleep
        };
    }

    public bool CanToAbnormalState(AbnormalState abn)
    {
        // Checks run in order: a battleground block, which reports the blocking skill's name, then
        // the same state already held (silent), then immunity, then type immunity.
        var i = Buff_BattleGroundMgr.Instance.CanSetAbnormalState(abn);
        if (i != 0)
        {
            var name = SkillDataMgr.Instance.GetData(i).GetName();
            BattleMsg.Log(this.left, string.Format(Localization.Get("k5088"), name));
            return false;
        }

        // Re-applying the current state is refused quietly; None is exempt so clearing passes this
        // check.
        if (this.abnormal == abn && abn != AbnormalState.None)
        {
            return false;
        }

        for (int i1 = 0,size = this.immuneAbnormal.Count; i1 < size; ++i1)
        {
            if (this.immuneAbnormal[i1] == abn)
            {
                BattleMsg.Log(this.left, string.Format(Localization.Get("k5089"), this.pkmName));
                return false;
            }
        }
        switch (abn)
        {
            case AbnormalState.Poisoning:
                // A Poison-attribute fighter cannot be poisoned, a Fire one burned, an Iceberg one
                // frozen.
                if (this.attribute == ((int)AttributeInBattle.Poson))
                {
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5090"), this.pkmName));
                    return false;
                }
                break;
            case AbnormalState.Burn:
                if (this.attribute == ((int)AttributeInBattle.Fire))
                {
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5091"), this.pkmName));
                    return false;
                }
                break;
            case AbnormalState.Frozen:
                if (this.attribute == ((int)AttributeInBattle.Iceberg))
                {
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5092"), this.pkmName));
                    return false;
                }
                break;
            case AbnormalState.All:
                Debug.LogWarning("[Error] 不要设置成All");
                return false;
        }
        return true;
    }
    public void SetAbnormalState(AbnormalState state)
    {
        // Same state or All does nothing, so no message repeats and All is never stored.
        if (this.abnormal == state) return;

        if (state == AbnormalState.All) return;

        // Clearing logs a recovery message for the state being left; Afraid and None clear
        // silently.
        if (state == AbnormalState.None)
        {
            switch (this.abnormal)
            {
                case AbnormalState.None:
                    break;
                case AbnormalState.Afraid:
                    break;
                case AbnormalState.Burn:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5093"), this.pkmName));
                    break;
                case AbnormalState.Chaos:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5094"), this.pkmName));
                    break;
                case AbnormalState.Frozen:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5095"), this.pkmName));
                    break;
                case AbnormalState.Palsy:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5096"), this.pkmName));
                    break;
                case AbnormalState.Poisoning:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5097"), this.pkmName));
                    break;
                case AbnormalState.Sleep:
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5098"), this.pkmName));
                    break;
            }
        }

        this.abnormal = state;
        if (this.abnormal == AbnormalState.Sleep)
        {
            var lastPkm = BattleMgr.Instance.GetLastSkillActioner();
            // A fighter that was the last to act with a skill sleeps exactly 2; otherwise the int
            // Random.Range excludes 4, giving 2 or 3.
            if (lastPkm != null && lastPkm == this)
            {
                this.sleepCounter = 2;
            }
            else
            {
                this.sleepCounter = UnityEngine.Random.Range(2, 4);
            }
        }
        // Icons are refreshed after the state changes so the bar shows the new state.
        this.UpdateIconsUnerHPBar();
    }
    private bool IsInBuff(int buffId, out List<BattleBuff> list)
    {
        // These helpers report whether GetBuffs found at least one match; the out forms also
        // return the matches.
        list = this.GetBuffs(buffId);
        return list.Count > 0;
    }
    private bool IsInBuffs(List<int> buffIds)
    {
        return this.GetBuffs(buffIds).Count > 0;
    }
    private bool IsInBuffs(List<int> buffIds, out List<BattleBuff> list)
    {
        list = this.GetBuffs(buffIds);
        return list.Count > 0;
    }
    public bool IsInBuff(int buffId)
    {
        return this.GetBuffs(buffId).Count > 0;
    }
    private List<BattleBuff> GetBuffs(int buffId)
    {
        // Collects every attached buff with that hash id into a new list; empty when none match.
        var list = new List<BattleBuff>();
        BattleBuff bb = null;
        for (int i = 0,size = this.allbuffs.Count; i < size; i++)
        {
            bb = this.allbuffs[i];
            if (bb.HashId() == buffId)
            {
                list.Add(bb);
            }
        }
        return list;
    }
    private List<BattleBuff> GetBuffs(List<int> buffIds)
    {
        var list = new List<BattleBuff>();
        BattleBuff bb = null;
        for (int i = 0, size = this.allbuffs.Count; i < size; i++)
        {
            bb = this.allbuffs[i];
            if (buffIds.Contains(bb.HashId()))
            {
                list.Add(bb);
            }
        }
        return list;
    }
    public void UpdateBuffs(BattlePhase trigger)
    {
        // Backwards loop so RemoveAt leaves unvisited indices intact. For each buff, Affect runs
        // first, then Tick, then removal if the end phase matches and the buff reports dead.
        for (int i = this.allbuffs.Count - 1; i >= 0; --i)
        {
            var buff = this.allbuffs[i];

            if (buff.AffectTrigger() == trigger)
            {
                buff.Affect();
            }
            if (buff.TickTrigger() == trigger)
            {
                buff.Tick();
            }
            if (buff.EndTrigger() == trigger && buff.IsDead())
            {
                // Removed from the list before End runs, then its GameObject is destroyed.
                this.allbuffs.RemoveAt(i);
                buff.End();
                GameObject.Destroy(buff.gameObject);
            }
        }
    }
    private void ForceEndAllBuff()
    {
        // Destroys every buff without calling End, unlike the phase-driven removal in UpdateBuffs.
        for (int i = this.allbuffs.Count - 1; i >= 0; --i)
        {
            GameObject.Destroy(this.allbuffs[i].gameObject);
        }
        this.allbuffs.Clear();
    }
    private void ForceEndBuff(BattleBuff buff)
    {
        this.ForceEndBuffs(new List<BattleBuff>() { buff });
    }
    private void ForceEndBuffs(List<BattleBuff> buffs)
    {
        // Only buffs still in allbuffs are removed and destroyed; End is not called.
        for (int i = buffs.Count - 1; i >= 0; --i)
        {
            var buff = buffs[i];
            if (this.allbuffs.Contains(buff))
            {
                this.allbuffs.Remove(buff);
                GameObject.Destroy(buff.gameObject);
            }
        }
    }
    public void ForceEndBuffs(int buff)
    {
        this.ForceEndBuffs(new List<int>() { buff });
    }
    private void ForceEndBuffs(List<int> buffs)
    {
        // Every attached buff carrying each listed id is removed and destroyed; End is not called.
        for (int i = 0,size = buffs.Count; i < size; ++i)
        {
            var hi = buffs[i];
            for (int j = this.allbuffs.Count - 1; j >= 0; j--)
            {
                var buff = this.allbuffs[j];
                if (buff.HashId() == hi)
                {
                    this.allbuffs.RemoveAt(j);
                    GameObject.Destroy(buff.gameObject);
                }
            }
        }
    }
    public void AttachBuff(int buffId)
    {
        BattleBuffMgr mgr = BattleBuffMgr.Instance;
        // The manager's template buff is used for the rule checks and to refresh or stack existing
        // copies; a missing template logs and attaches nothing.
        BattleBuff buff = mgr.GetRawBuff(buffId);
        if (buff == null)
        {
            Debug.LogWarning("[Error] not find buff obj, buffId = " + buffId);
            return;
        }
        List<BattleBuff> list;
        // With the same id already attached and an attach type other than Non, existing copies are
        // refreshed or stacked and no new buff is created; type Non falls through and adds another
        // copy.
        if (this.IsInBuff(buffId, out list) && buff.AttachType() != BattleBuff.Attach.Non)
        {
            if (buff.AttachType() == BattleBuff.Attach.Refresh)
            {
                for (int i = 0, size = list.Count; i < size; ++i)
                {
                    buff.Refresh(list[i]);
                }
            }
            else
            {
                for (int i = 0, size = list.Count; i < size; ++i)
                {
                    buff.Overlap(list[i]);
                }
            }
            return;
        }

        // Any attached buff from the template's cancel list blocks the new buff entirely.
        if (this.IsInBuffs(buff.ToCancel()))
        {
            return;
        }
        // Buffs on the cover list are ended, removed and destroyed before the new one is added.
        if (this.IsInBuffs(buff.ToCover(), out list))
        {
            BattleBuff bb = null;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                bb = list[i];
                bb.End();
                this.allbuffs.Remove(bb);
                GameObject.Destroy(bb.gameObject);
            }
            list.Clear();
            bb = null;
        }
        // The live buff is created under this transform, which is also where GetBuffIcons finds
        // it.
        BattleBuff rbuff = BattleBuff.Create(buffId, this.transform);
        this.allbuffs.Add(rbuff);
        this.playingBuffFxAnim = true;
        // Runs the AfterAttach phase once the effect has played or been skipped, may remove the
        // buff at once, and lowers playingBuffFxAnim.
        Action cb = () =>
        {
            if (rbuff.AffectTrigger() == BattlePhase.AfterAttach)
            {
                rbuff.Affect();
            }
            if (rbuff.TickTrigger() == BattlePhase.AfterAttach)
            {
                rbuff.Tick();
            }
            if (rbuff.EndTrigger() == BattlePhase.AfterAttach && rbuff.IsDead())
            {
                this.allbuffs.Remove(rbuff);
                rbuff.End();
                GameObject.Destroy(rbuff.gameObject);
            }
            playingBuffFxAnim = false;
        };

        var fxName = rbuff.FxName();
        // With no effect name, or when the loaded effect is missing, the callback runs without an
        // animation.
        if (string.IsNullOrEmpty(fxName))
        {
            cb();
        }
        else
        {
            mgr.Load(fxName, () =>
            {
                var fxBuff = mgr.GetBuffFxAnim(fxName);
                if (fxBuff == null)
                {
                    cb();
                }
                else
                {
                    fxBuff.Play(controller.GetElvesBottomPos(), cb);
                }
            });
        }
    }

    public void ModifyRanksAddValue(ModifyRanks mr)
    {
        // Messages, the mask animation and the dropping of negative slots all sit inside this
        // controller check.
        FightElvesControl fc = this.controller;
        if (fc != null)
        {
            var anims = mr.GetAbnAnims();
            MaskUVDir maskUV = MaskUVDir.Top;
            SkillMaskType maskType = SkillMaskType.AbilityUp;
            bool flag = false;

            // Seven slots are read from mr, and the stat name table below is indexed by the same
            // slot number.
            for (int i = 0; i < 7; i++)
            {
                int addVal = anims[i];
                if (addVal != 0)
                {
                    // A fighter that cannot be lowered drops each negative change from mr; the other
                    // slots are still shown.
                    if (addVal < 0 && this.modifyRanks.canSubValue == false)
                    {
                        ModifyRanks.ResetModifyRanks(mr, i);
                        continue;
                    }

                    // Direction and mask type come from the last changed slot. Example: attack +1
                    // then speed -1 gives Down with AbilityDown.
                    maskUV = addVal > 0 ? MaskUVDir.Top : MaskUVDir.Down;
                    maskType = addVal > 0 ? SkillMaskType.AbilityUp : SkillMaskType.AbilityDown;
                    string[] characName = 
                    {
                        Localization.Get("k5099"), Localization.Get("k5100"), Localization.Get("k5101"), Localization.Get("k5102"), 
                        Localization.Get("k5103"), Localization.Get("k5104"), Localization.Get("k5105")
                    };
                    string tip = addVal > 0 ? Localization.Get("k5106") : Localization.Get("k5107");
                    string msg = string.Format(Localization.Get("k5108"), this.pkmName, characName[i], tip);
                    BattleMsg.Log(this.left, msg);
                    if (flag == false) flag = true;
                }
            }
            // One mask plays for all changes in this call, raising playingModifyRanksAnim until it
            // ends.
            if (flag)
            {
                this.playingModifyRanksAnim = true;
                fc.PlayMask(maskUV, maskType, () =>
                {
                    this.playingModifyRanksAnim = false;
                });
            }
        }
        // Applied after the loop, so slots reset on mr above are not added.
        this.modifyRanks.AddValue(mr);
    }

    public ModifyRanks GetModifyRanks()
    {
        return this.modifyRanks;
    }
    private void UpdateIconsUnerHPBar()
    {
        FightElvesControl cr = this.controller;
        // No icon refresh without a controller, while in the bag or when fainted.
        if (cr == null || this.inBag || this.deaded) return;

        // The abnormal icon is passed separately from the rank icons combined with buff icons.
        cr.RefreshIcons(this.GetAbnIcon(), IconListHelper.Combine(this.modifyRanks.GetIcons(), this.GetBuffIcons()));
    }
    private List<string> GetBuffIcons()
    {
        List<string> sl = new List<string>();
        // Reads BattleBuff components under this object rather than allbuffs, and keeps each
        // non-empty icon name once, in first-seen order.
        BattleBuff[] buffs = this.GetComponentsInChildren<BattleBuff>();
        for (int i = 0, size = buffs.Length; i < size; i++)
        {
            BattleBuff bb = buffs[i];
            if (bb != null)
            {
                var list = bb.IconNames();
                for (int j = 0, size1 = list.Count; j < size1; j++)
                {
                    string str = list[j];
                    if (!string.IsNullOrEmpty(str) && !sl.Contains(str))
                    {
                        sl.Add(str);
                    }
                }
            }
        }
        buffs = null;
        return sl;
    }
    private string GetAbnIcon()
    {
        // Afraid, Chaos and None have no icon and yield an empty string.
        switch (this.abnormal)
        {
            case AbnormalState.Palsy:
                return "1 mabi";
            case AbnormalState.Poisoning:
                return "1 zhongdu";
            case AbnormalState.Sleep:
                return "1 shuimian";
            case AbnormalState.Frozen:
                return "1 bingdong";
            case AbnormalState.Burn:
                return "1 shaoshang";
            default:
                break;
        }
        return string.Empty;
    }

    public void ChangePP(int amount)
    {
        if (this.skillEquiped == null)
        {
            return;
        }
        // Passes the same amount to every equipped skill; a missing list does nothing.
        for (int i = 0,size=this.skillEquiped.Count;i<size;i++ )
        {
            this.skillEquiped[i].ChangTimes(amount);
        }
    }

    public Item GetItemEquiped()
    {
        // Looked up by id on each call; AI fighters carry -1.
        return ItemMgr.Instance.GetItem(this.itemEquipedId);
    }

    public float GetHealthRate()
    {
        // Multiplying by 1f forces float division: 30 of 120 gives 0.25 rather than 0.
        return 1f * this.health / this.maxHealth;
    }
    private int GetAbility(Abilities a)
    {
        int value = 0;
        switch (a)
        {
            // Health returns the current health, with no multiplier.
            case Abilities.Health: value = this.health;
                break;
            case Abilities.Attack:
                // 如果是混乱状态，无视角色自身的能力
                if (this.abnormal == AbnormalState.Chaos)
                {
                    value = Mathf.RoundToInt(this.ability.attack * atkS);
                }
                else
                {
                    // Outside Chaos the rank stage scale applies. Example: base attack 100, atkS
                    // 1, stage scale 1.5 gives 150, and a burn then halves it to 75.
                    value = Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(modifyRanks.ATK) * this.ability.attack * atkS);
                }
                if (this.abnormal == AbnormalState.Burn)
                {
                    value = Mathf.RoundToInt(0.5f * value);
                }
                break;
            case Abilities.Defence:
                // Both defences always use the rank scale, and no abnormal state changes them
                // here.
                value = Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(modifyRanks.DEF) * this.ability.defence * defS);
                break;
            case Abilities.SpecificAttack:
                // 如果是混乱状态，无视角色自身的能力
                if (this.abnormal == AbnormalState.Chaos)
                {
                    value = Mathf.RoundToInt(this.ability.specificAttack * satkS);
                }
                else
                {
                    value = Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(modifyRanks.SATK) * this.ability.specificAttack * satkS);
                }
                if (this.abnormal == AbnormalState.Burn)
                {
                    value = Mathf.RoundToInt(0.5f * value);
                }
                break;
            case Abilities.SpecificDefence:
                value = Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(modifyRanks.SDEF) * this.ability.specificDefence * sdefS);
                break;
            case Abilities.Speed:
                value = Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(modifyRanks.SPE) * this.ability.speed * speS);

                // Paralysis cuts speed to a quarter after scaling: 120 becomes 30.
                if (this.abnormal == AbnormalState.Palsy)
                {
                    value = Mathf.RoundToInt(0.25f * value);
                }
                break;
        }
        return value;

    }

    public void ApplyAbnormal(AbnormalState abnormalState, Action callback)
    {
        bool deaded = false;
        // Damage depends on the state the fighter currently holds, not on the abnormalState
        // argument, which only picks the effect to play.
        switch (this.abnormal)
        {
            case AbnormalState.Poisoning:
                DmgInfo d1 = new DmgInfo();
                // Poison and burn each take 1/8 of max health, rounded: maxHealth 200 loses 25.
                d1.dmgAmount = Mathf.RoundToInt(0.125f * this.maxHealth);
                d1.dmgTypes.Add(DmgType.Poisoning);
                deaded = this.ApplyDamage(d1);
                break;
            case AbnormalState.Burn:
                DmgInfo d2 = new DmgInfo();
                d2.dmgAmount = Mathf.RoundToInt(0.125f * this.maxHealth);
                d2.dmgTypes.Add(DmgType.Burn);
                deaded = this.ApplyDamage(d2);
                break;
        }
        // After the animation, a fighter brought to 0 plays its defeat and then the callback;
        // otherwise the callback runs directly.
        Action cbDeadOpt = () =>
        {
            if (deaded)
            {
                this.ApplyDead(callback);
            }
            else
            {
                LogicHelper.ExcuteCB(callback);
            }
        };

        this.StartCoroutine(this.PlayAbnormalAnim(cbDeadOpt, abnormalState));
    }

    private IEnumerator PlayAbnormalAnim(Action cbAbnormalAnimEnd, AbnormalState abnormalState)
    {
        // The flag is raised before loading and lowered when the effect ends or is missing; the
        // loop below waits on it.
        this.playingAbnormalFxAnim = true;
        var abnormalToFx = AbnormalStateUtils.GetFxName(abnormalState);
        var mgr = BattleBuffMgr.Instance;
        Action playEnd = () =>
        {
            playingAbnormalFxAnim = false;
        };
        Action loadEnd = () =>
        {
            var fx = mgr.GetAbnormalStateFxAnim(abnormalToFx);
            if (fx == null)
            {
                playingAbnormalFxAnim = false;
            }
            else
            {
                fx.Play(controller.GetElvesBottomPos(), playEnd);
            }
        };
        mgr.Load(abnormalToFx, loadEnd);

        while (this.playingAbnormalFxAnim)
        {
            yield return 1;
        }

        // Also waits for any health bar animation started by ApplyAbnormal's damage, so the
        // callback sees a settled bar.
        while (this.playingHPBarAnim)
        {
            yield return 1;
        }

        LogicHelper.ExcuteCB(cbAbnormalAnimEnd);
    }

    public bool ChangeHealth(int amount)
    {
        // Zero amounts and fighters in the bag are ignored, but the fainted result is still
        // returned.
        if (amount != 0 && !this.inBag)
        {
            // Clamped to 0 and max: health 90 of 100 plus 25 gives 100, minus 120 gives 0.
            this.health = Mathf.Clamp(this.health + amount, 0, this.maxHealth);
            if (amount > 0)
            {
                ResourceMgr<AudioClip, AudioManager>.Instance.SkillEFPlay(BattleSound.Recover);
            }
            // Only the refresh that raised playingHPBarAnim clears it; later refreshes during that
            // animation pass an empty callback.
            if(!playingHPBarAnim)
            {
                playingHPBarAnim = true;
                this.controller.Refresh(this.GetUIPkmNotInBag(), () =>
                {
                    this.playingHPBarAnim = false;
                });
            }
            else
            {
                this.controller.Refresh(this.GetUIPkmNotInBag(), () =>
                {
                });
            }
        }
        return this.health <= 0;
    }

    /// <summary>
    /// 播放扣血动画
    /// </summary>
    /// <returns>是否死了？</returns>
    public bool ApplyDamage(DmgInfo d)
    {
        // The first hit records the current turn, which makes battled true.
        if (!this.battled)
        {
            this.UpdateLastTurn(BattleMgr.Instance.turns);
        }
        // A fighter already at 0 takes no damage and plays nothing.
        if (this.health > 0)
        {
            var fs = Panel_Fighting.Instance;

            bool restraint = d.dmgTypes.Contains(DmgType.Restraint);
            // ForceCritical shows the same rise text as a normal critical.
            bool critical = d.dmgTypes.Contains(DmgType.Critical) || d.dmgTypes.Contains(DmgType.ForceCritical);
            bool attWeak = d.dmgTypes.Contains(DmgType.AttWeak);

            Vector3 pos = controller.GetElvesPos();
            if (restraint)
            {
                fs.PlayRiseText(pos, 2);
            }
            if (critical)
            {
                fs.PlayRiseText(pos, 1);
            }
            if (attWeak)
            {
                fs.PlayRiseText(pos, 5);
            }
            // Damage is at least 1, and the raised value is written back into the caller's
            // DmgInfo.
            if (d.dmgAmount <= 0)
            {
                d.dmgAmount = 1;
            }
            fs.PlayRiseText(pos, string.Format("-{0}", d.dmgAmount));
            this.health -= d.dmgAmount;
            if (this.health < 0) this.health = 0;

            // The message is chosen by damage type in the order burn, poisoning, then general.
            if (d.dmgTypes.Contains(DmgType.Burn))
            {
                BattleMsg.Log(this.left, string.Format(Localization.Get("k5109"), this.pkmName, d.dmgAmount));
            }
            else if (d.dmgTypes.Contains(DmgType.Poisoning))
            {
                BattleMsg.Log(this.left, string.Format(Localization.Get("k5110"), this.pkmName, d.dmgAmount));
            }
            else
            {
                BattleMsg.Log(this.left, string.Format(Localization.Get("k5111"), this.pkmName, d.dmgAmount));
            }

            var fc = this.controller;
            // Flicker and bar animations start only if not already running, so the first started
            // owns each flag.
            if (!this.playingFlickerAnim)
            {
                this.playingFlickerAnim = true;
                fc.Flicker(6, 0.5f, () =>
                {
                    this.playingFlickerAnim = false;
                });
            }

            if (!this.playingHPBarAnim)
            {
                this.playingHPBarAnim = true;
                fc.Refresh(this.GetUIPkmNotInBag(), () =>
                {
                    this.playingHPBarAnim = false;
                });
            }
        }

        return this.health <= 0;
    }

    public void ApplyDamage(DmgInfo d, Action<BattlePkm> onHPBarAnimEnd)
    {
        this.ApplyDamage(d);
        // The coroutine waits for the flicker and then the bar, then passes this fighter to the
        // callback; a null callback ends it at once.
        this.StartCoroutine(WaitForHPBarAnimEnd(onHPBarAnimEnd));
    }

    IEnumerator WaitForHPBarAnimEnd(Action<BattlePkm> callback)
    {
        if (callback != null)
        {
            while (this.playingFlickerAnim)
            {
                yield return 1;
            }
            while (this.playingHPBarAnim)
            {
                yield return 1;
            }
            callback(this);
        }

        yield break;
    }

    public void ApplyDead(Action onDeadAnimEnd = null)
    {
        // A defeat is recorded only while the battle manager reports a battle in progress.
        if (BattleMgr.Instance.battling) BattleMgr.Instance.AddDefeatInfo(this);

        this.playingDeadAnim = true;

        BattleMsg.Log(this.left, string.Format(Localization.Get("k5112"), this.pkmName));
        ResourceMgr<AudioClip, AudioManager>.Instance.SkillEFPlay(BattleSound.Death);

        // Runs after the exit animation: ends buffs, unloads the texture, clears the slot, moves
        // the fighter to the bag, returns the controller to the parent player's cache and finally
        // runs the caller's callback.
        Action callback = () =>
        {
            this.ForceEndAllBuff();
            if (ResourceMgr<Texture, TextureMgr>.Instance != null)
            {
                ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(this.image, TexGroupId);
            }
            this.sceneIndex = -1;
            this.inBag = true;
            if (this.transform.parent != null)
            {
                var players = this.transform.parent.GetComponent<BattlePlayer>();
                if (players != null)
                {
                    players.AddCachePkmObj(this.controller);
                }
            }
            this.controller = null;
            this.playingDeadAnim = false;
            LogicHelper.ExcuteCB(onDeadAnimEnd);
        };

        var fc = this.controller;
        // Icons are cleared before the controller is handed back; with no controller the cleanup
        // runs at once.
        if (fc != null)
        {
            fc.RefreshIcons(string.Empty, new List<string>());
            fc.Nonuse(callback);
        }
        else
        {
            callback();
        }
    }

    public void ApplyEnterRoom(Action onEnterRoomAnimEnd, BattlePkm bp = null)
    {
        if (bp != null)
        {
            // The message names the side and, when bp is given, the fighter being replaced.
            BattleMsg.Log(this.left, string.Format(Localization.Get("k5113"), this.left ? Localization.Get("k5044") : Localization.Get("k5045"),
                this.pkmName, bp.pkmName));
        }
        else
        {
            BattleMsg.Log(this.left, string.Format(Localization.Get("k5114"), this.left ? Localization.Get("k5044") : Localization.Get("k5045"),
                this.pkmName));
        }

        if (!this.switchAble)
        {
            this.switchAble = true;
        }

        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.ReleaseBall);

        TextureMgr mgr = ResourceMgr<Texture, TextureMgr>.Instance;
        // Everything after the texture load waits for it, including taking a controller.
        mgr.LoadUncompressed(this.image, TexGroupId, () =>
        {
            Action callback = () =>
            {
                // Chaos ends on entering, and the fighter becomes visible to field queries only in
                // this callback, after the entry animation.
                if (this.abnormal == AbnormalState.Chaos)
                {
                    this.abnormal = AbnormalState.None;
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5115"), this.pkmName));
                }
                this.inBag = false;
                this.UpdateIconsUnerHPBar();

                LogicHelper.ExcuteCB(onEnterRoomAnimEnd);
            };

            var texture = mgr.Get2(this.image, TexGroupId);
            var fs = FightScenes.Instance;

            // A controller cached by the parent player is reused; otherwise the fight scene
            // creates one at this fighter's slot.
            if (this.transform.parent != null)
            {
                var players = this.transform.parent.GetComponent<BattlePlayer>();
                if (players != null)
                {
                    this.controller = players.GetCachePkmObj();
                }
            }
            if (this.controller == null)
            {
                this.controller = fs.AddElvesControl(texture, this.GetUIPkmNotInBag(), this.sceneIndex, this.left, callback);
            }
            else
            {
                this.controller.Use(texture, this.GetUIPkmNotInBag(), this.left, callback);
            }
        });
    }

    public void ApplyExitRoom(Action callback)
    {
        // Runs after the exit animation; ranks reset and buffs end, while poison, burn, sleep,
        // paralysis and freeze stay with the fighter. sceneIndex is kept, unlike in ApplyDead.
        Action cb = () =>
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(this.image, TexGroupId);
            this.ForceEndAllBuff();
            this.modifyRanks = new ModifyRanks();
            // Chaos and Afraid are cleared on leaving, with a message only for a living fighter.
            if (this.abnormal == AbnormalState.Chaos || this.abnormal == AbnormalState.Afraid)
            {
                if(!this.deaded)
                {
                    BattleMsg.Log(this.left, string.Format(Localization.Get("k5116"), this.pkmName,
                        this.abnormal == AbnormalState.Afraid ? Localization.Get("k5058") : Localization.Get("k5057")));
                }
                this.abnormal = AbnormalState.None;
            }
            if (!this.actionAble)
            {
                this.actionAble = true;
            }
            this.inBag = true;
            if (this.transform.parent != null)
            {
                var players = this.transform.parent.GetComponent<BattlePlayer>();
                if (players != null)
                {
                    players.AddCachePkmObj(this.controller);
                }
            }
            this.controller = null;
            LogicHelper.ExcuteCB(callback);
        };

        var fc = this.controller;
        if (fc != null)
        {
            fc.RefreshIcons(string.Empty, new List<string>());
            fc.Nonuse(cb);
        }
        else
        {
            cb();
        }
    }

    public void ApplyCaptured(bool success, Action onCapturedAnimEnd)
    {
        var fs = FightScenes.Instance;
        fs.CatchElves(this.controller, success, () =>
        {
            // A successful capture sets health to 0 and moves the fighter to the bag, so it counts
            // as fainted; a failed one changes nothing here.
            if (success)
            {
                this.inBag = true;
                this.health = 0;
            }
            LogicHelper.ExcuteCB(onCapturedAnimEnd);
        });
    }

    public SkillData SelectNextSkill()
    {
        // Counted on every call, even when no skill is returned, and read by needRecoverPP.
        ++this.selectSkillTimes;

        // The index cycles through skillOrder, wrapping at the end and lifting -1 to 0.
        ++this.lastSkillIndex;
        if (this.lastSkillIndex >= this.skillOrder.Count)
        {
            this.lastSkillIndex = 0;
        }
        if (this.lastSkillIndex < 0)
        {
            this.lastSkillIndex = 0;
        }
        if (skillEquiped.Count == 0)
        {
            Debug.LogWarning("[Error] 該精靈沒有技能 ? pkmName = " + this.pkmName);
            return new SkillData();
        }
        // Order entries are 1-based and clamped into the equipped list. Example: order [2, 1, 3]
        // with two skills picks index 1, then 0, then 3 - 1 = 2 clamped to 1, then wraps.
        return skillEquiped[Mathf.Clamp(skillOrder[this.lastSkillIndex] - 1, 0, skillEquiped.Count - 1)];
    }
    public void UpdateLastTurn(int turns)
    {
        // Stores the turn; battled reads it as true once it is above 0.
        this.lastTurn = turns;
    }
}
