/*
 * Holds the battle tables as a ScriptableObject and turns them into damage and capture numbers.
 * Init copies the flat attribute table into a 10×10 grid, and GetBADS reads that grid, so Init
 * must run before any damage is worked out. The rank lookups clamp a rank and search the
 * serialized lists for it. CaculateCaptureOdds multiplies percentage factors for ball type,
 * rarity, level band and health band. The two CaculateDamage overloads, one for single and one for
 * team battles, follow the same pipeline: base formula, critical hit, same-attribute bonus,
 * attribute matchup, random spread, skill specials, a minimum of 1, appended damage and the
 * survive-at-one cap.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleDataMgr : ScriptableObject {

    /// <summary>
    /// Skill hash ids that CaculateDamage singles out; the team overload checks only SkillId0,
    /// SkillId1, SkillId2 and skillId3.
    /// </summary>
    private const int SkillId0 = 1014;
    private const int SkillId1 = 1062;
    private const int SkillId2 = 1078;
    private const int skillId3 = 1020;
    private const int skillId4 = 1142;
    private const int skillId5 = 1154;
    private const int skillId6 = 1156;
    private const int skillId7 = 1158;
    private const int skillId8 = 1173;
    private const int skillId9 = 1176;

    private static BattleDataMgr _instance;
    /// <summary>
    /// 属性相克
    /// </summary>
    public List<float> BADS = new List<float>();
    /// <summary>
    /// 能力等级比值
    /// </summary>
    public List<RankPairScale> abRanks = new List<RankPairScale>();
    /// <summary>
    /// 闪避率
    /// </summary>
    public List<RankPairOdds> dexRanks = new List<RankPairOdds>();
    /// <summary>
    /// 会心率
    /// </summary>
    public List<RankPairOdds> criRanks = new List<RankPairOdds>();
    /// <summary>
    /// HP蓄能量档位
    /// </summary>
    public List<Vector2> range;
    /// <summary>
    /// 捕获率
    /// </summary>
    public List<int> captureOdds;

    #region 伤害计算

    private float[,] _BADS;
    public static BattleDataMgr Instance {
        get {
            if(_instance == null) {
                // Fetched once from InstanceHolder and then reused from the static field.
                _instance = MonoSingleton<InstanceHolder>.Instance.GetBattleDataMgr();
            }
            return _instance;
        }
    }

    public void Init() {
        _BADS = new float[10, 10];
        // k runs as i*10+j with i as the attacking attribute, and the value is stored at
        // [defender, attacker]. For example, attacker 3 against defender 5 reads BADS[2*10+4] =
        // BADS[24].
        for(int i = 0, k = 0; i < 10; i++) {
            for(int j = 0; j < 10; j++, k++) {
                _BADS[j, i] = BADS[k];
            }
        }
    }
    public float GetBADS(int atk, int def) {
        // Any attribute outside 1–10, including 11, counts as neutral and gives 1.
        if(atk < 1 || atk > 10 || def < 1 || def > 10) {
            return 1f;
        }
        return _BADS[def - 1, atk - 1];
    }

    public float GetAbilityScale(int rank) {
        // Each rank lookup clamps its rank and returns the first matching entry. When none
        // matches, it logs a warning and falls back: 1 for ability scale and dodge, 0.06 for
        // critical.
        int tempRank = Mathf.Clamp(rank, -6, 6);
        for(int i = 0, len = abRanks.Count; i < len; i++) {
            RankPairScale r = abRanks[i];
            if(r.rank == tempRank) {
                return r.scale;
            }
        }
        Debug.LogWarning("[Error] 你貌似忘記了導入能力等級表");
        return 1f;
    }

    public float GetDexterityOdds(int rank) {
        int tempRank = Mathf.Clamp(rank, 1, 10);
        for(int i = 0, len = dexRanks.Count; i < len; i++) {
            RankPairOdds r = dexRanks[i];
            if(r.rank == tempRank) {
                return r.odds;
            }
        }
        Debug.LogWarning("[Error] 你貌似忘記了導入能力等級表");
        return 1f;
    }

    public float GetCriticalOdds(int rank) {
        int tempRank = Mathf.Clamp(rank, 0, 6);
        for(int i = 0, len = criRanks.Count; i < len; i++) {
            RankPairOdds r = criRanks[i];
            if(r.rank == tempRank) {
                return r.odds;
            }
        }
        Debug.LogWarning("[Error] 你貌似忘記了導入能力等級表");
        return 0.06f;
    }

    /// <summary>
    /// 计算捕获成功率
    /// </summary>
    /// <param name="ball">球种</param>
    /// <param name="target">目标宠物</param>
    /// <returns></returns>
    public float CaculateCaptureOdds(DaldedorBall ball, BattlePkm target) {
        //球的捕获系数
        float odds = 0f;
        // Normal, Good and High start from their percentage entry. Diamond always returns 1, and
        // any other ball type leaves odds at 0, so the result is 0. For example, 50% ball, 80%
        // rarity, 100% level and 120% health gives 0.5×0.8×1.0×1.2 = 0.48.
        switch(ball.type) {
            case DaldedorBall.Enums.Normal:
            case DaldedorBall.Enums.Good:
            case DaldedorBall.Enums.High:
                odds += (captureOdds[(int)ball.type] * 0.01f);
            break;
            case DaldedorBall.Enums.Diamond:
                //钻石球一定成功
            return 1f;
        }
        //宠物锁定稀有度后的捕获概率
        odds *= (captureOdds[(int)target.rare + 3] * 0.01f);

        float rate = target.GetHealthRate();
        int lvl = target.level;
        // Applies the first level band that matches; when none matches, odds stay unchanged.
        for(int i = 0; i < 5; i++) {
            Vector2 v = range[i];
            int l = Mathf.RoundToInt(v.x);
            int r = Mathf.RoundToInt(v.y);
            if(lvl >= l && lvl < r) {
                odds *= (captureOdds[8 + i] * 0.01f);
                break;
            }
        }
        for(int i = 5; i < 9; i++) {
            Vector2 v = range[i];
            // The band bounds are percentages, so they are scaled by 0.01 to compare with the
            // health rate.
            if(rate >= (v.x * 0.01f) && rate < (v.y * 0.01f)) {
                odds *= (captureOdds[8 + i] * 0.01f);
                break;
            }
        }
        return odds;
    }

    /// <summary>
    /// 计算伤害--单战
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="skill"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public DmgInfo CaculateDamage(BattlePkm attacker, SkillDataInDB skill, BattlePkm defencer) {
        //伤害计算种类
        int attack = 0;
        int defence = 0;
        DmgInfo dmgInfo = new DmgInfo();
        // Physical skills pair attack with defence, and all other skills pair specific attack with
        // specific defence.
        if(skill.damageType == DamageType.Physical) {
            attack = attacker.attack;
            defence = defencer.defence;
            dmgInfo.dmgTypes.Add(DmgType.Physical);
        } else {
            attack = attacker.specificAttack;
            defence = defencer.specificDefence;
            dmgInfo.dmgTypes.Add(DmgType.Specific);
        }

        //宠物TeamSkill协战倍率
        float attScale = DmgScale.Get(attacker.GetBattleSkillAttr(skill.hashId), attacker.left);
        
        //在此同时可以应用TeamSkill EnmuTeamSkill.Type.AttPower的增益
        int power = Mathf.RoundToInt(skill.power * attScale);

        //-------增加一系列技能特殊属性--------
        if(skill.hashId == SkillId1 || skill.hashId == skillId5) {//大怒火
            // Doubles power when the defender is below half its rounded max health.
            if(defencer.health < Mathf.RoundToInt(defencer.maxHealth * 0.5f)) {
                power *= 2;
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        } else if(skill.hashId == skillId3) {//看我手快--我内力多炸你
            if(attacker.abnormal == AbnormalState.Poisoning || attacker.abnormal == AbnormalState.Palsy || attacker.abnormal == AbnormalState.Burn) {
                power *= 2;
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        } else if(skill.hashId == skillId4) {
            List<int> l = new List<int>() { 4, 4, 2, 2 };
            for(int i = 0; i < l.Count; i += 2) {
                // With a step of 2 this checks divisors 4 and then 2. Because maxHealth/4 ≤
                // maxHealth/2 in integer division, power doubles whenever health < maxHealth/2;
                // with maxHealth 101, health must be below 50.
                if(attacker.health < attacker.maxHealth / l[i]) {
                    power *= 2;
                    dmgInfo.dmgTypes.Add(DmgType.Double);
                    break;
                }
            }
        } else if(skill.hashId == skillId7) {
            // A 10% chance to double power.
            if(Random.value <= 0.1f) {
                power *= 2;
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        } else if(skill.hashId == skillId8) {//焚苦涎--灼烧情况下，威力 +(威力×5%)，向上取整
            if(attacker.abnormal == AbnormalState.Burn) {
                // Adds 5% of power, rounded up: power 90 gains ceil(4.5) = 5 and becomes 95. It
                // records the same Double flag as the doubling skills.
                power += Mathf.CeilToInt(power * 0.05f);
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        } else if(skill.hashId == skillId9) {//突如其来--应该是速度之差的1.5x
            int d = attacker.speed - defencer.speed;
            if(d > 0) {
                // Adds 1.5× the speed lead, rounded up: a lead of 7 adds ceil(10.5) = 11. No bonus
                // applies when the attacker is not faster.
                power += Mathf.CeilToInt(d * 1.5f);
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        }
        //----------------------------------------------------------------
        //伤害计算公式
        //a=攻击者的等级
        //p=技能威力
        //A=攻击者中伤害计算对象的能力值
        //D=防御者中伤害计算对象的能力值
        int damage = Mathf.FloorToInt(((attacker.level * 0.4f + 2) * power * attack / defence * 0.02f)) + 2;

        //会心一击的使用情况
        int crticalRank;
        //必定会心一击的情况
        crticalRank = skill.forceCritical ? 6 : Mathf.Clamp(skill.criticalRank + attacker.GetModifyRanks().CRI, 0, 4);
        // Damage above is floor((level×0.4+2)×power×attack/defence×0.02)+2. For example, level 50,
        // power 80, attack 120 and defence 100 give floor(42.24)+2 = 44. A forced critical uses
        // rank 6, and other ranks are clamped to 0–4. Under Chaos the critical still rolls but
        // only records a failure and does not double.
        if(GetCriticalOdds(crticalRank) >= Random.value) {
            //会心一击无效
            if(attacker.abnormal == AbnormalState.Chaos) {
                dmgInfo.dmgTypes.Add(DmgType.CriticalFailedFromChaos);
            } else {
                damage *= 2;
                if(skill.forceCritical) {
                    dmgInfo.dmgTypes.Add(DmgType.ForceCritical);
                } else {
                    dmgInfo.dmgTypes.Add(DmgType.Critical);
                }
            }
        }

        //攻击属性上升补正为1.5
        if(
        (attacker.GetBattleSkillAttr(skill.hashId) != 11 && attacker.GetBattleSkillAttr(skill.hashId) == attacker.attribute)
      
        ) {
            // When the skill's attribute matches the attacker's own and is not 11, damage is
            // scaled by 1.5: 88 becomes 132.
            damage = Mathf.FloorToInt(damage * 1.5f);
            dmgInfo.dmgTypes.Add(DmgType.AttUpDmg);
        }

        //属性相克
        float dcScale = GetBADS(attacker.GetBattleSkillAttr(skill.hashId), defencer.attribute);
        
        // Only the flags are set here; the matchup multiplier itself is applied on the next step.
        if(dcScale > 1f) {
            dmgInfo.dmgTypes.Add(DmgType.Restraint);
        } else if(dcScale < 1f) {
            dmgInfo.dmgTypes.Add(DmgType.AttWeak);
        }

        //伤害结果=上述计算结果×补正
        damage = Mathf.FloorToInt(damage * dcScale);

        //乱数
        dcScale = Random.Range(0.85f, 1f);
        // Random spread: a value of 264 ends up between floor(264×0.85) = 224 and 264.
        damage = Mathf.FloorToInt(damage * dcScale);

        //缩小炸弹一次致死的几率
        if(skill.hashId == SkillId2) {
            // A 5% one-hit kill when the attacker's level is at least the defender's. In
            // GodMonster mode, with the attacker on the left, the listed defender ids only record
            // a failed attempt.
            if(attacker.level >= defencer.level && Random.value < 0.05f) {
                //钉子户、超能力传奇、奶系、超梦、乌纳斯免疫缩小炸弹
                if(MonoSingleton<BattleMgr>.Instance.mode == BattleMode.GodMonster && attacker.left &&
                    (defencer.hashId == 10070 || defencer.hashId == 10071 || defencer.hashId == 10072 || defencer.hashId == 10073 ||
                    defencer.hashId == 10089)) {
                    dmgInfo.dmgTypes.Add(DmgType.OneHitKillFailed);
                } else {
                    damage = defencer.health;
                    dmgInfo.dmgTypes.Add(DmgType.OneHitKill);
                }
            }
        } else if(skill.hashId == skillId6) {
            // This flat 50 is added after all scaling, so no multiplier affects it.
            damage = damage + 50;
        }

        //加值伤害--1~11是属性
        if(damage <= 0) {
            // The floor of 1 applies before the appended damage and the survive cap, so the cap
            // can still bring damage back to 0.
            damage = 1;
        }

        bool isAdd = attacker.GetBattleSkillAttr(skill.hashId) >= 1 && attacker.GetBattleSkillAttr(skill.hashId) <= 11;
        if(isAdd) {
            // appendNum is indexed by attribute number 1–11, so it needs at least 12 entries.
            damage += attacker.appendNum[attacker.GetBattleSkillAttr(skill.hashId)];
        }

        //如果HP=1则不会死
        if(skill.hashId == SkillId0) {
            // Caps damage so the defender keeps at least 1 HP; a defender already at 1 HP takes 0.
            int max = Mathf.Max(defencer.health - 1, 0);
            if(damage >= max) {
                damage = max;
                dmgInfo.dmgTypes.Add(DmgType.RemainOneHp);
            }
        }

        dmgInfo.dmgAmount = damage;
        return dmgInfo;
    }

    /// <summary>
    /// 计算伤害--联战
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="skill"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public DmgInfo CaculateDamage(LBattlePkm attacker, SkillDataInDB skill, LBattlePkm defencer) {
        //伤害计算种类
        int attack = 0;
        int defence = 0;
        DmgInfo dmgInfo = new DmgInfo();
        // Team version of the same pipeline. It uses teamLeft for the team multiplier and
        // special-cases only SkillId1 and skillId3 for power. There is no immunity check on the
        // one-hit kill and no flat +50.
        if(skill.damageType == DamageType.Physical) {
            attack = attacker.attack;
            defence = defencer.defence;
            dmgInfo.dmgTypes.Add(DmgType.Physical);
        } else {
            attack = attacker.specificAttack;
            defence = defencer.specificDefence;
            dmgInfo.dmgTypes.Add(DmgType.Specific);
        }

        //宠物TeamSkill协战倍率
        float attScale = DmgScale.Get(attacker.GetBattleSkillAttr(skill.hashId), attacker.teamLeft);
        //在此同时可以应用TeamSkill EnmuTeamSkill.Type.AttPower的增益
        int power = Mathf.RoundToInt(skill.power * attScale);

        //-------增加一系列技能特殊属性--------
        if(skill.hashId == SkillId1) {//大怒火
            if(defencer.health < Mathf.RoundToInt(defencer.maxHealth * 0.5f)) {
                power *= 2;
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        } else if(skill.hashId == skillId3) {//看我手快--我内力多炸你
            if(attacker.abnormal == AbnormalState.Poisoning || attacker.abnormal == AbnormalState.Palsy || attacker.abnormal == AbnormalState.Burn) {
                power *= 2;
                dmgInfo.dmgTypes.Add(DmgType.Double);
            }
        }

        //伤害计算公式
        //a=攻击者的等级
        //p=技能威力
        //A=攻击者中伤害计算对象的能力值
        //D=防御者中伤害计算对象的能力值
        int damage = Mathf.FloorToInt(((attacker.level * 0.4f + 2) * power * attack / defence * 0.02f)) + 2;

        //会心一击的使用情况
        int crticalRank;
        //必定会心一击的情况
        crticalRank = skill.forceCritical ? 6 : Mathf.Clamp(skill.criticalRank + attacker.GetModifyRanks().CRI, 0, 4);
        // Critical handling is the same as in the single-battle version: rank 6 when forced, Chaos
        // blocking the doubling.
        if(GetCriticalOdds(crticalRank) >= Random.value) {
            //会心一击无效
            if(attacker.abnormal == AbnormalState.Chaos) {
                dmgInfo.dmgTypes.Add(DmgType.CriticalFailedFromChaos);
            } else {
                damage *= 2;
                if(skill.forceCritical) {
                    dmgInfo.dmgTypes.Add(DmgType.ForceCritical);
                } else {
                    dmgInfo.dmgTypes.Add(DmgType.Critical);
                }
            }
        }

        //攻击属性上升补正为1.5
        if(
        (attacker.GetBattleSkillAttr(skill.hashId) != 11 && attacker.GetBattleSkillAttr(skill.hashId) == attacker.attribute)
        
        ) {
            damage = Mathf.FloorToInt(damage * 1.5f);
            dmgInfo.dmgTypes.Add(DmgType.AttUpDmg);
        }

        //属性相克
        float dcScale = GetBADS(attacker.GetBattleSkillAttr(skill.hashId), defencer.attribute);

        if(dcScale > 1f) {
            dmgInfo.dmgTypes.Add(DmgType.Restraint);
        } else if(dcScale < 1f) {
            dmgInfo.dmgTypes.Add(DmgType.AttWeak);
        }

        //伤害结果=上述计算结果×补正
        damage = Mathf.FloorToInt(damage * dcScale);

        //乱数
        dcScale = Random.Range(0.85f, 1f);
        damage = Mathf.FloorToInt(damage * dcScale);

        //缩小炸弹一次致死的几率
        if(skill.hashId == SkillId2 && attacker.level >= defencer.level && Random.value < 0.05f) {
            damage = defencer.health;
            dmgInfo.dmgTypes.Add(DmgType.OneHitKill);
        }

        //加值伤害--1~11是属性
        if(damage <= 0) {
            damage = 1;
        }

        bool isAdd = attacker.GetBattleSkillAttr(skill.hashId) >= 1 && attacker.GetBattleSkillAttr(skill.hashId) <= 11;
        if(isAdd) {
            damage += attacker.appendNum[attacker.GetBattleSkillAttr(skill.hashId)];
        }

        //如果HP=1则不会死
        if(skill.hashId == SkillId0) {
            // Same survive-at-one cap: damage never exceeds the defender's health minus 1, and
            // never goes below 0.
            int max = Mathf.Max(defencer.health - 1, 0);
            if(damage >= max) {
                damage = max;
                dmgInfo.dmgTypes.Add(DmgType.RemainOneHp);
            }
        }
        dmgInfo.dmgAmount = damage;
        return dmgInfo;
    }
    #endregion
}
