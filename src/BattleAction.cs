/*
 * Holds one queued battle action (skill, capture, item, escape or switch) and turns it into stored
 * outcomes before anything is applied. CaculateResult runs once and dispatches on mainAction to a
 * private calculator. That calculator fills the result flags, battleMsg, hitTimes and the damage,
 * buff and abnormal-state target lists. The item and capture calculators also spend one unit of
 * the item at this stage. The Try* methods are called afterwards to apply those stored outcomes,
 * each checking its flag and re-resolving targets. GetSkillFxInfo and GetTotalDmgs read the same
 * stored lists for presentation.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleAction
{
    public MainAction mainAction;
    public BattlePlayer player;
    public int skillId;
    public int itemId;
    public LeftPairTarget actioner;
    public LeftPairTarget target;
    /// <summary>
    /// Targets are kept as LeftPairTarget handles and turned into a BattlePkm through
    /// GetBattleDaldedor only when used, so a creature's state is read at use time rather than when
    /// the handle was stored.
    /// </summary>
    public List<LeftPairTarget> dmgTargets = new List<LeftPairTarget>();
    public List<LeftPairTarget> bufTargets = new List<LeftPairTarget>();
    public List<LeftPairTarget> abnTargets = new List<LeftPairTarget>();
    public bool escResult { get; private set; }
    public bool capResult { get; private set; }
    public bool iteResult { get; private set; }
    public bool swiResult { get; private set; }
    public bool skiResult { get; private set; }
    public int hitTimes { get; private set; }
    public bool hitResult { get; private set; }
    public bool bufResult { get; private set; }
    public bool abnResult { get; private set; }
    public bool invalidDmg { get; private set; }
    public string battleMsg { get; private set; }
    public AbnormalState abnAnim { get; private set; }
    /// <summary>
    /// Set after the first CaculateResult, so repeat calls leave the stored results and target
    /// lists untouched.
    /// </summary>
    private bool caculated;

    /// <summary>
    /// Sums each damage target's own GetTotalDmgs; with no damage targets the result is 0.
    /// </summary>
    public int GetTotalDmgs()
    {
        int sum = 0;
        if (dmgTargets != null)
        {
            for (int i = 0, imax1 = dmgTargets.Count; i < imax1; i++)
            {
                sum += dmgTargets[i].GetTotalDmgs();
            }
        }
        return sum;
    }

    /// <summary>
    /// Forces one guaranteed hit with no buff or abnormal effect and records the given damage
    /// against target, which must already be set. caculated is not set here, so a later
    /// CaculateResult would still run the normal calculation and append to the same lists.
    /// </summary>
    public void CaculateSkillForTutorial(int dmg)
    {
        hitTimes = 1;
        skiResult = true;
        hitResult = true;
        bufResult = false;
        abnResult = false;

        DmgInfo board = new DmgInfo();
        board.dmgAmount = dmg;
        target.skDmgs.Add(board);
        dmgTargets.Add(target);
    }

    /// <summary>
    /// Sets the capture outcome directly; TryCapture still needs target to resolve to a creature
    /// before it can produce data.
    /// </summary>
    public void CaculateCaptureForTutorial(bool success)
    {
        capResult = success;
    }

    /// <summary>
    /// Returns true only on the first call. The switch has no default, so a mainAction outside the
    /// five handled values leaves every result at its default but still marks the action as
    /// calculated.
    /// </summary>
    public bool CaculateResult()
    {
        if (caculated) return false;
        switch (mainAction)
        {
            case MainAction.Skill:
                CaculateSkillResult();
                break;
            case MainAction.Capture:
                CaculateCaptureResult();
                break;
            case MainAction.Item:
                CaculateItemResult();
                break;
            case MainAction.Escape:
                CaculateEscapeResult();
                break;
            case MainAction.Switch:
                CaculateSwitchResult();
                break;
        }
        caculated = true;
        return true;
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failure sets iteResult false, sets a message and
    /// returns. Nothing is spent on failure: one unit is deducted only when the actioner is on the
    /// field and alive, the item exists, it is usable in battle and its count is above 0.
    /// </summary>
    private void CaculateItemResult()
    {
        iteResult = true;
        BattlePkm actioner = this.actioner == null ? null : this.actioner.GetBattleDaldedor();
        if (actioner == null || actioner.inBag || actioner.deaded)
        {
            iteResult = false;
            battleMsg = Localization.Get("k5059");
            return;
        }
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(itemId);
        if (item == null)
        {
            iteResult = false;
            battleMsg = Localization.Get("k5059");
            return;
        }
        if (!item.database.useAbleInBattle)
        {
            iteResult = false;
            battleMsg = string.Format(Localization.Get("k5060"), item.GetName());
            return;
        }
        GameData gd = DataManager.I.currData;
        int left = gd.GetItemAmount(this.itemId, false);
        if (left <= 0)
        {
            iteResult = false;
            battleMsg = string.Format(Localization.Get("k5061"), item.GetName());
            return;
        }
        // The item is consumed here during calculation; its effect is only applied later through
        // TryUseItem.
        gd.UpdateItemAmount(itemId, -1);
        // The first format argument picks one of two localized side labels from actioner.left.
        battleMsg = string.Format(Localization.Get("k5062"),
                                  actioner.left ? Localization.Get("k5044") : Localization.Get("k5045"),
                                  actioner.pkmName, item.GetName());
    }

    /// <summary>
    /// A switch needs the actioner on the field and the target in the bag and alive. Those failures
    /// return with no message, while an actioner that cannot switch gets a message naming it.
    /// Success only sets swiResult; this method performs no swap.
    /// </summary>
    private void CaculateSwitchResult()
    {
        swiResult = true;
        BattlePkm actioner = this.actioner == null ? null : this.actioner.GetBattleDaldedor();
        BattlePkm target = this.target == null ? null : this.target.GetBattleDaldedor();
        if (actioner == null || actioner.inBag ||
            target == null || !target.inBag || target.deaded)
        {
            swiResult = false;
            return;
        }
        if (!actioner.switchAble)
        {
            battleMsg = string.Format(Localization.Get("k5063"), actioner.pkmName);
            swiResult = false;
            return;
        }
    }

    /// <summary>
    /// Starts from a generic message and replaces it with one naming the first listed buff the
    /// actioner carries; the buff's display name is looked up in SkillDataMgr by the same id.
    /// </summary>
    public string CantUseSkillToMsg(BattlePkm actioner)
    {
        string msg = string.Format(Localization.Get("k5064"), actioner.pkmName);
        List<int> hashs = new List<int>() { 1066 };
        for (int i = 0; i < hashs.Count; i++)
        {
            if (actioner.IsInBuff(hashs[i]))
            {
                msg = string.Format(Localization.Get("k5065"),
                                    actioner.pkmName,
                                    SkillDataMgr.Instance.GetData(hashs[i]).GetName());
                break;
            }
        }
        return msg;
    }

    /// <summary>
    /// Same lookup as CantUseSkillToMsg over a longer id list; when several listed buffs are
    /// present, list order decides which one is named.
    /// </summary>
    public string CantMoveToMsg(BattlePkm actioner)
    {
        string msg = string.Format(Localization.Get("k5066"), actioner.pkmName);
        List<int> hashs = new List<int>() { 1024, 1046, 1068, 1104, 1112, 1143, 1147, 1148 };
        for (int i = 0; i < hashs.Count; i++)
        {
            if (actioner.IsInBuff(hashs[i]))
            {
                msg = string.Format(Localization.Get("k5067"),
                                    actioner.pkmName,
                                    SkillDataMgr.Instance.GetData(hashs[i]).GetName());
                break;
            }
        }
        return msg;
    }

    /// <summary>
    /// Works in stages. It validates the skill and actioner, lets the actioner's abnormal state
    /// veto the turn and checks the action and skill locks. Then it rolls hit count, buff and
    /// abnormal chances from the skill data, builds damage targets and confirms the hit. Finally it
    /// picks buff targets and abnormal targets. Each early failure goes through failResult.
    /// </summary>
    private void CaculateSkillResult()
    {
        // Reset so an abnormal animation is reported only when this turn's state check sets one.
        abnAnim = AbnormalState.None;
        SkillDataInDB db = SkillDataMgr.Instance.GetData(skillId);
        BattlePkm actioner = this.actioner == null ? null : this.actioner.GetBattleDaldedor();
        BattlePkm target = this.target == null ? null : this.target.GetBattleDaldedor();
        // Shared exit that clears every outcome flag and sets hitTimes to 0; battleMsg keeps
        // whatever the failing step wrote.
        System.Action failResult = () =>
        {
            skiResult = false;
            hitResult = false;
            bufResult = false;
            abnResult = false;
            hitTimes = 0;
        };
        if (db == null)
        {
            Debug.LogWarning(string.Format("[Error] 哈哈哈哈哈哈, skill = {0}", skillId));
            failResult();
            return;
        }
        if (actioner == null)
        {
            Debug.LogWarning("[Error] 哈哈哈哈哈哈");
            failResult();
            return;
        }
        // A fainted or benched actioner fails with battleMsg left unset.
        if (actioner.deaded || actioner.inBag)
        {
            failResult();
            return;
        }
        SkillData skill;
        // The actioner itself must own the skill; the id existing in SkillDataMgr is not enough.
        if (!actioner.GetSkill(skillId, out skill))
        {
            failResult();
            return;
        }
        skiResult = true;
        // Palsy blocks the turn 25% of the time. Sleep blocks and counts down while sleepCounter
        // is above 0, then clears at 0 and lets this turn proceed. Frozen thaws on a 30% roll and
        // acts, otherwise it blocks. Afraid always blocks this one turn, then clears. Chaos never
        // blocks here; it only sets the message and may later redirect damage onto the actioner.
        switch (actioner.abnormal)
        {
            case AbnormalState.Palsy:
                if (Random.value < 0.25f)
                {
                    skiResult = false;
                    battleMsg = string.Format(Localization.Get("k5068"), actioner.pkmName);
                    abnAnim = AbnormalState.Palsy;
                }
                break;
            case AbnormalState.Sleep:
                if (actioner.sleepCounter > 0)
                {
                    actioner.SleepCounterTick();
                    skiResult = false;
                    battleMsg = string.Format(Localization.Get("k5069"), actioner.pkmName);
                    abnAnim = AbnormalState.Sleep;
                }
                else
                {
                    actioner.SetAbnormalState(AbnormalState.None);
                }
                break;
            case AbnormalState.Frozen:
                if (Random.value < 0.3f)
                {
                    actioner.SetAbnormalState(AbnormalState.None);
                }
                else
                {
                    skiResult = false;
                    battleMsg = string.Format(Localization.Get("k5070"), actioner.pkmName);
                    abnAnim = AbnormalState.Frozen;
                }
                break;
            case AbnormalState.Afraid:
                skiResult = false;
                battleMsg = string.Format(Localization.Get("k5071"), actioner.pkmName);
                actioner.SetAbnormalState(AbnormalState.None);
                abnAnim = AbnormalState.Afraid;
                break;
            case AbnormalState.Chaos:
                battleMsg = string.Format(Localization.Get("k5072"), actioner.pkmName);
                abnAnim = AbnormalState.Chaos;
                break;
        }
        if (!skiResult)
        {
            failResult();
            return;
        }
        // Checked in priority order so only the first reason is reported. The third case fails
        // with no message when BattlePkm.GetSize reports 0 for the side opposite player.
        if (!actioner.actionAble)
        {
            battleMsg = CantMoveToMsg(actioner);
            skiResult = false;
        }
        else if (!actioner.skillAble)
        {
            battleMsg = CantUseSkillToMsg(actioner);
            skiResult = false;
        }
        else if (BattlePkm.GetSize(!player.left, false, false) == 0)
        {
            skiResult = false;
        }
        if (!skiResult)
        {
            failResult();
            return;
        }
        // God-monster handling applies only to actions by the left side in BattleMode.GodMonster.
        bool godModeCaculate = MonoSingleton<BattleMgr>.Instance.mode == BattleMode.GodMonster && actioner.left;
        // These rolls are taken before any target is known. hitTimes is the maximum number of hits
        // and may be cut back below once a target's health is used up. A Buff-type skill never
        // counts as a hit.
        hitTimes = db.SetUpHitTimes();
        hitResult = true;
        bufResult = db.SetUpBuffResult();
        abnResult = db.SetUpAbnormalResult();
        if (db.damageType == DamageType.Buff) hitResult = false;
        BattleDataMgr dMgr = BattleDataMgr.Instance;
        if (db.damageType != DamageType.Buff)
        {
            // 伤害
            System.Action damageCaculate = () =>
            {
                // Under Chaos there is a 50% chance the damage is turned on the actioner itself.
                if (actioner.abnormal == AbnormalState.Chaos && Random.value < 0.5f) target = actioner;
                if (target == null)
                {
                    hitResult = false;
                }
                else
                {
                    LeftPairTarget lpt = target.GetLeftPairTarget();
                    dmgTargets.Add(lpt);
                    int dmgSum = 0;
                    int hpSum = target.health;
                    // Each hit is rolled and recorded separately. The loop stops at the first hit
                    // whose running total reaches the target's starting health, and hitTimes
                    // shrinks to the hits used. Example: health 50 and hitTimes 3 with hits of 30
                    // then 25 stops after the second hit, leaving hitTimes 2.
                    for (int i = 0; i < hitTimes; i++)
                    {
                        DmgInfo info = dMgr.CaculateDamage(actioner, db, target);
                        lpt.skDmgs.Add(info);
                        dmgSum += info.dmgAmount;
                        if (dmgSum >= hpSum)
                        {
                            hitTimes = i + 1;
                            break;
                        }
                    }
                }
            };
            // Enemy keeps the chosen target when it is on the field and alive, and otherwise falls
            // back to a random opposing member. RandomEnemy always picks at random. Any other
            // target kind gives no damage and no hit.
            switch (db.damageTarget)
            {
                case AffectTarget.Enemy:
                    if (target != null)
                    {
                        if (target.inBag || target.deaded) target = null;
                    }
                    if (target == null) target = BattlePkm.GetRandom(!actioner.left);
                    damageCaculate();
                    break;
                case AffectTarget.RandomEnemy:
                    target = BattlePkm.GetRandom(!actioner.left);
                    damageCaculate();
                    break;
                case AffectTarget.Enemies:
                    List<BattlePkm> enemies = BattlePkm.GetAll(!actioner.left, false, false);
                    int len = enemies.Count;
                    if (len == 0)
                    {
                        hitResult = false;
                    }
                    else
                    {
                        // In the chaos case the actioner alone takes the hits, with the same
                        // health cut-off as single-target damage.
                        bool chaos = actioner.abnormal == AbnormalState.Chaos && Random.value < 0.5f;
                        if (chaos)
                        {
                            target = actioner;
                            LeftPairTarget lpt = target.GetLeftPairTarget();
                            dmgTargets.Add(lpt);
                            int dmgSum = 0;
                            int hpSum = target.health;
                            for (int i = 0; i < hitTimes; i++)
                            {
                                DmgInfo info = dMgr.CaculateDamage(actioner, db, target);
                                lpt.skDmgs.Add(info);
                                dmgSum += info.dmgAmount;
                                if (dmgSum >= hpSum)
                                {
                                    hitTimes = i + 1;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Index i below relies on dmgTargets starting empty, so that
                            // dmgTargets[i] lines up with enemies[i].
                            for (int i = 0; i < len; i++) dmgTargets.Add(enemies[i].GetLeftPairTarget());
                            List<int> deadCounter = new List<int>();
                            for (int i = 0; i < len; i++)
                            {
                                LeftPairTarget lpt = dmgTargets[i];
                                BattlePkm enemy = enemies[i];
                                int hpSum = enemy.health;
                                int dmgSum = 0;
                                bool deaded = false;
                                // A default of hitTimes means an enemy that survives every hit
                                // counts as needing every hit, so the hit count is kept whole.
                                deadCounter.Add(hitTimes);
                                // Every enemy receives all hitTimes rolls; the first hit that
                                // reaches its health is noted, but rolling does not stop.
                                for (int j = 0; j < hitTimes; j++)
                                {
                                    DmgInfo info = dMgr.CaculateDamage(actioner, db, enemy);
                                    lpt.skDmgs.Add(info);
                                    dmgSum += info.dmgAmount;
                                    if (!deaded && dmgSum >= hpSum)
                                    {
                                        deadCounter[i] = j + 1;
                                        deaded = true;
                                    }
                                }
                            }
                            // The action ends with the hit that fells the last enemy to fall, and
                            // later hits are dropped from every enemy's list together. Example:
                            // with hitTimes 3, if A falls at hit 1 and B survives, B's counter
                            // stays 3 and nothing is trimmed. If A falls at hit 1 and B at hit 2,
                            // the third entry is removed from both lists and hitTimes becomes 2.
                            int todeadIndex = Mathf.Max(deadCounter.ToArray());
                            if (todeadIndex < hitTimes)
                            {
                                for (int i = todeadIndex; i < hitTimes; i++)
                                {
                                    // Every list holds the same number of entries while trimming,
                                    // so the first list's count gives the index of the last entry
                                    // to remove from each.
                                    int index = dmgTargets[0].skDmgs.Count;
                                    for (int j = 0; j < len; j++)
                                        dmgTargets[j].skDmgs.RemoveAt(index - 1);
                                }
                                hitTimes = todeadIndex;
                            }
                        }
                    }
                    break;
                default:
                    hitResult = false;
                    break;
            }
            // 无敌
            if (godModeCaculate)
            {
                // A physical hit is voided if any damage target is a right-side member with one
                // listed hashId; other damage types check a second id. Voiding sets invalidDmg and
                // clears hitResult, which then also cancels the buff and abnormal effects below.
                if (db.damageType == DamageType.Physical)
                {
                    for (int i = 0, imax = dmgTargets.Count; i < imax; i++)
                    {
                        BattlePkm bp = dmgTargets[i].GetBattleDaldedor();
                        if (bp != null && bp.hashId == 10072 && !bp.left)
                        {
                            hitResult = false;
                            invalidDmg = true;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0, imax = dmgTargets.Count; i < imax; i++)
                    {
                        BattlePkm bp = dmgTargets[i].GetBattleDaldedor();
                        if (bp != null && bp.hashId == 10071 && !bp.left)
                        {
                            hitResult = false;
                            invalidDmg = true;
                            break;
                        }
                    }
                }
            }
        }
        // 攻击命中
        if (hitResult) hitResult = db.SetUpHitResult(actioner);
        // 不是Buff类技能且攻击未命中, 则不附加Buff
        if (db.damageType != DamageType.Buff && !hitResult) bufResult = false;
        // buff处理
        if (bufResult)
        {
            // 自动生成Buff目标
            switch (db.buffSelect)
            {
                // Auto reuses the damage targets, but only when the attack hit; with no damage
                // targets, as with Buff-type skills, the buff is cancelled.
                case TargetSelectType.Auto:
                    if (hitResult) bufTargets.AddRange(dmgTargets);
                    if (dmgTargets.Count == 0) bufResult = false;
                    break;
                default:
                    // 根据策划配表确定Buff目标
                    switch (db.buffTarget)
                    {
                        // Member applies only to Buff-type skills. A chosen target must be on the
                        // actioner's side, on the field and alive; with no chosen target the
                        // actioner buffs itself.
                        case AffectTarget.Member:
                            if (db.damageType == DamageType.Buff)
                            {
                                if (target != null)
                                {
                                    if (target.left != actioner.left || target.inBag || target.deaded)
                                    {
                                        bufResult = false;
                                    }
                                    else
                                    {
                                        bufTargets.Add(target.GetLeftPairTarget());
                                    }
                                }
                                else
                                {
                                    bufTargets.Add(actioner.GetLeftPairTarget());
                                }
                            }
                            else
                            {
                                bufResult = false;
                            }
                            break;
                        case AffectTarget.Enemy:
                            // A missing target is replaced by a random opposing member; a target
                            // on the actioner's own side cancels the buff.
                            if (target == null) target = BattlePkm.GetRandom(!actioner.left);
                            if (target != null)
                            {
                                if (target.inBag || target.deaded || target.left == actioner.left)
                                    bufResult = false;
                                else
                                    bufTargets.Add(target.GetLeftPairTarget());
                            }
                            else
                            {
                                bufResult = false;
                            }
                            break;
                        case AffectTarget.All:
                            // All, Members and Enemies take every member GetAll returns for that
                            // scope and do not cancel the buff on an empty list; TryAttachBuff
                            // then returns false for it.
                            List<BattlePkm> aliveAll = BattlePkm.GetAll(false, false);
                            for (int i = 0, imax = aliveAll.Count; i < imax; i++) bufTargets.Add(aliveAll[i].GetLeftPairTarget());
                            break;
                        case AffectTarget.RandomEnemy:
                            BattlePkm enemy = BattlePkm.GetRandom(!actioner.left);
                            if (enemy == null) bufResult = false;
                            else bufTargets.Add(enemy.GetLeftPairTarget());
                            break;
                        case AffectTarget.RandomMember:
                            BattlePkm member = BattlePkm.GetRandom(actioner.left);
                            if (member == null) bufResult = false;
                            else bufTargets.Add(member.GetLeftPairTarget());
                            break;
                        case AffectTarget.Members:
                            List<BattlePkm> aliveMembers = BattlePkm.GetAll(actioner.left, false, false);
                            for (int i = 0, imax = aliveMembers.Count; i < imax; i++) bufTargets.Add(aliveMembers[i].GetLeftPairTarget());
                            break;
                        case AffectTarget.Enemies:
                            List<BattlePkm> aliveEnemies = BattlePkm.GetAll(!actioner.left, false, false);
                            for (int i = 0, imax = aliveEnemies.Count; i < imax; i++) bufTargets.Add(aliveEnemies[i].GetLeftPairTarget());
                            break;
                        case AffectTarget.Self:
                            bufTargets.Add(actioner.GetLeftPairTarget());
                            break;
                    } // switch (db.buffTarget)
                    break; // default
            }
            // In god mode, buffs from three listed skill ids are voided when the first buff target
            // is a right-side member with one of the listed hashIds; only that first target is
            // checked.
            if (godModeCaculate && bufTargets.Count > 0)
            {
                BattlePkm bufTarget = bufTargets[0].GetBattleDaldedor();
                if (bufTarget != null && !bufTarget.left)
                {
                    int hashId = bufTarget.hashId;
                    if (skillId == 1011 || skillId == 1012 || skillId == 1025)
                    {
                        if (hashId == 10070 || hashId == 10071 || hashId == 10072 || hashId == 10073 || hashId == 10089 || hashId == 10108)
                        {
                            invalidDmg = true;
                            bufResult = false;
                            bufTargets.Clear();
                        }
                    }
                }
            }
        }
        // 异常状态处理
        if (hitResult && abnResult)
        {
            // In god mode, any right-side damage target with one of two listed hashIds cancels
            // abnormal effects for all targets.
            if (godModeCaculate)
            {
                for (int i = 0, imax = dmgTargets.Count; i < imax; i++)
                {
                    BattlePkm bp = dmgTargets[i].GetBattleDaldedor();
                    if (bp != null && !bp.left)
                    {
                        if (bp.hashId == 10070 || bp.hashId == 10073)
                        {
                            abnResult = false;
                            abnTargets.Clear();
                            return;
                        }
                    }
                }
            }
            // Abnormal targets mirror dmgTargets, so a target killed by the hit is still listed;
            // TrySetAbnState later skips dead ones.
            abnTargets.AddRange(dmgTargets);
        }
        else
        {
            abnResult = false;
        }
    } // End of CaculateSkillResult

    /// <summary>
    /// Re-resolves each stored target and applies the buff only to those still on the field and
    /// alive. Returns true if at least one target received it.
    /// </summary>
    public bool TryAttachBuff()
    {
        if (!bufResult)
            return false;
        SkillDataInDB skill = SkillDataMgr.Instance.GetData(skillId);
        if (skill == null) return false;
        int len = bufTargets.Count;
        if (len == 0)
            return false;
        bool valid = false;
        for (int i = 0; i < len; i++)
        {
            BattlePkm target = bufTargets[i].GetBattleDaldedor();
            if (target != null && !target.deaded && !target.inBag)
            {
                if (!valid) valid = true;
                skill.AddBuffToPkm(target);
            }
        }
        return valid;
    }

    /// <summary>
    /// Turns a successful capture roll into new creature data from the target's database entry at
    /// its level. pd stays null and the result is false when the roll failed, the target no longer
    /// resolves or the entry is missing.
    /// </summary>
    public bool TryCapture(out DaldedorData pd)
    {
        pd = null;
        if (!capResult)
            return false;
        BattlePkm target = this.target == null ? null : this.target.GetBattleDaldedor();
        if (target == null) return false;
        DaldedorDataInDB pdInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(target.hashId);
        if (pdInDB != null)
        {
            pd = pdInDB.RandomDaldedor(target.level);
            return (pd != null);
        }
        return false;
    }

    /// <summary>
    /// Applies only an item whose calculation succeeded; the unit was already deducted in
    /// CaculateItemResult, and the result is what ItemMgr reports.
    /// </summary>
    public bool TryUseItem()
    {
        if (!iteResult)
            return false;
        BattlePkm actioner = this.actioner == null ? null : this.actioner.GetBattleDaldedor();
        if (actioner == null) return false;
        return MonoSingleton<ItemMgr>.Instance.ApplyUsingInBattle(itemId, actioner);
    }

    /// <summary>
    /// Unlike TryAttachBuff, returns true whenever the list is non-empty, even if no target was
    /// still eligible to receive the state.
    /// </summary>
    public bool TrySetAbnState()
    {
        if (!abnResult)
            return false;
        SkillDataInDB skill = SkillDataMgr.Instance.GetData(skillId);
        if (skill == null) return false;
        int len = abnTargets.Count;
        if (len == 0)
            return false;
        for (int i = 0; i < len; i++)
        {
            BattlePkm target = abnTargets[i].GetBattleDaldedor();
            if (target != null && !target.deaded && !target.inBag)
                skill.SetPkmAbnState(target);
        }

        return true;
    }

    /// <summary>
    /// With no chosen target, a random member opposite player is picked. Failures before the stock
    /// check leave the ball unspent; only a usable ball with count above 0 is deducted.
    /// </summary>
    private void CaculateCaptureResult()
    {
        capResult = true;
        BattlePkm target = this.target == null ? null : this.target.GetBattleDaldedor();
        if (target == null)
        {
            target = BattlePkm.GetRandom(!player.left);
        }
        if (target == null || target.inBag || target.deaded)
        {
            capResult = false;
            battleMsg = Localization.Get("k5073");
            return;
        }
        // Stored back so TryCapture later resolves the same randomly picked creature.
        if (target != null && this.target == null) this.target = target.GetLeftPairTarget();
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(itemId);
        if (item == null)
        {
            capResult = false;
            battleMsg = Localization.Get("k5074");
            return;
        }
        // Only DaldedorBall items can capture; any other item fails with its own message.
        DaldedorBall pb = item as DaldedorBall;
        if (pb == null)
        {
            capResult = false;
            battleMsg = Localization.Get("k5075");
            return;
        }
        GameData gd = DataManager.I.currData;
        int left = gd.GetItemAmount(itemId, false);
        if (left <= 0)
        {
            capResult = false;
            battleMsg = Localization.Get("k5076");
            return;
        }
        gd.UpdateItemAmount(itemId, -1);
        // Succeeds when a uniform roll is at most the computed odds, so odds of 0.3 succeed about
        // 30% of the time.
        capResult = Random.value <= BattleDataMgr.Instance.CaculateCaptureOdds(pb, target);
        battleMsg = (capResult ? Localization.Get("k5077") : Localization.Get("k5078"));
    }

    /// <summary>
    /// escResult is set true just before the message choice, so the success message is always
    /// selected.
    /// </summary>
    private void CaculateEscapeResult()
    {
        escResult = true;
        battleMsg = (escResult? Localization.Get("k5079") : Localization.Get("k5080"));
    }

    /// <summary>
    /// Copies each target list so the returned info is unaffected by later changes to this action's
    /// lists.
    /// </summary>
    public SkillFxInfo GetSkillFxInfo()
    {
        List<LeftPairTarget> dmgTargetList = new List<LeftPairTarget>(); dmgTargetList.AddRange(dmgTargets);
        List<LeftPairTarget> bufTargetList = new List<LeftPairTarget>(); bufTargetList.AddRange(bufTargets);
        List<LeftPairTarget> abnTargetList = new List<LeftPairTarget>(); abnTargetList.AddRange(abnTargets);
        return new SkillFxInfo(actioner, dmgTargetList, bufTargetList, abnTargetList);
    }
}
