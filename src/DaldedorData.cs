/*
 * Holds one creature's state: level, experience, current health, temper, effort and individual
 * values, the equipped item id, and two skill lists. Species data is looked up by hashId through
 * DaldedorMgr. Changing hashId, as evolution in ApplyExpUp does, therefore switches the record
 * that GetDatabase, GetAbility and the experience curve read. Skills sit in skillEquiped or
 * skillLearned, and the move, swap and refresh methods shift entries between the two by skill
 * hashId. The equipped item is found by itemId in ItemMgr, with a cached ItemData that
 * GetEquipItemData keeps in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// 现实中游戏内精灵的数据存储载体
/// 这个类中的数据主体为存储类字典的key，因此其数据不能被轻易改变
/// </summary>
[Serializable]
public class DaldedorData : IComparable<DaldedorData>
{
	/// <summary>
	/// RefreshSkillEquiped trims skillEquiped to this size. TryLearnSkill, TryLearnNewSkill and
	/// MoveSkillToEquiped compare against a literal 4 instead, so changing this constant means
	/// changing them too.
	/// </summary>
	public const int MaxSkillEquipSize = 4;								//	最大技能装备数目
	/// <summary>
	/// At or above this level ApplyExpUp adds nothing, and GetExp and ApplyExpUp pin experience to
	/// 1.
	/// </summary>
	public const int MaxLevel = 100;									//	最大等级

	/// <summary>
	/// 对于1只实例化的精灵。
	/// 这个值被附上精灵实体对象后，就不能被外部直接改动了.
	/// 这个Id值为内存对象的哈希值
	/// </summary>
	public int hashId;

	/// <summary>
	/// 精灵等级
	/// </summary>
	public int level = 1;

	/// <summary>
	/// 精灵性格
	/// </summary>
	public int temper;

	/// <summary>
	/// 精灵当前生命值
	/// 生命值为0时，代表濒死状态.
	/// 生命值为 - 1时，代表死亡状态.濒死和死亡是两个独立的状态.
	/// </summary>
	public int health;

	/// <summary>
	/// 精灵当前经验值
	/// 精灵经验值为1时，代表它已经到达了满级状态.由代码添加
	/// </summary>
	public int experience;

	/// <summary>
	/// 精灵睡眠计数器，睡眠状态默认逢2回合醒1次
	/// </summary>
	public int sleepCounter;	

	/// <summary>
	/// 获取精灵的时间
	/// </summary>
	public string catchDate;	//	时间格式为 yyyy-M-d-H-m-s

	/// <summary>
	/// 异常状态
	/// </summary>
	public AbnormalState abnormal;

	/// <summary>
	/// 努力值,将来的 增加属性项.
	/// </summary>
	public DaldedorAbility struggling = new DaldedorAbility();

	/// <summary>
	/// 个体值
	/// </summary>
	public DaldedorAbility individual = new DaldedorAbility();

	/// <summary>
	/// 被装备的物品(Id)装备一个物品后精灵4维会受到影响，同时这个物品不能再被其他精灵装备
	/// </summary>
	public int itemId;

	/// <summary>
	/// 精灵习得的技能列表
	/// </summary>
	public List<SkillData> skillLearned = new List<SkillData>();

	/// <summary>
	/// 精灵装备的技能列表
	/// </summary>
	public List<SkillData> skillEquiped = new List<SkillData>();

	/// <summary>
	/// 这个索引对象缓存已获取的ItemData
	/// </summary>
	private ItemData itemData;

	/// <summary>
	/// 是否已经装备物品
	/// </summary>
	/// <returns>true or false</returns>
	public bool HasEquipItem()
	{
		// Asks ItemMgr about itemId instead of reading the cached itemData, so the answer follows
		// whether the item still resolves.
		return GetEquipItem() != null;
	}

	/// <summary>
	/// 获取被装备的物品，对应了存在于背包内的物品
	/// </summary>
	/// <returns>装备的物品(ItemData)</returns>
	public ItemData GetEquipItemData()
	{
		// If the cache is empty it is built from the Item with amount 1. If the cache is set but
		// itemId no longer resolves, the cache is dropped, so a stale ItemData is not returned.
		if (this.itemData == null)
		{
			Item item = this.GetEquipItem();
			if (item != null)
			{
				this.itemData = item.NewItemData(1);
			}
		}
		else
		{
			if (this.GetEquipItem() == null)
			{
				this.itemData = null;
			}
		}

		return this.itemData;
	}

	/// <summary>
	/// 获取被装备的物品，返回值为物品实例对象
	/// </summary>
	/// <returns>装备的物品(Item)</returns>
	public Item GetEquipItem()
	{
		return MonoSingleton<ItemMgr>.Instance.GetItem(this.itemId);
	}

	/// <summary>
	/// 精灵装备物品
	/// </summary>
	/// <param name="itemData">物品数据</param>
	/// <returns>bool 是否成功装备了物品</returns>
	public bool EquipItem(ItemData itemData)
	{
		string error;
		// Same checks as the overload below, but the failure reason is logged as a warning instead
		// of returned.
		bool result = this.EquipItem(itemData, out error);
		if (!result)
		{
			Debug.LogWarning(error);
		}
		return result;
	}

	/// <summary>
	/// 为精灵装备1个道具
	/// </summary>
	/// <param name="_itemData">用于索引道具实例的数据</param>
	/// <param name="error">执行返回false时的原因</param>
	/// <returns>bool 是否成功的装备了物品</returns>
	public bool EquipItem(ItemData _itemData, out string error)
	{
		// Checks run in this order: nothing already equipped, a non-null argument, an amount of
		// exactly 1, not held by another creature, resolvable to an Item, and of type Equipment.
		// To replace an item, call UnEquipItem first.
		if (GetEquipItemData() != null)
		{
			error = string.Format(
				@"[Error] 该精灵已装备了其他物品, equipItemId = {0}",
				this.itemId
			);
			return false;
		}
		if (_itemData == null)
		{
			error = "[Error] 参数为空引用";
			return false;
		}
		if (_itemData.amount != 1)
		{
			error = string.Format(
				@"[Error] 装备物品数目必须为1, itemData.amount = {0}",
				_itemData.amount
			);
			return false;
		}
		if (_itemData.GetEquipTarget() != null)
		{
			error = string.Format(@"[Error] 该物品已经被其他精灵装备");
			return false;
		}
		Item item = _itemData.Get();
		if (item == null)
		{
			error = string.Format(
				@"[Error] 找不到物品, itemData.hashId = {0}",
				_itemData.hashId
			);
			return false;
		}
		if (item.database.itemType != ItemType.Equipment)
		{
			error = string.Format(
				@"[Error] 该物品不可被装备, item.itemType = {0}",
				item.database.itemType
			);
			return false;
		}
		error = string.Empty;
		// Both the id and the cache are set, so the next GetEquipItemData returns this same
		// ItemData object.
		this.itemId = _itemData.hashId;
		this.itemData = _itemData;
		return true;
	}

	/// <summary>
	/// 摘下装备的物品
	/// </summary>
	/// <returns>摘下的装备物品</returns>
	public ItemData UnEquipItem()
	{
		// Returns the cached object, not a fresh lookup. Setting itemId to -1 marks that no item
		// is equipped.
		ItemData returnData = this.itemData;
		this.itemData = null;
		this.itemId = -1;
		return returnData;
	}

	#region 技能操作
	/// <summary>
	/// 尝试学习指定技能，技能属性为无或与精灵战斗属性一致且尚未拥有时，
	/// 装备技能未满则加入已装备列表，否则加入已学习列表.
	/// </summary>
	/// <param name="data"></param>
	/// <returns>true 学习成功</returns>
	private bool TryLearnSkill(SkillData data)
	{
		// A skill is accepted only when its attribute is 无 or matches the species'
		// battleAttribute, and it is not already owned. It is equipped while fewer than 4 are
		// equipped, otherwise it is learned; a rejected or duplicate skill returns false.
		int typeId = data.GetDatabase().attribute;
		if (typeId == (int)DaldedorAttributes.无 || typeId == this.GetDatabase().battleAttribute)
		{
			if (!this.HasSkill(data))
			{
				if (this.skillEquiped.Count < 4)
				{
					this.skillEquiped.Add(data);
				}
				else
				{
					this.skillLearned.Add(data);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 尝试学习新技能
	/// 返回这次尝试新学习到的技能
	/// </summary>
	public List<SkillData> TryLearnNewSkill()
	{
		List<SkillData> newSkills = new List<SkillData>();

		DaldedorDataInDB database = this.GetDatabase();
		List<ActiveLearnSkill> activeSkills = database.GetActiveLearnSkills();

		SkillDataMgr SkillDataMgr = SkillDataMgr.Instance;
		for (int i = 0, imax = activeSkills.Count; i < imax; i++)
		{
			ActiveLearnSkill activeSkill = activeSkills[i];
			// A skill qualifies once the level reaches levelNeed and it is not already owned. Ids
			// that SkillDataMgr cannot resolve are skipped.
			if (this.level >= activeSkill.levelNeed)
			{
				if (!this.HasSkill(activeSkill.skillId))
				{
					SkillDataInDB skillData = SkillDataMgr.GetData(activeSkill.skillId);
					if (skillData != null)
					{
						newSkills.Add(skillData.GetSkillData());
					}
				}
			}
		}
		if (newSkills.Count > 0)
		{
			// New skills are appended to skillLearned first, then promoted from the front of that
			// list. For example, with 3 equipped, learned [A] and new [B, C], learned becomes [A,
			// B, C]; A is promoted and the loop stops at 4 equipped, leaving [B, C].
			this.skillLearned.AddRange(newSkills);

			while (true)
			{
				if (this.skillLearned.Count > 0)
				{
					if (this.skillEquiped.Count < 4)
					{
						this.skillEquiped.Add(this.skillLearned[0]);
						this.skillLearned.RemoveAt(0);
						continue;
					}
				}
				break;
			}
		}
		return newSkills;
	}

	/// <summary>
	/// 判断精灵是否拥有指定的技能
	/// </summary>
	/// <param name="skill">The skill.</param>
	public bool HasSkill(SkillData skill)
	{
		return this.HasSkill(skill.hashId);
	}

	/// <summary>
	/// 判断精灵是否拥有指定的技能
	/// </summary>
	/// <param name="skillId">skill's id</param>
	public bool HasSkill(int skillId)
	{
		// Matches by skill hashId in either list.
		return FindSkillDataById(skillEquiped, skillId) != null || FindSkillDataById(skillLearned, skillId) != null;
	}

	/// <summary>
	/// 获取已装备的技能数据
	/// </summary>
	/// <returns>null表示不存在，从技能列表</returns>
	/// <param name="skillId">Skill identifier.</param>
	public SkillData GetSkillEquipedById(int skillId)
	{
		return FindSkillDataById(skillEquiped, skillId);
	}

	/// <summary>
	/// 获取学习过的技能数据
	/// </summary>
	/// <returns>null表示不存在，从技能列表</returns>
	/// <param name="skillId">Skill identifier.</param>
	public SkillData GetSkillLearnedById(int skillId)
	{
		return FindSkillDataById(skillLearned, skillId);
	}

	/// <summary>
	/// 获取学习过或已装备的技能数据
	/// </summary>
	/// <returns>null表示在精灵中从未拥有该技能.</returns>
	/// <param name="skillId">技能ID，唯一指定</param>
	public SkillData GetSkillById(int skillId)
	{
		// Looks in the learned list before the equipped one.
		SkillData data = FindSkillDataById(skillLearned, skillId);
		if (data == null)
		{
			data = FindSkillDataById(skillEquiped, skillId);
		}
		return data;
	}

	/// <summary>
	/// 在指定列表中查找技能
	/// </summary>
	/// <param name="list"></param>
	/// <param name="skillId"></param>
	private SkillData FindSkillDataById(List<SkillData> list, int skillId)
	{
		// Linear scan that returns the first entry with the given hashId.
		for (int i = 0, imax = list.Count; i < imax; i++)
		{
			SkillData data = list[i];
			if (data.hashId == skillId)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// 设置当前技能池中所有指定技能的次数
	/// </summary>
	/// <returns>bool 设置失败的话返回False，设置成功的话返回True</returns>
	/// <param name="others">Others.</param>
	public bool SetSkillEquipedPP(List<SkillData> others)
	{
		// Stops at the first skill that is not equipped and returns false; skills set before that
		// point keep their new values.
		for (int i = 0, imax = others.Count; i < imax; i++)
		{
			if (!this.SetSkillEquipedPP(others[i]))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 精灵战斗结束后复制部分参数数值 临时精灵 --> 持久精灵
	/// 如技能最大生命值次数
	/// </summary>
	/// <param name="other"></param>
	/// <returns></returns>
	public bool SetSkillEquipedPP(SkillData other)
	{
		// Copies a battle copy's remaining uses back onto the matching equipped skill; SetTimes
		// clamps them to 0..MaxTimes.
		return this.SetSkillEquipedPP(other.hashId, other.times);
	}

	/// <summary>
	/// 设置已装备技能的pp
	/// </summary>
	/// <returns></returns>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="pp">Pp.</param>
	public bool SetSkillEquipedPP(int skillId, int pp)
	{
		SkillData skill = this.FindSkillDataById(this.skillEquiped, skillId);
		if (skill != null)
		{
			skill.SetTimes(pp);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 克隆一份已装备技能
	/// </summary>
	/// <returns>克隆的列表，在此基础上进行修改不会影像精灵对象.</returns>
	public List<SkillData> CloneSkillEquiped()
	{
		List<SkillData> clone = new List<SkillData>();
		for (int i = 0, imax = this.skillEquiped.Count; i < imax; i++)
		{
			// Each entry is copied with SkillData.Clone, so changes to the returned list leave
			// this creature's skills unchanged.
			clone.Add(this.skillEquiped[i].Clone());
		}

		return clone;
	}

	/// <summary>
	/// 重新对技能进行排序
	/// 强制所装备技能的数目不领先于最大技能装备数目
	/// 将所学习的技能和所装备的技能都进行排序
	/// 对于多出引动技能装备上限的技能强制转移到
	/// 所学习技能列表中
	/// </summary>
	public void RefreshSkillEquiped(bool adjustSize = true)
	{
		// First fills equipped up to the cap from learned, then sorts equipped by hashId, then
		// moves anything beyond the cap into learned. For example, with 2 equipped and 5 learned
		// the total of 7 exceeds 4. Learned is sorted and its two lowest-id skills move to
		// equipped.
		if (adjustSize)
		{
			// 如果已装备技能书不足4个，而又有已学习技能的话，则将其放到已装备技能中
			// 保持更新
			int skillEquipedCount = this.skillEquiped.Count;
			int skillLearnedCount = this.skillLearned.Count;
			if (skillEquipedCount < MaxSkillEquipSize && skillLearnedCount > 0)
			{
				if (skillEquipedCount + skillLearnedCount <= MaxSkillEquipSize)
				{
					this.skillEquiped.AddRange(this.skillLearned);
					this.skillLearned.Clear();
				}
				else
				{
					// 对所学习技能排序
					this.RefreshSkillLearned();
					// Safe to index [0] here because this branch runs only when equipped plus
					// learned exceeds the cap.
					while (this.skillEquiped.Count < MaxSkillEquipSize)
					{
						this.skillEquiped.Add(this.skillLearned[0]);
						this.skillLearned.RemoveAt(0);
					}
				}
			}
		}

		if (this.skillEquiped.Count > 1)
		{
			this.skillEquiped.Sort(new SkillDataSort());
		}
		int skillEquipCount = this.skillEquiped.Count;
		// Walks backward so RemoveAt does not shift entries not yet visited. Because the list is
		// sorted, the highest-id skills are the ones moved; with 6 equipped, indices 5 and 4 move.
		for (int i = skillEquipCount - 1; i >= MaxSkillEquipSize; i--)
		{
			var skillData = this.skillEquiped[i];
			this.skillLearned.Add(skillData);
			this.skillEquiped.RemoveAt(i);
		}
		// Uses the count from before trimming to tell whether learned gained entries that need
		// sorting.
		if (skillEquipCount > MaxSkillEquipSize)
		{
			this.RefreshSkillLearned();
		}
	}

	/// <summary>
	/// 对已学习技能进行排序
	/// </summary>
	public void RefreshSkillLearned()
	{
		if (this.skillLearned.Count > 1)
		{
			this.skillLearned.Sort(new SkillDataSort());
		}
	}

	/// <summary>
	/// 判断已装备技能是否已满
	/// </summary>
	/// <returns>true or false</returns>
	public bool IsFullEquipSkill()
	{
		return this.skillEquiped.Count >= MaxSkillEquipSize;
	}

	/// <summary>
	/// 交换装备技能和已学习技能
	/// </summary>
	/// <returns>true 交换成功</returns>
	public bool SwapSkill(SkillData equiped, SkillData learned)
	{
		return SwapSkill(equiped.hashId, learned.hashId);
	}

	/// <summary>
	/// 交换装备技能和已学习技能
	/// </summary>
	/// <returns>true 交换成功</returns>
	public bool SwapSkill(int skillEquipedId, int skillLearnedId)
	{
		// The equipped skill must be in skillEquiped and the learned one in skillLearned. The
		// exchanged entries go to the ends of the lists, so sort order returns only after a
		// refresh.
		SkillData d1 = this.FindSkillDataById(this.skillEquiped, skillEquipedId);
		if (d1 == null)
		{
			Debug.LogWarning("[Error] 233");
			return false;
		}

		SkillData d2 = this.FindSkillDataById(this.skillLearned, skillLearnedId);
		if (d2 == null)
		{
			Debug.LogWarning("[Error] 233");
			return false;
		}

		this.skillEquiped.Remove(d1);
		this.skillLearned.Remove(d2);
		this.skillEquiped.Add(d2);
		this.skillLearned.Add(d1);
		return true;
	}

	/// <summary>
	/// 将技能从已装备列表中，移动到已学习技能列表中
	/// </summary>
	/// <returns>返回true表示移动成功，false则失败</returns>
	/// <param name="equiped">Equiped.</param>
	public bool MoveSkillToLearned(SkillData equiped)
	{
		return this.MoveSkillToLearned(equiped.hashId);
	}
	
	/// <summary>
	/// 移动该skill（根据skillId识别）
	/// </summary>
	/// <param name="skillId"></param>
	/// <returns></returns>
	public bool MoveSkillToLearned(int skillId)
	{
		// Refuses when one or fewer skills are equipped, so this path never empties the equipped
		// list.
		if (this.skillEquiped.Count <= 1) return false;

		SkillData equiped = this.FindSkillDataById(this.skillEquiped, skillId);
		if(equiped == null) return false;

		// The Contains check keeps the same object from appearing twice in learned.
		if (!this.skillLearned.Contains(equiped))
		{
			this.skillLearned.Add(equiped);
		}
		this.skillEquiped.Remove(equiped);
		return true;
	}

	/// <summary>
	/// 将技能从已学习列表中，移动到已装备技能列表中
	/// </summary>
	/// <returns>返回true表示移动成功，false则失败</returns>
	/// <param name="learned">Learned.</param>
	public bool MoveSkillToEquiped(SkillData learned)
	{
		return this.MoveSkillToEquiped(learned.hashId);
	}

	/// <summary>
	/// 指定skillId将该技能从已学习列表中移动到已装备列表
	/// </summary>
	/// <param name="skillId"></param>
	/// <returns></returns>
	public bool MoveSkillToEquiped(int skillId)
	{
		// Literal 4, the same value as MaxSkillEquipSize.
		if (this.skillEquiped.Count >= 4) return false;

		SkillData learned = this.FindSkillDataById(this.skillLearned, skillId);
		if (learned == null) return false;

		if (!this.skillEquiped.Contains(learned))
		{
			this.skillEquiped.Add(learned);
		}
		this.skillLearned.Remove(learned);
		return true;
	}
	#endregion

	/// <summary>
	/// 计算并更新经验值并自动升级
	/// </summary>
	/// <param name="amount"></param>
	public void ApplyExpUp(int amount)
	{
		// At the cap the amount is discarded. If DaldedorMgr or the species record is missing, the
		// amount is also dropped.
		if (this.level >= MaxLevel)
		{
			this.experience = 1;
			return;
		}
		DaldedorMgr pm = DaldedorMgr.Instance;
		if (pm != null)
		{
			DaldedorDataInDB dbData = pm.GetDaldedorDataInDB(hashId);
			if (dbData != null)
			{
				this.experience += amount;
				int expneed = pm.GetExp(dbData.expRare, this.level, this.level + 1);
				// Each call raises at most one level; leftover experience is handled by the
				// recursive call below. The expneed > 0 check stops a zero or negative curve value
				// from raising levels endlessly.
				if (this.experience >= expneed && expneed > 0)
				{
					// For example, experience 30 plus an amount of 100 with 80 needed gives 130,
					// then 50 carried into the new level.
					this.experience -= expneed;
					this.level += 1;
					MonoSingleton<AchievementTool>.Instance.UpLevelPM(this);

					// On reaching evolveLevel the next record in the evolve group replaces hashId,
					// so later lookups, including the recursive call, use the evolved species. The
					// last record in the group keeps its hashId, but EvolutionPM is still called.
					if (this.level >= dbData.evolveLevel)
					{
						List<DaldedorDataInDB> list = pm.GetDaldedorDataInDBsByGroupId(dbData.evolveGroupId);
						int index = list.IndexOf(dbData);
						if (index < 0)
						{
							Debug.LogError(@"[Error] out of range ?");
							return;
						}
						//	找下一个到达进化条件的
						if (index < list.Count - 1)
						{
							index += 1;
							this.hashId = list[index].hashId;
							DataManager.I.currData.MeetDaldedor(this.hashId);
						}
						MonoSingleton<AchievementTool>.Instance.EvolutionPM(this);
					}
					// Runs after the level and hashId change, so health refills to the new
					// maximum; it also refills PP and clears abnormal state.
					this.ResetHpAndPP();
					//	升级处理
					if (this.experience > 0)
					{
						// Called with 0 so the remaining experience is checked against the next
						// level's threshold.
						this.ApplyExpUp(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// 按照默认设置对比两个精灵
	/// 等级相同的时候按照精灵稀有度
	/// </summary>
	/// <param name="other">用于对比的精灵对象</param>
	public int CompareTo(DaldedorData other)
	{
		// Higher level sorts first; at equal level the higher database rare sorts first; equal
		// level and rare return 0. For example, level 10 against level 8 gives -1, so the level-10
		// creature comes first in a sort.
		if (this.level > other.level)
		{
			return -1;
		}
		else if (this.level == other.level)
		{
			var thisDataInDB = this.GetDatabase();
			var otherDataInDB = other.GetDatabase();
			var thisCompareValue = (int)thisDataInDB.rare;
			var otherCompareValue = (int)otherDataInDB.rare;
			if (thisCompareValue > otherCompareValue)
			{
				return -1;
			}
			else if (thisCompareValue == otherCompareValue)
			{
				return 0;
			}

			return 1;
		}

		return 1;
	}

	/// <summary>
	/// 获取精灵时保存的日期
	/// </summary>
	public void SetupCatchDate()
	{
		// Local time, fields joined by '-' in year, month, day, hour, minute, second order without
		// zero padding.
		string dateText = string.Empty;
		DateTime date = DateTime.Now;
		dateText = dateText + date.Year + "-";
		dateText = dateText + date.Month + "-";
		dateText = dateText + date.Day + "-";
		dateText = dateText + date.Hour + "-";
		dateText = dateText + date.Minute + "-";
		dateText = dateText + date.Second;

		this.catchDate = dateText;
	}

	/// <summary>
	/// 获取精灵数据库对象（静态数据）
	/// </summary>
	/// <returns>精灵数据库对象</returns>
	public DaldedorDataInDB GetDatabase()
	{
		// The result depends on the current hashId, which changes after evolution.
		return DaldedorMgr.Instance.GetDaldedorDataInDB(this.hashId);
	}

	/// <summary>
	/// 获取精灵性格名称
	/// </summary>
	/// <returns>The temper name.</returns>
	public string GetTemperName()
	{
		return DaldedorMgr.Instance.GetTemperName(this.temper);
	}

	/// <summary>
	/// 获取性格描述
	/// </summary>
	/// <returns>The temper desc.</returns>
	public string GetTemperDesc()
	{
		return DaldedorMgr.Instance.GetTemperDesc(this.temper);
	}

	public string GetTemper()
	{
		// Fills the localized template with the current temper name, then the recommended one.
		return string.Format(Localization.Get("k5189"), this.GetTemperName(), this.GetRecommendTemperName());
	}

	/// <summary>
	/// 获取推荐性格
	/// </summary>
	/// <returns>The recommend temper.</returns>
	public string GetRecommendTemperName()
	{
		// Returns an empty string when the species record or its recommended temper cannot be
		// found.
		DaldedorDataInDB db = DaldedorMgr.Instance.GetDaldedorDataInDB(this.hashId);
		if (db == null)
			return string.Empty;

		DaldedorTemper temper = DaldedorMgr.Instance.GetTemper(db.recommendTemper);

		if (temper != null)
			return temper.GetName();

		return string.Empty;
	}

	/// <summary>
	/// 获取推荐性格的描述
	/// </summary>
	/// <returns>The recommend temper desc.</returns>
	public string GetRecommendTemperDesc()
	{
		DaldedorDataInDB db = DaldedorMgr.Instance.GetDaldedorDataInDB(this.hashId);
		if (db == null)
			return string.Empty;
		DaldedorTemper temper = DaldedorMgr.Instance.GetTemper(db.recommendTemper);

		if (temper != null)
			return temper.GetDesc();
		return string.Empty;
	}

	/// <summary>
	/// 获取血槽显示的字符
	/// 如 20/50
	/// </summary>
	public string GetHealthBarString()
	{
		return string.Format("{0}/{1}", this.health, this.GetMaxHealth());
	}

	/// <summary>
	/// 获取经验条显示的字符
	/// 如 20/50
	/// </summary>
	/// <returns>The EXP bar string.</returns>
	public string GetExpBarString()
	{
		return string.Format("{0}/{1}", this.GetExp(), this.GetExpNeed());
	}

	/// <summary>
	/// 获取血槽显示的百分比.0~1
	/// </summary>
	/// <returns> 百分比.</returns>
	public float GetHealthRate()
	{
		// For example, 20 health against a maximum of 50 gives 0.4.
		return 1.00f * this.health / this.GetMaxHealth();
	}

	/// <summary>
	/// 获取精灵的最大血量
	/// </summary>
	/// <returns>精灵的最大血量</returns>
	public int GetMaxHealth()
	{
		// Recomputed on every call through GetAbility, so the equipped stone and the current level
		// are included.
		return this.GetAbility().health;
	}

	/// <summary>
	/// 获取经验条显示的..百分比.0~1
	/// </summary>
	/// <returns> 百分比.</returns>
	public float GetExpRate()
	{
		return 1.00f * this.GetExp() / this.GetExpNeed();
	}

	/// <summary>
	/// 获取精灵的当前经验值
	/// 满级时将经验值纠正为1
	/// </summary>
	/// <returns>精灵的当前经验值</returns>
	public int GetExp()
	{
		// Changes experience as a side effect: at the cap it is forced to 1.
		if (this.level >= MaxLevel)
		{
			if (this.experience != 1)
			{
				this.experience = 1;
			}
		}
		return this.experience;
	}

	/// <summary>
	/// 获取精灵升级所需的经验值
	/// </summary>
	/// <returns>精灵升级所需的经验值</returns>
	public int GetExpNeed()
	{
		if (this.level >= MaxLevel)
		{
			// At the cap this returns experience, which GetExp has just forced to 1 when called
			// first as GetExpBarString and GetExpRate do, so the bar reads 1/1.
			return this.experience;
		}
		return DaldedorMgr.Instance.GetExp(this.GetDatabase().expRare, this.level, this.level + 1);
	}

	/// <summary>
	/// 获取该精灵可用的总经验
	/// </summary>
	/// <returns></returns>
	public int GetMaxExpCanUse()
	{
		if (this.level >= MaxLevel)
		{
			return 0;
		}
		// Experience needed from the current level to MaxLevel, capped by the player's shared
		// pool; the smaller value is returned.
		int expTo100Level = DaldedorMgr.Instance.GetExp(this.GetDatabase().expRare, this.level, MaxLevel);
		int expHave = DataManager.I.currData.exp;
		return expTo100Level >= expHave ? expHave : expTo100Level;
	}

	/// <summary>
	/// 判断该精灵的HP是否已满
	/// </summary>
	/// <returns>true 满了，false 没满</returns>
	public bool IsFullHealth()
	{
		// Exact equality, so health above the current maximum also counts as not full.
		return this.health == this.GetMaxHealth();
	}

	/// <summary>
	/// 判断该精灵的PP是否已满
	/// </summary>
	/// <returns>true 满了，false 没满</returns>
	public bool IsFullPP()
	{
		// An empty equipped list counts as full.
		for (int i = 0, imax = this.skillEquiped.Count; i < imax; i++)
		{
			if (!this.skillEquiped[i].IsMaxTimes())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 判断该精灵的HP和PP是否已满
	/// </summary>
	/// <returns>true 满了，false 没满</returns>
	public bool IsFullHpAndPP()
	{
		return this.IsFullHealth() && this.IsFullPP();
	}

	/// <summary>
	/// Resets the health.
	/// 修改当前hp值设置为最大值
	/// </summary>
	public void ResetHealth()
	{
		this.health = this.GetMaxHealth();
	}

	/// <summary>
	/// 修改当前pp值设置为最大值
	/// </summary>
	public void ResetPP()
	{
		for (int i = 0, imax = this.skillEquiped.Count; i < imax; i++)
		{
			this.skillEquiped[i].ResetTimes();
		}
	}

	/// <summary>
	/// 充满精灵的HP和PP
	/// </summary>
	public void ResetHpAndPP()
	{
		this.ResetHealth();
		this.ResetPP();
		this.abnormal = AbnormalState.None;
		// Restoring also clears abnormal state and the sleep counter.
		this.sleepCounter = 0;
	}

	/// <summary>
	/// 修改当前的HP值
	/// </summary>
	/// <param name="amount"></param>
	public void ChangeHP(int amount)
	{
		// Clamps at 0, so this path can reach near-death (0) but never the -1 death state.
		this.health = Mathf.Clamp(this.health + amount, 0, this.GetMaxHealth());
	}

	/// <summary>
	/// 修改当前所有技能的PP值
	/// </summary>
	/// <param name="amount"></param>
	public void ChangePP(int amount)
	{
		for (int i = 0, imax = this.skillEquiped.Count; i < imax; i++)
		{
			// Each skill clamps its own remaining uses to 0..MaxTimes.
			this.skillEquiped[i].ChangTimes(amount);
		}
	}

	/// <summary>
	/// 判断是否存在于背包内
	/// </summary>
	/// <returns>true or false</returns>
	public bool IsInBag()
	{
		// No Equals override is declared here, so this matches the same object only; a Clone is
		// not found.
		return DataManager.I.currData.daldedors.Contains(this);
	}

	/// <summary>
	/// 计算当前精灵的 努力值 + 个体值 + 性格 + level 对所有属性的影响
	/// </summary>
	/// <returns>The ability.</returns>
	public DaldedorAbility GetAbility()
	{
		// Base stats come from CaculateAbility.Get. Only an EffectStone changes the result, in
		// place; other equipped items do not.
		DaldedorAbility ret = CaculateAbility.Get(this.hashId, this.temper, this.level, this.individual, this.struggling);
		Item equipItem = this.GetEquipItem();
		if (equipItem != null)
		{
			EffectStone item = (equipItem as EffectStone);
			if (item != null)
			{
				item.ApplyModifyAbility(ret);
			}
		}
		return ret;
	}

	/// <summary>
	/// 为战斗创建一个精简PkmNode对象
	/// </summary>
	public PkmNode GetPkmNode()
	{
		// A snapshot taken now; later changes to this object do not reach it.
		return new PkmNode()
		{
			id = this.hashId,
			curLv = this.level,
			curHp = this.health,
			maxHp = this.GetMaxHealth()
		};
	}

	/// <summary>
	/// 克隆一份精灵数据
	/// </summary>
	public DaldedorData Clone()
	{
		// itemId and the cached item are not copied, so the clone starts with itemId 0 and no
		// cached item. Stats and skills are copied deeply.
		var data = new DaldedorData();
		data.hashId = this.hashId;
		data.temper = this.temper;
		data.level = this.level;
		data.health = this.health;
		data.experience = this.experience;
		data.sleepCounter = this.sleepCounter;
		data.catchDate = this.catchDate;
		data.abnormal = this.abnormal;

		data.struggling = this.struggling.Clone();
		data.individual = this.individual.Clone();

		for (int i = 0, imax = this.skillLearned.Count; i < imax; i++)
		{
			data.skillLearned.Add(this.skillLearned[i].Clone());
		}
		for (int i = 0, imax = this.skillEquiped.Count; i < imax; i++)
		{
			data.skillEquiped.Add(this.skillEquiped[i].Clone());
		}

		return data;
	}
}
