/*
 * Works out what one battle turn action (skill, switch or item) does and holds the outcome for
 * later use. CaculateResult runs at most once per action and fills the result flags, battleMsg,
 * abnAnim and the damage, buff and abnormal target lists. TryAttachBuff and TrySetAbnState then
 * apply buffs and abnormal states to the stored targets, and GetSkillFxInfo hands copies of those
 * lists on for effects. SortBattleAc orders queued actions by action kind, then skill priority,
 * then speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[Serializable]
public class LBattleAction
{
	/// <summary>
	/// Chooses which calculation CaculateResult runs. Only Skill, Switch and Item are handled; any
	/// other value leaves every result at its default.
	/// </summary>
	public MainAction mainAction;

	/// <summary>
	/// The skill to look up in SkillDataMgr. Sorting and the buff and abnormal helpers look it up
	/// again later, so it must stay unchanged after calculation.
	/// </summary>
	public int skillId;
	public int itemId;

	public LeftPairTarget actioner;						// 行动者
	public LeftPairTarget target;

	/// <summary>
	/// One entry per creature hit. Each entry's skDmgs gets one DmgInfo per hit that is kept, and
	/// the abnormal targets are copied from this list.
	/// </summary>
	public List<LeftPairTarget> dmgTargets = new List<LeftPairTarget>();
	/// <summary>
	/// Starts as the skill's rolled hit count and is cut down to the hits that are kept once a
	/// target's health is used up.
	/// </summary>
	public int hitTimes;
	public bool skiResult;								// 技能发动条件
	public bool hitResult;								// 攻击命中条件
	public List<LeftPairTarget> bufTargets = new List<LeftPairTarget>();
	public bool bufResult;								// 添加状态效果条件
	public List<LeftPairTarget> abnTargets = new List<LeftPairTarget>();
	public bool abnResult;                              // 改变异常状态条件

	public bool iteResult;                              // 物品条件
	public bool swiResult;                              // 交換條件
	public string battleMsg;                            // 战斗讯息

	public AbnormalState abnAnim;						// 异常状态触发的动作

	/// <summary>
	/// The network player who submitted this action. The item calculation uses it to look up that
	/// player's node and nickname.
	/// </summary>
	private UnityEngine.NetworkPlayer player;

	public LBattleAction()
	{
	}

    public UnityEngine.NetworkPlayer GetPlayer()
    {
        return player;
    }

    public void SetPlayer(UnityEngine.NetworkPlayer id)
    {
        player = id;
    }

    /// <summary>
    /// Copies the three target lists into new lists, so the info does not change if this action's
    /// lists grow later. The LeftPairTarget objects themselves are shared.
    /// </summary>
    public SkillFxInfo GetSkillFxInfo()
    {
        List<LeftPairTarget> lDTargets = new List<LeftPairTarget>();
        lDTargets.AddRange(dmgTargets);
        List<LeftPairTarget> lBTargets = new List<LeftPairTarget>();
        lBTargets.AddRange(bufTargets);
        List<LeftPairTarget> lATargets = new List<LeftPairTarget>();
        lATargets.AddRange(abnTargets);

        return new SkillFxInfo(actioner, lDTargets, lBTargets, lATargets);
    }

	/// <summary>
	/// Adds up each damage target's total. A null list gives 0.
	/// </summary>
	public int GetTotalDmgs()
	{
        int dmg = 0;

        if (dmgTargets != null)
        {
            for (int i = 0, imax = dmgTargets.Count; i < imax; i++)
            {
                dmg += dmgTargets[i].GetTotalDmgs();
            }
        }

		return dmg;
	}

	/// <summary>
	/// Set after the first calculation. Nothing shown clears it, so each action is calculated only
	/// once.
	/// </summary>
	private bool caculated;

	/// <summary>
	/// Returns false, with no work done, when the action was already calculated. Otherwise it
	/// returns true.
	/// </summary>
	public bool CaculateResult()
	{
		if (caculated)
		{
			return false;
		}

		switch (mainAction)
		{
			case MainAction.Skill:
				CaculateSkillResult();
				break;
			case MainAction.Switch:
				CaculateSwitchResult();
				break;
			case MainAction.Item:
				CaculateItemResult();
				break;
		}

		caculated = true;
		return true;
	}

	/// <summary>
	/// Succeeds only when the player node, the item data, the actioner and its creature all exist.
	/// Any missing link falls through to the failure message, with an empty nickname if the player
	/// node is missing.
	/// </summary>
	private void CaculateItemResult()
	{
		PlayerNode pk = RPCInRoom.Instance.GetPlayerNode(player);

		if (pk != null)
		{
			Item item = ItemMgr.Instance.GetItem(itemId);

			if (item != null)
			{
				if (actioner != null)
				{
					LBattlePkm me = actioner.GetBattlePkmInTeam();

					if (me != null)
					{
						battleMsg = string.Format(Localization.Get("k5158"), pk.nick, me.pkmName, item.GetName());

						iteResult = true;
						return;
					}
				}
			}
		}

		iteResult = false;
		battleMsg = string.Format(Localization.Get("k5159"), pk == null ? string.Empty : pk.nick);
	}

	/// <summary>
	/// A switch needs the current creature on the field (not inBag) and the incoming one in the bag
	/// and not fainted. Only the switchAble failure sets a battleMsg.
	/// </summary>
	private void CaculateSwitchResult()
	{
		swiResult = true;

		if (actioner == null || target == null)
		{
			swiResult = false;
			return;
		}

		LBattlePkm me = actioner.GetBattlePkmInTeam();
		LBattlePkm pk = target.GetBattlePkmInTeam();

		// The creature being swapped in must be in the bag; one already on the field or fainted
		// cannot be chosen.
		if (me == null || me.inBag || pk == null || !pk.inBag || pk.deaded)
		{
			swiResult = false;
			return;
		}

		if (!me.switchAble)
		{
			battleMsg = string.Format(Localization.Get("k5160"), me.pkmName);
			swiResult = false;
			return;
		}
	}

	/// <summary>
	/// Starts with the generic message, then checks the listed buff ids in order. The first one the
	/// creature carries replaces it with a message naming that skill.
	/// </summary>
	public string CantUseSkillToMsg(LBattlePkm actioner)
	{
		string msg = string.Format(Localization.Get("k5064"), actioner.pkmName);

        List<int> seals = new List<int>() { 1066 };
        for(int i = 0; i < seals.Count; i++)
        {
            if (actioner.IsInBuff(seals[i]))
            {
                msg = string.Format(Localization.Get("k5065"), actioner.pkmName, SkillDataMgr.Instance.GetData(seals[i]).GetName());
                break;
            }
        }

		return msg;
	}

	/// <summary>
	/// Works like CantUseSkillToMsg, but with the larger list of ids that stop the creature from
	/// acting at all.
	/// </summary>
	public string CantMoveToMsg(LBattlePkm actioner)
	{
		string msg = string.Format(Localization.Get("k5066"), actioner.pkmName);

        List<int> nomoves = new List<int>() { 1024, 1046, 1068, 1104, 1112, 1143, 1147, 1148 };
        for (int i = 0; i < nomoves.Count; i++)
        {
            if (actioner.IsInBuff(nomoves[i]))
            {
                msg = string.Format(Localization.Get("k5067"), actioner.pkmName, SkillDataMgr.Instance.GetData(nomoves[i]).GetName());
                break;
            }
        }

        return msg;
	}

	/// <summary>
	/// The local actioner and target shadow the fields and hold the resolved creatures. Later steps
	/// reassign target, for example to a random enemy or to the actioner itself.
	/// </summary>
	private void CaculateSkillResult()
	{
		abnAnim = AbnormalState.None;

		SkillDataInDB db = SkillDataMgr.Instance.GetData(skillId);
		LBattlePkm actioner = this.actioner == null ? null : this.actioner.GetBattlePkmInTeam();
        LBattlePkm target = this.target == null ? null : this.target.GetBattlePkmInTeam();

        // Clears every result flag and the hit count but keeps battleMsg, so a status message
        // written before the failure still shows.
        Action Failure = () =>
        {
            skiResult = false;
            hitResult = false;
            bufResult = false;
            abnResult = false;

            hitTimes = 0;
        };

        if (db == null)
        {
            Debug.LogWarning(string.Format("[Error] skillId = {0}", skillId));
            Failure();
            return;
        }

        if (actioner == null)
        {
            Failure();
            return;
        }

		if (actioner.deaded || actioner.inBag)
		{
            Failure();
            return;
		}

		SkillData actionerskdata;
        if (!actioner.GetSkill(skillId, out actionerskdata))
        {
            Failure();
            return;
        }

		skiResult = true;
		// Runs before the status checks, so a creature stopped by paralysis, sleep, freezing or
		// fear still uses up one use of the skill.
		actioner.SkillTimesTick(skillId); // 招數技能斷定以後即被扣除使用次數

		// Paralysis blocks 25% of the time. Sleep blocks and counts down while the counter is
		// above zero, and wakes the creature once it reaches zero. Freezing thaws 30% of the time
		// and otherwise blocks. Fear always blocks, then clears itself. Chaos only sets the
		// message; its self-hit roll comes later.
		switch(actioner.abnormal)
		{
			case AbnormalState.Palsy:
                if (UnityEngine.Random.value < 0.25f)					// 麻痺 25% 無法攻击
				{
					skiResult = false;
					battleMsg = string.Format(Localization.Get("k5161"), actioner.pkmName);
					abnAnim = AbnormalState.Palsy;
				}
				break;
			case AbnormalState.Sleep:
				if (actioner.sleepCounter > 0) 							// 睡觉 计数未归零时无法行动
				{
					actioner.SleepCounterTick();
					skiResult = false;
					battleMsg = string.Format(Localization.Get("k5162"), actioner.pkmName);
					abnAnim = AbnormalState.Sleep;
				}
				else
				{
					actioner.SetAbnormalState(AbnormalState.None);
				}
				break;
			case AbnormalState.Frozen:									// 冰冻 30%
                if (UnityEngine.Random.value < 0.3f)
				{
					actioner.SetAbnormalState(AbnormalState.None);
				}
				else
				{
					skiResult = false;
					battleMsg = string.Format(Localization.Get("k5163"), actioner.pkmName);
					abnAnim = AbnormalState.Frozen;
				}
				break;
			case AbnormalState.Afraid:									// 害怕 下一回合 不能攻
				skiResult = false;
				battleMsg = string.Format(Localization.Get("k5164"), actioner.pkmName);
				actioner.SetAbnormalState(AbnormalState.None);
				abnAnim = AbnormalState.Afraid;
				break;
			case AbnormalState.Chaos:									// 造乱
                battleMsg = string.Format(Localization.Get("k5165"), actioner.pkmName);
				abnAnim = AbnormalState.Chaos;
				break;
		}

		if (!skiResult) 
		{
            Failure();
            return;
		}

		LBattleMgr bMgr = LBattleMgr.Instance;
		// Checked in order, and only the first failing check sets the message. An empty opposing
		// team fails without a message.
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
        else if (bMgr.GetPkmSizeInTeam(!actioner.teamLeft) == 0)
        {
            skiResult = false;
        }

		if (!skiResult)
		{
            Failure();
            return;
		}

		// The hit count, buff roll and abnormal roll are all fixed here, before any target is
		// chosen.
		hitTimes = db.SetUpHitTimes();
		hitResult = true;

		bufResult = db.SetUpBuffResult();
		abnResult = db.SetUpAbnormalResult();

        // Buff-type skills skip damage completely, so hitResult stays false and dmgTargets stays
        // empty.
        if (db.damageType == DamageType.Buff)
        {
            hitResult = false;
        }

        BattleDataMgr dMgr = BattleDataMgr.Instance;

        if (db.damageType != DamageType.Buff)
		{
            // Handles damage to one target. Each hit is rolled in turn and the loop stops once the
            // damage so far reaches the target's health. Example: with 3 hits, health 50 and rolls
            // of 30 then 25, the total is 55 after the second hit, so hitTimes becomes 2 and the
            // third hit is never rolled.
            Action Common = () =>
            {
                // A confused actioner hits itself half the time, which replaces any chosen target.
                if (actioner.abnormal == AbnormalState.Chaos && UnityEngine.Random.value < 0.5f)	// 造乱状态时 50% 机率 攻击自己
                {
                    target = actioner;
                }

                if(target == null)
                {
                    hitResult = false;
                }
                else
                {
                    LeftPairTarget lTarget = target.GetLeftPairTarget();
                    dmgTargets.Add(lTarget);

                    // Uses the health at the start of the action, so the rolled damage is only
                    // stored here and not yet subtracted.
                    int predmg = 0;
                    int tPHP = target.health;
                    for (int i = 0; i < hitTimes; i++)
                    {
                        DmgInfo di = dMgr.CaculateDamage(actioner, db, target);

                        lTarget.skDmgs.Add(di);
                        predmg += di.dmgAmount;

                        if (predmg >= tPHP)
                        {
                            hitTimes = i + 1;
                            break;
                        }
                    }
                }
            };

            switch (db.damageTarget)
			{
				case AffectTarget.Enemy:						// 其他敌人

                    // A chosen enemy that has been recalled or has fainted is swapped for a random
                    // creature on the other team. If that team is empty too, the target stays null
                    // and the attack misses.
                    if (target != null)
                    {
                        if (target.inBag || target.deaded)      // 目标已收回或倒下
                        {
                            target = null;
                        }
                    }

                    if (target == null)
                    {
                        target = bMgr.GetGetRandomPkmInTeam(!actioner.teamLeft);
                    }

                    Common();
                    break;
				case AffectTarget.RandomEnemy:					// 随机敌人
                    target = bMgr.GetGetRandomPkmInTeam(!actioner.teamLeft);
                    Common();
					break;
				case AffectTarget.Enemies:						// 全体敌人
                    {
                        // An all-enemies skill that hits itself in confusion damages only the
                        // actioner, with the same early stop as the single-target path.
                        List<LBattlePkm> pkms = bMgr.GetPkmsInTeam2(!actioner.teamLeft);
                        int pkmSize = pkms.Count;

                        if (pkmSize == 0)
                        {
                            hitResult = false;
                        }
                        else
                        {
                            bool chaos = actioner.abnormal == AbnormalState.Chaos && UnityEngine.Random.value < 0.5f;
                            if (chaos)
                            {
                                target = actioner;
                                LeftPairTarget lTarget = target.GetLeftPairTarget();
                                dmgTargets.Add(lTarget);

                                int predmg = 0;
                                int tPHP = target.health;
                                for (int i = 0; i < hitTimes; i++)
                                {
                                    DmgInfo di = dMgr.CaculateDamage(actioner, db, target);

                                    lTarget.skDmgs.Add(di);
                                    predmg += di.dmgAmount;

                                    if (predmg >= tPHP)
                                    {
                                        hitTimes = i + 1;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < pkmSize; i++)
                                {
                                    dmgTargets.Add(pkms[i].GetLeftPairTarget());
                                }

                                // Every foe gets the full number of rolled hits first. For each
                                // foe, maxHits records the hit that used up its health, or 1 if
                                // that never happens.
                                List<int> maxHits = new List<int>();
                                for (int i = 0; i < pkmSize; i++)						// 取得伤害攻击命中总次数
                                {
                                    LeftPairTarget lTarget = dmgTargets[i];
                                    LBattlePkm pkm = pkms[i];

                                    int tPHP = pkm.health;											// 目标身上血量
                                    int predmg = 0;

                                    bool hitted = false;

                                    maxHits.Add(1);													// 預設命中一次

                                    for (int j = 0; j < hitTimes; j++)								// 计算每只宝可梦掉血
                                    {
                                        DmgInfo di = dMgr.CaculateDamage(actioner, db, pkm);

                                        lTarget.skDmgs.Add(di);
                                        predmg += di.dmgAmount;

                                        if (!hitted && predmg >= tPHP)
                                        {
                                            maxHits[i] = j + 1;
                                            hitted = true;
                                        }
                                    }
                                }

                                // Keeps only as many hits as the highest value in maxHits.
                                // Example: with 3 hits where foe A falls on hit 1 and foe B on hit
                                // 2, maxHits is [1, 2]. The last entry is then removed from both
                                // lists, and hitTimes becomes 2.
                                int maxhittimes = UnityEngine.Mathf.Max(maxHits.ToArray());				// 总共命中次数

                                if (maxhittimes < hitTimes)												// 总命中次数如果小于实际命中次数，需修正命中几次
                                {
                                    for (int i = maxhittimes; i < hitTimes; i++)							// 多余的伤害去掉
                                    {
                                        // Every list holds the same number of entries at this
                                        // point, so removing from the end of each one keeps them
                                        // all the same length.
                                        int lastindex = dmgTargets[0].skDmgs.Count;

                                        for (int j = 0; j < pkmSize; j++)
                                        {
                                            dmgTargets[j].skDmgs.RemoveAt(lastindex - 1);
                                        }
                                    }

                                    hitTimes = maxhittimes;
                                }
                            }
                        }
                    }
					break;
				default:
					hitResult = false;
					break;
			}
		}

		// Rolls for accuracy only when the attack still has a target; buff skills never reach this
		// roll.
		if (hitResult)
		{
			hitResult = db.SetUpHitResult(actioner);
		}

        // A damaging skill that misses also loses its buff.
        if (db.damageType != DamageType.Buff && !hitResult)					// 当没有命中对方 也不会再发动增益攻击了
        {
            bufResult = false;
        }

		// 状态效果
		if (bufResult)
		{
			switch (db.buffSelect)
			{
				// Default buff targets are the damage targets, and only after a hit. With no
				// damage target, as for a buff-type skill, the buff is cancelled.
				case TargetSelectType.Default:
					if (hitResult)
					{
						bufTargets.AddRange(dmgTargets);
					}

                    if(dmgTargets.Count == 0)
                    {
                        bufResult = false;
                    }
					break;
				default:

					// Picks buff targets from the skill's buffTarget setting. Any value not listed
					// below leaves the list empty, so TryAttachBuff returns false.
					switch (db.buffTarget)
					{
						case AffectTarget.Member:
							if (db.damageType == DamageType.Buff)							// 补保类的招数目标可改为自己
							{
								if (target != null)
								{
									// A chosen ally must be on the actioner's team, on the field
									// and not fainted; otherwise the buff is dropped, not moved to
									// someone else.
									if (target.teamLeft != actioner.teamLeft || target.inBag || target.deaded)
									{
										bufResult = false;									// 其他状况不给状态效果
									}
									else
									{
										bufTargets.Add(target.GetLeftPairTarget());					// 如果目标有指定那就指定目标
									}
								}
								else
								{
									bufTargets.Add(actioner.GetLeftPairTarget());									// 目标没有指定时 预设是自己
								}
							}
							else
							{
								bufResult = false;
							}
							break;
						case AffectTarget.Enemy:
							// Falls back to a random enemy if none was chosen. A target that is an
							// ally, recalled or fainted cancels the buff.
							if (target == null)
							{
								target = bMgr.GetGetRandomPkmInTeam(!actioner.teamLeft);
							}

                            if(target != null)
                            {
                                if(target.inBag || target.deaded || target.teamLeft == actioner.teamLeft)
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
                                bufResult = false;
                            }
							break;
						// Every creature in the scene receives the buff, including the actioner's
						// team.
						case AffectTarget.All:
                            {
                                List<LBattlePkm> pkms = bMgr.GetPkmsInScene();
                                int pkmSize = pkms.Count;

                                for (int i = 0; i < pkmSize; i++)
                                {
                                    bufTargets.Add(pkms[i].GetLeftPairTarget());
                                }
                            }
							break;
						case AffectTarget.RandomEnemy:
                            {
                                LBattlePkm pkm = bMgr.GetGetRandomPkmInTeam(!actioner.teamLeft);

                                if(pkm == null)
                                {
                                    bufResult = false;
                                }
                                else
                                {
                                    bufTargets.Add(pkm.GetLeftPairTarget());
                                }
                            }
							break;
						case AffectTarget.RandomMember:
                            {
                                LBattlePkm pkm = bMgr.GetGetRandomPkmInTeam(actioner.teamLeft);

                                if (pkm == null)
                                {
                                    bufResult = false;
                                }
                                else
                                {
                                    bufTargets.Add(pkm.GetLeftPairTarget());
                                }
                            }
							break;
						case AffectTarget.Members:
                            {
                                List<LBattlePkm> pkms = bMgr.GetPkmsInTeam2(actioner.teamLeft);
                                int pkmSize = pkms.Count;

                                for (int i = 0; i < pkmSize; i++)
                                {
                                    bufTargets.Add(pkms[i].GetLeftPairTarget());
                                }
                            }
							break;
						case AffectTarget.Enemies:
                            {
                                List<LBattlePkm> pkms = bMgr.GetPkmsInTeam2(!actioner.teamLeft);
                                int pkmSize = pkms.Count;

                                for (int i = 0; i < pkmSize; i++)
                                {
                                    bufTargets.Add(pkms[i].GetLeftPairTarget());
                                }
                            }
							break;
						case AffectTarget.Self:
							bufTargets.Add(actioner.GetLeftPairTarget());
							break;						
					}
					break;
			}
		}
		// 异常状态需命中才生效
        if (hitResult && abnResult)
        { 
			// Abnormal states only land on creatures that were hit and go to the same targets as
			// the damage. Otherwise the abnormal roll is dropped.
			abnTargets.AddRange(dmgTargets);
        }
        else
        {
            abnResult = false;
        }
	}

	// 试图给目标追加状态效果
	public bool TryAttachBuff()
	{
		// Returns true if at least one target received the buff. Each target is checked again
		// here, so one that has fainted or been recalled since calculation is skipped.
		if (!bufResult)
		{
			return false;
		}

		SkillDataInDB db = SkillDataMgr.Instance.GetData(skillId);
		if (db == null)
		{
			return false;
		}

		int size = bufTargets.Count;
		if (size == 0)
		{
			return false;
		}

		bool results = false;
		for (int i = 0; i < size; i++)
		{
			LBattlePkm lp = bufTargets[i].GetBattlePkmInTeam();

			if (lp != null && !lp.deaded && !lp.inBag)
			{
				if (!results)
				{
					results = true;
				}

				db.AddBuffToPkm(lp);
			}
		}

		return results;
	}

	/// <summary>
	/// Works like TryAttachBuff, but applies the skill's abnormal state to abnTargets, with the
	/// same per-target check and the same return rule.
	/// </summary>
	public bool TrySetAbnState()
	{
		if (!abnResult)
		{
			return false;
		}

		SkillDataInDB db = SkillDataMgr.Instance.GetData(skillId);
		if (db == null)
		{
			return false;
		}

		int size = abnTargets.Count;
		if (size == 0)
		{
			return false;
		}

		bool results = false;
		for (int i = 0; i < size; i++)
		{
			LBattlePkm lp = abnTargets[i].GetBattlePkmInTeam();

			if (lp != null && !lp.deaded && !lp.inBag)
			{
				if (!results)
				{
					results = true;
				}

				db.SetPkmAbnState(lp);
			}
		}

		return results;
	}
}

/// <summary>
/// Higher MainAction values sort first. Within skills, a skill flagged actionAtFirst goes before
/// one that is not; when both or neither are flagged, the faster actioner goes first. Equal speed,
/// missing data or non-skill actions compare as 0.
/// </summary>
public class SortBattleAc : IComparer<LBattleAction>
{
	/// <summary>
	/// Returns 1 to place x after y and -1 to place x before y. Example: two skills with no
	/// actionAtFirst flag and speeds 80 and 60 return -1, so the speed-80 actioner acts first.
	/// </summary>
	public int Compare(LBattleAction x, LBattleAction y)
	{
		int xv = (int)x.mainAction;
		int yv = (int)y.mainAction;

		if (xv < yv)
		{
			return 1;
		}
		else if (xv == yv)
		{
			// Only skill actions with both actioners present are ordered by flag and speed; every
			// other tie falls through to 0.
			if (x.mainAction == MainAction.Skill && x.actioner != null && y.actioner != null)
			{
				LBattlePkm xb = x.actioner.GetBattlePkmInTeam();
				LBattlePkm yb = y.actioner.GetBattlePkmInTeam();

				if (xb != null && yb != null)
				{
				 	SkillDataMgr skmgr = SkillDataMgr.Instance;
				 	SkillDataInDB xdb = skmgr.GetData(x.skillId);
				 	SkillDataInDB ydb = skmgr.GetData(y.skillId);

					if (xdb != null && ydb != null)
					{
						// When exactly one skill is flagged actionAtFirst, that skill wins
						// outright and speed is not checked.
						if (xdb.actionAtFirst)
						{
							if (ydb.actionAtFirst)
							{
								xv = xb.speed;
								yv = yb.speed;

								if (xv < yv)
								{
									return 1;
								}
								else if (xv > yv)
								{
									return -1;
								}
							}
							else
							{
								return -1;
							}
						}
						else
						{
							if (ydb.actionAtFirst)
							{
								return 1;
							}
							else
							{
								xv = xb.speed;
								yv = yb.speed;

								if (xv < yv)
								{
									return 1;
								}
								else if (xv > yv)
								{
									return -1;
								}
							}	
						}
					}
				}
			}

			// Reached on equal speed or when any creature or skill data is missing, leaving the
			// two actions equal.
			return 0;
		}
		else
		{
			return -1;
		}
	}
}
