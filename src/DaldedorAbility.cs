/*
 * Holds six integer stats and the caps that limit them; one instance can serve as effort values,
 * individual values, or the computed stats that DaldedorData.GetAbility returns. Callers read or
 * write one stat through an Abilities value or a raw index cast to that enum, and can sum the
 * stats. AddStruggling adds effort gains under a per-stat cap and a total cap. Scale and Clone
 * build new instances, so the source is left unchanged.
 */
using UnityEngine;
using System;

/// <summary>
/// 精灵四维
/// IndividualMax = 个体最大值
/// StrugglingMax = 努力最大值
/// StrugglingTotalMax = 努力总和最大值
/// </summary>
[Serializable]
public class DaldedorAbility
{
	public const int RacialMax = 999999;			//	种族值上限
	public const int StrugglingMax = 255;			//	努力值上限
	public const int IndividualMax = 31;			//	个体值上限
	/// <summary>
	/// AddStruggling never lets an addition push Total() past this, on top of the 255 per-stat cap.
	/// </summary>
	public const int StrugglingTotalMax = 510;			//	努力总和上限

	//  6个属性
	public int health;
	public int attack;
	public int defence;
	public int specificAttack;
	public int specificDefence;
	public int speed;

	/// <summary>
	/// 判断6维属性是否为全0
	/// </summary>
	/// <param name="pa">Pa.</param>
	public static bool IsEmptyOrNull(DaldedorAbility pa)
	{
		// A null reference and an instance whose six stats are all zero both count as empty.
		if (pa == null)
			return true;

		if (pa.health == 0
			&& pa.attack == 0
			&& pa.defence == 0
			&& pa.specificAttack == 0
			&& pa.specificDefence == 0
			&& pa.speed == 0
			)
			return true;

		return false;
	}

	/// <summary>
	/// 得到6维属性中某一个属性的值，index 范围0～5
	/// </summary>
	/// <returns>属性值</returns>
	/// <param name="index">0~5个属性</param>
	public int GetAbilityParam(int index)
	{
		// The index is cast straight to Abilities, so it depends on that enum's numeric values; an
		// index that matches no case reads as 0.
		return GetAbilityParam((Abilities)index);
	}

	/// <summary>
	/// 得到指定的指定属性的值
	/// </summary>
	/// <returns>属性值</returns>
	/// <param name="abilities">指定的属性</param>
	public int GetAbilityParam(Abilities abilities)
	{
		switch (abilities)
		{
			case Abilities.Health:
				return health;
			case Abilities.Attack:
				return attack;
			case Abilities.Defence:
				return defence;
			case Abilities.SpecificAttack:
				return specificAttack;
			case Abilities.SpecificDefence:
				return specificDefence;
			case Abilities.Speed:
				return speed;
		}
		// Reached only when the value matches none of the six cases.
		return 0;
	}

	/// <summary>
	/// 设置6维属性中某一个属性的值，index 范围0～5
	/// </summary>
	/// <param name="index">0~5个属性</param>
	public void SetAbilityParam(int index, int val)
	{
		SetAbilityParam((Abilities)index, val);
	}

	/// <summary>
	/// 设置指定的指定属性的值
	/// </summary>
	/// <param name="abilities">指定的属性</param>
	public void SetAbilityParam(Abilities abilities, int val)
	{
		switch (abilities)
		{
			case Abilities.Health:
				health = val;
				break;
			case Abilities.Attack:
				attack = val;
				break;
			case Abilities.Defence:
				defence = val;
				break;
			case Abilities.SpecificAttack:
				specificAttack = val;
				break;
			case Abilities.SpecificDefence:
				specificDefence = val;
				break;
			case Abilities.Speed:
				speed = val;
				break;
		}
	}

	/// <summary>
	/// 6维属性总合
	/// </summary>
	/// <returns>The total.</returns>
	public int Total()
	{
		// Plain sum with no cap; for effort values AddStruggling keeps it at or below
		// StrugglingTotalMax.
		return health + attack + defence + specificAttack + specificDefence + speed;
	}

	/// <summary>
	/// 获取当前剩余可用的努力点
	/// </summary>
	/// <returns>The allow struggling points.</returns>
	public int CanAllowStrugglingPoints()
	{
		int total = Total();

		// With a total of 500 this returns 10; any total at or above 510 returns 0, never a
		// negative.
		return total >= StrugglingTotalMax ? 0 : StrugglingTotalMax - total;
	}

	/// <summary>
	/// 增加努力值
	/// </summary>
	/// <param name="pa">Pa.</param>
	public void AddStruggling(DaldedorAbility pa)
	{
		// The room left is recomputed before each stat, so earlier stats use the shared total
		// first. For example, with total 500 and health 250, a pa.health of 20 is clamped to
		// min(10, 5) = 5, which leaves health at 255 and 5 points for later stats.
		int canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		// Negative gains clamp to 0, so this method never lowers a stat.
		health += Mathf.Clamp(pa.health, 0, Mathf.Min(canAllow, StrugglingMax - health));

		canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		attack += Mathf.Clamp(pa.attack, 0, Mathf.Min(canAllow, StrugglingMax - attack));

		canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		defence += Mathf.Clamp(pa.defence, 0, Mathf.Min(canAllow, StrugglingMax - defence));

		canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		specificAttack += Mathf.Clamp(pa.specificAttack, 0, Mathf.Min(canAllow, StrugglingMax - specificAttack));

		canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		specificDefence += Mathf.Clamp(pa.specificDefence, 0, Mathf.Min(canAllow, StrugglingMax - specificDefence));

		canAllow = CanAllowStrugglingPoints();
		if (canAllow == 0)
			return;

		speed += Mathf.Clamp(pa.speed, 0, Mathf.Min(canAllow, StrugglingMax - speed));
	}

	/// <summary>
	/// ability按scale比例缩放
	/// </summary>
	/// <returns>The scale.</returns>
	/// <param name="scale">Scale.</param>
	public DaldedorAbility Scale(float scale)
	{
		// Each stat is multiplied and rounded on its own; for example, 20 scaled by 1.3 gives 26.
		return new DaldedorAbility()
		{
			health = Mathf.RoundToInt(health * scale),
			attack = Mathf.RoundToInt(attack * scale),
			defence = Mathf.RoundToInt(defence * scale),
			specificAttack = Mathf.RoundToInt(specificAttack * scale),
			specificDefence = Mathf.RoundToInt(specificDefence * scale),
			speed = Mathf.RoundToInt(speed * scale)
		};
	}

	public DaldedorAbility Clone()
	{
		return new DaldedorAbility()
		{
			health = health,
			attack = attack,
			defence = defence,
			specificAttack = specificAttack,
			specificDefence = specificDefence,
			speed = speed
		};
	}
}
