/*
 * Serializable per-skill base record kept in SkillDataMgr's list and keyed by hashId. It decides
 * whether a target must be picked, derives the effect name from the id, and rolls hit, buff,
 * abnormal-state and hit-count results with UnityEngine.Random. Buffs and states are applied
 * through paired overloads for BattlePkm and LBattlePkm.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillDataInDB {
	public TargetSelectType buffSelect;
	public List<AbnormalState> toAbnormalState;
	public bool forceCritical;
	public bool actionAtFirst;

	public DamageType damageType = DamageType.Physical;
	public AffectTarget damageTarget = AffectTarget.Enemy;
	public AffectTarget buffTarget = AffectTarget.Enemy;

	public int hashId;
	public int attribute = 11;
	public int power;
	/// <summary>
	/// 命中次数。对于击打和buff都起作用
	/// </summary>
	public int times;
	/// <summary>
	/// 命中等级
	/// </summary>
	public int dexterityRank;
	/// <summary>
	/// 暴击等级
	/// </summary>
	public int criticalRank = -1;
	/// <summary>
	/// 最小集火次数
	/// </summary>
	public int minAttackTurns = 1;
	/// <summary>
	/// 最大集火次数
	/// </summary>
	public int maxAttackTurns = 1;

	/// <summary>
	/// 修改能力的成功率
	/// </summary>
	[Range(0, 1)]
	public float buffOdds = 1;
	/// <summary>
	/// 附加状态的成功率
	/// </summary>
	[Range(0, 1)]
	public float abnormalOdds = 1;

	public string nameKey;
	public string descKey;

	/// <summary>
	/// For example hashId 1048 gives "skillfx1048".
	/// </summary>
	public string fxName { get { return string.Format("skillfx{0}", hashId); } }

	/// <summary>
	/// A choice is needed only with more than one candidate: damage skills aimed at enemies count
	/// the non-left side, buff skills count enemies or, for Member, the left side and set
	/// selectLeft; every other combination returns both flags false.
	/// </summary>
	public SelectTargetInfo GetSelectTargetInfo() {
		SelectTargetInfo info = new SelectTargetInfo();
		if (damageType != DamageType.Buff) {
			if (damageTarget == AffectTarget.Enemy && BattlePkm.GetSize(false) > 1) {
				info.needSelect = true;
			}
		} else {
			if (buffTarget == AffectTarget.Enemy) {
				if (BattlePkm.GetSize(false) > 1) {
					info.needSelect = true;
				}
			} else if (buffTarget == AffectTarget.Member) {
				if (BattlePkm.GetSize(true) > 1) {
					info.needSelect = true;
					info.selectLeft = true;
				}
			}
		}

		return info;
	}

	/// <summary>
	/// 获取要附加的异常状态
	/// </summary>
	AbnormalState GetToAbnormalState() {
		if (toAbnormalState == null || toAbnormalState.Count == 0) {
			return AbnormalState.None;
		}
		// The integer Random.Range excludes its upper bound, so each listed state is equally
		// likely.
		return toAbnormalState[Random.Range(0, toAbnormalState.Count)];
	}

	public bool HasFx() {
		// fxName always carries the fixed prefix, so this is true for every hashId.
		return !string.IsNullOrEmpty(fxName);
	}


	public void AddBuffToPkm(BattlePkm pkm) {
		// The buff is identified by this skill's own hashId.
		pkm.AttachBuff(hashId);
	}

	public void AddBuffToPkm(LBattlePkm pkm) {
		pkm.AttachBuff(hashId);
	}

	public void SetPkmAbnState(BattlePkm pkm) {
		var state = GetToAbnormalState();
		// None means the list is null or empty; otherwise the state is applied only if the target
		// accepts it.
		if (state == AbnormalState.None) {
			return;
		}
		if (pkm.CanToAbnormalState(state)) {
			pkm.SetAbnormalState(state);
		}
	}

	public void SetPkmAbnState(LBattlePkm pkm) {
		var state = GetToAbnormalState();
		if (state == AbnormalState.None) {
			return;
		}
		if (pkm.CanToAbnormalState(state)) {
			pkm.SetAbnormalState(state);
		}
	}
    

    public string GetName() {
        return Localization.Get(nameKey);
    }

    public string GetDesc() {
        return Localization.Get(descKey);
    }

    public string GetIconName() {
        return BattleAttributeUtil.GetIconName(attribute);
    }

    public SkillData GetSkillData() {
        return new SkillData {
            hashId = hashId,
            times = times
        };
    }
	/// <summary>
	/// 命中判定
	/// </summary>
	public bool SetUpHitResult(BattlePkm user) {
		// The skill's dexterity rank plus the user's DEX modifier rank is mapped to a probability;
		// Random.value includes 1, so odds of 1 always hit.
		return Random.value <= BattleDataMgr.Instance.GetDexterityOdds(dexterityRank + user.GetModifyRanks().DEX);
	}

	public bool SetUpHitResult(LBattlePkm user) {
		return Random.value <= BattleDataMgr.Instance.GetDexterityOdds(dexterityRank + user.GetModifyRanks().DEX);
	}

	public bool SetUpBuffResult() {
		// A hashId with no raw buff fails the roll regardless of buffOdds.
		if (BattleBuffMgr.Instance.GetRawBuff(hashId) == null) {
			return false;
		}
		return Random.value <= buffOdds;
	}

	public bool SetUpAbnormalResult() {
		if (toAbnormalState == null || toAbnormalState.Count == 0) {
			return false;
		}
		return Random.value <= abnormalOdds;
	}

	public int SetUpHitTimes() {
		// The +1 makes maxAttackTurns inclusive: limits 1 and 3 yield 1, 2 or 3; the defaults
		// always give 1.
		return Random.Range(minAttackTurns, maxAttackTurns+1);
	}
}
